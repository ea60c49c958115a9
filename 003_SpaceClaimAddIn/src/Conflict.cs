/*
 * Describes one synchronization conflict for a local file: its kind, a localized description taken
 * from ConflictsMap, the resolutions allowed for that kind and the one currently selected. The
 * constructor fixes the allowed list and a default choice for each kind. SetResolution accepts
 * only a resolution from that list.
 */
using System.Collections.Generic;
using System.Linq;
using SpaceClaimAddIn.Properties;
using Utils;

namespace SpaceClaimAddIn
{
    class Conflict
    {
        private ConflictType               mConflictType;
        List<ConflictResolution>           mConflictResolutions;
        ConflictResolution                 mSelectedResolution;
        string                             mConflictDescription;
        string                             mFilePath;

        /// <summary>
        /// Both maps read their resource strings once, when the class is first used. A conflict
        /// kind missing from ConflictsMap makes the constructor throw KeyNotFoundException before
        /// the switch runs.
        /// </summary>
        public static Dictionary<ConflictType, string> ConflictsMap = new Dictionary<ConflictType, string>()
        {
            {ConflictType.FileIsAbsentOnServer,  Resources.Synchronize_ConflictType_FileIsAbsentOnServer},
            {ConflictType.LocalVersionIsNewer,   Resources.Synchronize_ConflictType_LocalFileIsNewerVersion},
        };

        public static Dictionary<ConflictResolution, string> ResolutionsMap = new Dictionary<ConflictResolution, string>()
        {
            {ConflictResolution.RemoveLocalCopy,          Resources.Synchronize_Actions_RemoveFromLocal},
            {ConflictResolution.UploadToServer,           Resources.Synchronize_Actions_UploadToServer},
            {ConflictResolution.OverwriteLocalCopy,       Resources.Synchronize_Actions_OverwriteLocalCopy},
            {ConflictResolution.UpdateWithLocalVersion,   Resources.Synchronize_Actions_UpdateWithLocalVersion},
        };

        public Conflict(string filePath, ConflictType conflictKind)
        {
            mFilePath            = filePath;
            mConflictType        = conflictKind;
            mConflictDescription = ConflictsMap[conflictKind];
            mConflictResolutions = new List<ConflictResolution>();

            // Example: FileIsAbsentOnServer offers [RemoveLocalCopy, UploadToServer] and
            // preselects UploadToServer. LocalVersionIsNewer offers [UpdateWithLocalVersion,
            // OverwriteLocalCopy] and preselects UpdateWithLocalVersion.
            switch (conflictKind)
            {
                case ConflictType.FileIsAbsentOnServer:
                    mConflictResolutions.Add(ConflictResolution.RemoveLocalCopy);
                    mConflictResolutions.Add(ConflictResolution.UploadToServer);
                    mSelectedResolution = ConflictResolution.UploadToServer;
                    break;
                case ConflictType.LocalVersionIsNewer:
                    mConflictResolutions.Add(ConflictResolution.UpdateWithLocalVersion);
                    mConflictResolutions.Add(ConflictResolution.OverwriteLocalCopy);
                    mSelectedResolution = ConflictResolution.UpdateWithLocalVersion;
                    break;
                // For any other kind, the list stays empty and the selection keeps the enum's
                // default value. SetResolution then always returns false.
                default:
                    Log.WriteLog("Unknown switch - case statement");
                    break;
            }
            

        }

        public ConflictType Kind
        {
            get
            {
                return mConflictType;
            }
        }

        /// <summary>
        /// Currently selected resolution for the conflict
        /// </summary>
        public ConflictResolution SelectedResolution
        {
            get
            {
                return mSelectedResolution;
            }
        }

        /// <summary>
        /// Available resolutions for this conflict
        /// </summary>
        public List<ConflictResolution> Resolutions
        {
            // Returns the stored list itself, so changes a caller makes to it also change what
            // SetResolution accepts.
            get{return mConflictResolutions;}
        }

        /// <summary>
        /// conflict description in current locale
        /// </summary>
        public string Description
        {
            get { return mConflictDescription; }
        }

        /// <summary>
        /// Local path to the changed file
        /// </summary>
        public string FilePath
        {
            get{ return mFilePath; }
        }

        /// <summary>
        /// Sets resolution for the given conflict
        /// </summary>
        public bool SetResolution(ConflictResolution resolution)
        {
            // Returns false and keeps the previous choice when the resolution is not offered for
            // this conflict. For example, RemoveLocalCopy on a LocalVersionIsNewer conflict is
            // rejected.
            bool isOk = false;

            if(mConflictResolutions.Contains(resolution))
            {
                mSelectedResolution = resolution;
                isOk = true;
            }

            return isOk;
        }
    }


}
