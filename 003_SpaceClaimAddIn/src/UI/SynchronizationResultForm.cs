/*
 * Builds a results dialog that lists each synchronized item with an icon and result text, plus a
 * headline for the overall result and a count of warnings. The constructor lays out the controls,
 * replaces their captions with localized strings, records the starting width, attaches an image
 * list whose order matches the index constants, and then fills the headline and rows. Errors
 * raised while filling are only logged, so the dialog still opens. Resizing the list shares the
 * width change between the two columns using the stored previous width.
 */
using System;
using System.Windows.Forms;
using SpaceClaimAddIn.Properties;
using Utils;
using System.Collections.Generic;

namespace SpaceClaimAddIn.UI
{
	/// <summary>
	/// Диалог, в котором отображаются результаты выполнения синхронизации
	/// </summary>
	internal class SynchronizationResultForm : Form
	{
		/// <summary>
		/// These indices must match the order in which the constructor adds images to mIconsList:
		/// OK first, then warning.
		/// </summary>
		private const int OK_IMG_INDEX = 0;
		private const int WARNING_IMG_INDEX = 1;
		
		/// <summary>
		/// Используется для того, чтобы понимать, насколько изменился размер формы при изменении этого размера
		/// </summary>
		private int mPrevWidth;

		/// <summary>
		/// Created by the constructor rather than the designer, so it is not in components and
		/// Dispose releases it separately.
		/// </summary>
		private ImageList mIconsList;

		private System.ComponentModel.IContainer components;
		private ListView mResultItemsListView;
		private ColumnHeader mFilepathColumnHeader;
		private ColumnHeader mSynchResultColumnHeader;
		private Button mOkButton;
		private Label mProcessedItemsLabel;
		private Label mOverallSynchResultLabel;
		private Label mWarningsLabel;
		private PictureBox mWarningIconPictureBox;
		private Panel mWarningsPanel;


		/// <summary>
		/// Построение ListView, используемого для отображения результатов.
		/// </summary>
		/// <param name="synchItems">Список элементов, которые были обработаны при синхронизации</param>
		/// <param name="synchResult">Общий результат синхронизации</param>
		public SynchronizationResultForm(List<SynchItem> synchItems, OverallSynchResult synchResult)
		{
			InitializeComponent();
			LocalizeDialog();
			// Stored after layout so the first resize works from the real width; the resize
			// handler treats zero as not yet stored.
			mPrevWidth = Width;

			mIconsList = new ImageList();
			mIconsList.Images.Add(Resources.OkImg);
			mIconsList.Images.Add(Resources.WarningSmallImg);
			mResultItemsListView.SmallImageList = mIconsList;
			// Any exception here is only traced, leaving the headline and rows filled up to the
			// point of failure.
			try
			{
				UpdateTitle(synchResult);
				UpdateItems(synchItems);
			}
			catch (System.Exception ex)
			{
				Log.Trace(ex);
			}
		}


		/// <summary>
		/// Обновление заголовка в пользовательском интерфейсе, с описанием завершилась ли синхронизация успешно,
		/// отменена, или была неудачной.
		/// </summary>
		/// <param name="synchResult">Результат синхронизации</param>
		private void UpdateTitle(OverallSynchResult synchResult)
		{
			// Partial success is shown in the same green as complete success. An unknown value
			// leaves the label with its designer text, since LocalizeDialog does not set it.
			switch (synchResult)
			{
				case OverallSynchResult.CompleteSuccess:
					mOverallSynchResultLabel.ForeColor = System.Drawing.Color.Green;
					mOverallSynchResultLabel.Text =
						string.Format(Resources.SynchResultDlg_Label_OverallSynchResult,
										Resources.SynchResultDlg_OwerallSynchResult_CompleteSuccess);
					break;

				case OverallSynchResult.PartialSuccess:
					mOverallSynchResultLabel.ForeColor = System.Drawing.Color.Green;
					mOverallSynchResultLabel.Text =
						string.Format(Resources.SynchResultDlg_Label_OverallSynchResult,
										Resources.SynchResultDlg_OwerallSynchResult_PartialSuccess);
					break;

				case OverallSynchResult.Cancelled:
					mOverallSynchResultLabel.ForeColor = System.Drawing.Color.Red;
					mOverallSynchResultLabel.Text =
						string.Format(Resources.SynchResultDlg_Label_OverallSynchResult,
										Resources.SynchResultDlg_OwerallSynchResult_Cancelled);
					break;

				case OverallSynchResult.Failed:
					mOverallSynchResultLabel.ForeColor = System.Drawing.Color.Red;
					mOverallSynchResultLabel.Text =
						string.Format(Resources.SynchResultDlg_Label_OverallSynchResult,
										Resources.SynchResultDlg_OwerallSynchResult_Failed);
					break;

                default:
					Log.WriteLog( "Unknown switch / case statement : " + synchResult.ToString() );
					break;
			}
		}


		/// <summary>
		/// Локализация диалога
		/// </summary>
		private void LocalizeDialog()
		{
			Text = Resources.SynchResultDlg_Title;
            
			mOkButton.Text = Resources.Button_OK;

			mFilepathColumnHeader.Text = Resources.SynchResultDlg_ColumnHeader_Filename;
			mSynchResultColumnHeader.Text = Resources.SynchResultDlg_ColumnHeader_Result;
		}


		/// <summary>
		/// Обновить список обработанных элементов в пользовательском интерфейсе и
		/// передать им списки с информацией, почему пропущен элемент (по какой причине он не был обработан)
		/// </summary>
		/// <param name="synchItems"></param>
		private void UpdateItems(List<SynchItem> synchItems)
		{
			// A null list returns before the count label and warnings panel are touched, so they
			// keep their designer text and visibility.
			if (synchItems == null)
			{
				return;
			}

			mProcessedItemsLabel.Text =
				string.Format(Resources.SynchResultDlg_Label_ProcessedItems, synchItems.Count);
			int warningsCount = 0;

			foreach (SynchItem item in synchItems)
			{
				// For a status not matched below, the subitem text stays empty while the row still
				// gets a line in the list.
				ListViewItem.ListViewSubItem resultSubitem = new ListViewItem.ListViewSubItem();
				switch (item.SynchResult)
				{
					case ItemSynchStatus.SuccessDownloaded:
						resultSubitem.Text = Resources.SynchResultDlg_SynchItemResult_Downloaded;
						break;

					case ItemSynchStatus.SuccessUploaded:
						resultSubitem.Text = Resources.SynchResultDlg_SynchItemResult_Uploaded;
						break;

					case ItemSynchStatus.SuccessDeleted:
						resultSubitem.Text = Resources.SynchResultDlg_SynchItemResult_Deleted;
						break;

					case ItemSynchStatus.Warning:
						// For example, 3 Warning items out of 10 give a processed count of 10 and
						// a panel reading 3 warnings.
						warningsCount++;
						resultSubitem.Text =
							string.Format(Resources.SynchResultDlg_SynchItemResult_Skipped, item.Details);
						break;

					default:
						Log.WriteLog("Unknown switch - case statement : " + item.SynchResult.ToString());
						break;
				}

				ListViewItem newItem = new ListViewItem();
				newItem.Text = item.Path;
				// Only Warning gets the warning icon; every other status, including unknown ones,
				// gets the OK icon.
				newItem.ImageIndex = item.SynchResult == ItemSynchStatus.Warning ? WARNING_IMG_INDEX : OK_IMG_INDEX;
				newItem.SubItems.Add(resultSubitem);

				mResultItemsListView.Items.Add(newItem);
			}

			if (warningsCount > 0)
			{
				mWarningsPanel.Visible = true;
				mWarningIconPictureBox.Image = Resources.WarningSmallImg;
				mWarningsLabel.Text = string.Format(Resources.SynchResultDlg_Label_YouHaveNWarnings, warningsCount);
			}
			else
			{
				mWarningsPanel.Visible = false;
			}
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			// Rows are cleared before closing, so reopening this same instance shows an empty
			// list.
			mResultItemsListView.Items.Clear();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// При растягивании формы достаточно расширять только один столбик для отображения результатов, второй статичен
		/// </summary>
		private void ResultItemsListView_Resize(object sender, EventArgs e)
		{
			// Autoscaling in InitializeComponent resizes the list before the first width is stored.
			int deltaWidth = mPrevWidth == 0 ? 0 : Width - mPrevWidth;
			// The list is anchored on all sides, so it changes width by the same delta as the
			// form. Example: the form widens by 100, so columnIncr is 50. The path column grows by
			// 50 and the result column takes the rest. Integer division drops the odd pixel.
			int columnIncr = deltaWidth / 2;

			mFilepathColumnHeader.Width += columnIncr;
			// The result column is recomputed from the list width rather than incremented, so
			// rounding errors do not build up.
			mSynchResultColumnHeader.Width = mResultItemsListView.Width - mFilepathColumnHeader.Width - 15; // 15 чтобы не был виден горизонтальный скролл

			// Saved so the next resize event measures only its own change.
			mPrevWidth = Width;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The image list is disposed only on explicit disposal, together with designer
			// components.
			if (disposing && mIconsList != null)
			{
				mIconsList.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Captions set here are placeholders that LocalizeDialog and UpdateTitle overwrite after
		/// this call.
		/// </summary>
		private void InitializeComponent()
		{
			this.mResultItemsListView = new ListView();
			this.mFilepathColumnHeader = new ColumnHeader();
			this.mSynchResultColumnHeader = new ColumnHeader();
			this.mOkButton = new Button();
			this.mProcessedItemsLabel = new Label();
			this.mOverallSynchResultLabel = new Label();
			this.mWarningsLabel = new Label();
			this.mWarningIconPictureBox = new PictureBox();
			this.mWarningsPanel = new Panel();
			((System.ComponentModel.ISupportInitialize)(this.mWarningIconPictureBox)).BeginInit();
			this.mWarningsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mResultItemsListView
			// 
			this.mResultItemsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.mResultItemsListView.Columns.AddRange(new ColumnHeader[] {
				this.mFilepathColumnHeader,
				this.mSynchResultColumnHeader});
			this.mResultItemsListView.FullRowSelect = true;
			this.mResultItemsListView.GridLines = true;
			this.mResultItemsListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.mResultItemsListView.Location = new System.Drawing.Point(12, 25);
			this.mResultItemsListView.MultiSelect = false;
			this.mResultItemsListView.Name = "mResultItemsListView";
			this.mResultItemsListView.ShowGroups = false;
			this.mResultItemsListView.Size = new System.Drawing.Size(834, 201);
			this.mResultItemsListView.TabIndex = 0;
			this.mResultItemsListView.UseCompatibleStateImageBehavior = false;
			this.mResultItemsListView.View = View.Details;
			this.mResultItemsListView.Resize += new EventHandler(this.ResultItemsListView_Resize);
			// 
			// mFilepathColumnHeader
			// 
			this.mFilepathColumnHeader.Text = "Filepath";
			this.mFilepathColumnHeader.Width = 526;
			// 
			// mSynchResultColumnHeader
			// 
			this.mSynchResultColumnHeader.Text = "Result";
			this.mSynchResultColumnHeader.Width = 294;
			// 
			// mOkButton
			// 
			this.mOkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.mOkButton.Location = new System.Drawing.Point(771, 232);
			this.mOkButton.Name = "mOkButton";
			this.mOkButton.Size = new System.Drawing.Size(75, 23);
			this.mOkButton.TabIndex = 1;
			this.mOkButton.Text = "OK";
			this.mOkButton.UseVisualStyleBackColor = true;
			this.mOkButton.Click += new EventHandler(this.OkButton_Click);
			// 
			// mProcessedItemsLabel
			// 
			this.mProcessedItemsLabel.AutoSize = true;
			this.mProcessedItemsLabel.Location = new System.Drawing.Point(12, 9);
			this.mProcessedItemsLabel.Name = "mProcessedItemsLabel";
			this.mProcessedItemsLabel.Size = new System.Drawing.Size(116, 13);
			this.mProcessedItemsLabel.TabIndex = 2;
			this.mProcessedItemsLabel.Text = "Processed items ( {0} ):";
			// 
			// mOverallSynchResultLabel
			// 
			this.mOverallSynchResultLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.mOverallSynchResultLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.mOverallSynchResultLabel.Location = new System.Drawing.Point(553, 9);
			this.mOverallSynchResultLabel.Name = "mOverallSynchResultLabel";
			this.mOverallSynchResultLabel.Size = new System.Drawing.Size(293, 13);
			this.mOverallSynchResultLabel.TabIndex = 2;
			this.mOverallSynchResultLabel.Text = "Result : {0}";
			this.mOverallSynchResultLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// mWarningsLabel
			// 
			this.mWarningsLabel.AutoSize = true;
			this.mWarningsLabel.Location = new System.Drawing.Point(25, 5);
			this.mWarningsLabel.Name = "mWarningsLabel";
			this.mWarningsLabel.Size = new System.Drawing.Size(112, 13);
			this.mWarningsLabel.TabIndex = 2;
			this.mWarningsLabel.Text = "You have N warnings ";
			// 
			// mWarningIconPictureBox
			// 
			this.mWarningIconPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.mWarningIconPictureBox.Location = new System.Drawing.Point(3, 3);
			this.mWarningIconPictureBox.Name = "mWarningIconPictureBox";
			this.mWarningIconPictureBox.Size = new System.Drawing.Size(16, 16);
			this.mWarningIconPictureBox.TabIndex = 3;
			this.mWarningIconPictureBox.TabStop = false;
			// 
			// mWarningsPanel
			// 
			this.mWarningsPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.mWarningsPanel.Controls.Add(this.mWarningIconPictureBox);
			this.mWarningsPanel.Controls.Add(this.mWarningsLabel);
			this.mWarningsPanel.Location = new System.Drawing.Point(12, 232);
			this.mWarningsPanel.Name = "mWarningsPanel";
			this.mWarningsPanel.Size = new System.Drawing.Size(463, 22);
			this.mWarningsPanel.TabIndex = 4;
			// 
			// SynchronizationResultForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(858, 262);
			this.Controls.Add(this.mWarningsPanel);
			this.Controls.Add(this.mOverallSynchResultLabel);
			this.Controls.Add(this.mProcessedItemsLabel);
			this.Controls.Add(this.mResultItemsListView);
			this.Controls.Add(this.mOkButton);
			this.Name = "SynchronizationResultForm";
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Synchronization result";
			((System.ComponentModel.ISupportInitialize)(this.mWarningIconPictureBox)).EndInit();
			this.mWarningsPanel.ResumeLayout(false);
			this.mWarningsPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
