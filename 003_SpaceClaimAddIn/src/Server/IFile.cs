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
		void UpdateDependency(IFile[] depedencyFiles, ContentsType type = ContentsType.Indefinite);
		void CheckIn(string comment, IFile[] depedencyFiles = null, ContentsType type = ContentsType.Indefinite);
		void CheckOut();
		void DiscardCheckOut();
	}
}
