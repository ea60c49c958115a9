/*
 * Reflection helpers. GetProgId finds the COM ProgId a type declares, and GetAttributedMethods
 * lists the instance methods that carry a given attribute; the event attach and detach lookup
 * builds on the second.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Reflection;

namespace Utils
{
    public static class Reflection
    {
        /// <summary>
        /// Returns the ProgIdAttribute value when one exists, inherited ones included. Otherwise it
        /// returns the full name, unless IsNotPublic is true, in which case it returns null.
        /// Reflection errors are traced and also give null.
        /// </summary>
        public static string GetProgId(this Type t)
        {
            try
            {
                var attributes = t.GetCustomAttributes(typeof(ProgIdAttribute), true);

                if (attributes != null && attributes.Any())
                    return (attributes[0] as ProgIdAttribute).Value;

                if (!t.IsNotPublic)
                    return t.FullName;
            }
            catch (Exception e)
            {
                Log.Trace("Unable to extract progID from " + t.FullName);
                Log.Trace(e);
            }
            return null;
        }

        public static MethodInfo[] GetAttributedMethods<TAttribute>(object instance)
            where TAttribute : Attribute
        {
            return GetAttributedMethods<TAttribute>(instance.GetType());
        }

        /// <summary>
        /// Takes public and non-public instance methods; static methods are never returned. The
        /// attribute must be declared on the method itself, because GetCustomAttributes is called
        /// with inherit set to false.
        /// </summary>
        public static MethodInfo[] GetAttributedMethods<TAttribute>(Type type)
            where TAttribute : Attribute
        {
            var methods = type.GetMethods(
                BindingFlags.Public |
                BindingFlags.NonPublic |
                BindingFlags.Instance | 
                BindingFlags.InvokeMethod);

            var result = new List<MethodInfo>();

            foreach (var method in methods)
                if (method.GetCustomAttributes(
                    typeof(TAttribute), false).Any()
                    )
                    result.Add(method);

            return result.ToArray();
        }

    }
}
