namespace SpaceClaimAddIn
{
    partial class LoginForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.mServerLocationLabel = new System.Windows.Forms.Label();
            this.mServerLocationBox = new System.Windows.Forms.ComboBox();
            this.mPictureBox = new System.Windows.Forms.PictureBox();
            this.mUserNameBox = new System.Windows.Forms.TextBox();
            this.mUserNameLabel = new System.Windows.Forms.Label();
            this.mPasswordLabel = new System.Windows.Forms.Label();
            this.mPasswordBox = new System.Windows.Forms.TextBox();
            this.mSignInBtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // mServerLocationLabel
            // 
            this.mServerLocationLabel.AutoSize = true;
            this.mServerLocationLabel.Location = new System.Drawing.Point(12, 9);
            this.mServerLocationLabel.Name = "mServerLocationLabel";
            this.mServerLocationLabel.Size = new System.Drawing.Size(172, 13);
            this.mServerLocationLabel.TabIndex = 0;
            this.mServerLocationLabel.Text = "Specify SharePoint server location:";
            // 
            // mServerLocationBox
            // 
            this.mServerLocationBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mServerLocationBox.FormattingEnabled = true;
            this.mServerLocationBox.Location = new System.Drawing.Point(12, 25);
            this.mServerLocationBox.Name = "mServerLocationBox";
            this.mServerLocationBox.Size = new System.Drawing.Size(315, 21);
            this.mServerLocationBox.TabIndex = 1;
            // 
            // mPictureBox
            // 
            this.mPictureBox.Image = global::SpaceClaimAddIn.Properties.Resources.UserImg;
            this.mPictureBox.Location = new System.Drawing.Point(15, 52);
            this.mPictureBox.Name = "mPictureBox";
            this.mPictureBox.Size = new System.Drawing.Size(76, 72);
            this.mPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.mPictureBox.TabIndex = 2;
            this.mPictureBox.TabStop = false;
            // 
            // mUserNameBox
            // 
            this.mUserNameBox.Location = new System.Drawing.Point(97, 65);
            this.mUserNameBox.Name = "mUserNameBox";
            this.mUserNameBox.Size = new System.Drawing.Size(230, 20);
            this.mUserNameBox.TabIndex = 3;
            // 
            // mUserNameLabel
            // 
            this.mUserNameLabel.AutoSize = true;
            this.mUserNameLabel.Location = new System.Drawing.Point(97, 49);
            this.mUserNameLabel.Name = "mUserNameLabel";
            this.mUserNameLabel.Size = new System.Drawing.Size(61, 13);
            this.mUserNameLabel.TabIndex = 4;
            this.mUserNameLabel.Text = "User name:";
            // 
            // mPasswordLabel
            // 
            this.mPasswordLabel.AutoSize = true;
            this.mPasswordLabel.Location = new System.Drawing.Point(97, 88);
            this.mPasswordLabel.Name = "mPasswordLabel";
            this.mPasswordLabel.Size = new System.Drawing.Size(56, 13);
            this.mPasswordLabel.TabIndex = 5;
            this.mPasswordLabel.Text = "Password:";
            // 
            // mPasswordBox
            // 
            this.mPasswordBox.Location = new System.Drawing.Point(97, 104);
            this.mPasswordBox.Name = "mPasswordBox";
            this.mPasswordBox.Size = new System.Drawing.Size(230, 20);
            this.mPasswordBox.TabIndex = 6;
            this.mPasswordBox.UseSystemPasswordChar = true;
            // 
            // mSignInBtn
            // 
            this.mSignInBtn.Location = new System.Drawing.Point(234, 133);
            this.mSignInBtn.Name = "mSignInBtn";
            this.mSignInBtn.Size = new System.Drawing.Size(93, 23);
            this.mSignInBtn.TabIndex = 7;
            this.mSignInBtn.Text = "Sign in";
            this.mSignInBtn.UseVisualStyleBackColor = true;
            this.mSignInBtn.Click += new System.EventHandler(this.SignInBtn_Click);
            // 
            // LoginForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(337, 166);
            this.Controls.Add(this.mSignInBtn);
            this.Controls.Add(this.mPasswordBox);
            this.Controls.Add(this.mPasswordLabel);
            this.Controls.Add(this.mUserNameLabel);
            this.Controls.Add(this.mUserNameBox);
            this.Controls.Add(this.mPictureBox);
            this.Controls.Add(this.mServerLocationBox);
            this.Controls.Add(this.mServerLocationLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Login";
            ((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label mServerLocationLabel;
        private System.Windows.Forms.ComboBox mServerLocationBox;
        private System.Windows.Forms.PictureBox mPictureBox;
        private System.Windows.Forms.TextBox mUserNameBox;
        private System.Windows.Forms.Label mUserNameLabel;
        private System.Windows.Forms.Label mPasswordLabel;
        private System.Windows.Forms.TextBox mPasswordBox;
        private System.Windows.Forms.Button mSignInBtn;
    }
}
