/*
 * A COM control that a browser page calls to open a document from a configured server in
 * SpaceClaim. EditDocument and EditDocument2 check the URL's server and then start the ActiveX.exe
 * helper through runProcess. ProcessFile is the download path: it picks a local folder, fetches
 * the file and the documents it references into that folder, stamps each local copy with the
 * server's modification time, and then opens the file. If saving fails for lack of rights,
 * ProcessFile starts the helper again with elevation. ProcessFile resets mWorkingRoot and
 * mProcessedPaths before processFile recurses, and processFile reads them at each level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Utils;
using Utils.SpaceClaimDocument;
using SpaceClaimAddIn.Properties;

namespace SpaceClaimAddIn.OpenDocument
{
    [ComVisible(true)]
    [ProgId("SpaceClaimAddIn.OpenDocument.scOpenDocument")]
    [Guid("AF2F7885-E62B-4FD4-9A2B-2A20DBDA03B8")]
    [ComDefaultInterface(typeof(IOpenDocument))]
    [ClassInterface(ClassInterfaceType.None)]
    public class scOpenDocument : IObjectSafety, IOpenDocument
    {
        /// <summary>
        /// Marker passed as the local-directory argument when the browser call supplies no folder.
        /// </summary>
        public const string NoDirSelected = "NoDirSelected";
        /// <summary>
        /// Helper executable, located next to this assembly; isIEProcess also uses its base name to
        /// tell whether this code runs inside the helper.
        /// </summary>
        public const string EXE_NAME = "ActiveX.exe";

        /// <summary>
        /// Static, so it is shared by every instance: the last started helper, whose id is passed
        /// to the next launch while it is still running.
        /// </summary>
        private static Process mScStarter;

        /// <summary>
        /// Folder that dependency downloads must stay inside; set by each ProcessFile call before
        /// processFile recurses.
        /// </summary>
        private string mWorkingRoot;

        /// <summary>
        /// Local paths already fetched by this ProcessFile call, so that documents referencing each
        /// other are fetched once.
        /// </summary>
        private readonly HashSet<string> mProcessedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reports 3 both as supported and as enabled, which is the two IObjectSafety flags for
        /// untrusted callers (1) and untrusted data (2) together; 0 is S_OK.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            pdwEnabledOptions = 3;
            pdwSupportedOptions = 3;
            return 0;
        }

        /// <summary>
        /// Returns S_OK for any requested mask without recording it.
        /// </summary>
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return 0;
        }

        #region IOpenDocument Members

        public bool EditDocument(string bstrDocumentLocation, string varProgID)
        {
            if (!isSettingsServer(bstrDocumentLocation))
                return false;
            // The foreground window becomes the parent handle that the helper receives for its
            // dialogs.
            return runProcess(bstrDocumentLocation, false, NoDirSelected, WinAPI.GetForegroundWindow());
        }

        public bool EditDocument2(object pdisp, string bstrDocumentLocation, string varProgID)
        {
            if (!isSettingsServer(bstrDocumentLocation))
                return false;
            return runProcess(bstrDocumentLocation, false, NoDirSelected, WinAPI.GetForegroundWindow());
        }

        #endregion

        /// <summary>
        /// The control is safe for scripting, so any page may call it: it fetches only documents of
        /// the servers named in Settings.
        /// </summary>
        private static bool isSettingsServer(string location)
        {
            Uri uri;
            // Only the scheme, host and port part of the URL is looked up, so any path on a
            // configured server passes; relative or malformed locations fail TryCreate and are
            // refused.
            return Uri.TryCreate(location, UriKind.Absolute, out uri) &&
                   AddinSettings.LoadSettings().ServersSettings[uri.GetLeftPart(UriPartial.Authority)] != null;
        }

        public void ProcessFile(string sourceLocation, bool isElevated, string localDir, int ieWindow)
        {
            Log.Trace("Processing file " + sourceLocation);
            Log.WriteLog("Processing file " + sourceLocation);
            var fileClient = new FileClient();
            var sourceLink = new scFileLink(sourceLocation);
            var settings = AddinSettings.LoadSettings();
            // With no folder given, getDestinationDir chooses one and also adds credentials; with
            // a folder given, credentials are added here only when the server is configured.
            if (string.IsNullOrEmpty(localDir))
                localDir = getDestinationDir(sourceLocation, settings, fileClient, ieWindow);
            else if (settings.ServersSettings[sourceLink.ServerName] != null)
                fileClient.AddCredentials(settings.ServersSettings[sourceLink.ServerName].Credential);

            // Plain concatenation, so localDir must already end with a separator; promptForFolder
            // guarantees one.
            string localFilePath = localDir + sourceLink.FileName;
            mWorkingRoot = getWorkingRoot(settings, localFilePath, localDir);
            // Cleared so that files fetched by an earlier call on this instance are fetched again.
            mProcessedPaths.Clear();

            try
            {
                processFile(new[] { sourceLink.FullPath }, localFilePath, fileClient, ieWindow);
                if (File.Exists(localFilePath))
                {
                    // Inside the browser the open runs in the background through Observable.Start,
                    // so the call returns without waiting; inside the helper it runs
                    // synchronously.
                    if (isIEProcess())
                        Observable.Start(() => openFileInSC(localFilePath, ieWindow));
                    else
                        openFileInSC(localFilePath, ieWindow);
                }
                else
                {
                    // Reached when a download reported success but left no file; this exception
                    // has no inner exception, so the generic cannot-save message is shown.
                    throw new CantSaveFileExeption("File was not actually saved.");
                }
            }
            catch (UserCanceledException)
            {
                //ignore
            }
            catch (SourceFileNotFoundException e)
            {
                Log.Trace(e);
                Log.WriteLog(e);
                MessageBox.Show(new Win32Window(new IntPtr(ieWindow)), string.Format(Resources.OpenDocument_Error_FileNotFound, sourceLocation),
                                 Resources.OpenDocument_SpaceClaim, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (CantSaveFileExeption e)
            {
                Log.Trace(e);
                Log.WriteLog(e);
                if (e.InnerException is UnauthorizedAccessException)
                {
                    // Access denied in a normal process starts the helper again with "runas" and
                    // the same folder; if the process is already elevated, the user only gets the
                    // permissions message.
                    if (!isElevated)
                        runProcess(sourceLocation, true, localDir, new IntPtr(ieWindow));
                    else
                        MessageBox.Show(new Win32Window(new IntPtr(ieWindow)), Resources.OpenDocument_Error_NotEnoughPermissions,
                                        Resources.OpenDocument_SpaceClaim, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                    MessageBox.Show(new Win32Window(new IntPtr(ieWindow)), Resources.OpenDocument_Error_CantSaveFile,
                                             Resources.OpenDocument_SpaceClaim, MessageBoxButtons.OK, MessageBoxIcon.Hand);

            }
            catch (Exception e)
            {
                Log.Trace(e);
                Log.WriteLog(e);
            }
        }

        private bool isIEProcess()
        {
            //grep process name
            var processName = Process.GetCurrentProcess().ProcessName.ToLower();
            //grep expected file name
            var expectedName = Path.GetFileNameWithoutExtension(EXE_NAME.ToLower());
            //sometimes process name contains version in it, thus just check if process name contains expected name
            return !processName.Contains(expectedName);
        }

        private void processFile(string[] possiblePaths, string localPath, FileClient fileClient, int ieWindowHandle)
        {
            // Recursion guard keyed by the normalized local path, compared case-insensitively, so
            // documents that reference each other, or the same file reached twice, are fetched
            // once.
            if (!mProcessedPaths.Add(Path.GetFullPath(localPath)))
                return;
            scFileLink sourcePathLink = null;
            SourceFileNotFoundException notFound = null;
            // Candidates are tried in order and the first successful download wins; only not-found
            // errors move on to the next candidate, and any other exception propagates to the
            // caller.
            foreach (string possiblePath in possiblePaths)
                try
                {
                    fileClient.DownloadFile(possiblePath, localPath, new IntPtr(ieWindowHandle));
                    sourcePathLink = new scFileLink(possiblePath);
                    Log.Trace("Downloaded File " + possiblePath);
                    Log.WriteLog("Downloaded File " + possiblePath);
                    break;
                }
                catch (SourceFileNotFoundException e)
                {
                    notFound = e;
                    Log.Trace("Unable to download File " + possiblePath);
                    Log.WriteLog("Unable to download File " + possiblePath);
                }

            // An existing local copy counts even when every candidate failed; its timestamp is
            // still refreshed, but its references are not followed.
            if (File.Exists(localPath))
            {

                updateLocalDate(localPath);
                // A local copy that no candidate path downloaded has no server folder for its references.
                if (sourcePathLink == null)
                    return;
                var doc = new scSpaceClaimDocument(localPath, false);
                foreach (scDependency dependency in doc.Dependencies)
                {
                    // Example: with DirectoryPath D, RelativeTargetWebPath "parts/" and FileName
                    // "b.scdoc", the server is tried at D + "parts/b.scdoc" first and then at D +
                    // "b.scdoc".
                    string[] dependencyPaths =
                        {
                            sourcePathLink.DirectoryPath + dependency.RelativeTargetWebPath + dependency.FileName,
                            sourcePathLink.DirectoryPath + dependency.FileName
                        };
                    // The reference is saved relative to the referring file's local folder, e.g.
                    // "...\a\" + "parts\" + "b.scdoc".
                    string dependencyLocalPath = Path.GetDirectoryName(localPath).MakeEndWithSeparator() +
                                                 dependency.RelativeTargetPath + dependency.FileName;
                    try
                    {
                        // Relative paths containing ".." could land outside the working root; such
                        // references are logged and skipped.
                        if (!isInsideFolder(dependencyLocalPath, mWorkingRoot))
                        {
                            Log.Trace("Dependency path " + dependencyLocalPath + " is outside of " + mWorkingRoot);
                            Log.WriteLog("Dependency path " + dependencyLocalPath + " is outside of " + mWorkingRoot);
                            continue;
                        }
                        processFile(dependencyPaths, dependencyLocalPath, fileClient, ieWindowHandle);
                    }
                    catch (Exception e)
                    {
                        Log.Trace(e);
                        Log.WriteLog(e);
                    }
                }
            }
            else
            {
                Log.Trace("file  " + localPath + " was not actually saved");
                Log.WriteLog("file  " + localPath + " was not actually saved");
                // With no local copy and no successful candidate, the last not-found error goes
                // up, so at top level ProcessFile shows the file-not-found message.
                if (sourcePathLink == null)
                    throw notFound;
            }

        }

        /// <summary>
        /// Uses the configured draft folder of the file's server as the bound; if none is found, or
        /// the lookup throws, the chosen local folder is used instead.
        /// </summary>
        private static string getWorkingRoot(AddinSettings settings, string localFilePath, string localDir)
        {
            try
            {
                var serverSettings = settings.GetServerSettingsByFile(localFilePath);
                if (serverSettings != null && !string.IsNullOrEmpty(serverSettings.DraftFolder))
                    return serverSettings.DraftFolder;
            }
            catch (Exception e)
            {
                Log.Trace(e);
            }
            return localDir;
        }

        private static bool isInsideFolder(string path, string folder)
        {
            // Appending a separator stops a sibling such as "C:\Drafts2" from matching
            // "C:\Drafts"; GetFullPath resolves ".." before the prefix test.
            string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).MakeEndWithSeparator();
            return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        private void updateLocalDate(string localPath)
        {
            try
            {
                var settings = AddinSettings.LoadSettings();
                var serverSettings = settings.GetServerSettingsByFile(localPath);

                if (serverSettings != null)
                {
                    var server = new Server.SharePoint.spServer(serverSettings.Location);
                    server.Connect(serverSettings.Credential);

                    // Example: "C:\Drafts\Lib\a.scdoc" with draft folder "C:\Drafts" becomes
                    // "\lib\a.scdoc" and then "/lib/a.scdoc"; the lowered path is what the server
                    // is asked for.
                    string externalPath = localPath.ToLower().Replace(serverSettings.DraftFolder.ToLower(), string.Empty);
                    externalPath = externalPath.Replace('\\', '/');
                    externalPath = externalPath.MakeStartWithWebSeparator();
                    var file = server.GetFileByRelativePath(externalPath);

                    var fi = new FileInfo(localPath);
                    if (fi.Exists)
                    {
                        // Makes the local write time match the server copy's last modification
                        // time.
                        fi.LastWriteTimeUtc = file.TimeLastModifiedUtc;
                    }
                    server.Disconnect();
                }
                else
                    throw new Server.ServerNotFoundException("Unable to find server for " + localPath);
            }
            catch (Exception e)
            {
                Log.Trace(e);
            }
        }

        private void openFileInSC(string path, int ieWindow)
        {
            try
            {
                APIHelper.sOpenInSC(path);
            }
            catch (Exception e)
            {
                Log.Trace(e);
                Log.WriteLog(e);
                MessageBox.Show(new Win32Window(new IntPtr(ieWindow)), string.Format(Resources.OpenDocument_Error_CantOpenFile, path),
                                 Resources.OpenDocument_SpaceClaim, MessageBoxButtons.OK, MessageBoxIcon.Hand);

            }
        }

        private string getDestinationDir(string sourceLink, AddinSettings settings, FileClient client, int ieWindowHandle)
        {
            var fileLink = new scFileLink(sourceLink);
            string redirectTo;
            if (settings.ServersSettings[fileLink.ServerName] != null)
            {

                // Configured servers map to DraftFolder\LibraryName\ followed by the link's local
                // path, with no dialog shown.
                redirectTo = settings.ServersSettings[fileLink.ServerName].DraftFolder.MakeEndWithSeparator() +
                             fileLink.LibraryName.MakeEndWithSeparator() + fileLink.LocalPath;
                client.AddCredentials(settings.ServersSettings[fileLink.ServerName].Credential);
            }
            else
            {
                redirectTo = promptForFolder(new Win32Window(new IntPtr(ieWindowHandle)));
            }
            // Only "%20" is decoded; other URL escapes stay in the folder path.
            return redirectTo.Replace("%20", " ");
        }

        private string promptForFolder(IWin32Window parent = null)
        {
            var folderDialog = new FolderBrowserDialog();
            if (folderDialog.ShowDialog(parent) != DialogResult.OK)
            {
                // Caught silently by ProcessFile, so cancelling ends the call with no message.
                throw new UserCanceledException();
            }
            if (folderDialog.SelectedPath.EndsWith("\\"))
                return folderDialog.SelectedPath;
            return folderDialog.SelectedPath + '\\';
        }

        private bool runProcess(string sourceFile, bool elevated, string localDir, IntPtr ieWindowHandle)
        {
            try
            {
                Log.Trace("Running Process");
                var startInfo = new ProcessStartInfo();
                startInfo.CreateNoWindow = true;
                // The helper is looked up in the folder of this assembly's CodeBase, not in the
                // working directory.
                startInfo.FileName = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath).MakeEndWithSeparator() + EXE_NAME;
                // Argument order: quoted source with quotes removed, window handle, previous
                // helper id or 0, "true"/"false" for elevation, then the quoted local folder.
                startInfo.Arguments = "\"" + (sourceFile ?? string.Empty).Replace("\"", string.Empty) + "\"";
                startInfo.Arguments += " " + ieWindowHandle.ToInt32();
                if (mScStarter != null && !mScStarter.HasExited)
                    startInfo.Arguments += " " + mScStarter.Id;
                else
                    startInfo.Arguments += " 0";
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                if (elevated)
                {
                    // "runas" asks Windows for elevation, which shows a consent prompt.
                    startInfo.Verb = "runas";
                    startInfo.Arguments += " true";
                }
                else
                    startInfo.Arguments += " false";
                startInfo.Arguments += " \"" + localDir + "\"";
                mScStarter = Process.Start(startInfo);
                return true;
            }
            catch (Exception e)
            {
                Log.Trace(e);
                // Any launch failure, including a declined elevation prompt, is traced and
                // reported as false.
                return false;
            }
        }
    }
}
