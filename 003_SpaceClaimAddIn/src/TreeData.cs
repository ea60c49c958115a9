/*
 * Builds and manages a tree of nodes, one per document or server file plus its references, which
 * the references dialogs use for check-in, check-out, undo check-out, get latest, open-from,
 * save-to and upload. The static factories recurse through references: local documents come
 * through DocumentHelper and server files through IFile.Dependencies. Each node gets a vault file
 * status, a message and icon from setWarning or setWarningForSaveTo, and checkbox states whose
 * Enabled follows from whether a warning was set. CreateGetLatestVersion and the document-based
 * factories return null once the wait dialog is cancelled, and that null discards the whole tree.
 * After a tree is built, ProcessDuplicates or ProcessNewLocations fold repeated files into one
 * shared node and rename clashing target paths. Update*Rules, Mark*State and GetCommon*State then
 * keep the per-node options in line with the main check box and summarize them for the "select
 * all" controls.
 */
using System;
using System.Collections.Generic;
using SpaceClaim.Api.V9;
using SpaceClaimAddIn.Properties;
using SpaceClaimAddIn.Server;
using SpaceClaimAddIn.UI;
using Utils;
using Utils.SpaceClaimDocument;
using FileStatus = SpaceClaimAddIn.Server.SharePoint.FileStatus;

namespace SpaceClaimAddIn
{
    /// <summary>
    /// One node of the references tree. Value holds the per-node display and option state, and
    /// mParent and mChildren link the node into the tree. Document or File records what the node
    /// was built from. The constructor is private, so nodes only come from the static factories.
    /// </summary>
    internal class TreeData
    {
        /// <summary>
        /// A checkbox state. The factories and the Update*Rules methods keep Checked false whenever
        /// Enabled is false. The Mark*State methods only change Checked on enabled boxes.
        /// </summary>
        public class CheckedStateValue
        {
            public bool Enabled;
            public bool Checked;
        }

        /// <summary>
        /// Icon1 is set to OkImg or WarningSmallImg by setWarning, setWarningForSaveTo and the
        /// modified-file exceptions. IsWarning is what the factories use to disable the checkboxes.
        /// Message starts empty, so the later "+=" appends in CreateOpenFromSP and CreateCheckOut
        /// work on a non-null string.
        /// </summary>
        public class StatusValue
        {
            public System.Drawing.Image Icon1;
            public System.Drawing.Image Icon2;
            public bool IsWarning;
            public string Message = string.Empty;
        }

        /// <summary>
        /// All the per-node state shown by the dialogs. Each option object stays null until the
        /// factory for its dialog creates it. Download is created only by CreateCheckOut, and
        /// RetainCheckout only by CreateCheckIn. Upload is created by CreateCheckIn,
        /// CreateDiscardCheckOut and CreateUpload, and RemoveLocalCopy by CreateCheckIn and
        /// CreateDiscardCheckOut. The matching Update, Mark and GetCommon methods dereference these
        /// objects, so call them only on trees built by the factory that creates them.
        /// </summary>
        public class Field
        {
            /// <summary>
            /// Main selection box. Every factory creates it.
            /// </summary>
            public CheckedStateValue CheckedState = null;
            public StatusValue Status = null;
            public CheckedStateValue RemoveLocalCopy = null;
            public string LocalFilePath;
            /// <summary>
            /// Target path for save-to, check-in and upload. It stays null when no target has been
            /// assigned, in which case FileName falls back to LocalFilePath.
            /// </summary>
            public string NewLocalFilePath;
            /// <summary>
            /// Status for LocalFilePath
            /// </summary>
            public IFileStatus FileStatus;
            /// <summary>
            /// Status for NewLocalFilePath
            /// </summary>
            public IFileStatus NewLocationFileStatus;
            public CheckedStateValue Upload = null;
            //For CheckOut
            public CheckedStateValue Download = null;
            //For CheckIn
            public CheckedStateValue RetainCheckout = null;
            /// <summary>
            /// Prefers the target name when one is set. For example, LocalFilePath "dir\part.scdoc"
            /// and NewLocalFilePath "dir\part_1.scdoc" give "part_1.scdoc". With NewLocalFilePath
            /// null the result is "part.scdoc".
            /// </summary>
            public string FileName
            {
                get
                {
                    if (NewLocalFilePath == null)
                        return System.IO.Path.GetFileName(LocalFilePath);
                    else
                        return System.IO.Path.GetFileName(NewLocalFilePath);
                }
            }
            public bool isProcessed;
        }

        /// <summary>
        /// Each node owns its own Field. The shared nodes left behind by MarkAsDuplicate therefore
        /// also share this state.
        /// </summary>
        public Field Value = new Field();

        /// <summary>
        /// Null on the root. The factories set it after the child returns, except CreateCheckIn,
        /// which passes the parent in. MarkAsDuplicate and the root test in the GetCommon*State
        /// methods depend on it.
        /// </summary>
        public TreeData mParent;
        /// <summary>
        /// Each factory replaces the whole list at its end. Nodes that get no references keep this
        /// empty initial list.
        /// </summary>
        private List<TreeData> mChildren = new List<TreeData>();

        private TreeData()
        { 
        }

        /// <summary>
        /// Shared first step of the document-based factories. It sets Document, FileStatus,
        /// Contents and LocalFilePath, then runs setWarning and creates a CheckedState whose
        /// Enabled reflects the warning. Callers add their own option boxes afterwards and may
        /// replace FileStatus or CheckedState.
        /// </summary>
        private static TreeData CreateFromDocBase(Document doc, ReferencesDlg.ReferencesDialogType type)
        {

            TreeData data = new TreeData();
            data.Document = doc;

            // For these dialog types, a document whose path maps to a server other than the active
            // one (compared by reference) gets a synthetic NotOnServer status. This makes
            // GetWarning flag it, for example as not-in-vault for CheckOut and UndoCheckOut.
            // SaveTo and OpenFrom always ask the vault directly.
            if (type == ReferencesDlg.ReferencesDialogType.CheckIn    ||
                type == ReferencesDlg.ReferencesDialogType.CheckOut   ||
                type == ReferencesDlg.ReferencesDialogType.GetLatestVersion ||
                type == ReferencesDlg.ReferencesDialogType.Upload     ||
                type == ReferencesDlg.ReferencesDialogType.UndoCheckOut)
                if (Addin.Vault.GetServerByLocalPath(DocumentHelper.GetPathSafe(doc)) != Addin.ActiveServer)
                    data.Value.FileStatus = new FileStatus(AccessType.NotOnServer);
                else
                    data.Value.FileStatus = Addin.Vault.GetDocumentFileStatus(DocumentHelper.GetPathSafe(doc));
            else
                data.Value.FileStatus = Addin.Vault.GetDocumentFileStatus(DocumentHelper.GetPathSafe(doc));

            // More than one entry in doc.Parts marks the file as an assembly; otherwise it counts
            // as a part. Any exception while reading Parts falls back to Part, so a document whose
            // parts cannot be read still produces a node.
            try
            {
                if (doc.Parts.Count > 1)
                    data.Value.FileStatus.Contents = ContentsType.Assembly;
                else
                    data.Value.FileStatus.Contents = ContentsType.Part;
            }
            catch (Exception)
            {
                data.Value.FileStatus.Contents = ContentsType.Part;
            }
            data.Value.LocalFilePath = DocumentHelper.GetPathSafe(doc);

            data.Value.Status = new StatusValue();
            // setWarning reads FileStatus, so it must come after the status is set. The
            // CheckedState lines below read the IsWarning it produces.
            setWarning(data, type);

            data.Value.CheckedState = new CheckedStateValue();
            // Defaults to the active server's AlwaysSelectAllReferences setting, and to false when
            // no server is active.
            data.Value.CheckedState.Checked = Addin.ActiveServer != null && Addin.ActiveServer.GetSettings().AlwaysSelectAllReferences;
            data.Value.CheckedState.Enabled = !data.Value.Status.IsWarning;
            // Keeps the rule that a disabled box is never checked.
            if (!data.Value.CheckedState.Enabled)
                data.Value.CheckedState.Checked = false;
            return data;

        }

        // Properties
        public List<TreeData> Children
        {
            get
            {
                return mChildren;
            }
        }

        /// <summary>
        /// Set only through CreateFromDocBase. It stays null on nodes built by
        /// CreateGetLatestVersion and CreateOpenFromSP, which set File instead.
        /// </summary>
        public Document Document
        {
            get;
            private set;
        }

        /// <summary>
        /// The server file the node was built from. It is set by CreateGetLatestVersion and
        /// CreateOpenFromSP.
        /// </summary>
        public IFile File { get; set; }

        /// <summary>
        /// Creates hierarchical tree data for specified server file.
        /// </summary>
        /// <param name="file">The root file.</param>
        /// <param name="waitDialog">The wait dialog.</param>
        /// <param name="affectedDocuments">Additional references, passed on to the dependencies.</param>
        /// <returns>root node for references tree</returns>
        public static TreeData CreateGetLatestVersion(IFile file, WaitFormHelper waitDialog, SortedSet<string> affectedDocuments = null)
        {
            TreeData data;
            // Cancellation is checked on entry and again after each child, so a long recursion
            // stops soon after the user cancels.
            if (waitDialog.IsCanceled)
                return null;
            {
                data = new TreeData();
                data.File = file;

                data.Value.FileStatus = file.Status;
                data.Value.LocalFilePath = file.GetLocalPath();

                data.Value.Status = new StatusValue();

                waitDialog.CurrentFileName = data.Value.FileName;

                // The warning is only computed when the file's server has the same RelativeUrl as
                // the active server. Otherwise Status stays a fresh StatusValue: no warning, empty
                // message and no icon, so the node is selectable.
                if (Addin.Vault.GetServerByLocalPath(file.GetLocalPath()).RelativeUrl == Addin.ActiveServer.RelativeUrl)
                    setWarning(data, ReferencesDlg.ReferencesDialogType.GetLatestVersion);
                // Without a warning, only the version state decides the message; LocalIsNewer and
                // ServerIsNewer each get their own text.
                if (!data.Value.Status.IsWarning)
                {
                    if (data.Value.FileStatus.Version == VersionType.LocalIsNewer)
                        data.Value.Status.Message = Resources.TreeData_LocalIsNewer;
                    else if (data.Value.FileStatus.Version == VersionType.ServerIsNewer)
                        data.Value.Status.Message = Resources.TreeData_ServerIsNewer;
                    else if (data.Value.FileStatus.Version == VersionType.NoLocalCopy)
                    {
                        // No warnings for no local copy.
                    }
                }
                else
                {
                    // For GetLatestVersion, an online file already at the latest version carries
                    // the "already latest" warning. If any window for that path shows a modified
                    // document, the warning is cleared and the modified-file message is shown, so
                    // the node becomes selectable again. The first modified window is enough.
                    if ((data.Value.FileStatus.Access == AccessType.Online) && (data.Value.FileStatus.Version == VersionType.LatestVersion))
                    {

                        foreach (Window w in DocumentHelper.GetWindowsByLocalPath(file.GetLocalPath()))
                            if (w.Document.IsModified)
                            {
                                data.Value.Status.Icon1 = Resources.OkImg;
                                data.Value.Status.IsWarning = false;
                                data.Value.Status.Message = Resources.GetLatestVersion_ModifiedFile;
                                break;
                            }
                    }
                }
                data.Value.CheckedState = new CheckedStateValue();
                // The default selection follows the active server's setting, and the
                // disabled-implies-unchecked rule is applied right after.
                data.Value.CheckedState.Checked = Addin.ActiveServer.GetSettings().AlwaysSelectAllReferences;
                data.Value.CheckedState.Enabled = !data.Value.Status.IsWarning;
                if (!data.Value.CheckedState.Enabled)
                    data.Value.CheckedState.Checked = false;
            }
            
            {
                var childs = new List<TreeData>();
                // A null Dependencies list leaves the node a leaf with an empty child list.
                if (file.Dependencies != null)
                {
                    foreach (var dependency in file.Dependencies)
                    {
                        // A null child means the user cancelled, so the whole partial tree is
                        // dropped instead of returning a tree with gaps.
                        TreeData td = CreateGetLatestVersion(dependency, waitDialog, affectedDocuments);
                        if (td == null)
                            return null;
                        td.mParent = data;
                        childs.Add(td);
                        if (waitDialog.IsCanceled)
                            return null;
                    }
                }
                data.mChildren = childs;
            }
            return data;
        }

        /// <summary>
        /// Creates hierarchical tree data for specified server file.
        /// </summary>
        /// <param name="file">The root file.</param>
        /// <param name="waitDialog">The wait dialog.</param>
        /// <param name="affectedDocuments">Additional references, passed on to the dependencies.</param>
        /// <returns>root node for references tree</returns>
        public static TreeData CreateOpenFromSP(IFile file, WaitFormHelper waitDialog, SortedSet<string> affectedDocuments = null)
        {
            TreeData data;
            // Same shape as CreateGetLatestVersion, but the warning always uses OpenFrom, which
            // flags any file whose access is not Online.
            if (waitDialog.IsCanceled)
                return null;
            {
                data = new TreeData();
                data.File = file;

                data.Value.FileStatus = file.Status;
                data.Value.LocalFilePath = file.GetLocalPath();

                data.Value.Status = new StatusValue();

                waitDialog.CurrentFileName = data.Value.FileName;

                setWarning(data, ReferencesDlg.ReferencesDialogType.OpenFrom);
                // setWarning left the OK text in Message, so each matching state appends ". " plus
                // its own text. For example, a file checked out by someone else whose server copy
                // is newer ends up as OK text, then the checked-out-by message, then the
                // server-newer message.
                if (!data.Value.Status.IsWarning)
                {
                    if (data.Value.FileStatus.CheckedOut == CheckedOutType.CheckedOutByOther)
                        data.Value.Status.Message += ". " + string.Format(Resources.OpenFromSP_CheckedOutByOther, file.Status.LockedBy);
                    if (data.Value.FileStatus.Version == VersionType.LatestVersion)
                        data.Value.Status.Message += ". " + Resources.OpenFromSP_LatestVersion;
                    if (data.Value.FileStatus.Version == VersionType.ServerIsNewer)
                        data.Value.Status.Message += ". " + Resources.OpenFromSP_ServerIsNewer;
                    if (data.Value.FileStatus.Version == VersionType.LocalIsNewer)
                        data.Value.Status.Message += ". " + Resources.OpenFromSP_LocalIsNewer;
                    if (data.Value.FileStatus.Version == VersionType.NoLocalCopy)
                        data.Value.Status.Message += ". " + Resources.OpenFromSP_NoLocalCopy;
                }
                data.Value.CheckedState = new CheckedStateValue();
                // Takes the default from the file's own server settings rather than from the
                // active server.
                data.Value.CheckedState.Checked = file.Server.GetSettings().AlwaysSelectAllReferences;
                data.Value.CheckedState.Enabled = !data.Value.Status.IsWarning;
                if (!data.Value.CheckedState.Enabled)
                    data.Value.CheckedState.Checked = false;
            }
            // Only files present on the server have their dependencies walked; a NotOnServer file
            // stays a leaf.
            if (data.Value.FileStatus.Access != AccessType.NotOnServer)
            {
                var childs = new List<TreeData>();
                // Any exception while walking dependencies ends the loop, but the children built
                // so far are kept. A FileFormatException is logged with a fixed note about a
                // non-scdoc file, and any other exception is logged in full.
                try
                {
                    foreach (var dependency in file.Dependencies)
                    {

                        TreeData td = CreateOpenFromSP(dependency, waitDialog, affectedDocuments);
                        td.mParent = data;
                        childs.Add(td);
                    }
                }
                catch (Exception ex)
                {
                    if (ex is System.IO.FileFormatException)
                        Log.Trace("Processing not scdoc file");
                    else
                        Log.Trace(ex);
                }
                data.mChildren = childs;
            }

            return data;
        }

        /// <summary>
        /// Walks the tree in pre-order so that no two nodes end up with the same NewLocalFilePath.
        /// On the first call, curLocations is filled with every LocalFilePath in the subtree, so a
        /// target cannot overwrite another file of the tree. A node is renamed when its target is
        /// some other node's current path or is already claimed; otherwise it claims the target. If
        /// the node turned out to be a repeat of an already-claimed file, its children are skipped.
        /// </summary>
        public void ProcessNewLocations(SortedDictionary<string, TreeData> affectedNewLocations = null, SortedSet<string> curLocations = null)
        {
            if (affectedNewLocations == null)
                affectedNewLocations = new SortedDictionary<string, TreeData>();
            if (curLocations == null)
            {
                curLocations = new SortedSet<string>();
                GetCurLocations(curLocations);
            }
            bool isProcessed = false;
            // A node whose target equals its own current path passes this first test, because
            // saving in place is no clash.
            if (curLocations.Contains(Value.NewLocalFilePath) && Value.NewLocalFilePath != Value.LocalFilePath)
            {
                isProcessed = UpdateNewLocation(affectedNewLocations, curLocations);
            }
            else if (affectedNewLocations.ContainsKey(Value.NewLocalFilePath))
            {
                isProcessed = UpdateNewLocation(affectedNewLocations, curLocations);
            }
            else
            {
                // The first node to reach a target claims it in the shared dictionary. Later nodes
                // compare against this claim.
                affectedNewLocations.Add(Value.NewLocalFilePath, this);
            }
            if (!isProcessed)
            {
                for (int i = 0; i < this.Children.Count; i++)
                    Children[i].ProcessNewLocations(affectedNewLocations, curLocations);
            }
        }

        /// <summary>
        /// Collects the current local path of this node and every descendant. The SortedSet ignores
        /// files that are reached more than once.
        /// </summary>
        private void GetCurLocations(SortedSet<string> curLocations)
        {
            curLocations.Add(Value.LocalFilePath);
            foreach (var child in Children)
            {
                child.GetCurLocations(curLocations);
            }
        }

        /// <summary>
        /// First checks whether the existing claim on the target comes from a node with the same
        /// LocalFilePath. In that case this node is the same file reached again: it is replaced by
        /// the earlier node and true is returned, which stops the walk below it. Otherwise the node
        /// gets a free name, its status and warnings are refreshed, and false is returned.
        /// </summary>
        private bool UpdateNewLocation(SortedDictionary<string, TreeData> affectedDocuments, SortedSet<string> curLocations)
        {
            if (affectedDocuments.ContainsKey(Value.NewLocalFilePath))
            {
                if (affectedDocuments[Value.NewLocalFilePath].Value.LocalFilePath == Value.LocalFilePath)
                {
                    MarkAsDuplicate(affectedDocuments[Value.NewLocalFilePath]);
                    return true;
                }
            }
            string fileName = System.IO.Path.GetFileNameWithoutExtension(Value.NewLocalFilePath);
            string ext = System.IO.Path.GetExtension(Value.NewLocalFilePath);
            string dir = System.IO.Path.GetDirectoryName(Value.NewLocalFilePath);
            // The suffix is always built from the original name, so "dir\part.scdoc" tries
            // "dir\part_1.scdoc", then "dir\part_2.scdoc", and so on. The first name that is
            // neither claimed nor a current location of the tree wins.
            int i = 1;
            while (
                affectedDocuments.ContainsKey(Value.NewLocalFilePath)
                || curLocations.Contains(Value.NewLocalFilePath)
                )
            {
                Value.NewLocalFilePath = dir + System.IO.Path.DirectorySeparatorChar + fileName + "_" + i + ext;
                i++;
            }
            // The new target can have a different server state, so its status is fetched again and
            // the save-to warnings are re-run before the path is claimed.
            Value.NewLocationFileStatus = Addin.Vault.GetDocumentFileStatus(Value.NewLocalFilePath);
            setWarningForSaveTo(this);
            affectedDocuments.Add(Value.NewLocalFilePath, this);
            return false;
        }

        /// <summary>
        /// Pre-order walk in which the first node for each LocalFilePath becomes the main copy. A
        /// later node with the same path is swapped in its parent's child list for that main copy,
        /// and its own subtree is dropped. On a fresh call the root is always first, so
        /// MarkAsDuplicate is never reached for a node without a parent.
        /// </summary>
        public void ProcessDuplicates(SortedDictionary<string, TreeData> affectedDocuments = null)
        {
            if (affectedDocuments == null)
                affectedDocuments = new SortedDictionary<string, TreeData>();
            if (affectedDocuments.ContainsKey(Value.LocalFilePath))
            {
                MarkAsDuplicate(affectedDocuments[Value.LocalFilePath]);
                return;
            }
            affectedDocuments.Add(Value.LocalFilePath, this);
            for (int i = 0; i < this.Children.Count; i++)
                Children[i].ProcessDuplicates(affectedDocuments);
        }

        /// <summary>
        /// Replaces this node, found by reference, in its parent's child list. After this, mainCopy
        /// appears in two places while its mParent still points at its first parent. The parent
        /// must be non-null.
        /// </summary>
        private void MarkAsDuplicate(TreeData mainCopy)
        {
            int i = mParent.Children.FindIndex(td => td == this);
            mParent.Children[i] = mainCopy;
        }


        /// <summary>
        /// Maps a status and a dialog type to a warning text; an empty string means no warning.
        /// Types without a case, and statuses that match no branch, give no warning. For CheckIn
        /// only online files can be flagged, while UndoCheckOut and GetLatestVersion flag every
        /// file that is not online as not in the vault.
        /// </summary>
        private static string GetWarning(IFileStatus status, ReferencesDlg.ReferencesDialogType type)
        {
            string warning = string.Empty;
            switch (type)
            {
                case ReferencesDlg.ReferencesDialogType.CheckOut:
                    if (status.Access == AccessType.NotInDraftFolder)
                    {
                        warning = Resources.CheckOut_FileNotFound;
                    }
                    else if (status.Access == AccessType.NotOnServer)
                    {
                        warning = Resources.CheckOut_NotInVault;
                    }
                    else if (status.CheckedOut == CheckedOutType.CheckedOutByOther)
                    {
                        warning = string.Format(Resources.CheckOut_CheckOutByAnother, status.LockedBy);
                    }
                    else if (status.CheckedOut == CheckedOutType.CheckedOutByYou)
                    {
                        warning = Resources.CheckOut_CheckOutByYou;
                    }
                    break;
                case ReferencesDlg.ReferencesDialogType.CheckIn:
                    if (status.Access == AccessType.Online)
                    {
                        if (status.CheckedOut == CheckedOutType.CheckedOutByOther)
                        {
                            warning = string.Format(Resources.CheckIn_CheckOutByAnother, status.LockedBy);
                        }
                        else if (status.CheckedOut == CheckedOutType.NotCheckedOut)
                        {
                            warning = Resources.CheckIn_NotCheckedOut;
                        }
                    }
                    break;
                case ReferencesDlg.ReferencesDialogType.UndoCheckOut:
                    if (status.Access == AccessType.Online)
                    {
                        if (status.CheckedOut == CheckedOutType.NotCheckedOut)
                        {
                            warning = Resources.DiscardCheckOut_NotCheckedOut;
                        }
                        else if (status.CheckedOut == CheckedOutType.CheckedOutByOther)
                        {
                            warning = string.Format(Resources.DiscardCheckOut_CheckOutByAnother, status.LockedBy);
                        }
                    }
                    else
                    {
                        warning = Resources.CheckOut_NotInVault;
                    }
                break;
                case ReferencesDlg.ReferencesDialogType.GetLatestVersion:
                    if (status.Access == AccessType.Online)
                    {
                        if (status.Version == VersionType.LatestVersion)
                        {
                            warning = Resources.GetLatestVersion_AlreadyLatest;
                        }
                    }
                    else
                    {
                        warning = Resources.CheckOut_NotInVault;
                    }
                    break;
                case ReferencesDlg.ReferencesDialogType.OpenFrom:
                    if (status.Access != AccessType.Online)
                    {
                        warning = Resources.OpenFromSP_FileNotInVault;
                    }
                    break;
                    // Access OK mean that file in target location
                case ReferencesDlg.ReferencesDialogType.SaveTo:
                    if (status.Access == AccessType.Online && status.Version == VersionType.NoLocalCopy)
                    {
                        warning = Resources.CheckIn_NoLocalCopy;
                    }
                    break;
                // Upload checks "checked out by someone else" first and returns at once, so that
                // message takes precedence over the version checks.
                case ReferencesDlg.ReferencesDialogType.Upload:
                    if (status.Access == AccessType.Online)
                    {
                        if (status.CheckedOut == CheckedOutType.CheckedOutByOther)
                        {
                            return string.Format(Resources.DiscardCheckOut_CheckOutByAnother, status.LockedBy);
                        }
                        if (status.Version == VersionType.LatestVersion)
                        {
                            warning = Resources.GetLatestVersion_AlreadyLatest;
                        }
                        else if (status.Version == VersionType.NoLocalCopy)
                        {
                            warning = Resources.CheckIn_NoLocalCopy;
                        }
                    }
                    break;
            }
            return warning;
        }

        /// <summary>
        /// Returns true when there is no warning, which is why setWarning takes the true branch for
        /// the OK state.
        /// </summary>
        private static bool GetWarning(IFileStatus status, ReferencesDlg.ReferencesDialogType type, out string warning)
        {
            warning = GetWarning(status, type);

            return string.IsNullOrEmpty(warning);
        }

        /// <summary>
        /// Runs the save-to checks in order. Each later check overwrites Message, except the
        /// force-checkout check, which appends when a warning already exists. It only ever sets
        /// IsWarning to true, so a warning set earlier by setWarning is kept. The icon is chosen at
        /// the end from the final IsWarning, and NewLocationFileStatus must be set before the call.
        /// </summary>
        private static void setWarningForSaveTo(TreeData data)
        {
            if (data.Value.NewLocationFileStatus.Access == AccessType.Online &&
                data.Value.NewLocationFileStatus.CheckedOut == CheckedOutType.CheckedOutByOther)
            {
                data.Value.Status.Message = string.Format(Resources.CheckIn_CheckOutByAnother, data.Value.NewLocationFileStatus.LockedBy);
                data.Value.Status.IsWarning = true;
            }

            // Applies only when all three option objects exist. Among the factories here, only
            // CreateCheckIn creates all three, so CreateSaveToSP nodes skip this check.
            if (data.Value.Upload != null && data.Value.RemoveLocalCopy != null && data.Value.RetainCheckout != null
                && data.Value.NewLocationFileStatus.Access == AccessType.Online &&
                data.Value.NewLocationFileStatus.CheckedOut == CheckedOutType.NotCheckedOut)
            {
                data.Value.Status.Message = Resources.CheckIn_NotCheckedOut;
                data.Value.Status.IsWarning = true;
            }

            // An exception from FileInfo, such as for a malformed path, is swallowed and treated
            // as a missing file, which produces the no-local-copy warning.
            bool bFind = false;
            try
            {
                var fi = new System.IO.FileInfo(data.Value.LocalFilePath);
                bFind = fi.Exists;
            }
            catch (Exception)
            {
            }

            if (!bFind)
            {
                data.Value.Status.Message = Resources.CheckIn_NoLocalCopy;
                data.Value.Status.IsWarning = true;
            }

            // Only matters when the file is moving. Any open window whose document path equals the
            // target path, ignoring case, marks the node. A window without a document compares as
            // an empty path.
            if (string.Compare(data.Value.LocalFilePath, data.Value.NewLocalFilePath, true) != 0)
            {
                foreach (var w in Window.AllWindows)
                {
                    var path = string.Empty;
                    if (w.Document != null)
                        path = w.Document.Path;
                    if (string.Compare(path, data.Value.NewLocalFilePath, true) == 0)
                    {
                        data.Value.Status.IsWarning = true;
                        data.Value.Status.Message = Resources.SaveToSp_FileOpenedInSC;
                    }
                }
            }

            // The target library requires a checkout that the current user does not hold. The text
            // is appended after an existing warning message, or set as the only message.
            if (data.Value.NewLocationFileStatus.ForceCheckout && data.Value.NewLocationFileStatus.CheckedOut != CheckedOutType.CheckedOutByYou)
            {
                if (data.Value.Status.IsWarning)
                {
                    data.Value.Status.Message += ". " + Resources.CheckIn_NotCheckedOut;
                }
                else
                {
                    data.Value.Status.Message = Resources.CheckIn_NotCheckedOut;
                }
                data.Value.Status.IsWarning = true;
            }

            if (data.Value.Status.IsWarning)
            {
                data.Value.Status.Icon1 = Resources.WarningSmallImg;
            }
            else
            {
                data.Value.Status.Icon1 = Resources.OkImg;
            }
        }

        /// <summary>
        /// Recomputes the node's status from scratch through GetWarning. Unlike
        /// setWarningForSaveTo, it can also clear a warning by setting IsWarning back to false.
        /// </summary>
        private static void setWarning(TreeData data, ReferencesDlg.ReferencesDialogType type)
        {
            string warning;
            if (GetWarning(data.Value.FileStatus, type, out warning))
            {
                data.Value.Status.Icon1 = Resources.OkImg;
                data.Value.Status.Message = Resources.Button_OK;
                data.Value.Status.IsWarning = false;
            }
            else
            {

                data.Value.Status.Message = warning;
                data.Value.Status.Icon1 = Resources.WarningSmallImg;
                data.Value.Status.IsWarning = true;
            }
        }

        /// <summary>
        /// Creates hierarchical tree data for specified document.
        /// </summary>
        /// <param name="doc">The root document.</param>
        /// <param name="server">The target server.</param>
        /// <param name="targetDir">The target directory.</param>
        /// <param name="targetFilename">The target file name, null for references.</param>
        /// <param name="waitDialog">The wait dialog.</param>
        /// <param name="affectedDocuments">Additional references, passed on to the dependencies.</param>
        /// <returns>root node for references tree</returns>
        public static TreeData CreateSaveToSP(Document doc, IServer server, string targetDir, string targetFilename, WaitFormHelper waitDialog, SortedSet<string> affectedDocuments = null)
        {
            // Builds the save-to tree for doc, with targetDir as the destination folder.
            // targetFilename is given only for the root. For references the parent assigns the
            // target path, statuses and warnings after the recursive call returns.
            if (waitDialog.IsCanceled)
                return null;
            // Making the folder end with a separator lets the plain string joins below form valid
            // paths.
            targetDir = targetDir.MakeEndWithSeparator(true);
            TreeData data = CreateFromDocBase(doc, ReferencesDlg.ReferencesDialogType.SaveTo);
            // The target server's setting replaces the default that CreateFromDocBase took from
            // the active server.
            data.Value.CheckedState.Checked = server.GetSettings().AlwaysSelectAllReferences;
            if (targetFilename != null)
            {
                // Root node only. The target is targetDir plus the file name. The local status is
                // fetched again here because CreateFromDocBase used the SaveTo branch, and then
                // the save-to checks run.
                data.Value.NewLocalFilePath = targetDir + targetFilename;
                data.Value.NewLocationFileStatus = Addin.Vault.GetDocumentFileStatus(data.Value.NewLocalFilePath);
                data.Value.FileStatus = Addin.Vault.GetDocumentFileStatus(data.Value.LocalFilePath);
                setWarningForSaveTo(data);
                data.Value.CheckedState.Checked = server.GetSettings().AlwaysSelectAllReferences;
            }
            
            waitDialog.CurrentFileName = data.Value.FileName;
            var childs = new List<TreeData>();

            // References are only walked when the document exists on disk, so an unsaved document
            // stays a leaf. A path FileInfo cannot handle counts as missing.
            bool bFind = false;
            try
            {
                var fi = new System.IO.FileInfo(doc.Path);
                bFind = fi.Exists;
            }
            catch (Exception)
            {
            }
            if (bFind)
            {
                foreach (var dependency in DocumentHelper.GetReferencedDocumentsSafe(doc,false))
                {
                    if (waitDialog.IsCanceled)
                        return null;
                    // Each reference is placed relative to its parent. If it sits in a subfolder
                    // of the parent's folder, it keeps that relative subpath under targetDir.
                    // Otherwise the relative path is combined with targetDir, and that folder is
                    // used only when it lies inside the server's draft folder; if not, the
                    // reference goes straight into targetDir.
                    var dir = string.IsNullOrEmpty(DocumentHelper.GetPathSafe(doc))?"":System.IO.Path.GetDirectoryName(DocumentHelper.GetPathSafe(doc));
                    var target = new scDependency(dir, DocumentHelper.GetPathSafe(dependency));
                    string childTargetDirResult = string.Empty;
                    if (target.IsInSubFolder)
                    {
                        childTargetDirResult = targetDir + target.RelativeTargetPath + System.IO.Path.GetFileName(DocumentHelper.GetPathSafe(dependency));
                    }
                    else
                    {
                        var commonTargetDir = scDependency.CombinePath(targetDir, target.RelativeTargetPath);
                        if (!IsFolderInDraftFolder(server.GetLocalPath(), commonTargetDir))
                            childTargetDirResult = targetDir + System.IO.Path.GetFileName(DocumentHelper.GetPathSafe(dependency));
                        else
                            childTargetDirResult = commonTargetDir + System.IO.Path.GetFileName(DocumentHelper.GetPathSafe(dependency));
                    }
                    // A reference that already lives inside the draft folder keeps its current
                    // path, which overrides the placement computed above.
                    if (IsFolderInDraftFolder(server.GetLocalPath() , string.IsNullOrEmpty(DocumentHelper.GetPathSafe(dependency)) ? "" : System.IO.Path.GetDirectoryName(DocumentHelper.GetPathSafe(dependency))))
                    {
                        childTargetDirResult = DocumentHelper.GetPathSafe(dependency);
                    }
                    // The folder of the computed target is passed to the recursive call, so the
                    // references of this reference are placed relative to where it will land.
                    var childTargetDir = string.IsNullOrEmpty(childTargetDirResult) ? "" : System.IO.Path.GetDirectoryName(childTargetDirResult);
                    TreeData td;
                    td = CreateSaveToSP(dependency, server, childTargetDir, null, waitDialog, affectedDocuments);
                    if (td == null)
                        return null;
                    td.mParent = data;
                    // The recursive call ran with a null targetFilename, so the parent fills in
                    // the target path, both statuses, the selection default and the save-to
                    // warnings here. It then applies the disabled-implies-unchecked rule.
                    td.Value.NewLocalFilePath = childTargetDirResult;
                    td.Value.NewLocationFileStatus = Addin.Vault.GetDocumentFileStatus(td.Value.NewLocalFilePath);
                    td.Value.FileStatus = Addin.Vault.GetDocumentFileStatus(td.Value.LocalFilePath);
                    td.Value.CheckedState.Checked = server.GetSettings().AlwaysSelectAllReferences;
                    setWarningForSaveTo(td);

                    td.Value.CheckedState.Enabled = !td.Value.Status.IsWarning;
                    if (!td.Value.CheckedState.Enabled)
                        td.Value.CheckedState.Checked = false;
                    childs.Add(td);
                }
            }
            data.mChildren = childs;
            // Recomputed at the end because setWarningForSaveTo may have added a warning after
            // CreateFromDocBase set Enabled.
            data.Value.CheckedState.Enabled = !data.Value.Status.IsWarning;
            if (!data.Value.CheckedState.Enabled)
                data.Value.CheckedState.Checked = false;
            return data;
        }
        /// <summary>
        /// Creates hierarchical tree data for specified document.
        /// </summary>
        /// <param name="doc">The root document.</param>
        /// <param name="waitForm">The wait form.</param>
        /// <param name="parent">The parent node.</param>
        /// <returns>root node for references tree</returns>
        public static TreeData CreateCheckIn(Document doc, WaitFormHelper waitForm, TreeData parent = null)
        {
            if (waitForm.IsCanceled)
                return null;
            TreeData data = CreateFromDocBase(doc, ReferencesDlg.ReferencesDialogType.CheckIn);
            data.mParent = parent;

            waitForm.CurrentFileName = data.Value.FileName;

            // Upload starts checked and enabled when there is no warning. RetainCheckout and
            // RemoveLocalCopy start unchecked, and are also enabled only without a warning.
            data.Value.Upload = new CheckedStateValue();
            data.Value.Upload.Checked = !data.Value.Status.IsWarning;
            data.Value.Upload.Enabled = !data.Value.Status.IsWarning;

            data.Value.RetainCheckout = new CheckedStateValue();
            data.Value.RetainCheckout.Checked = false;
            data.Value.RetainCheckout.Enabled = !data.Value.Status.IsWarning;

            data.Value.RemoveLocalCopy = new CheckedStateValue();
            data.Value.RemoveLocalCopy.Checked = false;
            data.Value.RemoveLocalCopy.Enabled = !data.Value.Status.IsWarning;
            // An online file with no local copy has nothing to upload or remove. Both boxes are
            // disabled and the message is replaced, but the node stays selectable.
            if (!data.Value.Status.IsWarning && data.Value.FileStatus.Access == AccessType.Online && data.Value.FileStatus.Version == VersionType.NoLocalCopy)
            {
                data.Value.Status.Message = Resources.CheckIn_NoLocalCopy;
                data.Value.Upload.Checked = false;
                data.Value.Upload.Enabled = false;
                data.Value.RemoveLocalCopy.Checked = false;
                data.Value.RemoveLocalCopy.Enabled = false;
            }
            var draftFolder = Addin.ActiveServer.GetLocalPath();
            var fileFolder = System.IO.Path.GetDirectoryName(data.Value.LocalFilePath);
            if (data.mParent != null && !IsFolderInDraftFolder(draftFolder, fileFolder))
            {
                var newLocationFolder = System.IO.Path.GetDirectoryName(data.mParent.Value.NewLocalFilePath);
                data.Value.NewLocalFilePath = newLocationFolder + System.IO.Path.DirectorySeparatorChar + data.Value.FileName;
            }
            else
            {
                data.Value.NewLocalFilePath = data.Value.LocalFilePath;
            }
            // The status is fetched from the vault again, replacing the one from
            // CreateFromDocBase. The message and box states set above were computed from that
            // earlier status and are not recomputed here.
            data.Value.FileStatus = Addin.Vault.GetDocumentFileStatus(data.Value.LocalFilePath);
            if (data.Value.NewLocalFilePath != data.Value.LocalFilePath)
            {
                data.Value.NewLocationFileStatus = Addin.Vault.GetDocumentFileStatus(data.Value.NewLocalFilePath);
            }
            else
            {
                // When the path is unchanged, both fields refer to the same status object.
                data.Value.NewLocationFileStatus = data.Value.FileStatus;
            }
            var childs = new List<TreeData>();
            foreach (var dependency in DocumentHelper.GetReferencedDocumentsSafe(doc,false))
            {
                // A null child means cancellation, so the whole tree is dropped.
                TreeData td = CreateCheckIn(dependency, waitForm, data);
                if (td == null)
                    return null;
                childs.Add(td);
            }
            data.mChildren = childs;

            return data;
        }

        /// <summary>
        /// Creates hierarchical tree data for specified document.
        /// </summary>
        /// <param name="doc">The root document.</param>
        /// <param name="waitDialog">The wait dialog.</param>
        /// <returns>root node for references tree</returns>
        public static TreeData CreateCheckOut(Document doc, WaitFormHelper waitDialog)
        {
            if (waitDialog.IsCanceled)
                return null;
            // Download starts unchecked and is enabled only without a warning.
            TreeData data = CreateFromDocBase(doc, ReferencesDlg.ReferencesDialogType.CheckOut);

            data.Value.Download = new CheckedStateValue();
            data.Value.Download.Checked = false;
            data.Value.Download.Enabled = !data.Value.Status.IsWarning;

            // An online file with no local copy gets the no-local-copy text appended after the OK
            // text, and Download is pre-checked.
            if (!data.Value.Status.IsWarning && data.Value.FileStatus.Access == AccessType.Online && data.Value.FileStatus.Version ==VersionType.NoLocalCopy)
            {
                data.Value.Status.Message += ". " + Resources.CheckIn_NoLocalCopy;
                data.Value.Download.Checked = true;
            }
            waitDialog.CurrentFileName = data.Value.FileName;
            var childs = new List<TreeData>();
            foreach (var dependency in DocumentHelper.GetReferencedDocumentsSafe(doc,false))
            {
                TreeData td = CreateCheckOut(dependency, waitDialog);
                if (td == null)
                    return null;
                td.mParent = data;
                childs.Add(td);
                // Checked after each child as well as on entry, so cancellation is noticed between
                // siblings.
                if (waitDialog.IsCanceled)
                    return null;
            }
            data.mChildren = childs;
            return data;
        }

        /// <summary>
        /// Creates hierarchical tree data for specified document.
        /// </summary>
        /// <param name="doc">The root document.</param>
        /// <param name="waitDialog">The wait dialog.</param>
        /// <returns>root node for references tree</returns>
        public static TreeData CreateDiscardCheckOut(Document doc, WaitFormHelper waitDialog)
        {
            if (waitDialog.IsCanceled)
                return null;
            // Upload and RemoveLocalCopy both start unchecked and are enabled only without a
            // warning.
            TreeData data = CreateFromDocBase(doc, ReferencesDlg.ReferencesDialogType.UndoCheckOut);

            data.Value.Upload = new CheckedStateValue();
            data.Value.Upload.Checked = false;
            data.Value.Upload.Enabled = !data.Value.Status.IsWarning;
            data.Value.RemoveLocalCopy = new CheckedStateValue();
            data.Value.RemoveLocalCopy.Checked = false;
            data.Value.RemoveLocalCopy.Enabled = !data.Value.Status.IsWarning;
            // Without a local copy there is nothing to remove, so RemoveLocalCopy is disabled and
            // the message is replaced. Unlike CreateCheckIn, this does not require the file to be
            // online.
            if (!data.Value.Status.IsWarning && data.Value.FileStatus.Version == VersionType.NoLocalCopy)
            {
                data.Value.Status.Message = Resources.CheckIn_NoLocalCopy;
                data.Value.RemoveLocalCopy.Checked = false;
                data.Value.RemoveLocalCopy.Enabled = false;
            }

            waitDialog.CurrentFileName = data.Value.FileName;
            var childs = new List<TreeData>();
            foreach (var dependency in DocumentHelper.GetReferencedDocumentsSafe(doc,false))
            {
                TreeData td = CreateDiscardCheckOut(dependency, waitDialog);
                if (td == null)
                    return null;
                td.mParent = data;
                childs.Add(td);
                if (waitDialog.IsCanceled)
                    return null;
            }
            data.mChildren = childs;
            return data;
        }

        /// <summary>
        /// Creates hierarchical tree data for specified document.
        /// </summary>
        /// <param name="doc">The root document.</param>
        /// <param name="newPath">The new location, null to keep the current one.</param>
        /// <param name="waitDialog">The wait dialog.</param>
        /// <returns>root node for references tree</returns>
        public static TreeData CreateUpload(Document doc, string newPath, WaitFormHelper waitDialog)
        {
            // Builds the upload tree. newPath is the target for this node, and null keeps the
            // document's current path. Upload.Checked follows the server setting even when the box
            // is disabled.
            if (waitDialog.IsCanceled)
                return null;
            TreeData data = CreateFromDocBase(doc, ReferencesDlg.ReferencesDialogType.Upload);

            data.Value.Upload = new CheckedStateValue();
            data.Value.Upload.Enabled = !data.Value.Status.IsWarning;
            data.Value.Upload.Checked = Addin.ActiveServer.GetSettings().AlwaysSelectAllReferences;
            if (newPath != null)
            {
                data.Value.NewLocalFilePath = newPath;
            }
            else
                data.Value.NewLocalFilePath = DocumentHelper.GetPathSafe(doc);
            waitDialog.CurrentFileName = data.Value.FileName;

            // Same message rules as CreateGetLatestVersion. The Upload warning flags an online
            // file at the latest version as already latest, unless the document is modified, in
            // which case the warning is cleared and the modified-file message is shown.
            if (!data.Value.Status.IsWarning)
            {
                if (data.Value.FileStatus.Version == VersionType.LocalIsNewer)
                    data.Value.Status.Message = Resources.TreeData_LocalIsNewer;
                else if(data.Value.FileStatus.Version == VersionType.ServerIsNewer)
                    data.Value.Status.Message = Resources.TreeData_ServerIsNewer;
                else if (data.Value.FileStatus.Version == VersionType.NoLocalCopy)
                {
                    // No warnings for no local copy.
                }
            }
            else
            {
                if ((data.Value.FileStatus.Access == AccessType.Online) && (data.Value.FileStatus.Version == VersionType.LatestVersion)) { 

                    if (doc.IsModified)
                    {
                    data.Value.Status.Icon1 = Resources.OkImg;
                    data.Value.Status.IsWarning = false;
                    data.Value.Status.Message = Resources.GetLatestVersion_ModifiedFile;
                    }
                }
            }
            // Replaces the CheckedState from CreateFromDocBase. Checked requires both the setting
            // and the absence of a warning.
            data.Value.CheckedState = new CheckedStateValue();
            data.Value.CheckedState.Checked = Addin.ActiveServer.GetSettings().AlwaysSelectAllReferences && !data.Value.Status.IsWarning;
            data.Value.CheckedState.Enabled = !data.Value.Status.IsWarning;

            var childs = new List<TreeData>();
            foreach (var dependency in DocumentHelper.GetReferencedDocumentsSafe(doc,false))
            {
                TreeData td = null;
                // Each reference is tested against the folder of its parent's target. A reference
                // in a subfolder keeps its own path. Any other reference is targeted directly into
                // that folder under its own file name.
                var target = new scDependency(System.IO.Path.GetDirectoryName(data.Value.NewLocalFilePath), DocumentHelper.GetPathSafe(dependency));
                if (target.IsInSubFolder)
                {
                    td = CreateUpload(dependency, null, waitDialog);
                    if (td == null)
                        return null;
                    td.mParent = data;
                }
                else
                {
                    var filePath = System.IO.Path.GetDirectoryName(data.Value.NewLocalFilePath).MakeEndWithSeparator(true) + System.IO.Path.GetFileName(DocumentHelper.GetPathSafe(dependency));
                    td = CreateUpload(dependency, filePath, waitDialog);
                    if (td == null)
                        return null;
                    td.mParent = data;
                    // For a moved reference, the status and message are rebuilt from the vault
                    // status of its current path. This replaces the recursive call's status,
                    // including any modified-file message. The CheckedState and Upload flags
                    // computed inside the call stay as they were.
                    td.Value.FileStatus = Addin.Vault.GetDocumentFileStatus(DocumentHelper.GetPathSafe(dependency));
                    td.Value.Status = new StatusValue();
                    setWarning(td, ReferencesDlg.ReferencesDialogType.Upload);
                }

                childs.Add(td);
                if (waitDialog.IsCanceled)
                    return null;
            }
            data.mChildren = childs;

            return data;
        }
        /// <summary>
        /// Counts the nodes whose status is a warning, descending through all children. A node
        /// shared by MarkAsDuplicate is counted once per place it appears. A null root gives 0.
        /// </summary>
        public static int GetWarningCount(TreeData root)
        {
            if (root == null)
                return 0;
            int i = 0;
            if (root.Value.Status.IsWarning)
                i++;
            foreach (var child in root.Children)
                i += GetWarningCount(child);
            return i;
        }

        /// <summary>
        /// Counts every node occurrence, root included. For example, a root with two leaf children
        /// gives 3, and a null root gives 0.
        /// </summary>
        public static int GetNodeCount(TreeData root)
        {
            if (root == null)
                return 0;
            int i = 1;
            foreach (var child in root.Children)
                i += GetNodeCount(child);
            return i;
        }

        /// <summary>
        /// Check-in trees only, because it dereferences RetainCheckout, Upload and RemoveLocalCopy.
        /// RetainCheckout and Upload are enabled exactly when the node is selected. RemoveLocalCopy
        /// additionally needs RetainCheckout unchecked. RetainCheckout is settled first, so
        /// deselecting a node clears all three in one pass.
        /// </summary>
        public void UpdateCheckInRules()
        {
            Value.RetainCheckout.Enabled = Value.CheckedState.Checked;
            if (!Value.RetainCheckout.Enabled)
                Value.RetainCheckout.Checked = false;
            Value.Upload.Enabled = Value.CheckedState.Checked;
            if (!Value.Upload.Enabled)
                Value.Upload.Checked = false;
            Value.RemoveLocalCopy.Enabled = !Value.RetainCheckout.Checked && Value.CheckedState.Checked;
            if (!Value.RemoveLocalCopy.Enabled)
                Value.RemoveLocalCopy.Checked = false;

            if (Children != null)
                foreach (var child in Children)
                    child.UpdateCheckInRules();
        }

        /// <summary>
        /// Check-out trees only. Download is enabled exactly when the node is selected, and is
        /// cleared otherwise; the rule is then applied to every child.
        /// </summary>
        public void UpdateCheckOutRules()
        {
            Value.Download.Enabled = Value.CheckedState.Checked;
            if (!Value.Download.Enabled)
                Value.Download.Checked = false;
            if (Children != null)
                foreach (var child in Children)
                    child.UpdateCheckOutRules();
        }

        /// <summary>
        /// Undo-check-out trees only. RemoveLocalCopy follows the node's selection and is then
        /// applied down the tree.
        /// </summary>
        public void UpdateUndoCheckOutRules()
        {
            Value.RemoveLocalCopy.Enabled = Value.CheckedState.Checked;
            if (!Value.RemoveLocalCopy.Enabled)
                Value.RemoveLocalCopy.Checked = false;
            if (Children != null)
                foreach (var child in Children)
                    child.UpdateUndoCheckOutRules();
        }

        /// <summary>
        /// Returns true only when every enabled main box in the subtree is checked and, at the
        /// root, at least one box in the whole tree is enabled. Start countOfEnabled at 0. It stops
        /// at the first enabled box that is unchecked, so the count can be partial when false is
        /// returned. For example, a root that is checked with one enabled, unchecked child gives
        /// false, and a tree where every box is disabled gives false.
        /// </summary>
        public bool GetCommonCheckForCheckedState(ref int countOfEnabled)
        {
            if (Value.CheckedState.Enabled)
                countOfEnabled++;
            if (!Value.CheckedState.Checked && Value.CheckedState.Enabled)
                return false;
            if (Children != null)
                foreach (var child in Children)
                    if (!child.GetCommonCheckForCheckedState(ref countOfEnabled))
                        return false;
            if (mParent == null && countOfEnabled == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Same rule as GetCommonCheckForCheckedState, applied to the Download boxes of a check-out
        /// tree.
        /// </summary>
        public bool GetCommonDownloadState(ref int countOfEnabled)
        {
            if (Value.Download.Enabled)
                countOfEnabled++;
            if (!Value.Download.Checked && Value.Download.Enabled)
                return false;
            if (Children != null)
                foreach (var child in Children)
                    if (!child.GetCommonDownloadState(ref countOfEnabled))
                        return false;
            if (mParent == null && countOfEnabled == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Same rule, applied to the Upload boxes, which exist in check-in, undo check-out and
        /// upload trees.
        /// </summary>
        public bool GetCommonUploadState(ref int countOfEnabled)
        {
            if (Value.Upload.Enabled)
                countOfEnabled++;
            if (!Value.Upload.Checked && Value.Upload.Enabled)
                return false;
            if (Children != null)
                foreach (var child in Children)
                    if (!child.GetCommonUploadState(ref countOfEnabled))
                        return false;
            if (mParent == null && countOfEnabled == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Same rule, applied to the RemoveLocalCopy boxes of check-in and undo check-out trees.
        /// </summary>
        public bool GetCommonRemoveLocalCopyState(ref int countOfEnabled)
        {
            if (Value.RemoveLocalCopy.Enabled)
                countOfEnabled++;
            if (!Value.RemoveLocalCopy.Checked && Value.RemoveLocalCopy.Enabled)
                return false;
            if (Children != null)
                foreach (var child in Children)
                    if (!child.GetCommonRemoveLocalCopyState(ref countOfEnabled))
                        return false;
            if (mParent == null && countOfEnabled == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Same rule, applied to the RetainCheckout boxes, which only check-in trees have.
        /// </summary>
        public bool GetCommonRetainCheckoutState(ref int countOfEnabled)
        {
            if (Value.RetainCheckout.Enabled)
                countOfEnabled++;
            if (!Value.RetainCheckout.Checked && Value.RetainCheckout.Enabled)
                return false;
            if (Children != null)
                foreach (var child in Children)
                    if (!child.GetCommonRetainCheckoutState(ref countOfEnabled))
                        return false;
            if (mParent == null && countOfEnabled == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Sets the main box on every enabled node in the subtree, leaving disabled nodes
        /// unchecked. Shared nodes are visited once per place they appear, which gives the same
        /// result.
        /// </summary>
        public void MarkCheckedState(bool mark)
        {
            if (Value.CheckedState.Enabled)
                Value.CheckedState.Checked = mark;
            if (Children != null)
                foreach (var child in Children)
                    child.MarkCheckedState(mark);
        }
        /// <summary>
        /// Same pattern for Download, so it needs a check-out tree.
        /// </summary>
        public void MarkDownloadState(bool mark)
        {
            if (Value.Download.Enabled)
                Value.Download.Checked = mark;
            if (Children != null)
                foreach (var child in Children)
                    child.MarkDownloadState(mark);
        }

        /// <summary>
        /// Same pattern for RetainCheckout, so it needs a check-in tree.
        /// </summary>
        public void MarkRetainCheckoutState(bool mark)
        {
            if (Value.RetainCheckout.Enabled)
                Value.RetainCheckout.Checked = mark;
            if (Children != null)
                foreach (var child in Children)
                    child.MarkRetainCheckoutState(mark);
        }

        /// <summary>
        /// Same pattern for RemoveLocalCopy.
        /// </summary>
        public void MarkRemoveLocalCopyState(bool mark)
        {
            if (Value.RemoveLocalCopy.Enabled)
                Value.RemoveLocalCopy.Checked = mark;
            if (Children != null)
                foreach (var child in Children)
                    child.MarkRemoveLocalCopyState(mark);
        }

        /// <summary>
        ///  Marks when check or uncheck all checkbox.
        /// </summary>
        /// <param name="mark"></param>
        public void MarkUploadState(bool mark)
        {
            // Disabled Upload boxes keep their current value.
            if (Value.Upload.Enabled)
                Value.Upload.Checked = mark;
            if (Children != null)
                foreach (var child in Children)
                    child.MarkUploadState(mark);
        }

        /// <summary>
        /// True only when folder lies strictly below draftFolder: it must be longer, start with
        /// draftFolder ignoring case, and have a separator right after that prefix. For example,
        /// draft "C:\Draft" gives true for "C:\Draft\a", and false for "C:\Drafts\a" and for
        /// "C:\Draft" itself. A draftFolder that ends in a separator fails the third test, because
        /// the next character is then part of the subfolder name.
        /// </summary>
        private static bool IsFolderInDraftFolder(string draftFolder, string folder)
        {
            if (draftFolder.Length >= folder.Length)
                return false;
            if (draftFolder.ToLower() != folder.Substring(0, draftFolder.Length).ToLower())
                return false;
            if (folder[draftFolder.Length] != System.IO.Path.DirectorySeparatorChar)
                return false;
            return true;
        }
    }
}
