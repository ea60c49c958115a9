/*
 * Combines a file's check-out, version and access state. Its contents kind, forced check-out flag
 * and lock owner can also be written.
 */
namespace SpaceClaimAddIn.Server
{
	interface IFileStatus
	{
		CheckedOutType CheckedOut { get; }
		VersionType Version { get; }
		AccessType Access { get; }

		ContentsType Contents { get; set; }
		bool ForceCheckout { get; set; }
		string LockedBy { get; set; }
	}
}
