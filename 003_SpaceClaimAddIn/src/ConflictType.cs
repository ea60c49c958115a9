/*
 * Names the two kinds of conflict a local copy can have with the server.
 */
namespace SpaceClaimAddIn
{
	enum ConflictType
	{
    FileIsAbsentOnServer,
    LocalVersionIsNewer
  }
}
