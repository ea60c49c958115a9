/*
 * Shows a dialog for editing the add-in's server connections: location, draft folder, start-up and
 * reference options, and credentials. The list box is bound to mServers, which holds the same
 * ServerSettings objects as Addin.Settings.ServersSettings plus any newly added ones. Selecting an
 * entry copies its values into the controls. Apply or OK validates the controls, writes them back
 * into the selected object, brings the saved collection in line with the list by Location, and
 * saves it. mLastActiveServer records which entry the controls came from, so edits can be detected
 * and kept on a selection change.
 */
using System;
using Utils;
using System.Linq;
using SpaceClaimAddIn.Server;
using SpaceClaimAddIn.Server.Factory;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.Windows.Forms;
using SpaceClaimAddIn.Properties;

namespace SpaceClaimAddIn
{
    [EventHandler]
    internal class SettingsForm : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Initial Location given to an entry created with the add button.
        /// </summary>
        private const String DEFAULT_SERVER_LOCATION = "http://";

        private System.Windows.Forms.ListBox mServerList;
        private System.Windows.Forms.Button mApply_btn;
        private System.Windows.Forms.Button mOk_btn;
        private System.Windows.Forms.Button mCancel_btn;
        private System.Windows.Forms.Panel mServerSettings_pnl;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The entry whose values were last copied into the controls; SettingsChanged compares
        /// against it, and the selection handler returns to it when the user keeps unapplied edits.
        /// </summary>
        private ServerSettings mLastActiveServer;

        private System.Windows.Forms.Panel mServer_pnl;
        private System.Windows.Forms.ToolStrip mServerAction_strip;
        private System.Windows.Forms.Label mLocation_lbl;
        private System.Windows.Forms.TextBox mServerLocation_txt;
        private System.Windows.Forms.Label mDraftFolder_lbl;
        private System.Windows.Forms.TextBox mDraftFolder_text;
        private System.Windows.Forms.Button mBrowse_btn;
        private System.Windows.Forms.CheckBox mStartupConnect_chk;
        private System.Windows.Forms.CheckBox mAllReferences_chk;
        private System.Windows.Forms.ToolStripButton mAddServer_btn;
        private System.Windows.Forms.ToolStripButton mRemoveServer_btn;
        private System.Windows.Forms.Button mTestConnection_btn;
        private System.Windows.Forms.GroupBox mConnection_grp;
        private System.Windows.Forms.RadioButton mWindowsAuth_radio;
        private System.Windows.Forms.RadioButton mCustomCred_radio;
        private System.Windows.Forms.MaskedTextBox mPassword_txt;
        private System.Windows.Forms.TextBox mUsername_txt;
        private System.Windows.Forms.Label mPassword_lbl;
        private System.Windows.Forms.Label mUsername_lbl;
        #endregion

        #region Properties

        private System.Windows.Forms.Panel mCredentials_pnl;

        /// <summary>
        /// Null stands for Windows authentication: the getter returns null while that radio is
        /// checked, and setting null clears both boxes and checks it. The getter builds a new
        /// NetworkCredential on each read.
        /// </summary>
        private System.Net.NetworkCredential UserCredentials
        {
            set
            {
                if (value == null)
                {
                    mUsername_txt.Text = "";
                    mPassword_txt.Text = "";
                    mWindowsAuth_radio.Checked = true;
                }
                else
                {
                    mCustomCred_radio.Checked = true;
                    mUsername_txt.Text = value.UserName;
                    mPassword_txt.Text = value.Password;
                }
            }
            get
            {
                if (mWindowsAuth_radio.Checked)
                {
                    return null;
                }
                else
                {
                    return new NetworkCredential(mUsername_txt.Text, mPassword_txt.Text);
                }
            }
        }

        /// <summary>
        /// True only when some control differs from mLastActiveServer; with no entry loaded, it is
        /// false.
        /// </summary>
        private Boolean SettingsChanged
        {
            get
            {
                if (mLastActiveServer != null)
                {
                    Boolean same = true;
                    same &= mLastActiveServer.Location.EqualStrings(mServerLocation_txt.Text);
                    same &= mLastActiveServer.DraftFolder.EqualStrings(mDraftFolder_text.Text);
                    same &= mLastActiveServer.ConnectOnStartUp == mStartupConnect_chk.Checked;
                    same &= mLastActiveServer.AlwaysSelectAllReferences == mAllReferences_chk.Checked;
                    same &= Utils.Credential.EqualCredentials(UserCredentials, mLastActiveServer.Credential);

                    return !same;
                }
                return false;
            }
        }
        /// <summary>
        /// True when a listed entry's Location is missing from the saved settings or when the
        /// counts differ. For example, saved {A, B} against listed {A, C} is true because of C, and
        /// listed {A} is true because of the count.
        /// </summary>
        private Boolean ServerListChanged
        {
            get 
            {
                return mServers.Any(server => !(SpaceClaimAddIn.Addin.Settings.ServersSettings.Any(settingsServer => (settingsServer.Location == server.Location)))) ||
                       !(mServers.Count == SpaceClaimAddIn.Addin.Settings.ServersSettings.Count);
            }
        }

        /// <summary>
        /// Data source of the list box. LoadSettings fills it with the saved entries themselves,
        /// not copies, so updateServer changes them in place.
        /// </summary>
        private BindingList<ServerSettings> mServers = new BindingList<ServerSettings>();
        /// <summary>
        /// The selected entry, or null when nothing is selected or the selection is not a
        /// ServerSettings.
        /// </summary>
        private ServerSettings ActiveServer
        {
            get 
            {
                if (mServerList.SelectedItem is ServerSettings)
                {
                    return mServerList.SelectedItem as ServerSettings;
                }
                else 
                {
                    return null;
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// InitializeComponent must run before anything touches controls. Events are attached
        /// before LoadSettings so that selection changes raised while the bound list fills reach
        /// the selection handler, which loads the chosen entry into the controls.
        /// </summary>
        public SettingsForm()
        {
            InitializeComponent();
            LocalizeDialog();
            AttachEvents();
            LoadSettings();
            this.ActiveControl = mServerLocation_txt;
        }

        /// <summary>
        /// Each text change recomputes whether Apply is enabled; errors are only traced, so typing
        /// never raises.
        /// </summary>
        private void textBoxes_TextChanged(object sender, EventArgs e)
        {
            try
            {
                updateApplyButtonEnabled();
            }
            catch (System.Exception ex)
            {
                Log.Trace(ex);
            }
        }

        private void checkBoxes_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                updateApplyButtonEnabled();
            }
            catch (System.Exception ex)
            {
                Log.Trace(ex);
            }
        }

        /// <summary>
        /// Runs on every selection change. If the controls hold edits to an entry still in
        /// mServers, the user is asked. No reselects that entry; Yes loads the new selection, and
        /// the edits are not written back. A removed entry is not asked about.
        /// </summary>
        private void mServerList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                using (new EventBlocker(this))
                {
                    //If all server settings has changed, we giving the user option to save his entries
                    if (SettingsChanged && mLastActiveServer != null && mServers.Contains(mLastActiveServer))
                    {
                        if (MessageBox.Show(Properties.Resources.SettingsForm_SettingsChangedWarning,
                                            Properties.Resources.SettingsForm_WarningTitle,
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Warning) == DialogResult.No)
                        {
                            //if user does not want to save changes, we return last selected item
                            mServerList.SelectedItem = mLastActiveServer;
                            mRemoveServer_btn.Enabled = (ActiveServer != null);
                            updateApplyButtonEnabled();
                            return;
                        }
                    }

                    //Activate clicked server
                    activateServer(ActiveServer);

                    // mLastActiveServer changes only after activateServer, so the text events
                    // raised while the controls refill still compare against the old entry; the
                    // last updateApplyButtonEnabled runs once the new entry is recorded.
                    mRemoveServer_btn.Enabled = (ActiveServer != null);
                    mLastActiveServer = ActiveServer;
                }
                updateApplyButtonEnabled();
            }
            catch (System.Exception ex)
            {
                Log.Trace(ex);
            }
        }

        /// <summary>
        /// Closes only when applySettings reports success. A validation failure, a Cancel answer to
        /// the create-folder prompt or any other error keeps the dialog open.
        /// </summary>
        private void mOk_btn_Click(object sender, EventArgs e)
        {
            try
            {
                if (applySettings())
                {
                    Close();
                }
            }
            catch (CancelException)
            {
            }
            catch (System.Exception ex)
            {
                Log.Trace(ex);
            }
        }

        private void mCancel_btn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Same as OK without closing. CancelException means the user cancelled folder creation and
        /// needs no message.
        /// </summary>
        private void mApply_btn_Click(object sender, EventArgs e)
        {
            try
            {
                applySettings();
            }
            catch (CancelException)
            {
            }
            catch (System.Exception ex)
            {
                Log.Trace(ex);
            }
        }

        /// <summary>
        /// The new entry joins mServers and the bound list at once, but reaches the saved settings
        /// only on Apply or OK.
        /// </summary>
        private void mAddServer_btn_Click(object sender, EventArgs e)
        {
            var newItem = new ServerSettings();
            newItem.Location = DEFAULT_SERVER_LOCATION;

            mServers.Add(newItem);
            // With one entry, the binding may already have selected it; clearing first makes the
            // next assignment a real change, so the selection handler loads it.
            if (mServers.Count == 1)
            {
                mServerList.SelectedItem = null;
            }
            mServerList.SelectedItem = newItem;
        }

        private void mRemoveServer_btn_Click(object sender, EventArgs e)
        {
            if (ActiveServer != null)
            {
                int currentIndex = mServers.IndexOf(ActiveServer);

                mServers.Remove(ActiveServer);

                // Selects the entry that moved into the removed entry's index, or the new last
                // entry if the removed one was last. Setting -1 first forces a change event even
                // when the index stays the same: removing index 1 of 3 leaves index 1 selected,
                // now on another entry.
                if (mServers.Count > currentIndex)
                {
                    mServerList.SelectedIndex = -1;
                    mServerList.SelectedIndex = currentIndex;
                }
                else
                {
                    if (mServers.Any())
                    {
                        mServerList.SelectedIndex = -1;
                        mServerList.SelectedIndex = mServers.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// The chosen path replaces the draft folder text only when the dialog ends with OK.
        /// </summary>
        private void mBrowse_btn_Click(object sender, EventArgs e)
        {
            using (var fdb = new FolderBrowserDialog())
            {
                if (fdb.ShowDialog() == DialogResult.OK)
                {
                    mDraftFolder_text.Text = fdb.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Asks for credentials for the selected entry's location; a cancelled prompt leaves the
        /// current credentials in place.
        /// </summary>
        private void mGetCredentials_btn_Click(object sender, EventArgs e)
        {
            try
            {
                UserCredentials = Utils.Credential.GetCredentialsFromUser(this.ActiveServer.Location, new IntPtr?(Handle));
            }
            catch(Utils.UserCanceledException)
            {
            }
            updateApplyButtonEnabled();
        }

        /// <summary>
        /// Tests what the controls hold now, not the saved entry: a new server object is built from
        /// the location text and connected with the credentials from the controls. A Connect that
        /// returns without a Connected status is reported the same way as refused credentials.
        /// </summary>
        private void mTestConnection_btn_Click(object sender, EventArgs e)
        {
            try
            {
                IServer newServer = new ServerFactory().GetServer(mServerLocation_txt.Text);

                var credential = UserCredentials;

                newServer.Connect(credential);

                if (newServer.Status == eServerStatus.Connected)
                {
                    MessageBox.Show(String.Format(Properties.Resources.SettingsForm_ConnectedToServer, newServer.Name),
                           newServer.Name,
                           MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    throw new UnauthorizedException();
                }
            }
            catch (UnauthorizedException)
            {
                MessageBox.Show(Properties.Resources.SettingsForm_InvalidCredentials,
                               mServerLocation_txt.Text,
                               MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (ServerNotFoundException)
            {
                MessageBox.Show(String.Format(Properties.Resources.WorkSpaceForm_ServerNotFound, mServerLocation_txt.Text),
                                mServerLocation_txt.Text,
                               MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch(Exception ex)
            {
                MessageBox.Show(String.Format(Properties.Resources.SettingsForm_FailedToConnected, mServerLocation_txt.Text),
                               mServerLocation_txt.Text,
                               MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Log.Trace(ex);
            }
        }

        /// <summary>
        /// Both radios share this handler, so one switch runs it twice. The credential boxes are
        /// editable only with custom credentials.
        /// </summary>
        private void Auth_radio_CheckedChanged(object sender, EventArgs e)
        {
            if (mWindowsAuth_radio.Checked)
            {
                mCredentials_pnl.Enabled = false;
            }
            else
            {
                mCredentials_pnl.Enabled = true;
            }

            updateApplyButtonEnabled();
        }

        private void mPassword_txt_GotFocus(object sender, EventArgs e)
        {
            // Selecting everything lets a newly typed password replace the masked one.
            mPassword_txt.SelectAll();
        }

        /// <summary>
        /// Rejects a location already used by another entry by comparing the text, ignoring case,
        /// with each list item's string form; setting Cancel keeps focus in the box. Nothing is
        /// checked when no entry is selected.
        /// </summary>
        private void ServerLocation_txt_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var serverTextBox = sender as TextBox;

            var activeServer = ActiveServer;
            if (activeServer == null)
            {
                return;
            }
            //We shouldn't have the same locations for server entries
            foreach (var server in mServerList.Items)
            {
                if (serverTextBox.Text.Equals(server.ToString(), StringComparison.OrdinalIgnoreCase)
                    && (server != activeServer))
                {
                    MessageBox.Show(Properties.Resources.SettingsForm_ErrorServerAlreadyExists,
                                        Properties.Resources.Addin_MsgBoxTitle,
                                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    e.Cancel = true;
                    break;
                }
            }
        } 
        [AttachEvents]
        void AttachEvents()
        {
            mServerList.SelectedIndexChanged += mServerList_SelectedIndexChanged;

            mServerLocation_txt.TextChanged += textBoxes_TextChanged;
            mDraftFolder_text.TextChanged += textBoxes_TextChanged;
            mUsername_txt.TextChanged += textBoxes_TextChanged;
            mPassword_txt.TextChanged += textBoxes_TextChanged;

            mWindowsAuth_radio.CheckedChanged += Auth_radio_CheckedChanged;
            mCustomCred_radio.CheckedChanged += Auth_radio_CheckedChanged;

            mStartupConnect_chk.CheckedChanged += checkBoxes_CheckedChanged;
            mAllReferences_chk.CheckedChanged += checkBoxes_CheckedChanged;

            mPassword_txt.GotFocus += mPassword_txt_GotFocus;
        }

        /// <summary>
        /// Removes the list, location, draft folder and check box handlers; the user name,
        /// password, radio and password focus handlers stay attached.
        /// </summary>
        [DetachEvents]
        void detachEvents()
        {
            mServerList.SelectedIndexChanged -= mServerList_SelectedIndexChanged;

            mServerLocation_txt.TextChanged -= textBoxes_TextChanged;
            mDraftFolder_text.TextChanged -= textBoxes_TextChanged;

            mStartupConnect_chk.CheckedChanged -= checkBoxes_CheckedChanged;
            mAllReferences_chk.CheckedChanged -= checkBoxes_CheckedChanged;
        }

        private void LoadSettings()
        {
            if (mServerList == null )
            {
                Utils.Log.Trace("SettingsForm::LoadSettings() mServerList == null ");
            }
            if (mServers == null)
            {
                Utils.Log.Trace("SettingsForm::LoadSettings() mServers == null ");
            }
            if (SpaceClaimAddIn.Addin == null)
            {
                Utils.Log.Trace("SettingsForm::LoadSettings() SpaceClaimAddIn.Addin == null ");
            }
            if (SpaceClaimAddIn.Addin.Settings == null)
            {
                Utils.Log.Trace("SettingsForm::LoadSettings() SpaceClaimAddIn.Addin.Settings == null ");
            }
            if (SpaceClaimAddIn.Addin.Settings.ServersSettings == null)
            {
                Utils.Log.Trace("SettingsForm::LoadSettings() SpaceClaimAddIn.Addin.Settings.ServersSettings == null ");
            }

            // Items can only be changed while no DataSource is set, so they are cleared before
            // binding.
            mServerList.Items.Clear();
            mServerList.DataSource = mServers;
            mServers.Clear();

            // The saved objects themselves are added, so later edits through updateServer reach
            // Addin.Settings before Save.
            foreach (ServerSettings server in SpaceClaimAddIn.Addin.Settings.ServersSettings)
            {
                mServers.Add(server);
            }
        }

        /// <summary>
        /// Replaces the designer's texts with resource strings. The tooltip object is not added to
        /// components.
        /// </summary>
        private void LocalizeDialog()
        {
            var tt = new System.Windows.Forms.ToolTip();

            this.Text = Properties.Resources.SettingsForm_Caption;
            mLocation_lbl.Text = Properties.Resources.SettingsForm_SpecifySharePoint;
            mDraftFolder_lbl.Text = Properties.Resources.SettingsForm_DraftFolder;

            tt.SetToolTip(mStartupConnect_chk, Properties.Resources.SettingsForm_ConnectToSPWhenever);
            tt.SetToolTip(mAllReferences_chk, Properties.Resources.SettingsForm_AlwaysSelectAllRefs);

            mStartupConnect_chk.Text = Properties.Resources.SettingsForm_AlwaysConnect;
            mAllReferences_chk.Text = Properties.Resources.SettingsForm_AlwaysSelectAllRefs;

            mWindowsAuth_radio.Text = Properties.Resources.SettingsForm_UseWindowsAuth;
            mCustomCred_radio.Text = Properties.Resources.SettingsForm_UseCustomAuth;
            mUsername_lbl.Text = Properties.Resources.SettingsForm_UserName;
            mPassword_lbl.Text = Properties.Resources.SettingsForm_Password;
            mTestConnection_btn.Text = Properties.Resources.SettingsForm_TestConnection;


            mOk_btn.Text = Properties.Resources.Button_OK;
            mCancel_btn.Text = Properties.Resources.Button_Cancel;
            mApply_btn.Text = Properties.Resources.Button_Apply;

            mBrowse_btn.Text = Properties.Resources.Button_Browse;
        

            mRemoveServer_btn.ToolTipText = Properties.Resources.SettingsForm_ServerRemove;
            mAddServer_btn.ToolTipText = Properties.Resources.SettingsForm_ServerAdd;
        }

        /// <summary>
        /// Copies an entry into the controls, or, given null, empties them and disables the
        /// settings panel. Each assignment can raise the text and check handlers, which refresh
        /// Apply.
        /// </summary>
        private void activateServer(ServerSettings server)
        {
            if (server != null)
            {
                mServerSettings_pnl.Enabled = true;
                mRemoveServer_btn.Enabled = true;

                mServerLocation_txt.Text = server.Location;
                mDraftFolder_text.Text = server.DraftFolder;

                mStartupConnect_chk.Checked = server.ConnectOnStartUp;
                mAllReferences_chk.Checked = server.AlwaysSelectAllReferences;

                UserCredentials = server.Credential;
            }
            else
            {
                mServerSettings_pnl.Enabled = false;
                mRemoveServer_btn.Enabled = false;

                mServerLocation_txt.Text = String.Empty;
                mDraftFolder_text.Text = String.Empty;

                mStartupConnect_chk.Checked = false;
                mAllReferences_chk.Checked = false;

                UserCredentials = null;
            }
        }
           
        /// <summary>
        /// Both validations run before any field is written, so a rejected folder or location
        /// leaves the entry unchanged. ResetItem makes the bound list show the new values, such as
        /// a changed location.
        /// </summary>
        private void updateServer(ServerSettings server)
        {
            //validate data
            validateFolder(mDraftFolder_text.Text);
            validateServerLocation(mServerLocation_txt.Text);

            //update
            server.Location = mServerLocation_txt.Text;
            server.DraftFolder =  mDraftFolder_text.Text;
            server.ConnectOnStartUp = mStartupConnect_chk.Checked;
            server.AlwaysSelectAllReferences = mAllReferences_chk.Checked;

            server.Credential = UserCredentials;

            if (mServerList.Items.Contains(server))
            {
                mServers.ResetItem(mServers.IndexOf(server));
            }
        }
        /// <summary>
        /// Checks, in order, that the path is absolute and normalized, that it neither contains nor
        /// lies inside another entry's draft folder, and that it exists or may be created. Each
        /// failure shows a message before the exception leaves.
        /// </summary>
        private void validateFolder(string path)
        {
            try
            {
                //checking normalization
                var info = new DirectoryInfo(path);
                // DirectoryInfo resolves a relative path against the current directory, so Drafts
                // becomes a full path that differs from the text and is rejected. The comparison
                // ignores case.
                if (info.FullName.ToLower().MakeEndWithSeparator(true) != path.ToLower().MakeEndWithSeparator(true))
                {
                    throw new FolderRelativePathException();
                }
                //check intersections
                foreach (var server in mServers)
                {
                    if (server != ActiveServer)
                    {
                        // Nesting either way counts: C:\Cad and C:\Cad\Proj clash whichever entry
                        // holds which. The selected entry is skipped because it is the one being
                        // edited.
                        if (server.DraftFolder.ToLower().MakeEndWithSeparator(true).StartsWith(path.ToLower().MakeEndWithSeparator(true))
                            || path.ToLower().MakeEndWithSeparator(true).StartsWith(server.DraftFolder.ToLower().MakeEndWithSeparator(true)))
                        {
                            throw new FolderIntersectionException()
                            {
                                FirstFolder = path,
                                SecondServer = server
                            };
                        }
                    }
                }

                //checking if directory exists
                if (!info.Exists)
                {
                    var result = MessageBox.Show(String.Format(Properties.Resources.SettingsForm_CreateFolder, path),
                                        Properties.Resources.Button_Apply,
                                        MessageBoxButtons.YesNoCancel,
                                        MessageBoxIcon.Question);
                    // Yes creates the folder, No accepts the missing folder and goes on, and
                    // Cancel aborts the whole apply.
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        info.Create();
                    }

                    if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        throw new CancelException();
                    }
                }

            }
            catch (FolderRelativePathException)
            {
                showErrorMessageBox(Properties.Resources.SettingsForm_ErrorRelativePath, path);
                throw;
            }
            catch (System.Security.SecurityException)
            {
                showErrorMessageBox(Properties.Resources.SettingsForm_ErrorSecurity, path);
                throw;
            }
            catch (FolderIntersectionException ex)
            {
                showErrorMessageBox(Properties.Resources.SettingsForm_ErrorIntersectingFolders, 
                                                  ex.FirstFolder, ex.SecondServer.DraftFolder, ex.SecondServer.Location);
                throw;
            }
            
            catch (CancelException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Unexpected errors are wrapped in ValidationException, which applySettings treats
                // as a failed apply; only argument, I/O and unsupported-path errors also show the
                // invalid path message.
                if ((ex is ArgumentException)
                    || (ex is IOException)
                    || (ex is NotSupportedException))
                {
                    showErrorMessageBox(Properties.Resources.SettingsForm_ErrorInvalidPath, path);
                }

                throw new ValidationException(ex);
            }
            
        }

        /// <summary>
        /// Only checks that the factory accepts the location; no connection is made. Any failure
        /// shows the same message and becomes InvalidServerNameException.
        /// </summary>
        private void validateServerLocation(string location)
        {
            try
            {
                ServerFactory factory = new ServerFactory();
                IServer server = factory.GetServer(location);
            }
            catch (ServerNotFoundException ex)
            {
                showErrorMessageBox(Properties.Resources.SettingsForm_ErrorServerLocation, location);
                throw new InvalidServerNameException(ex);
            }
            catch (Exception ex)
            {
                showErrorMessageBox(Properties.Resources.SettingsForm_ErrorServerLocation, location);
                Utils.Log.Trace("Unknown validation exception");
                Utils.Log.Trace(ex);
                throw new InvalidServerNameException(ex);
            }
        }

        /// <summary>
        /// The message is a format string whose placeholders take the parameters in order.
        /// </summary>
        private void showErrorMessageBox(string message, params string[] parameters)
        {
            MessageBox.Show(string.Format(message, parameters), 
                            Properties.Resources.Addin_MsgBoxTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Stop);

        }

        /// <summary>
        /// Writes the selected entry, then syncs and saves. ValidationException yields false; other
        /// exceptions reach the button handler.
        /// </summary>
        private bool applySettings()
        {
            try
            {
                //update last selected server
                if (ActiveServer != null)
                {
                    updateServer(ActiveServer);
                }

                updateProductSettings();
                return true;
            }

            catch (ValidationException ex)
            {
                Utils.Log.Trace(new Exception ("Invalid server settings.", ex));
                return false;
            }
        }

        /// <summary>
        /// Syncs by Location. Saved entries whose Location no longer appears in the list are
        /// removed, then listed entries with no saved match are added. Errors are traced and
        /// swallowed, so the apply still counts as done.
        /// </summary>
        private void updateProductSettings()
        {
            try
            {
                var newServerList = new System.Collections.Generic.List<string>();
                foreach (ServerSettings server in mServerList.Items)
                {
                    newServerList.Add(server.Location);
                }

                //remove unused entries
                foreach (ServerSettings item in SpaceClaimAddIn.Addin.Settings.ServersSettings.ToArray())
                {
                    if (!newServerList.Contains(item.Location))
                    {
                        SpaceClaimAddIn.Addin.Settings.ServersSettings.Remove(item);
                    }
                }
                
                //add new entries
                foreach (ServerSettings server in mServerList.Items)
                {
                    // A null from the location indexer is taken as a missing entry, so the listed
                    // object itself is added.
                    if (SpaceClaimAddIn.Addin.Settings.ServersSettings[server.Location] == null)
                    {
                        SpaceClaimAddIn.Addin.Settings.ServersSettings.Add(server);
                    }
                }
                // Runs after the sync, so with the list and controls matching the saved state,
                // Apply turns off.
                updateApplyButtonEnabled();
                AddinSettings.Save(SpaceClaimAddIn.Addin.Settings);
            }
            catch (Exception ex)
            {
                Log.Trace("Failed to update product settings");
                Log.Trace(ex);
            }
        }

        /// <summary>
        /// Apply stays on while the controls differ from their entry or the list differs from the
        /// saved settings.
        /// </summary>
        private void updateApplyButtonEnabled()
        {
            mApply_btn.Enabled = (SettingsChanged || ServerListChanged);
        }

        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the dialog. The settings panel, credentials panel and Apply start disabled
        /// until a selection, the custom credentials radio or an edit enables them. Cancel is the
        /// form's CancelButton, so Escape closes the dialog. The button panel is a local control
        /// held only through the form's Controls.
        /// </summary>
        private void InitializeComponent()
        {
            mApply_btn = new System.Windows.Forms.Button();
            mOk_btn = new System.Windows.Forms.Button();
            mCancel_btn = new System.Windows.Forms.Button();
            mServer_pnl = new System.Windows.Forms.Panel();
            mServerList = new System.Windows.Forms.ListBox();
            mServerAction_strip = new System.Windows.Forms.ToolStrip();
            mAddServer_btn = new System.Windows.Forms.ToolStripButton();
            mRemoveServer_btn = new System.Windows.Forms.ToolStripButton();
            mServerSettings_pnl = new System.Windows.Forms.Panel();
            mConnection_grp = new System.Windows.Forms.GroupBox();
            mCredentials_pnl = new System.Windows.Forms.Panel();
            mUsername_txt = new System.Windows.Forms.TextBox();
            mPassword_txt = new System.Windows.Forms.MaskedTextBox();
            mUsername_lbl = new System.Windows.Forms.Label();
            mPassword_lbl = new System.Windows.Forms.Label();
            mTestConnection_btn = new System.Windows.Forms.Button();
            mCustomCred_radio = new System.Windows.Forms.RadioButton();
            mWindowsAuth_radio = new System.Windows.Forms.RadioButton();
            mLocation_lbl = new System.Windows.Forms.Label();
            mServerLocation_txt = new System.Windows.Forms.TextBox();
            mDraftFolder_lbl = new System.Windows.Forms.Label();
            mDraftFolder_text = new System.Windows.Forms.TextBox();
            mBrowse_btn = new System.Windows.Forms.Button();
            mStartupConnect_chk = new System.Windows.Forms.CheckBox();
            mAllReferences_chk = new System.Windows.Forms.CheckBox();

            var mActionButtons_pnl = new System.Windows.Forms.Panel();
            mActionButtons_pnl.SuspendLayout();

            mServer_pnl.SuspendLayout();
            mServerAction_strip.SuspendLayout();
            mServerSettings_pnl.SuspendLayout();

            mConnection_grp.SuspendLayout();
            mCredentials_pnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // mActionButtons_pnl
            //
            mActionButtons_pnl.Controls.Add(this.mApply_btn);
            mActionButtons_pnl.Controls.Add(this.mOk_btn);
            mActionButtons_pnl.Controls.Add(this.mCancel_btn);
            mActionButtons_pnl.Dock = System.Windows.Forms.DockStyle.Bottom;
            mActionButtons_pnl.Location = new System.Drawing.Point(177, 328);
            mActionButtons_pnl.Name = "mActionButtons_pnl";
            mActionButtons_pnl.Size = new System.Drawing.Size(406, 48);
            mActionButtons_pnl.TabIndex = 13;
            // 
            // mApply_btn
            // 
            this.mApply_btn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.mApply_btn.Enabled = false;
            this.mApply_btn.Location = new System.Drawing.Point(308, 13);
            this.mApply_btn.Name = "mApply_btn";
            this.mApply_btn.Size = new System.Drawing.Size(90, 23);
            this.mApply_btn.TabIndex = 16;
            this.mApply_btn.Text = "Apply";
            this.mApply_btn.UseVisualStyleBackColor = true;
            this.mApply_btn.Click += new System.EventHandler(this.mApply_btn_Click);
            // 
            // mOk_btn
            // 
            this.mOk_btn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.mOk_btn.Location = new System.Drawing.Point(116, 13);
            this.mOk_btn.Name = "mOk_btn";
            this.mOk_btn.Size = new System.Drawing.Size(90, 23);
            this.mOk_btn.TabIndex = 14;
            this.mOk_btn.Text = "OK";
            this.mOk_btn.UseVisualStyleBackColor = true;
            this.mOk_btn.Click += new System.EventHandler(this.mOk_btn_Click);
            // 
            // mCancel_btn
            // 
            this.mCancel_btn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.mCancel_btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancel_btn.Location = new System.Drawing.Point(212, 13);
            this.mCancel_btn.Name = "mCancel_btn";
            this.mCancel_btn.Size = new System.Drawing.Size(90, 23);
            this.mCancel_btn.TabIndex = 15;
            this.mCancel_btn.Text = "Cancel";
            this.mCancel_btn.UseVisualStyleBackColor = true;
            this.mCancel_btn.Click += new System.EventHandler(this.mCancel_btn_Click);
            // 
            // mServer_pnl
            // 
            this.mServer_pnl.Controls.Add(this.mServerList);
            this.mServer_pnl.Controls.Add(this.mServerAction_strip);
            this.mServer_pnl.Dock = System.Windows.Forms.DockStyle.Left;
            this.mServer_pnl.Location = new System.Drawing.Point(0, 0);
            this.mServer_pnl.Name = "mServer_pnl";
            this.mServer_pnl.Size = new System.Drawing.Size(177, 376);
            this.mServer_pnl.TabIndex = 11;
            // 
            // mServerList
            // 
            this.mServerList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mServerList.FormattingEnabled = true;
            this.mServerList.IntegralHeight = false;
            this.mServerList.Location = new System.Drawing.Point(0, 25);
            this.mServerList.Name = "mServerList";
            this.mServerList.Size = new System.Drawing.Size(177, 351);
            this.mServerList.TabIndex = 12;
            this.mServerList.TabStop = false;
            // 
            // mServerAction_strip
            // 
            this.mServerAction_strip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.mServerAction_strip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mAddServer_btn,
            this.mRemoveServer_btn});
            this.mServerAction_strip.Location = new System.Drawing.Point(0, 0);
            this.mServerAction_strip.Name = "mServerAction_strip";
            this.mServerAction_strip.Size = new System.Drawing.Size(177, 25);
            this.mServerAction_strip.TabIndex = 11;
            this.mServerAction_strip.Text = "toolStrip1";
            // 
            // mAddServer_btn
            // 
            this.mAddServer_btn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mAddServer_btn.Image = global::SpaceClaimAddIn.Properties.Resources.ServerAddImg;
            this.mAddServer_btn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mAddServer_btn.Name = "mAddServer_btn";
            this.mAddServer_btn.Size = new System.Drawing.Size(23, 22);
            this.mAddServer_btn.Text = "toolStripButton1";
            this.mAddServer_btn.Click += new System.EventHandler(this.mAddServer_btn_Click);
            // 
            // mRemoveServer_btn
            // 
            this.mRemoveServer_btn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mRemoveServer_btn.Enabled = false;
            this.mRemoveServer_btn.Image = global::SpaceClaimAddIn.Properties.Resources.ServerRemoveImg;
            this.mRemoveServer_btn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mRemoveServer_btn.Name = "mRemoveServer_btn";
            this.mRemoveServer_btn.Size = new System.Drawing.Size(23, 22);
            this.mRemoveServer_btn.Text = "toolStripButton2";
            this.mRemoveServer_btn.Click += new System.EventHandler(this.mRemoveServer_btn_Click);
            // 
            // mServerSettings_pnl
            // 
            this.mServerSettings_pnl.Controls.Add(this.mConnection_grp);
            this.mServerSettings_pnl.Controls.Add(this.mLocation_lbl);
            this.mServerSettings_pnl.Controls.Add(this.mServerLocation_txt);
            this.mServerSettings_pnl.Controls.Add(this.mDraftFolder_lbl);
            this.mServerSettings_pnl.Controls.Add(this.mDraftFolder_text);
            this.mServerSettings_pnl.Controls.Add(this.mBrowse_btn);
            this.mServerSettings_pnl.Controls.Add(this.mStartupConnect_chk);
            this.mServerSettings_pnl.Controls.Add(this.mAllReferences_chk);
            this.mServerSettings_pnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mServerSettings_pnl.Enabled = false;
            this.mServerSettings_pnl.Location = new System.Drawing.Point(177, 0);
            this.mServerSettings_pnl.Name = "mServerSettings_pnl";
            this.mServerSettings_pnl.Size = new System.Drawing.Size(406, 328);
            this.mServerSettings_pnl.TabIndex = 0;
            // 
            // mConnection_grp
            // 
            this.mConnection_grp.Controls.Add(this.mCredentials_pnl);
            this.mConnection_grp.Controls.Add(this.mTestConnection_btn);
            this.mConnection_grp.Controls.Add(this.mCustomCred_radio);
            this.mConnection_grp.Controls.Add(this.mWindowsAuth_radio);
            this.mConnection_grp.Location = new System.Drawing.Point(6, 147);
            this.mConnection_grp.Name = "mConnection_grp";
            this.mConnection_grp.Size = new System.Drawing.Size(397, 171);
            this.mConnection_grp.TabIndex = 6;
            this.mConnection_grp.TabStop = false;
            this.mConnection_grp.Text = "Log on to the server";
            // 
            // mCredentials_pnl
            // 
            this.mCredentials_pnl.Controls.Add(this.mUsername_txt);
            this.mCredentials_pnl.Controls.Add(this.mPassword_txt);
            this.mCredentials_pnl.Controls.Add(this.mUsername_lbl);
            this.mCredentials_pnl.Controls.Add(this.mPassword_lbl);
            this.mCredentials_pnl.Enabled = false;
            this.mCredentials_pnl.Location = new System.Drawing.Point(33, 75);
            this.mCredentials_pnl.Name = "mCredentials_pnl";
            this.mCredentials_pnl.Size = new System.Drawing.Size(364, 58);
            this.mCredentials_pnl.TabIndex = 9;
            // 
            // mUsername_txt
            // 
            this.mUsername_txt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mUsername_txt.Location = new System.Drawing.Point(71, 3);
            this.mUsername_txt.Name = "mUsername_txt";
            this.mUsername_txt.Size = new System.Drawing.Size(288, 22);
            this.mUsername_txt.TabIndex = 10;
            // 
            // mPassword_txt
            // 
            this.mPassword_txt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mPassword_txt.Location = new System.Drawing.Point(71, 31);
            this.mPassword_txt.Name = "mPassword_txt";
            this.mPassword_txt.Size = new System.Drawing.Size(288, 22);
            this.mPassword_txt.TabIndex = 11;
            this.mPassword_txt.UseSystemPasswordChar = true;
            // 
            // mUsername_lbl
            // 
            this.mUsername_lbl.AutoSize = true;
            this.mUsername_lbl.Location = new System.Drawing.Point(4, 8);
            this.mUsername_lbl.Name = "mUsername_lbl";
            this.mUsername_lbl.Size = new System.Drawing.Size(61, 13);
            this.mUsername_lbl.TabIndex = 16;
            this.mUsername_lbl.Text = "User name:";
            // 
            // mPassword_lbl
            // 
            this.mPassword_lbl.AutoSize = true;
            this.mPassword_lbl.Location = new System.Drawing.Point(4, 36);
            this.mPassword_lbl.Name = "mPassword_lbl";
            this.mPassword_lbl.Size = new System.Drawing.Size(56, 13);
            this.mPassword_lbl.TabIndex = 17;
            this.mPassword_lbl.Text = "Password:";
            // 
            // mTestConnection_btn
            // 
            this.mTestConnection_btn.Location = new System.Drawing.Point(14, 139);
            this.mTestConnection_btn.Name = "mTestConnection_btn";
            this.mTestConnection_btn.Size = new System.Drawing.Size(109, 24);
            this.mTestConnection_btn.TabIndex = 12;
            this.mTestConnection_btn.Text = "Test Connection";
            this.mTestConnection_btn.UseVisualStyleBackColor = true;
            this.mTestConnection_btn.Click += new System.EventHandler(this.mTestConnection_btn_Click);
            // 
            // mCustomCred_radio
            // 
            this.mCustomCred_radio.AutoSize = true;
            this.mCustomCred_radio.Location = new System.Drawing.Point(14, 52);
            this.mCustomCred_radio.Name = "mCustomCred_radio";
            this.mCustomCred_radio.Size = new System.Drawing.Size(137, 17);
            this.mCustomCred_radio.TabIndex = 8;
            this.mCustomCred_radio.TabStop = true;
            this.mCustomCred_radio.Text = "Use Custom Credentials";
            this.mCustomCred_radio.UseVisualStyleBackColor = true;
            // 
            // mWindowsAuth_radio
            // 
            this.mWindowsAuth_radio.AutoSize = true;
            this.mWindowsAuth_radio.Checked = true;
            this.mWindowsAuth_radio.Location = new System.Drawing.Point(14, 27);
            this.mWindowsAuth_radio.Name = "mWindowsAuth_radio";
            this.mWindowsAuth_radio.Size = new System.Drawing.Size(162, 17);
            this.mWindowsAuth_radio.TabIndex = 7;
            this.mWindowsAuth_radio.TabStop = true;
            this.mWindowsAuth_radio.Text = "Use Windows Authentication";
            this.mWindowsAuth_radio.UseVisualStyleBackColor = true;
            // 
            // mLocation_lbl
            // 
            this.mLocation_lbl.AutoSize = true;
            this.mLocation_lbl.Location = new System.Drawing.Point(13, 7);
            this.mLocation_lbl.Name = "mLocation_lbl";
            this.mLocation_lbl.Size = new System.Drawing.Size(81, 13);
            this.mLocation_lbl.TabIndex = 0;
            this.mLocation_lbl.Text = "Server location:";
            // 
            // mServerLocation_txt
            // 
            this.mServerLocation_txt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mServerLocation_txt.Location = new System.Drawing.Point(16, 26);
            this.mServerLocation_txt.Name = "mServerLocation_txt";
            this.mServerLocation_txt.Size = new System.Drawing.Size(381, 22);
            this.mServerLocation_txt.TabIndex = 1;
            this.mServerLocation_txt.Validating += new System.ComponentModel.CancelEventHandler(this.ServerLocation_txt_Validating);
            // 
            // mDraftFolder_lbl
            // 
            this.mDraftFolder_lbl.AutoSize = true;
            this.mDraftFolder_lbl.Location = new System.Drawing.Point(13, 54);
            this.mDraftFolder_lbl.Name = "mDraftFolder_lbl";
            this.mDraftFolder_lbl.Size = new System.Drawing.Size(62, 13);
            this.mDraftFolder_lbl.TabIndex = 2;
            this.mDraftFolder_lbl.Text = "Draft folder:";
            // 
            // mDraftFolder_text
            // 
            this.mDraftFolder_text.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mDraftFolder_text.Location = new System.Drawing.Point(16, 73);
            this.mDraftFolder_text.Name = "mDraftFolder_text";
            this.mDraftFolder_text.Size = new System.Drawing.Size(283, 22);
            this.mDraftFolder_text.TabIndex = 2;
            // 
            // mBrowse_btn
            // 
            this.mBrowse_btn.Location = new System.Drawing.Point(306, 72);
            this.mBrowse_btn.Name = "mBrowse_btn";
            this.mBrowse_btn.Size = new System.Drawing.Size(91, 23);
            this.mBrowse_btn.TabIndex = 3;
            this.mBrowse_btn.Text = "Browse";
            this.mBrowse_btn.UseVisualStyleBackColor = true;
            this.mBrowse_btn.Click += new System.EventHandler(this.mBrowse_btn_Click);
            // 
            // mStartupConnect_chk
            // 
            this.mStartupConnect_chk.AutoSize = true;
            this.mStartupConnect_chk.Location = new System.Drawing.Point(15, 101);
            this.mStartupConnect_chk.Name = "mStartupConnect_chk";
            this.mStartupConnect_chk.Size = new System.Drawing.Size(131, 17);
            this.mStartupConnect_chk.TabIndex = 4;
            this.mStartupConnect_chk.Text = "Autoconnect to server";
            this.mStartupConnect_chk.UseVisualStyleBackColor = true;
            // 
            // mAllReferences_chk
            // 
            this.mAllReferences_chk.AutoSize = true;
            this.mAllReferences_chk.Location = new System.Drawing.Point(15, 124);
            this.mAllReferences_chk.Name = "mAllReferences_chk";
            this.mAllReferences_chk.Size = new System.Drawing.Size(235, 17);
            this.mAllReferences_chk.TabIndex = 5;
            this.mAllReferences_chk.Text = "Check all referenced files in reference dialog";
            this.mAllReferences_chk.UseVisualStyleBackColor = true;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.mCancel_btn;
            this.ClientSize = new System.Drawing.Size(583, 376);
            this.Controls.Add(this.mServerSettings_pnl);
            this.Controls.Add(mActionButtons_pnl);
            this.Controls.Add(this.mServer_pnl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Settings";
            mActionButtons_pnl.ResumeLayout(false);
            this.mServer_pnl.ResumeLayout(false);
            this.mServer_pnl.PerformLayout();
            this.mServerAction_strip.ResumeLayout(false);
            this.mServerAction_strip.PerformLayout();
            this.mServerSettings_pnl.ResumeLayout(false);
            this.mServerSettings_pnl.PerformLayout();
            this.mConnection_grp.ResumeLayout(false);
            this.mConnection_grp.PerformLayout();
            this.mCredentials_pnl.ResumeLayout(false);
            this.mCredentials_pnl.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
