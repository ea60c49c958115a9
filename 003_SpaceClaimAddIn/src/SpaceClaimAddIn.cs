/*
 * Hosts a set of document-management commands inside the host CAD application and keeps their
 * ribbon state in step with the active document. Initialize builds the operation capsules, the
 * ribbon commands, the workspace panel, the settings and the Vault, and hooks host window,
 * document and command events. Ribbon clicks mostly forward to named operation commands through
 * Command.Execute. Enabled states are refreshed by UpdateRibbonStatuses, which runs a background
 * worker that asks the Vault for the active file's status and then raises UpdateRibbon on the
 * panel's UI thread, where each updater sets one command. The static instance, the cached window
 * and document from UpdateContext, and the connecting flag are shared by all these paths, so
 * Initialize must run before anything else.
 */
namespace SpaceClaimAddIn
{
    #region using directives
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Reactive.Linq;
    using System.Runtime.InteropServices;
    
    using SpaceClaim.Api.V9;
    using SpaceClaim.Api.V9.Extensibility;
    using SpaceClaim.Api.V9.Geometry;
    using SpaceClaim.Api.V9.Modeler;

    using global::SpaceClaimAddIn.Server;
    using global::SpaceClaimAddIn.UI;
    #endregion
    /// <summary>
    /// The host loads this class; through its interfaces it gets the lifecycle calls, the ribbon
    /// XML and the command registration.
    /// </summary>
    [ComVisible(false)]
    public class SpaceClaimAddIn : AddIn, IExtensibility, IRibbonExtensibility, ICommandExtensibility
    {
        /// <summary>
        /// Each capsule's Initialize runs at the start of Initialize, before the ribbon commands
        /// that later invoke operation commands by name are created.
        /// </summary>
        private readonly CommandCapsule[] mCapsules = new CommandCapsule[]
        {
            new OpenDocumentCapsule(),
            new CheckInOperationCapsule(),
            new CheckOutOperationCapsule(),
            new DiscardCheckOutOperationCapsule(),
            new ShowVersionHistoryCapsule(),
            new SaveToSPOperationCapsule(),
            new OpenFromSPOperationCapsule(),
            new SynchronizeCapsule(),
            new GetLatestVersionCapsule(),
            new UploadCapsule(),
            new OpenHelpOperationCapsule()
        };

        /// <summary>
        /// Set at the start of Initialize, so Addin returns null until the host has initialized
        /// this instance.
        /// </summary>
        private static SpaceClaimAddIn sAddin;
        private WorkspacePanel mWorkspacePanel;
        private AddinSettings mSettings;
        /// <summary>
        /// Guards against overlapping connect or disconnect requests. It is true from a connect
        /// click until the first status change that is not Connecting. While it is true,
        /// UpdateRibbonStatuses skips the status worker and updateConnectCmd leaves the connect
        /// command as it is.
        /// </summary>
        private volatile bool mConnectingToServer;
        /// <summary>
        /// Cached copy that only UpdateContext writes, so it can lag behind the host's real active
        /// window between refreshes.
        /// </summary>
        private Document mActiveDoc;
        private Window mActiveWindow;
        /// <summary>
        /// Replaced by resetStatusesWorker on every ribbon refresh; a worker still busy from an
        /// earlier refresh is asked to cancel first.
        /// </summary>
        private scBackgroundWorker mStatusesWorker;

        /// <summary>
        /// Built in Initialize from the configured servers and rebuilt with UpdateVault after the
        /// settings dialog closes.
        /// </summary>
        internal Vault Vault
        {
            get; private set;
        }
        internal static SpaceClaimAddIn Addin
        {
            get
            {
                return sAddin;
            }
        }

        private Command mConnectCmd;
        private Command mOpenFromCmd;
        private Command mSaveToCmd;
        private Command mCheckInCmd;
        private Command mCheckOutCmd;
        private Command mDiscCheckOutCmd;
        private Command mViewVerHistoryCmd;
        private Command mSettingsCmd;
        private Command mHelpCmd;
        private Command mWorkspaceCmd;
        private Command mGetLatestCmd;
        private Command mUploadCmd;

        internal AddinSettings Settings
        {
            get { return mSettings; }
        }

        /// <summary>
        /// Returns a new array on each access, built from the current fields.
        /// Command_CommandExecuted uses it to tell this add-in's commands apart from the host's.
        /// </summary>
        private Command[] AllCommands
        {
            get
            {
                return new Command[]
                {
                    mConnectCmd,
                    mOpenFromCmd,
                    mSaveToCmd,
                    mCheckInCmd,
                    mCheckOutCmd,
                    mDiscCheckOutCmd,
                    mViewVerHistoryCmd,
                    mSettingsCmd,
                    mHelpCmd,
                    mWorkspaceCmd,
                    mGetLatestCmd,
                    mUploadCmd
                };
            }
        }

        #region IExtensibility Members

        /// <summary>
        /// sAddin is set before the capsules initialize, so Addin already returns this instance
        /// during their setup. Any exception is logged and swallowed, which leaves the later steps
        /// undone; for example, a failure before settings load leaves Vault null.
        /// </summary>
        public void Initialize()
        {
            try
            {
                sAddin = this;
                foreach (var c in mCapsules)
                    c.Initialize();

                #region Define commands
                mConnectCmd = Command.Create("SpaceClaimAddIn.Connect");
                mConnectCmd.Text = Properties.Resources.Ribbon_GoOnline;
                mConnectCmd.Hint = Properties.Resources.Ribbon_GoOnlineHint;
                mConnectCmd.Image = Properties.Resources.OnlineImg;
                mConnectCmd.Executing += onConnect;
                // Only the connect command handles Updating, and each time the host raises it the
                // whole ribbon state is refreshed.
                mConnectCmd.Updating += mConnectCmd_Updating;

                mOpenFromCmd = Command.Create("SpaceClaimAddIn.OpenFromSP");
                mOpenFromCmd.Text = Properties.Resources.Ribbon_OpenFromSP;
                mOpenFromCmd.Hint = Properties.Resources.Ribbon_OpenFromSPHint;
                mOpenFromCmd.Image = Properties.Resources.OpenFromSPImg;
                mOpenFromCmd.Executing += onOpenFromSP;

                mSaveToCmd = Command.Create("SpaceClaimAddIn.SaveToSP");
                mSaveToCmd.Text = Properties.Resources.Ribbon_SaveToSP;
                mSaveToCmd.Hint = Properties.Resources.Ribbon_SaveToSPHint;
                mSaveToCmd.Image = Properties.Resources.SaveToSPImg;
                mSaveToCmd.Executing += onSaveToSP;    
                
                mCheckInCmd = Command.Create("SpaceClaimAddIn.CheckIn");
                mCheckInCmd.Text = Properties.Resources.Ribbon_CheckIn;
                mCheckInCmd.Hint = Properties.Resources.Ribbon_CheckInHint;
                mCheckInCmd.Image = Properties.Resources.CheckInImg;
                mCheckInCmd.Executing += onCheckIn;                

                mCheckOutCmd = Command.Create("SpaceClaimAddIn.CheckOut");
                mCheckOutCmd.Text = Properties.Resources.Ribbon_CheckOut;
                mCheckOutCmd.Hint = Properties.Resources.Ribbon_CheckOutHint;
                mCheckOutCmd.Image = Properties.Resources.CheckOutImg;
                mCheckOutCmd.Executing += onCheckOut;

                mDiscCheckOutCmd = Command.Create("SpaceClaimAddIn.DiscardCheckOut");
                mDiscCheckOutCmd.Text = Properties.Resources.Ribbon_DiscardCheckOut;
                mDiscCheckOutCmd.Hint = Properties.Resources.Ribbon_DiscardCheckOutHint;
                mDiscCheckOutCmd.Image = Properties.Resources.DiscardCheckOutImg;
                mDiscCheckOutCmd.Executing += onDiscCheckOut;

                mViewVerHistoryCmd = Command.Create("SpaceClaimAddIn.ViewVerHistory");
                mViewVerHistoryCmd.Text = Properties.Resources.Ribbon_ViewVersionHistory;
                mViewVerHistoryCmd.Hint = Properties.Resources.Ribbon_ViewVersionHistoryHint;
                mViewVerHistoryCmd.Image = Properties.Resources.ViewVersionHistoryImg;
                mViewVerHistoryCmd.Executing += onViewVerHistory;

                mSettingsCmd = Command.Create("SpaceClaimAddIn.Settings");
                mSettingsCmd.Text = Properties.Resources.Ribbon_Settings;
                mSettingsCmd.Hint = Properties.Resources.Ribbon_SettingsHint;
                mSettingsCmd.Image = Properties.Resources.SettingsImg;
                mSettingsCmd.Executing += onSettings;

                mHelpCmd = Command.Create("SpaceClaimAddIn.Help");
                mHelpCmd.Text = Properties.Resources.Ribbon_Help;
                mHelpCmd.Hint = Properties.Resources.Ribbon_HelpHint;
                mHelpCmd.Image = Properties.Resources.HelpImg;
                mHelpCmd.Executing += onHelp;

                mGetLatestCmd = Command.Create("SpaceClaimAddIn.GetLatestVersionCommand");
                mGetLatestCmd.Text = Properties.Resources.Ribbon_GetLatest;
                mGetLatestCmd.Hint = Properties.Resources.Ribbon_GetLatestHint;
                mGetLatestCmd.Image = Properties.Resources.GetLatestVersionImg;
                mGetLatestCmd.Executing += onGetLatest;

                mUploadCmd = Command.Create("SpaceClaimAddIn.UploadCommand");
                mUploadCmd.Text = Properties.Resources.Ribbon_Upload;
                mUploadCmd.Hint = Properties.Resources.Ribbon_UploadHint;
                mUploadCmd.Image = Properties.Resources.UploadImg;
                mUploadCmd.Executing += onUpload;

                mWorkspaceCmd = Command.Create("SpaceClaimAddIn.Workspace");
                mWorkspaceCmd.Text = Properties.Resources.Ribbon_Workspace;
                mWorkspaceCmd.Hint = Properties.Resources.Ribbon_WorkspaceHint;
                mWorkspaceCmd.Image = Properties.Resources.WorkspaceImg;
                // The workspace command has no Executing handler; the host ties it to the custom
                // panel docked on the left. The same panel is also the UI-thread target for
                // RunUICode, the status worker and the connect observer.
                mWorkspacePanel = new WorkspacePanel();
                SpaceClaim.Api.V9.Application.AddCustomPanel(mWorkspaceCmd, mWorkspacePanel, Panel.Left);

                // Handlers run in subscription order, each receiving the same document, server and
                // status snapshot from the worker.
                UpdateRibbon += updateOpenFromSPCmd;
                UpdateRibbon += updateSaveToSPCmd;
                UpdateRibbon += updateCheckInCmd;
                UpdateRibbon += updateCheckOutCmd;
                UpdateRibbon += updateDiscCheckOutCmd;
                UpdateRibbon += updateViewVerHistoryCmd;
                UpdateRibbon += updateGetLatestVersionCmd;
                UpdateRibbon += updateUploadCmd;
                #endregion

                // These host events keep the cached context, the panel and the ribbon current as
                // the user switches windows, saves or closes documents, or runs commands.
                Window.ActiveWindowChanged += Window_ActiveWindowChanged;

                Document.DocumentSaved += Document_DocumentSaved;
                Document.DocumentRemoved += Document_DocumentRemoved;

                Command.CommandExecuted += Command_CommandExecuted;

                // Settings must load before the Vault because the Vault is built from the server
                // list. UpdateContext runs before the first panel refresh so that the panel sees
                // the current document.
                mSettings = AddinSettings.LoadSettings();
                Vault = new Vault(mSettings.ServersSettings.ToArray());
                UpdateContext();
                mWorkspacePanel.UpdatePanel();
            }
            catch (Exception e)
            {
                Utils.Log.Trace(e);
            }
        }
        /// <summary>
        /// Always reports success to the host.
        /// </summary>
        public bool Connect()
        {
            return true;
        }
        /// <summary>
        /// Kills the help process if one was recorded; if it has already exited, GetProcessById
        /// throws and the error is only logged. Settings are saved in both cases.
        /// </summary>
        public void Disconnect()
        {
            if (OpenHelpOperationCapsule.HelpProcessId != 0)
            {
                try
                {
                    var p = System.Diagnostics.Process.GetProcessById(OpenHelpOperationCapsule.HelpProcessId);
                    if (p != null)
                        p.Kill();
                }
                catch (Exception e)
                {
                    Utils.Log.Trace(e);
                }
            }

            AddinSettings.Save(Settings);
        }
        /// <summary>
        /// Supplies the ribbon XML stored in the resources.
        /// </summary>
        public string  GetCustomUI()
        {
            return Properties.Resources.Ribbon;
        }
        #endregion

        #region Auto-login
        /// <summary>
        /// Automatically connects to the server based on specified file
        /// </summary>
        private void AutoConnect()
        {
            try
            {
                var currentDoc = ActiveDoc;
                if (currentDoc == null)
                    return;

                var server = Vault.GetServerByLocalPath(currentDoc.GetPathSafe());
                if (server == null)
                    return;

                if (server.Status != eServerStatus.Connected)
                {
                    var settings = Settings.GetServerSettingsByFile(currentDoc.GetPathSafe());
                    // StartUpIsFired is set even when ConnectOnStartUp is off, so each server's
                    // settings are tried at most once, not on every window switch.
                    if (settings.ConnectOnStartUp && !settings.StartUpIsFired)
                        Vault.ConnectToServer(server);
                    settings.StartUpIsFired = true;
                }
            }
            catch (Exception e)
            {
                Utils.Log.Trace(e);
            }
        }

        /// <summary>
        /// UpdateContext must run first so that AutoConnect reads the newly active document instead
        /// of the previous one.
        /// </summary>
        private void Window_ActiveWindowChanged(object sender, EventArgs args)
        {
            UpdateContext();
            AutoConnect();
            SpaceClaimAddIn.Addin.mWorkspacePanel.UpdatePanel();
        }
        #endregion

        /// <summary>
        /// Saving can give a document a path, so the context is re-read for the server lookup that
        /// depends on it.
        /// </summary>
        private void Document_DocumentSaved(object sender, SaveDocumentEventArgs e)
        {
            mWorkspacePanel.UpdatePanel();
            UpdateContext();
        }

        private void Document_DocumentRemoved(object sender, SubjectEventArgs<Document> e)
        {
            mWorkspacePanel.UpdatePanel();
        }

        /// <summary>
        /// CommandExecuted fires for every host command; only this add-in's commands trigger the
        /// costlier status refresh.
        /// </summary>
        private void Command_CommandExecuted(object sender, SubjectEventArgs<Command> e)
        {
            if (AllCommands.Contains(e.Subject))
            {
                UpdateRibbonStatuses();
                mWorkspacePanel.UpdatePanel();
            }
        }

        #region Ribbon Commands Events Handlers
        /// <summary>
        /// Toggles the active server between online and offline. The status observer is subscribed
        /// before the connection starts, so no status change is missed.
        /// </summary>
        private void onConnect(object sender, CommandExecutingEventArgs args)
        {
            if (mConnectingToServer)
                return;
            mConnectingToServer = true;
            mConnectCmd.IsEnabled = false;

            // The adapter passes the server as the event sender. SkipWhile ignores Connecting
            // statuses, Take(1) keeps the first other status and then detaches the handler, and
            // ObserveOn runs the callback on the panel's UI thread.
            Observable.FromEventPattern<Action<IServer>, EventArgs>(
                eh => (server) =>
                {
                    eh(server, new EventArgs());
                },
                (eh) => ActiveServer.StatusChanged += eh,
                (eh) => ActiveServer.StatusChanged -= eh)
            
           .SkipWhile(e=>e.Sender is IServer && (e.Sender as IServer).Status == eServerStatus.Connecting)
            .Take(1)
            .ObserveOn(mWorkspacePanel)
			.Subscribe(e=>
                {
                    // Clears the connecting flag before refreshing, because UpdateRibbonStatuses
                    // starts no worker while the flag is set.
                    if (e.Sender is IServer)
                    {
                        mConnectingToServer = false;
                        updateConnectCmd();
                        mWorkspacePanel.UpdatePanel();
                        UpdateRibbonStatuses();
                    }
                });

            
            // Runs on a background thread and starts at once; it connects unless the server is
            // already connected, in which case it disconnects.
            Observable.Start(() =>
                {
                    if (ActiveServer.Status != eServerStatus.Connected)
                        Vault.ConnectToServer(ActiveServer);
                    else
                        ActiveServer.Disconnect();
                });
                
            // Runs right away, before the background call finishes; the final state is drawn by
            // the observer callback.
            SpaceClaimAddIn.Addin.mWorkspacePanel.UpdatePanel();
        }
        /// <summary>
        /// Ribbon handlers forward to named operation commands. Because their own command is in
        /// AllCommands, Command_CommandExecuted refreshes the ribbon afterward.
        /// </summary>
        private void onOpenFromSP(object sender, CommandExecutingEventArgs args)
        {
            Command.Execute("SpaceClaimAddIn.OpenFromSPOperation");
            SpaceClaimAddIn.Addin.mWorkspacePanel.UpdatePanel();
        }
        /// <summary>
        /// The context is re-read first so that the operation works on the window that is active
        /// now.
        /// </summary>
        private void onSaveToSP(object sender, CommandExecutingEventArgs args)
        {
            UpdateContext();
            Command.Execute("SpaceClaimAddIn.SaveToSPOperation");
            SpaceClaimAddIn.Addin.mWorkspacePanel.UpdatePanel();
        }
        /// <summary>
        /// The context is re-read before the operation and again after it returns, so the panel
        /// refresh uses the current window and document.
        /// </summary>
        private void onCheckIn(object sender, CommandExecutingEventArgs args)
        {
            UpdateContext();
            Command.Execute("SpaceClaimAddIn.CheckInOperation");
            UpdateContext();
            SpaceClaimAddIn.Addin.mWorkspacePanel.UpdatePanel();
        }
        private void onCheckOut(object sender, CommandExecutingEventArgs args)
        {
            UpdateContext();
            Command.Execute("SpaceClaimAddIn.CheckOutOperation");
            SpaceClaimAddIn.Addin.mWorkspacePanel.UpdatePanel();
        }
        private void onDiscCheckOut(object sender, CommandExecutingEventArgs args)
        {
            UpdateContext();
            Command.Execute("SpaceClaimAddin.DiscardCheckOutOperation");
            SpaceClaimAddIn.Addin.mWorkspacePanel.UpdatePanel();
        }
        private void onViewVerHistory(object sender, CommandExecutingEventArgs args)
        {
            Command.Execute("SpaceClaimAddIn.ShowVersionHistory");
        }
        /// <summary>
        /// Once the dialog closes, for any result, the Vault is rebuilt from the current server
        /// settings.
        /// </summary>
        private void onSettings(object sender, CommandExecutingEventArgs args)
        {
            using (var form = new SettingsForm())
            {
                form.ShowDialog();
                Vault.UpdateVault(Settings.ServersSettings.ToArray());
                SpaceClaimAddIn.Addin.mWorkspacePanel.UpdatePanel();
            }
        }
        private void onHelp(object sender, CommandExecutingEventArgs args)
        {
            Command.Execute("SpaceClaimAddIn.OpenHelpOperation");
        }
        private void onGetLatest(object sender, CommandExecutingEventArgs args)
        {
            Command.Execute("SpaceClaimAddIn.GetLatestVersion");
        }
        private void onUpload(object sender, CommandExecutingEventArgs args)
        {
            UpdateContext();
            Command.Execute("SpaceClaimAddIn.Upload");
        }
        #endregion

        #region Ribbon Commands Updaters

        /// <summary>
        /// Each Updating call from the host starts a full refresh, including a new background
        /// status query.
        /// </summary>
        private void mConnectCmd_Updating(object sender, EventArgs e)
        {
            UpdateRibbonStatuses();
        }

        /// <summary>
        /// Depends only on whether any server is configured, not on the document or its status.
        /// </summary>
        private void updateOpenFromSPCmd(Document activeDocument, IServer activeServer, IFileStatus status)
        {
            if (Settings.ServersSettings.Any())
                mOpenFromCmd.IsEnabled = true;
            else
                mOpenFromCmd.IsEnabled = false;
        }
        private void updateSaveToSPCmd(Document activeDocument, IServer activeServer, IFileStatus status)
        {
            if ((activeDocument != null) && (Settings.ServersSettings.Any()))
                mSaveToCmd.IsEnabled = true;
            else
                mSaveToCmd.IsEnabled = false;
        }
        /// <summary>
        /// Check-in needs the file online and checked out by the current user; the discard updater
        /// uses the same rule.
        /// </summary>
        private void updateCheckInCmd(Document activeDocument, IServer activeServer, IFileStatus status)
        {
            if (status.Access == AccessType.Online && status.CheckedOut == CheckedOutType.CheckedOutByYou)
                mCheckInCmd.IsEnabled = true;
            else
                mCheckInCmd.IsEnabled = false;
        }
        /// <summary>
        /// Check-out needs the file online and not checked out by anyone.
        /// </summary>
        private void updateCheckOutCmd(Document activeDocument, IServer activeServer, IFileStatus status)
        {
            if (status.Access == AccessType.Online && status.CheckedOut == CheckedOutType.NotCheckedOut)
                mCheckOutCmd.IsEnabled = true;
            else
                mCheckOutCmd.IsEnabled = false;
        }
        private void updateDiscCheckOutCmd(Document activeDocument, IServer activeServer, IFileStatus status)
        {
            if (status.Access == AccessType.Online && status.CheckedOut == CheckedOutType.CheckedOutByYou)
                mDiscCheckOutCmd.IsEnabled = true;
            else
                mDiscCheckOutCmd.IsEnabled = false;
        }
        /// <summary>
        /// Version history needs only online access.
        /// </summary>
        private void updateViewVerHistoryCmd(Document activeDocument, IServer activeServer, IFileStatus status)
        {
            if (status.Access == AccessType.Online)
                mViewVerHistoryCmd.IsEnabled = true;
            else
                mViewVerHistoryCmd.IsEnabled = false;
        }
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the rule is online and either not the latest
        /// version or an open document with unsaved changes. Example: latest version with unsaved
        /// edits gives online and (false or true), so the command is enabled.
        /// </summary>
        private void updateGetLatestVersionCmd(Document activeDocument, IServer activeServer, IFileStatus status)
        {
            if (status.Access == AccessType.Online &&
                ((status.Version != VersionType.LatestVersion) || (activeDocument != null) && activeDocument.IsModified))
                mGetLatestCmd.IsEnabled = true;
            else
                mGetLatestCmd.IsEnabled = false;
        }
        /// <summary>
        /// Same rule as get-latest, except that a file checked out by another user keeps upload
        /// off.
        /// </summary>
        private void updateUploadCmd(Document activeDocument, IServer activeServer, IFileStatus status)
        {
            if ((status.Access == AccessType.Online) &&
                (status.CheckedOut != CheckedOutType.CheckedOutByOther) &&
                ((status.Version != VersionType.LatestVersion) || (activeDocument != null) && activeDocument.IsModified))
                mUploadCmd.IsEnabled = true;
            else
                mUploadCmd.IsEnabled = false;
        }
        #endregion

        /// <summary>
        /// Raised only by the status worker, through the panel's Invoke, so handlers always run on
        /// the UI thread.
        /// </summary>
        private event Action<Document, IServer, IFileStatus> UpdateRibbon;
        internal Document ActiveDoc
        {
            get
            {
                return mActiveDoc;
            }
        }
        /// <summary>
        /// The setter changes the host's active window, but the getter returns the cached value,
        /// which changes only when UpdateContext runs.
        /// </summary>
        internal Window ActiveWindow
        {
            set
            {
                Window.ActiveWindow = value;
            }
            get
            {
                return mActiveWindow;
            }
        }

        /// <summary>
        /// The name match ignores case and the first match wins; an unknown name is ignored without
        /// error.
        /// </summary>
        internal void ExecuteCommandWithData(string commandName, string data)
        {
            var command = Command.AllCommands.FirstOrDefault(c => c.Name.Equals(commandName, StringComparison.OrdinalIgnoreCase));
            if (command != null)
                command.ExecuteWithData(data);
        }
        /// <summary>
        /// Control.Invoke runs the action on the panel's UI thread and blocks the caller until it
        /// finishes.
        /// </summary>
        internal void RunUICode(Action action)
        {
            mWorkspacePanel.Invoke(action);
        }

        /// <summary>
        /// Runs on the worker thread. Cancellation is checked before and after the status query, so
        /// a refresh replaced while the query runs does not apply its result. A sender of another
        /// type is treated as never canceled.
        /// </summary>
        void mStatusesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Func<bool> canceled;
            if (sender is scBackgroundWorker)
                canceled = () => { return (sender as scBackgroundWorker).Canceled; };
            else
                canceled = () => { return false; };

            if (canceled())
                return;
            // With no active document, an offline status is passed, so every updater that needs
            // online access disables its command.
            var status = ActiveDoc != null ? Vault.GetDocumentFileStatus(ActiveDoc.GetPathSafe()) : new Server.SharePoint.FileStatus(AccessType.Offline);
            if (canceled())
                return;
            if (UpdateRibbon != null)
                mWorkspacePanel.Invoke(new Action(() => { UpdateRibbon(ActiveDoc, ActiveServer, status); }));
        }

        /// <summary>
        /// Looks up the server settings for the active file, then returns the first Vault server
        /// whose Name equals that settings' Location, ignoring case. Returns null when there is no
        /// document, the path is empty, no settings match or no server matches.
        /// </summary>
        internal IServer ActiveServer
        {
            get
            {
                if ((ActiveDoc != null) && (!String.IsNullOrEmpty(ActiveDoc.GetPathSafe())))
                {
                    return Vault.Servers.Where(server => {
                        ServerSettings settings = Settings.GetServerSettingsByFile(ActiveDoc.GetPathSafe());
                        return (settings != null) && (server.Name.Equals(settings.Location, StringComparison.OrdinalIgnoreCase));
                    }).FirstOrDefault();
                }
                return null;
            }
        }
        /// <summary>
        /// With no active window, the cached document becomes null as well. DocumentHelper
        /// refreshes its own context at the same time.
        /// </summary>
        public void UpdateContext()
        {
            mActiveWindow = Window.ActiveWindow;
            if (mActiveWindow != null)
                mActiveDoc = mActiveWindow.Document;
            else
                mActiveDoc = null;
            DocumentHelper.UpdateContext();
        }
        /// <summary>
        /// Turns the status-dependent commands off first, so they stay off until the worker's
        /// result arrives. Open-from and save-to are not reset here. While a connection is in
        /// progress, no worker runs and those commands stay disabled until the connect callback
        /// refreshes again.
        /// </summary>
        public void UpdateRibbonStatuses()
        {
            UpdateContext();
            mCheckInCmd.IsEnabled = false;
            mCheckOutCmd.IsEnabled = false;
            mDiscCheckOutCmd.IsEnabled = false;
            mViewVerHistoryCmd.IsEnabled = false;
            mGetLatestCmd.IsEnabled = false;
            mUploadCmd.IsEnabled = false;
            updateConnectCmd();
            if (mConnectingToServer)
                return;
            resetStatusesWorker();
            mStatusesWorker.RunWorkerAsync();
        }
        /// <summary>
        /// While connecting, nothing changes, so the command stays disabled as onConnect left it.
        /// Otherwise it is enabled only when there is an active server, and its text and image
        /// offer the opposite of the current state.
        /// </summary>
        private void updateConnectCmd()
        {
            if (!mConnectingToServer)
            {
                var activeServer = ActiveServer;
                if (activeServer != null)
                {
                    mConnectCmd.IsEnabled = true;
                    if (activeServer.Status == eServerStatus.Connected)
                    {
                        mConnectCmd.Text = Properties.Resources.Ribbon_GoOffline;
                        mConnectCmd.Image = Properties.Resources.OfflineImg;
                    }
                    else
                    {
                        mConnectCmd.Text = Properties.Resources.Ribbon_GoOnline;
                        mConnectCmd.Image = Properties.Resources.OnlineImg;
                    }
                }
                else
                    mConnectCmd.IsEnabled = false;
            }
        }

        #region Helper Routines

        #region Ribbon Statuses Update

        /// <summary>
        /// A busy worker is asked to cancel, and a fresh worker with the DoWork handler replaces
        /// it, so each refresh runs on its own worker.
        /// </summary>
        private void resetStatusesWorker()
        {
            if ((mStatusesWorker != null) && (mStatusesWorker.IsBusy))
                mStatusesWorker.Cancel();
            mStatusesWorker = new scBackgroundWorker();
            mStatusesWorker.DoWork += mStatusesWorker_DoWork;
        }
        #endregion
        #endregion
    }
}
