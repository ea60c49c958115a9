/*
 * Provides a small modal progress window with an image, a message, a file name and a Cancel
 * button, and no usable close box. Callers poll IsCanceled. Load clears the flag; the Cancel
 * button and any closing of the form set it. The Shown handler sets
 * WaitFormHelper.sIsAlreadyShown, which WaitFormHelper.Start waits on. The text properties are
 * write-only and update the labels or the caption directly.
 */
using System;
using System.Windows.Forms;

namespace SpaceClaimAddIn.UI
{
public class WaitForm : Form
{
    public bool IsCanceled = false;
    private const int CP_NOCLOSE_BUTTON = 0x200;

    #region viewModel
    public WaitForm()
	{
		InitializeComponent();

        mFileNameLabel.Text = string.Empty;
        mTextLabel.Text = string.Empty;
        Text = string.Empty;
    }

    public string Caption
    {
        set { Text = value; }
    }
    public string MainText
    {
        set { mTextLabel.Text = value; }
    }
    public string CurrentFileName
    {
        set { mFileNameLabel.Text = value; }
    }
    #endregion

    void OnCancelButton_Click(object sender, EventArgs e)
    {
        // The button is disabled and its text changed, so a second press cannot happen while the
        // caller notices the flag.
        IsCanceled = true;
        mCancelButton.Text = global::SpaceClaimAddIn.Properties.Resources
                                                   .WaitDialog_Button_Cancelling;
        mCancelButton.Enabled = false;
    }

    void OnWaitForm_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Any close, including one from code, leaves the flag set. The button is enabled again for
        // the next time the form is shown.
        IsCanceled = true;
        mCancelButton.Enabled = true;
    }

    void OnWaitForm_Load(object sender, EventArgs e)
    {
        // Load resets the flag, so an earlier cancel does not carry over into a new showing.
        IsCanceled = false;
        mCancelButton.Text = Properties.Resources.Button_Cancel;
        this.Activate();
    }

    private void WaitForm_Shown(object sender, EventArgs e)
    {
        WaitFormHelper.sIsAlreadyShown = true;
        this.Activate();
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams newParams = base.CreateParams;
            // Adds the no-close class style to the creation parameters, so the title-bar close
            // command is disabled and the form closes only from code.
            newParams.ClassStyle |= CP_NOCLOSE_BUTTON;
            return newParams;
        }
    } 

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.mLoadingPictureBox = new System.Windows.Forms.PictureBox();
        this.mTextLabel = new System.Windows.Forms.Label();
        this.mCancelButton = new System.Windows.Forms.Button();
        this.mFileNameLabel = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.mLoadingPictureBox)).BeginInit();
        this.SuspendLayout();
        // 
        // mLoadingPictureBox
        // 
        this.mLoadingPictureBox.Image = global::SpaceClaimAddIn.Properties.Resources.LoadImg;
        this.mLoadingPictureBox.InitialImage = global::SpaceClaimAddIn.Properties.Resources.LoadImg;
        this.mLoadingPictureBox.Location = new System.Drawing.Point(12, 12);
        this.mLoadingPictureBox.Name = "mLoadingPictureBox";
        this.mLoadingPictureBox.Size = new System.Drawing.Size(69, 62);
        this.mLoadingPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
        this.mLoadingPictureBox.TabIndex = 0;
        this.mLoadingPictureBox.TabStop = false;
        // 
        // mTextLabel
        // 
        this.mTextLabel.AutoSize = true;
        this.mTextLabel.Location = new System.Drawing.Point(87, 12);
        this.mTextLabel.Name = "mTextLabel";
        this.mTextLabel.Size = new System.Drawing.Size(185, 13);
        this.mTextLabel.TabIndex = 1;
        this.mTextLabel.Text = "Please wait for operation is completed";
        // 
        // mCancelButton
        // 
        this.mCancelButton.Location = new System.Drawing.Point(294, 51);
        this.mCancelButton.Name = "mCancelButton";
        this.mCancelButton.Size = new System.Drawing.Size(75, 23);
        this.mCancelButton.TabIndex = 2;
        this.mCancelButton.Text = "Cancel";
        this.mCancelButton.UseVisualStyleBackColor = true;
        this.mCancelButton.Click += new System.EventHandler(this.OnCancelButton_Click);
        // 
        // mFileNameLabel
        // 
        this.mFileNameLabel.AutoSize = true;
        this.mFileNameLabel.Location = new System.Drawing.Point(87, 36);
        this.mFileNameLabel.Name = "mFileNameLabel";
        this.mFileNameLabel.Size = new System.Drawing.Size(86, 13);
        this.mFileNameLabel.TabIndex = 3;
        this.mFileNameLabel.Text = "Current file name";
        // 
        // WaitForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(381, 86);
        this.Controls.Add(this.mFileNameLabel);
        this.Controls.Add(this.mCancelButton);
        this.Controls.Add(this.mTextLabel);
        this.Controls.Add(this.mLoadingPictureBox);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "WaitForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "WaitForm";
        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnWaitForm_FormClosed);
        this.Load += new System.EventHandler(this.OnWaitForm_Load);
        this.Shown += new System.EventHandler(this.WaitForm_Shown);
        ((System.ComponentModel.ISupportInitialize)(this.mLoadingPictureBox)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.PictureBox mLoadingPictureBox;
    private System.Windows.Forms.Label mTextLabel;
    private System.Windows.Forms.Button mCancelButton;
    private System.Windows.Forms.Label mFileNameLabel;
}
}
