/*
 * A server folder that lists its subfolders and files, creates a subfolder, uploads a stream as a
 * new file and converts itself to a library item.
 */
using System.IO;
using Utils.SpaceClaimDocument;

namespace SpaceClaimAddIn.Server
{
	interface IFolder
	{
		string Name { get; }
		string RelativeUrl { get; }
		IServer Server { get; }
		IFolder[] Folders { get; }
		IFile[] Files { get; }

		IFolder CreateFolder(string name);
		IFile UploadFile(string name, Stream fileStream);
		ILibraryItem ToLibraryItem();
	}
}
