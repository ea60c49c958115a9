/*
 * A server is itself the root IFolder and reports connection changes through StatusChanged. Vault
 * calls GetFileStatuses with a dictionary that maps relative web paths to null. It then reads back
 * whatever statuses the server has stored under those same keys.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace SpaceClaimAddIn.Server
{
	interface IServer : IFolder
	{
		event Action<IServer> StatusChanged;

		eServerStatus Status { get; }

		void Connect(NetworkCredential credential);
		NetworkCredential GetCredential();
		void Disconnect();
		IFile GetFileByRelativePath(string relativeWebPath);
		IFolder GetFolderByRelativePath(string relativeWebPath);
		IFolder EnsureFolderExists(string relativeWebPath);
		void GetFileStatuses(Dictionary<string, IFileStatus> statuses);
		IEnumerable<ILibraryItem> GetListItems(string folderRelativeUrl = null, bool includeFolders = false);
	}
}
