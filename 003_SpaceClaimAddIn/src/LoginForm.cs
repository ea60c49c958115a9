/*
 * Sign-in dialog. The constructor builds the controls, replaces the designer captions with
 * resource strings and fills the server drop-down with the Location of each entry in
 * Addin.Settings. The Sign in button closes the dialog only when ConnectToVault returns true.
 */
using System;
using System.Windows.Forms;

namespace SpaceClaimAddIn
{
    internal partial class LoginForm : Form
    { 
        #region Constructor
        public LoginForm()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because it writes to controls created there.
            LocalizeDialog();
            FillControls();
        }
        #endregion

        #region Handlers

        private void SignInBtn_Click(object sender, EventArgs e)
        {
            if (ConnectToVault())
            {
                Close();
            }
        }
        #endregion

        #region Private methods

        private bool ConnectToVault()
        {
            return false;
        }

        // Fills list of server locations.
        private void FillControls()
        {
            AddinSettings settings = Addin.Settings;
            
            // Clearing first keeps repeated calls from duplicating entries.
            mServerLocationBox.Items.Clear();
            foreach (ServerSettings ss in settings.ServersSettings)
            {
                // Entries follow the collection order. The drop-down list style limits the user to
                // these locations.
                mServerLocationBox.Items.Add(ss.Location);
            }
        }
        #endregion

        private void LocalizeDialog()
        {
            Text = global::SpaceClaimAddIn.Properties.Resources.LoginForm_Caption;
            mServerLocationLabel.Text = global::SpaceClaimAddIn.Properties.Resources.LoginForm_ServerLocation;
            mUserNameLabel.Text = global::SpaceClaimAddIn.Properties.Resources.LoginForm_UserName;
            mPasswordLabel.Text = global::SpaceClaimAddIn.Properties.Resources.LoginForm_Password;
            mSignInBtn.Text = global::SpaceClaimAddIn.Properties.Resources.LoginForm_SignIn;
        }
    }
}
