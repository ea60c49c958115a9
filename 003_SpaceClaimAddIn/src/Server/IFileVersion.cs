/*
 * One entry in a file's version history, with its stream, number, comment, author and creation
 * time.
 */
using System;
using System.IO;

namespace SpaceClaimAddIn.Server
{
	interface IFileVersion
	{
        IFile LastVersion { get; }
        Stream FileStream { get; }
		System.Version Version { get; }
		string Comment { get; }
		string Author { get; }
		DateTime CreationDate { get; }
	}
}
