/*
 * Defines the add-in's validation exception hierarchy: subtypes for folder relative path, folder
 * intersection and server name failures, plus a separate cancellation exception.
 */
using System;

namespace SpaceClaimAddIn
{
	internal class ValidationException : Exception
	{
		public ValidationException()
		{
		}

		/// <summary>
		/// Copies the inner exception's message, so a null inner throws NullReferenceException
		/// before this one is built.
		/// </summary>
		public ValidationException(Exception inner) : base(inner.Message, inner)
		{
		}
	}

	internal class FolderRelativePathException : ValidationException
	{
		public FolderRelativePathException()
		{
		}

		public FolderRelativePathException(Exception inner) : base(inner)
		{
		}
	}

	internal class FolderIntersectionException : ValidationException
	{
		public string FirstFolder { get; set; }
		public ServerSettings SecondServer { get; set; }

		public FolderIntersectionException()
		{
		}
	}

	/// <summary>
	/// Derives from Exception directly, so catch blocks for ValidationException do not catch it.
	/// </summary>
	internal class CancelException : Exception
	{
		public CancelException()
		{
		}
	}

	internal class InvalidServerNameException : ValidationException
	{
		public InvalidServerNameException()
		{
		}

		public InvalidServerNameException(Exception inner) : base(inner)
		{
		}
	}
}
