/*
 * Describes a document stored on a server: its location, content stream, version history,
 * dependencies and status. It also covers the edit cycle of check-out, then update, then check-in
 * or discard. Dependencies and a ContentsType can be sent along with CheckIn or UpdateDependency,
 * and the type defaults to Indefinite.
 */
using System;
using System.IO;
using Utils.SpaceClaimDocument;

namespace SpaceClaimAddIn.Server
{
	interface IFile : ILibraryItem
	{
		string Name { get; }
		IServer Server { get; }
		string RelativeUrl { get; }
		Stream FileStream { get; }
		IFileVersion[] Versions { get; }
		DateTime TimeLastModifiedUtc { get; }
		IFile[] Dependencies { get; set; }
		IFolder ParentFolder { get; }
		IFileStatus Status { get; }

		void Update(Stream fileStream);
		void UpdateDependency(IFile[] dependencyFiles, ContentsType type = ContentsType.Indefinite);
		void CheckIn(string comment, IFile[] dependencyFiles = null, ContentsType type = ContentsType.Indefinite);
		void CheckOut();
		void DiscardCheckOut();
	}
}
