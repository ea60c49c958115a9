using System;
using System.Windows.Forms;
using SpaceClaimAddIn.Properties;
using System.ComponentModel;

namespace SpaceClaimAddIn.UI
{
	/// <summary>
	/// Класс, используется для отображения прогресса выполнения синхронизации в пользовательском
	/// интерфейсе SpaceClaim AddIn.
	/// </summary>
	public class SynchronizingForm : Form
	{
		/// <summary>
		/// Класс, содержащий информацию о текущем состоянии синхронизации.
		/// Используется для передачи информации из ProgressChanged в диалог синхронизации
		/// </summary>
		internal class SynchronizationState
		{
			/// <summary>
			/// Текущее значение действия, выполняемого синхронизатором
			/// </summary>
			public int CurrentValue;

			/// <summary>
			/// Максимальное значение текущего выполняемого действия
			/// </summary>
			public int CurrentMaxValue;

			/// <summary>
			/// Текущее значение выполняемого над файлами действия (overall)
			/// </summary>
			public int OverallValue;

			/// <summary>
			/// Максимальное значение для всех действий, выполняемых над файлами, а не для определенного действия
			/// (overall)
			/// </summary>
			public int OverallMaxValue;

			/// <summary>
			/// Текущее действие, которое выполняется, удаление, выгрузка или загрузка файлов
			/// </summary>
			public SynchronizationAction CurrentAction;
		}


		/// <summary>
		/// Тип действия над файлом. Определяет, что сейчас синхронизируется (Выгружается или удаляется)
		/// </summary>
		internal enum SynchronizationAction
		{
			/// <summary>
			/// Производится подсчет файлов для синхронизации
			/// </summary>
			AnalizingServerFiles,

			/// <summary>
			/// Скачивание файлов с сервера
			/// </summary>
			DownloadingFiles,

			/// <summary>
			/// Выгрузка файлов на сервер
			/// </summary>
			UploadingFiles,

			/// <summary>
			/// Удаление локальных файлов
			/// </summary>
			DeletingLocalFiles,
		}
		

		/// <summary>
		/// Убирает X на форме диалога для отображения прогресса синхронизации, чтобы она не была закрыта
		/// в процессе синхронизации. См. CreateParams.
		/// </summary>
		private const int CP_NOCLOSE_BUTTON = 0x0200;

		/// <summary>
		/// Значение, на которое должна увеличиваться ProgressBar за один вызов инкремента
		/// </summary>
		private const int PROGRESS_INCR_VALUE = 1;


		/// <summary>
		/// Важно правильно инициализировать mCurrentAction по умолчанию.
		/// </summary>
		SynchronizationAction mCurrentAction = SynchronizationAction.AnalizingServerFiles;

		/// <summary>
		/// Дополнительный поток, в котором нужно выполнять синхронизацию, чтобы не было блокировок при нажатии кнопок,
		/// сворачивании и разворачивании окна.
		/// </summary>
		private BackgroundWorker mSynchWorker;

		private IContainer components;
		private Button mCancelButton;
		private Label mCurrentStateLabel;
		private ProgressBar mCurrentSynchStateProgressBar;
		private Label mCurrentStateMaxValueLabel;
		private ProgressBar mOverallProgressBar;
		private Label mOverallLabel;
		private Label mOverallProgressMaxValueLabel;


		/// <summary>
		/// Текущее действие, относящееся к синхронизации
		/// </summary>
		internal SynchronizationAction CurrentSynchAction
		{
			set
			{
				if (mCurrentAction != value)
				{
					mCurrentAction = value;
					switch (value)
					{
						case SynchronizationAction.DeletingLocalFiles:
							mCurrentStateLabel.Text = 
								Resources.SynchronizingDlg_Label_CurrentState + Resources.SynchronizingDlg_DeletingFiles;
							mCancelButton.Enabled = true;
							break;

						case SynchronizationAction.DownloadingFiles:
							mCurrentStateLabel.Text =
								Resources.SynchronizingDlg_Label_CurrentState + Resources.SynchronizingDlg_DownloadingFiles;
							mCancelButton.Enabled = true;
							break;

						case SynchronizationAction.UploadingFiles:
							mCurrentStateLabel.Text =
								Resources.SynchronizingDlg_Label_CurrentState + Resources.SynchronizingDlg_UploadingFiles;
							mCancelButton.Enabled = true;
							break;

						default:
							break;
					}
				}
			}
		}


		/// <summary>
		/// Максимальное значение, относящееся к текущему действию внутреннего прогресс бара
		/// (которое указывает, какое действие относится сейчас к синхронизации - download, upload или removing of files)
		/// </summary>
		public int CurrentActionMaxValue
		{
			get
			{
				return mCurrentSynchStateProgressBar.Maximum;
			}
			set
			{
				if (mCurrentSynchStateProgressBar.Maximum != value)
				{
					mCurrentSynchStateProgressBar.Maximum = value;
					mCurrentStateMaxValueLabel.Text = value == 0 ? string.Empty : value.ToString();
				}
			}
		}


		public int CurrentActionValue
		{
			get
			{
				return mCurrentSynchStateProgressBar.Value;
			}
			set
			{
				if (mCurrentSynchStateProgressBar.Value != value)
				{
					mCurrentSynchStateProgressBar.Value = value;
				}
			}
		}


		/// <summary>
		/// Максимальное значение для прогресс бара, который отображает прогресс синхронизации в целом (overall)
		/// </summary>
		public int OverallProgressMax
		{
			get
			{
				return mOverallProgressBar.Maximum;
			}
			set
			{
				if (mOverallProgressBar.Maximum != value)
				{
					mOverallProgressBar.Maximum = value;
					mOverallProgressMaxValueLabel.Text = value == 0 ? string.Empty : value.ToString();
				}
			}
		}


		public int OverallProgressValue
		{
			get
			{
				return mOverallProgressBar.Value;
			}
			set
			{
				if( mOverallProgressBar.Value != value )
				{
					mOverallProgressBar.Value = value;
				}
			}
		}


		/// <summary>
		/// Запуск потока, в котором будет выполняться синхронизация, нужно, чтобы не было блокировок пользовательского
		/// интерфейса.
		/// </summary>
		/// <param name="folderForSynch">Папка, которая должна быть синхронизирована</param>
		public SynchronizingForm(string folderForSynch, DoWorkEventHandler workHandler)
		{
			InitializeComponent();
			LocalizeDialog();

			mSynchWorker = new BackgroundWorker();
			mSynchWorker.WorkerSupportsCancellation = true;
			mSynchWorker.WorkerReportsProgress = true;
			mSynchWorker.DoWork += workHandler;
			mSynchWorker.ProgressChanged += SynchWorker_ProgressChanged;
			mSynchWorker.RunWorkerCompleted += SynchWorker_RunWorkerCompleted;
			mSynchWorker.RunWorkerAsync(folderForSynch);

			// инициализировать размеры ProgressBar'ов по-умолчанию
			mCurrentSynchStateProgressBar.Maximum = 100;
			mOverallProgressBar.Maximum = 100;
		}		


		/// <summary>
		/// Синхронизация завершилась
		/// </summary>
		private void SynchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			DialogResult = e.Error != null ? DialogResult.Abort : e.Cancelled ? DialogResult.Cancel : DialogResult.OK;
			Close();
		}


		/// <summary>
		/// Обновление интерфейса
		/// </summary>
		private void SynchWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			SynchronizationState synchState = e.UserState as SynchronizationState;

			CurrentActionMaxValue = synchState.CurrentMaxValue;
			CurrentActionValue = synchState.CurrentValue;

			OverallProgressMax = synchState.OverallMaxValue;
			OverallProgressValue = synchState.OverallValue;

			CurrentSynchAction = synchState.CurrentAction;
		}


		/// <summary>
		/// Локализация диалога
		/// </summary>
		private void LocalizeDialog()
		{
			mCurrentStateLabel.Text = Resources.SynchronizingDlg_Label_CurrentState;
			mOverallLabel.Text = Resources.SynchronizingDlg_Label_Overall;
			mCancelButton.Text = Resources.Button_Cancel;
		}


		/// <summary>
		/// Убрать X
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ClassStyle |= CP_NOCLOSE_BUTTON;
				return cp;
			}
		}


		/// <summary>
		/// Нажат Cancel:
		/// Синхронизация будет отменена - не весь прогресс может быть синхронизирован.
		/// </summary>
		private void CancelButton_Click(object sender, EventArgs e)
		{
			mSynchWorker.CancelAsync();
			mCancelButton.Enabled = false;
			DialogResult = DialogResult.Cancel;
			Close();
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
			this.mCancelButton = new Button();
			this.mCurrentStateLabel = new Label();
			this.mCurrentSynchStateProgressBar = new ProgressBar();
			this.mCurrentStateMaxValueLabel = new Label();
			this.mOverallProgressBar = new ProgressBar();
			this.mOverallLabel = new Label();
			this.mOverallProgressMaxValueLabel = new Label();
			this.SuspendLayout();
			// 
			// mCancelButton
			// 
			this.mCancelButton.Location = new System.Drawing.Point(187, 99);
			this.mCancelButton.Name = "mCancelButton";
			this.mCancelButton.Size = new System.Drawing.Size(75, 23);
			this.mCancelButton.TabIndex = 1;
			this.mCancelButton.Text = "Cancel";
			this.mCancelButton.UseVisualStyleBackColor = true;
			this.mCancelButton.Click += new EventHandler(this.CancelButton_Click);
			// 
			// mCurrentStateLabel
			// 
			this.mCurrentStateLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.mCurrentStateLabel.Location = new System.Drawing.Point(9, 10);
			this.mCurrentStateLabel.Margin = new Padding(0, 0, 3, 0);
			this.mCurrentStateLabel.Name = "mCurrentStateLabel";
			this.mCurrentStateLabel.Size = new System.Drawing.Size(363, 14);
			this.mCurrentStateLabel.TabIndex = 2;
			this.mCurrentStateLabel.Text = "Current state:";
			this.mCurrentStateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// mCurrentSynchStateProgressBar
			// 
			this.mCurrentSynchStateProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.mCurrentSynchStateProgressBar.Location = new System.Drawing.Point(10, 26);
			this.mCurrentSynchStateProgressBar.Name = "mCurrentSynchStateProgressBar";
			this.mCurrentSynchStateProgressBar.Size = new System.Drawing.Size(417, 23);
			this.mCurrentSynchStateProgressBar.TabIndex = 3;
			// 
			// mCurrentStateMaxValueLabel
			// 
			this.mCurrentStateMaxValueLabel.Location = new System.Drawing.Point(375, 9);
			this.mCurrentStateMaxValueLabel.Margin = new Padding(0, 0, 3, 0);
			this.mCurrentStateMaxValueLabel.Name = "mCurrentStateMaxValueLabel";
			this.mCurrentStateMaxValueLabel.Size = new System.Drawing.Size(52, 14);
			this.mCurrentStateMaxValueLabel.TabIndex = 4;
			this.mCurrentStateMaxValueLabel.Text = "N";
			this.mCurrentStateMaxValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// mOverallProgressBar
			// 
			this.mOverallProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.mOverallProgressBar.Location = new System.Drawing.Point(10, 70);
			this.mOverallProgressBar.Name = "mOverallProgressBar";
			this.mOverallProgressBar.Size = new System.Drawing.Size(417, 23);
			this.mOverallProgressBar.TabIndex = 3;
			// 
			// mOverallLabel
			// 
			this.mOverallLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.mOverallLabel.Location = new System.Drawing.Point(9, 53);
			this.mOverallLabel.Margin = new Padding(0, 0, 3, 0);
			this.mOverallLabel.Name = "mOverallLabel";
			this.mOverallLabel.Size = new System.Drawing.Size(74, 14);
			this.mOverallLabel.TabIndex = 2;
			this.mOverallLabel.Text = "Overall:";
			this.mOverallLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// mOverallProgressMaxValueLabel
			// 
			this.mOverallProgressMaxValueLabel.Location = new System.Drawing.Point(375, 53);
			this.mOverallProgressMaxValueLabel.Margin = new Padding(0, 0, 3, 0);
			this.mOverallProgressMaxValueLabel.Name = "mOverallProgressMaxValueLabel";
			this.mOverallProgressMaxValueLabel.Size = new System.Drawing.Size(52, 14);
			this.mOverallProgressMaxValueLabel.TabIndex = 4;
			this.mOverallProgressMaxValueLabel.Text = "N";
			this.mOverallProgressMaxValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// SynchronizingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(439, 128);
			this.Controls.Add(this.mOverallProgressMaxValueLabel);
			this.Controls.Add(this.mCurrentStateMaxValueLabel);
			this.Controls.Add(this.mOverallProgressBar);
			this.Controls.Add(this.mCurrentSynchStateProgressBar);
			this.Controls.Add(this.mOverallLabel);
			this.Controls.Add(this.mCurrentStateLabel);
			this.Controls.Add(this.mCancelButton);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "SynchronizingForm";
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Synchronizing";
			this.ResumeLayout(false);
		}
	}
}
