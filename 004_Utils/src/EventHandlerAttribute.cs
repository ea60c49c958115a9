/*
 * Lets a class mark one parameterless method that subscribes its events and one that unsubscribes
 * them, so the events can be switched off for a scope. EventBlocker hands any instance to
 * EventHandlerWrapper, which finds the first AttachEvents and the first DetachEvents method by
 * reflection. The blocker calls the detach method when constructed and the attach method on
 * Dispose, which suits a using block. EventHandlerAttribute is only a marker, and nothing here
 * reads it.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;

namespace Utils
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class EventHandlerAttribute : Attribute
    {
        public EventHandlerAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class AttachEventsAttribute : Attribute
    {
        /// <summary>
        /// Keeps only methods with no parameters, because the wrapper invokes them with a null
        /// argument list.
        /// </summary>
        public static MethodInfo[] GetMethodsFromType(Type type)
        {
            var methods = Reflection.GetAttributedMethods<AttachEventsAttribute>(type);
            var result = new List<MethodInfo>();

            foreach (var method in methods)
                if (method.GetParameters().Count() == 0)
                    result.Add(method);
            return result.ToArray();
        }

        /// <summary>
        /// Looks up the runtime type of the instance, so methods of a derived class are found too.
        /// </summary>
        public static MethodInfo[] GetMethodsFromInstance(object instance)
        {
            return GetMethodsFromType(instance.GetType());
        }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class DetachEventsAttribute : Attribute
    {
        public static MethodInfo[] GetMethodsFromType(Type type)
        {
            var methods = Reflection.GetAttributedMethods<DetachEventsAttribute>(type);
            var result = new List<MethodInfo>();

            foreach (var method in methods)
                if (method.GetParameters().Count() == 0)
                    result.Add(method);
            return result.ToArray();
        }

        public static MethodInfo[] GetMethodsFromInstance(object instance)
        {
            return GetMethodsFromType(instance.GetType());
        }
    }

    class EventHandlerWrapper
    {
        object mInstance;
        MethodInfo mAttach;
        MethodInfo mDetach;

        public EventHandlerWrapper(object instance)
        {
            mInstance = instance;
            // First() throws InvalidOperationException when no parameterless method carries the
            // attribute, so construction fails before any event is touched.
            mAttach = AttachEventsAttribute.GetMethodsFromInstance(instance).First();
            mDetach = DetachEventsAttribute.GetMethodsFromInstance(instance).First();
        }

        public void AttachEvents()
        {
            mAttach.Invoke(mInstance, null);
        }

        public void DetachEvents()
        {
            mDetach.Invoke(mInstance, null);
        }
    }

    public class EventBlocker : IDisposable
    {
        EventHandlerWrapper mWrapper;
        /// <summary>
        /// Events are detached as soon as the blocker exists and stay off until Dispose.
        /// </summary>
        public EventBlocker(object eventHandler)
        {
            mWrapper = new EventHandlerWrapper(eventHandler);
            mWrapper.DetachEvents();
        }

        public void Dispose()
        {
            // Each call reattaches by invoking the attach method on the same instance.
            mWrapper.AttachEvents();
        }
    }


}
