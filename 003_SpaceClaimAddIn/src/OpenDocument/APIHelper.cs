/*
 * Opens a file in a SpaceClaim session from a separate application domain. The static sOpenInSC
 * keeps a single APIHelper, which AppDomainHelper creates in a new domain; deriving from
 * MarshalByRefObject makes calls on it run in that domain through a proxy. When an instance is
 * built, it initializes the API and attaches to a session. It prefers the process id saved in the
 * add-in settings, then any running session, and otherwise starts a new one and saves its id.
 * OpenInSC opens the file inside an API task and brings the session's window to the foreground.
 */
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;

using Utils;
using SpaceClaim.Api.V9;

namespace SpaceClaimAddIn.OpenDocument
{
    public class APIHelper: MarshalByRefObject
    {
        #region Static fields

        static APIHelper mCurrentInstance;

        #endregion

        #region public interface

        public static void sOpenInSC(string filePath)
        {
            try
            {
                // The instance is replaced when there is none or its session is no longer
                // attachable. If the IsAlive check itself throws, the catch builds a fresh
                // instance as well.
                if (mCurrentInstance == null || !mCurrentInstance.IsAlive)
                {
                    // Path.GetTempFileName gives each new domain a unique name.
                    mCurrentInstance = AppDomainHelper.CreateTypeInNewDomain(Path.GetTempFileName());
                }
            }
            catch
            {
                mCurrentInstance = AppDomainHelper.CreateTypeInNewDomain(Path.GetTempFileName());
            }

            mCurrentInstance.OpenInSC(filePath);
        }
        #endregion

        #region Constructor

        static APIHelper()
        {
        }

        #endregion

        private Session mSession;

        public bool IsAlive
        {
            get
            {
                return mSession != null && mSession.IsAlive();
            }
        }

        public APIHelper()
        {
            Api.Initialize();
            mSession = getSession();
            Api.AttachToSession(mSession);
        }

        #region private methods
        /// <summary>
        /// Gets a API session
        /// </summary>
        /// <returns>existing session or new one</returns>
        private Session getSession()
        {
            AddinSettings settings = AddinSettings.LoadSettings();
            var sessions           = Session.GetSessions();
            foreach (var session in sessions)
            {
                if (session.ProcessId == settings.ActiveXLastSessionPID)
                {
                    return session;
                }
            }

            // Without a session matching the saved id, the first running session is used, and the
            // saved id is left unchanged.
            if(sessions.Any())
            {
                return sessions.First();
            }

            StartupOptions startupOptions = new StartupOptions(-1);

            var newSession = Session.Start(startupOptions);
            settings.ActiveXLastSessionPID = newSession.ProcessId;

            // A failure to save settings is only logged. The started session is still returned and
            // used.
            try
            {
                AddinSettings.Save(settings);
            }
            catch (Exception e)
            {
                Log.Trace("ActiveX::Unable to save settings");
                Log.Trace(e);
            }

            return newSession;
        }


        public void OpenInSC(string filePath)
        {
            StartupOptions startupOptions = new StartupOptions(-1);

            // The file is opened only if it exists locally. The window is brought forward in
            // either case.
            if (File.Exists(filePath))
            {
                Command.ExecuteTask("SC_SP_Integration_ActiveXOpenDocCommand",
                                    new Task(() =>
                                             {
                                                 Document.Open(filePath);
                                             }));
            }
            
            var scProc = Process.GetProcessById(mSession.ProcessId);
            
            if (scProc != null)
            {
                Utils.WinAPI.SetForegroundWindow(scProc.MainWindowHandle);
            }
            else
            {
                Log.Trace("Unable to find SC window");
            }
        }

        #endregion

    }

    internal static class SessionExtension
    {
        /// <summary>
        /// Any exception while reading IsAttachable is treated as a dead session.
        /// </summary>
        public static bool IsAlive(this Session session)
        {
            try
            {
                return session.IsAttachable;
            }
            catch
            {
                return false;
            }
        }
    }
}
