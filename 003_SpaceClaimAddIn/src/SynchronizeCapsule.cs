/*
 * Runs a synchronize command that brings the local draft folder, or one subfolder of it, in line
 * with the active document server. OnExecute first runs an analysis on its own thread. The
 * analysis turns the server file list into downloads and turns local-only files and locally newer
 * files into conflicts. It then maps the user's resolutions onto the download, upload and delete
 * lists. ProcessSynchronization then runs as the DoWork handler of a BackgroundWorker passed into
 * the progress form: it downloads, uploads and deletes in that order and records a SynchItem for
 * each file. The lists are instance fields shared by every stage, except the static refresh list
 * that other code reads, and calls that touch SpaceClaim or server folders are sent to the GUI
 * thread through the synchronization context captured at the start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Utils;
using SpaceClaim.Api.V9;
using SpaceClaim.Api.V9.Extensibility;
using SpaceClaimAddIn.Properties;
using SpaceClaimAddIn.UI;
using SpaceClaimAddIn.Server;
using System.Windows.Forms;
using Application = SpaceClaim.Api.V9.Application;

namespace SpaceClaimAddIn
{
   #region Capsule
   internal class SynchronizeCapsule : CommandCapsule
   {
      #region Constants
      /// <summary>
      /// Passed to the CommandCapsule base constructor as the identifier of this command.
      /// </summary>
      public const string CommandName = "SpaceClaimAddIn.Synchronize";
      private const string DEP_SEPARATOR = "//";
      /// <summary>
      /// Matches every file; used with AllDirectories, so the local scan covers all subfolders.
      /// </summary>
      private const string FILE_SEARCH_PATTERN = "*.*";
      #endregion Constants

      #region Nested types
      /// <summary>
      /// Outcome of the analysis stage; only ReadyToSynchronize lets OnExecute open the progress
      /// form.
      /// </summary>
      private enum SynchAnalysisResult
      {
         NothingToSynchronize = 1,
         CancelledOnConflictsStage,
         ReadyToSynchronize
      }
      #endregion Nested types

      #region Variables
      /// <summary>
      /// Server being synchronized; it must be set and registered before the command runs.
      /// OnExecute resets it to null after a completed or failed run, but the early returns after
      /// analysis leave it set.
      /// </summary>
      public static IServer ActiveServer;
      
      /// <summary>
      /// Created afresh by CreateSynchronizationLists at the start of each analysis; the download
      /// list is then replaced by the filtered server list, and conflict resolutions add to all
      /// three lists.
      /// </summary>
      private List<string> mFilesToDownload;
      private List<string> mFilesToUpload;
      private List<string> mFilesToDelete;
      /// <summary>
      /// Static, so DocumentsToRefresh can expose it after the command ends; holds downloaded files
      /// that were open in SpaceClaim and is null until the first analysis.
      /// </summary>
      private static List<string> mFilesToRefresh;
      /// <summary>
      /// Deleted files that were open in SpaceClaim, filled during the delete stage.
      /// </summary>
      private List<string> mFilesToClose;
      
      /// <summary>
      /// Lower-cased paths of documents open in SpaceClaim, taken during analysis so they match the
      /// lower-cased local paths exactly.
      /// </summary>
      private List<string> mOpenedInSpaceClaimFiles;

      /// <summary>
      /// One entry per processed file, handed to the result form whatever the outcome.
      /// </summary>
      private List<SynchItem> mSynchResultItems;

      /// <summary>
      /// Synchronization context of the thread that ran OnExecute; worker code uses it to run SpaceClaim window
      /// and server folder calls on that thread.
      /// </summary>
      private System.Threading.SynchronizationContext mMainGuiContext;
      #endregion Variables

      #region Properties
      /// <summary>
      /// Returns the live list, so it reflects the most recent run and is replaced when a new
      /// analysis starts.
      /// </summary>
      public static IEnumerable<string> DocumentsToRefresh
      {
         get { return mFilesToRefresh; }
      }
      #endregion Properties

      #region Methods
      public SynchronizeCapsule()
         : base(CommandName)
      {
      }

      protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
      {
         try
         {
            // Throwing here lands in the dedicated catch, which shows a not-connected warning
            // instead of the failure report.
            if (ActiveServer == null || ActiveServer.Status != eServerStatus.Connected)
               throw new ServerNotConnectedException();
            // Context data holds a folder name relative to the draft folder, and empty means the
            // whole draft folder; for example, "Parts" becomes DraftFolder\Parts.
            string folderForSynch = context.Data;

            //if we called command on folder we need to represent folder path
            if (!string.IsNullOrEmpty(folderForSynch))
               folderForSynch = Addin.Settings.ServersSettings[ActiveServer.Name].DraftFolder + Path.DirectorySeparatorChar + folderForSynch;

            //attach mMainGuiContext
            mMainGuiContext = System.Threading.SynchronizationContext.Current;

            //first stage analysis
            SynchAnalysisResult synchAnResult = AnalyzeContentForSynch(folderForSynch);

            //analysis of first stage result
            if (synchAnResult == SynchAnalysisResult.CancelledOnConflictsStage)
               return;
            else if (synchAnResult == SynchAnalysisResult.NothingToSynchronize)
            {
               MessageBox.Show(Application.MainWindow, Resources.Synchronize_Msg_NothingToSynchronize, Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
               return;
            }

            //synchronization
            using (SynchronizingForm sf = new SynchronizingForm(folderForSynch, ProcessSynchronization))
            {
               // OK means every stage finished, Cancel means the user stopped the run and Abort
               // means a stage failed.
               DialogResult dr = sf.ShowDialog(Application.MainWindow);
               if (DialogResult.OK == dr)
               {
                  using (SynchronizationResultForm srf = new SynchronizationResultForm(mSynchResultItems, OverallSynchResult.CompleteSuccess))
                  {
                     srf.ShowDialog(Application.MainWindow);
                  }
               }
               else if (DialogResult.Cancel == dr || DialogResult.Abort == dr)
               {
                  using (SynchronizationResultForm srf = new SynchronizationResultForm(mSynchResultItems,
                         DialogResult.Cancel == dr ? OverallSynchResult.Cancelled : OverallSynchResult.Failed))
                  {
                     srf.ShowDialog(Application.MainWindow);
                  }
               }
            }   

            //close the deleted files after synchronization
            DocumentHelper.CloseDocuments(mFilesToClose.ToArray());
         }
         catch (ServerNotConnectedException)
         {
            MessageBox.Show(Application.MainWindow, Resources.VersionHistoryDlg_Msg_NotConnected, Resources.Addin_MsgBoxTitle,
               MessageBoxButtons.OK, MessageBoxIcon.Warning);
         }
         catch (Exception ex)
         {
            //try to finish synchronization process
            Log.Trace(ex);
            // Reached when analysis, a dialog or closing documents throws; the report shows the
            // items recorded up to that point.
            using (SynchronizationResultForm srf = new SynchronizationResultForm(mSynchResultItems, OverallSynchResult.Failed))
            {               
               srf.ShowDialog();
            }
         }

         ActiveServer = null;       
      }

      private void ProcessSynchronization(object sender, DoWorkEventArgs e)
      {
         // Sender is the BackgroundWorker that raised DoWork, so this method and the stages below
         // run off the GUI thread.
         BackgroundWorker worker = sender as BackgroundWorker;

         SynchronizingForm.SynchronizationState synchState = new SynchronizingForm.SynchronizationState();
         // For example, 3 deletes, 2 downloads and 1 upload give an overall maximum of 6; each
         // stage resets only the current counters, while OverallValue keeps growing.
         synchState.OverallMaxValue = mFilesToDelete.Count + mFilesToDownload.Count + mFilesToUpload.Count;
         synchState.CurrentAction = SynchronizingForm.SynchronizationAction.DownloadingFiles;
         worker.ReportProgress(0, synchState);

         // 1) Download from server
         DownloadFilesFromServer(worker, e, synchState);
         // A stage that sees cancellation sets e.Cancel and breaks; checking again here keeps the
         // later stages from starting.
         if (worker.CancellationPending)
         {
            e.Cancel = true;
            return;
         }

         // 2) Upload to server 
         UploadFiles(worker, e, synchState);
         if (worker.CancellationPending)
         {
            e.Cancel = true;
            return;
         }

         // 3) Remove after synchronization to bring the folder schema to both to draft and server
         RemoveFilesFromDraftFolder(worker, e, synchState);
      }

      #region Upload/Download
      private void UploadFiles(BackgroundWorker worker, DoWorkEventArgs e, SynchronizingForm.SynchronizationState synchState)
      {
         synchState.CurrentAction = SynchronizingForm.SynchronizationAction.UploadingFiles;
         synchState.CurrentValue = 0;
         synchState.CurrentMaxValue = mFilesToUpload.Count;
         worker.ReportProgress(0, synchState);
         foreach (string filepath in mFilesToUpload)
         {
            Stream stream = null;
            try
            {
               if (worker.CancellationPending)
               {
                  e.Cancel = true;
                  break;
               }

               //get path
               string relativePath = Addin.Vault.GetRelativeWebPath(Path.GetDirectoryName(filepath));
               // The folder is looked up or created on the GUI thread; a NotSupportedException
               // there is logged and leaves this null.
               IFolder targetFolder = null;

               //get the IFolder for specified path or creates new IFolder
               mMainGuiContext.Send(state =>
               {
                  try
                  {
                     targetFolder = ActiveServer.EnsureFolderExists(relativePath);
                  }
                  catch (NotSupportedException ex)
                  {
                     Log.Trace(ex);
                  }
               }, null);

               // Such files get a warning entry and are skipped without advancing the progress
               // counters, so the bars can stop short of their maximum.
               if (targetFolder == null)
               {
                  mSynchResultItems.Add(new SynchItem(filepath, ItemSynchStatus.Warning, Resources.Synchronize_Warnings_CantCreateDocLibLocally));
                  continue;
               }

               //upload the file
               stream = new FileStream(filepath, FileMode.Open);
               // The file keeps its local name inside the matching server folder.
               IFile file = targetFolder.UploadFile(Path.GetFileName(filepath), stream);
               stream.Close();

               //update LocalDate
               file.UpdateLocalDate(null);

               //add result item
               mSynchResultItems.Add(new SynchItem(filepath, ItemSynchStatus.SuccessUploaded, null));

               synchState.CurrentValue++;
               synchState.OverallValue++;
               worker.ReportProgress(0, synchState);            
            }
            catch(Exception ex)
            {
               Log.Trace(ex);
               MessageBox.Show(Application.MainWindow, string.Format(Resources.Synchronize_Errors_FailedToUploadFile, filepath), Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
               // After the message the exception is rethrown, which ends the whole worker run, so
               // files after this one are not processed.
               throw;
            }
            finally
            {
               // Covers the path where the upload throws before the explicit Close.
               if (stream != null)
                  stream.Close();
            }
         }
      }

      private void RemoveFilesFromDraftFolder(BackgroundWorker worker, DoWorkEventArgs e, SynchronizingForm.SynchronizationState synchState)
      {
         synchState.CurrentAction = SynchronizingForm.SynchronizationAction.DeletingLocalFiles;
         synchState.CurrentValue = 0;
         synchState.CurrentMaxValue = mFilesToDelete.Count;
         worker.ReportProgress(0, synchState);
         foreach (string filepath in mFilesToDelete)
         {
            try
            {
               if (worker.CancellationPending)
               {
                  e.Cancel = true;
                  break;
               }
               // File.Delete does nothing for a file that is already gone; a locked file throws
               // and ends the run through the catch below.
               File.Delete(filepath);

               //On the next DocumentsClosed event the filepath document will be marked as closed
               if (mOpenedInSpaceClaimFiles.Contains(filepath))
                  mFilesToClose.Add(filepath);

               //add result item
               mSynchResultItems.Add(new SynchItem(filepath, ItemSynchStatus.SuccessDeleted, null));

               synchState.CurrentValue++;
               synchState.OverallValue++;
               worker.ReportProgress(0, synchState);
            }
            catch(Exception ex)
            {
               Log.Trace(ex);
               MessageBox.Show(Application.MainWindow, string.Format(Resources.Synchronize_Errors_FailedToDeleteFile, filepath), Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
               throw;
            }
         }
      }

      private void DownloadFilesFromServer(BackgroundWorker worker, DoWorkEventArgs e, SynchronizingForm.SynchronizationState synchState)
      {
         synchState.CurrentAction = SynchronizingForm.SynchronizationAction.DownloadingFiles;
         synchState.CurrentValue = 0;
         synchState.CurrentMaxValue = mFilesToDownload.Count;
         worker.ReportProgress(0, synchState);

         //file can be opened in SpaceClaim (for example double click on it in SpaceClaim Browser) - we need to refresh its contents
         GetOpenedSpaceClaimFiles();

         // Paths come from the filtered server list plus any OverwriteLocalCopy resolutions.
         foreach (string filepath in mFilesToDownload)
         {
            try
            {
               if (worker.CancellationPending)
               {
                  e.Cancel = true;
                  break;
               }

               // The vault maps the local path back to its server file; that file's stream is
               // written to the same local path, and then the local date is stamped.
               IFile serverFile = Addin.Vault.GetFileByLocalPath(filepath);
               Stream fileStream = serverFile.FileStream;
               FileClient fileClient = new FileClient();
               fileClient.SaveFile(fileStream, filepath);
               serverFile.UpdateLocalDate(null);               

               //check if the document is opened in SpaceClaim and add to refresh list
               if (mOpenedInSpaceClaimFiles.Contains(filepath))
                  mFilesToRefresh.Add(filepath);

               //add result item
               mSynchResultItems.Add(new SynchItem(filepath, ItemSynchStatus.SuccessDownloaded, null));

               synchState.CurrentValue++;
               synchState.OverallValue++;
               worker.ReportProgress(0, synchState);
            }
            catch(Exception ex)
            {
               Log.Trace(ex);
               MessageBox.Show(Application.MainWindow, string.Format(Resources.Synchronize_Errors_FailedToDownloadFile, filepath), Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
               throw;
            }
         }
      }
      #endregion Upload/Download

      #region Analysis and preparing
      /// <summary>
      /// Example: local {a, b} and server {b, c}. b is common, and a becomes an absent-on-server
      /// conflict. If b is identical, it is dropped, leaving c to download. If b is locally newer
      /// and not checked out by someone else, it becomes a conflict instead. Common files with any
      /// other status stay on the list and are downloaded over the local copy.
      /// </summary>
      private void GetSynchronizationInfo(string folderToSynch, out List<Conflict> conflicts)
      {
         conflicts = new List<Conflict>();

         //get Server and Local items list
         string rootFolder = string.IsNullOrEmpty(folderToSynch) ? ActiveServer.GetLocalPath() : folderToSynch;
         // Server paths are compared below with lower-cased local paths using exact string
         // matching.
         List<string> serverItems = new List<string>(Addin.Vault.GetServerItems(rootFolder, false));
         List<string> localItems = GetLocalItemsCollection(folderToSynch);
         List<string> commonItems = new List<string>();

         //get files opened in SpaceClaim (opened files can't be removed, because they are locked - so those will be marked as "will be closed")
         mOpenedInSpaceClaimFiles = GetOpenedSpaceClaimFiles();

         //get common collection and clean local collection
         for (int i = localItems.Count - 1; i >= 0; i--)
         {
            // Walks backwards so RemoveAt does not shift entries not yet visited; afterwards
            // localItems holds only local-only files.
            if (serverItems.Contains(localItems[i]))
            {
               commonItems.Add(localItems[i]);
               localItems.RemoveAt(i);
            }
         }

         //conflict for each local file (exclude common files) which are absent on server
         foreach (string path in localItems)
         {
            // Local-only files have no server counterpart, so the user must choose what happens to
            // each.
            Conflict conflict = new Conflict(path, ConflictType.FileIsAbsentOnServer);
            conflicts.Add(conflict);
         }
         localItems.Clear();

         //get all known to Client Document statuses
         Dictionary<string, IFileStatus> commonItemsStatuses = new Dictionary<string, IFileStatus>();
         // Statuses are requested for every server item, keyed by path, with null placeholders to
         // be filled by GetDocumentStatuses.
         foreach (string path in serverItems)
            commonItemsStatuses.Add(path, null);
         Addin.Vault.GetDocumentStatuses(commonItemsStatuses);

         foreach (KeyValuePair<string, IFileStatus> commonItemsStatus in commonItemsStatuses)
         {
            //if the file exists both locally and on server
            if (commonItems.Contains(commonItemsStatus.Key))
            {
               //local version is newer - the user has to decide, the file is not downloaded
               if (File.Exists(commonItemsStatus.Key) &&
                  commonItemsStatus.Value.Version == VersionType.LocalIsNewer &&
                  commonItemsStatus.Value.CheckedOut != CheckedOutType.CheckedOutByOther)
               {
                  // Removing the file from serverItems keeps a locally newer copy from being
                  // overwritten unless the user picks OverwriteLocalCopy; a file checked out by
                  // another user is not a conflict and stays on the download list.
                  conflicts.Add(new Conflict(commonItemsStatus.Key, ConflictType.LocalVersionIsNewer));
                  serverItems.Remove(commonItemsStatus.Key);
               }
               else if (File.Exists(commonItemsStatus.Key) && commonItemsStatus.Value.Version == VersionType.LatestVersion)
               {
                  // Identical copies need no transfer.
                  serverItems.Remove(commonItemsStatus.Key);
               }
            }
         }

         commonItemsStatuses.Clear();
         commonItems.Clear();

         // The remaining server list becomes the download list, replacing the empty one made by
         // CreateSynchronizationLists.
         mFilesToDownload = serverItems;
      }

      /// <summary>
      /// Makes analysis of current vault content and generates list of conflicts
      /// </summary>
      private SynchAnalysisResult AnalyzeContentForSynch(string folderForSynch)
      {
         // Shows a cancellable wait form during analysis; cancellation is checked only after
         // GetSynchronizationInfo returns.
         WaitFormHelper waitForm = new WaitFormHelper();
         waitForm.Start();
         waitForm.Caption = Resources.Synchronize_WaitDialog_Caption;
         waitForm.Text = Resources.Synchronize_WaitDialog_Text;

         List<Conflict> conflicts = null;
         try
         {
            CreateSynchronizationLists();

            GetSynchronizationInfo(folderForSynch, out conflicts);

            if (waitForm.IsCanceled)
               return SynchAnalysisResult.CancelledOnConflictsStage;
         }
         finally
         {
            waitForm.Stop();
         }

         SynchAnalysisResult analysisResult = SynchAnalysisResult.ReadyToSynchronize;

         // Upload and delete lists are filled only from conflict resolutions, so with no conflicts
         // only the download count decides this.
         if (conflicts.Count == 0 && mFilesToDelete.Count == 0 && mFilesToDownload.Count == 0 && mFilesToUpload.Count == 0)
         {
            return SynchAnalysisResult.NothingToSynchronize;
         }

         if (conflicts.Any())
         {
            using (SynchronizationConflictsDlg conflictsDlg = new SynchronizationConflictsDlg())
            {
               conflictsDlg.Conflicts = conflicts;
               DialogResult dlgResult = conflictsDlg.ShowDialog(Application.MainWindow);
               // Leaving the conflicts dialog without OK empties every list, so nothing from this
               // analysis carries over.
               if (dlgResult != DialogResult.OK)
               {
                  ClearSynchronizationLists();
                  analysisResult = SynchAnalysisResult.CancelledOnConflictsStage;
                  return analysisResult;
               }

               // Each resolution routes the path to one list, and UpdateWithLocalVersion and
               // UploadToServer both upload; a resolution not listed leaves the file untouched.
               foreach (Conflict item in conflictsDlg.Conflicts)
               {
                  switch (item.SelectedResolution)
                  {
                     case ConflictResolution.UpdateWithLocalVersion:
                        mFilesToUpload.Add(item.FilePath);
                        break;
                     case ConflictResolution.OverwriteLocalCopy:
                        // A locally newer copy that the user chooses to overwrite goes back onto
                        // the download list it was removed from.
                        mFilesToDownload.Add(item.FilePath);
                        break;
                     case ConflictResolution.RemoveLocalCopy:
                        mFilesToDelete.Add(item.FilePath);
                        break;
                     case ConflictResolution.UploadToServer:
                        mFilesToUpload.Add(item.FilePath);
                        break;
                  }
               }
            }
         }

         return analysisResult;
      }

      /// <summary>
      /// Returns lower-cased full paths of every file under the folder and its subfolders; an empty
      /// argument means the whole draft folder, and a missing folder yields an empty list.
      /// </summary>
      private List<string> GetLocalItemsCollection(string rootFolder)
      {
         if (string.IsNullOrEmpty(rootFolder))
            rootFolder = Addin.Settings.ServersSettings[ActiveServer.Name].DraftFolder;

         //collect all items by type (collection only files - paths)
         List<string> localItems = new List<string>();
         if (Directory.Exists(rootFolder))
         {
            DirectoryInfo dirInfo = new DirectoryInfo(rootFolder);
            foreach (FileInfo info in dirInfo.GetFiles(FILE_SEARCH_PATTERN, SearchOption.AllDirectories))
            {
               localItems.Add(info.FullName.ToLower());
            }
         }

         return localItems;
      }

      /// <summary>
      /// Reads the open windows through the synchronization context so SpaceClaim objects are used on the GUI
      /// thread; windows whose document has no path are skipped, and paths are lower-cased to match
      /// the local list.
      /// </summary>
      private List<string> GetOpenedSpaceClaimFiles()
      {
         List<string> openedFiles = new List<string>();
         //enumerating SpaceClaim windows from MainGui thread
         mMainGuiContext.Send(state =>
         {
            foreach (Window window in Window.AllWindows)
            {
               if (!string.IsNullOrEmpty(DocumentHelper.GetPathSafe(window.Document)))
                  openedFiles.Add(DocumentHelper.GetPathSafe(window.Document).ToLower());
            }
         }, null);

         return openedFiles;
      }

      /// <summary>
      /// The null checks let this run even before the lists were ever created.
      /// </summary>
      private void ClearSynchronizationLists()
      {
         if (mFilesToDelete != null)
            mFilesToDelete.Clear();

         if (mFilesToDownload != null)
            mFilesToDownload.Clear();

         if (mFilesToUpload != null)
            mFilesToUpload.Clear();

         if (mSynchResultItems != null)
            mSynchResultItems.Clear();

         if (mFilesToRefresh != null)
            mFilesToRefresh.Clear();

         if (mFilesToClose != null)
            mFilesToClose.Clear();
      }

      /// <summary>
      /// Runs at the start of each analysis; replacing mFilesToRefresh gives readers of
      /// DocumentsToRefresh a fresh static list.
      /// </summary>
      private void CreateSynchronizationLists()
      {
         mFilesToDelete = new List<string>();
         mFilesToDownload = new List<string>();
         mFilesToUpload = new List<string>();

         mSynchResultItems = new List<SynchItem>();

         mFilesToRefresh = new List<string>();
         mFilesToClose = new List<string>();
      }

      /// <summary>
      /// Searching from index 3 skips the drive root, so the result is the second folder level; for
      /// example, C:\sync\Lib\dir\a.prt gives "Lib".
      /// </summary>
      private string GetLibName(string localFilePath)
      {
         // temp file="C:\synchronized" + "\" + libname + "\" + relative dir and filename
         int firstIndex = localFilePath.IndexOf('\\', 3);
         int secondIndex = localFilePath.IndexOf('\\', firstIndex + 1);
         string localLib = localFilePath.Substring(firstIndex + 1, secondIndex - firstIndex - 1);
         return localLib;
      }
      #endregion //Analysis and preparing
      #endregion Methods
   }
   #endregion Capsule

   #region Inner Classes
   ///<summary>
   /// Represents result of synchronization of item (file)
   ///</summary>
   class SynchItem
   {
      /// <summary>
      /// Details stays null on success and carries the warning text when no server folder could be
      /// obtained for an upload.
      /// </summary>
      public string Path;
      public ItemSynchStatus SynchResult;
      /// <summary>
      /// can content: comment; error text
      /// </summary>
      public string Details;

      public SynchItem(string path, ItemSynchStatus synchResult, string details)
      {
         Path = path;
         SynchResult = synchResult;
         Details = details;
      }
   }
   #endregion //Inner Classes 
}
