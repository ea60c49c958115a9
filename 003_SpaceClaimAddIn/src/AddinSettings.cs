/*
 * Per-user add-in settings stored as XML by DataContractSerializer under the user's application
 * data folder. LoadSettings writes defaults first if the file is missing. On any failure it logs,
 * overwrites the file with a fresh default instance and returns that instance. Save recreates the
 * file on every call. Only the three DataMember fields are persisted: the server settings
 * collection, the last displayed server and the ActiveX session PID. GetServerSettingsByFile maps
 * a file path to the server whose draft folder it lies under.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using Utils;

namespace SpaceClaimAddIn
{
    [DataContractAttribute]
    internal class AddinSettings
    {
        #region Public properties

        /// <summary>
        /// Used by Reset and the load failure path. Deserialization does not run constructors.
        /// </summary>
        public AddinSettings() { }

        /// <summary>
        /// DataContractSerializer does not run field initializers, so a loaded file lacking this
        /// member leaves the collection null.
        /// </summary>
        public ServerSettingsCollection ServersSettings
        {
            get { return mServersSettings; }
        }

        public string LastDisplayedServer
        {
            get
            {
                return mLastDisplayedServer;
            }
            set
            {
                mLastDisplayedServer = value;
            }
        }

        public int ActiveXLastSessionPID
        {
            get
            {
                return mActiveXLastSessionPID;
            }
            set
            {
                mActiveXLastSessionPID = value;
            }
        }

        public ServerSettings GetServerSettingsByFile(string filePath)
        {
            // Case-insensitive prefix test of the path against each draft folder after
            // MakeEndWithSeparator(true). The first match in collection order wins, and null is
            // returned if none match. A null filePath throws at ToLower.
            return (from settings in this.mServersSettings
                    where filePath.ToLower().StartsWith(settings.DraftFolder.ToLower().MakeEndWithSeparator(true))
                    select settings).FirstOrDefault<ServerSettings>();
        }
        #endregion

        #region Public static functions

        // Loads settings.
        // @Return - Returns instance of AddinSettings.
        // If settings could not be loaded returns new instance of
        // AddinSettings with default values.
        public static AddinSettings LoadSettings()
        {
            Stream stream = null;

            try
            {
                // Reset writes a default file, so the read below always has a file to open when
                // the save succeeded.
                if( !File.Exists(SettingsFullPath) )
                {
                    Reset();
                }

                stream = System.IO.File.OpenRead(SettingsFullPath);
                DataContractSerializer ser = new DataContractSerializer(typeof(AddinSettings));

                object obj = ser.ReadObject(stream);
                // The stream is also closed in finally; closing it twice is allowed.
                stream.Close();

                // A non-null object of the wrong type leads to an exception naming its type and
                // assembly, which the catch below handles.
                if (obj != null && obj is AddinSettings)
                {
                    return (AddinSettings)obj;
                }
                else if( obj == null )
                {
                    throw new Exception("Unable to load settings. ReadObject returns null");
                }
                else
                {
                    throw new Exception("Unable to load settings. ReadObject returns instance of " + obj.GetType().FullName + "\n" + obj.GetType().Assembly.FullName + "\n" + obj.GetType().Assembly.CodeBase);
                }
            }
            catch (Exception ex)
            {
                // Any failure ends here, including a missing folder, malformed XML or a wrong
                // type. The existing file is replaced by defaults and its content is lost.
                Log.Trace(ex);
                AddinSettings settings = new AddinSettings();
                Save(settings);
                return settings;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        // Saves settings.
        public static void Save(AddinSettings value)
        {
            FileStream fs = null;

            try
            {
                string backupFolder = System.IO.Path.GetDirectoryName(SettingsFullPath);
                if (!System.IO.Directory.Exists(backupFolder))
                {
                    System.IO.Directory.CreateDirectory(backupFolder);
                }

                // The file is deleted before OpenOrCreate because opening an existing file for
                // writing does not truncate it. Shorter new XML would otherwise leave old trailing
                // bytes.
                if (File.Exists(SettingsFullPath))
                {
                    File.Delete(SettingsFullPath);
                }

                fs = File.Open(SettingsFullPath, FileMode.OpenOrCreate, FileAccess.Write);
                DataContractSerializer ser = new DataContractSerializer(typeof(AddinSettings));

                ser.WriteObject(fs, value);
                fs.Close();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller gets no signal that saving failed.
                Log.Trace(ex);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        // Resets settings to default values.
        public static void Reset()
        {
            AddinSettings settings = new AddinSettings();
            Save(settings);
        }
        #endregion

        #region Constants

        /// <summary>
        /// Relative path joined under the application data folder by SettingsFullPath.
        /// </summary>
        const string SETTINGS_FILENAME = "SpaceClaimAddIn\\Settings.xml";
        #endregion

        #region Private properties

        private static string SettingsFullPath
        {
            get
            {
                // Gives <ApplicationData>\SpaceClaimAddIn\Settings.xml for the current user.
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + SETTINGS_FILENAME;
            }
        }
        #endregion

        #region Settings

        // ActiveX last session PID, if ActiveX pID is changed,
        // extension content will be refreshed.
        [DataMemberAttribute]
        private int mActiveXLastSessionPID = 0;

        // Settings for servers, of each server information will be accessed.
        [DataMemberAttribute]
        private ServerSettingsCollection mServersSettings = new ServerSettingsCollection();

        // Last element that was selected. Server location or draft folder path.
        [DataMemberAttribute]
        private string mLastDisplayedServer;
        #endregion
    }
}
