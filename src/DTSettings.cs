/*
 * Holds the program's per-user settings on ApplicationSettingsBase, along with static helpers for
 * paths, connectivity, display count and logging. Most properties read and write a stored value
 * through the indexer with a key constant. A handful of setters call Save at once, while the rest
 * wait for a later Save. Keys without a property of their own go into the Binary Hashtable through
 * setObjectForKey and valueForKey. The backgrounds property builds a BackgroundCollection lazily
 * from activeBG, and that collection writes activeBG back through this object.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Web;
using System.Data.SQLite;

namespace Obnolin
{
    class DTSettings : ApplicationSettingsBase
    {
        #region static propertes
        static public object padlock = new object();
        #endregion
        
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);
        public static bool lastConnectivityState = true;
        public const string DTT_URL = "http://www.obnolin.example";
        public const string DTT_FEED_URL = DTT_URL + "/feed";
        public const string DTT_PROMO_URL = DTT_FEED_URL + "/promos.xml";
        public const string DTT_CATEGORIES_URL = DTT_FEED_URL + "/categories.xml";
        /// <summary>
        /// Each key string must equal the name of a property declared with a settings attribute
        /// below, because ApplicationSettingsBase looks settings up by property name. Changing a
        /// key alone makes the indexer throw SettingsPropertyNotFoundException, and renaming both
        /// key and property starts from the default value.
        /// </summary>
        public const string START_AT_LOGIN = "startAtLogin";
        public const string NEXT_BACKGROUND_UPDATE = "nextBackgroundUpdate";
        public const string NEXT_FEED_UPDATE = "nextFeedUpdate";
        public const string FIRST_RUN_DATE = "firstRunDate";
        public const string USER_NAME = "userName";
        public const string AUTOCHANGE_FLAG = "autochangeFlag";
        public const string PAUSED_FLAG = "pausedFlag";
        public const string SERIAL = "serial";
        public const string CHANGE_INTERVAL = "changeInterval";
        public const string TIMER_TYPE = "timerType";
        public const string SELECTED_TIME_VALUE = "selectedTimeValue";
        public const string SHOW_MENU_BAR_ITEM = "showMenuBarItem";
        public const string UPDATE_CHECK = "updateCheck";
        public const string UUID = "uuid";
        public const string DATABASE_NAME = "dt.s3db";
        public const string REFERENCE_DATABASE = "c:\\projects\\Obnolin\\dt.s3db";
        public const string ACTIVE_BG = "activeBG";
        public const string IMAGE_NAME = "imageName";
        public const string SAME_IMAGE = "sameImageAllScreens";
        public const string STATUS_MESSAGE = "statusMessage";
        public const string VERSION = "version";
        public const string EMAIL_ADDRESS = "emailAddress";
        public const string FIRST_RUN = "firstRun";
        public const string FORCE_CLEAR = "forceClear";
        public const string REMOVE_DATABASE = "removeDatabase";
        public const string TWITTER_USER = "twu";
        public const string TWITTER_PASSWORD = "twp";
        public const string TWITTER_FLAG = "twf";
        public const string CURRENT_BMP_FILE = "currentBmpFile";
        public const int TIMEOUT = 10000;

        /// <summary>
        /// Cached collection; null until the backgrounds getter builds it or a caller assigns one.
        /// </summary>
        private BackgroundCollection m_backgrounds;
        private bool m_settingsWindowOpen = false;
        public const string DOWNLOADED_VERSION = "downloadedVersion";
        
        #region public static properties
        
        /// <summary>
        /// Reports the pointer size of this process, so a 32-bit process on 64-bit Windows reads
        /// false.
        /// </summary>
        public static bool is64bit
        {
            get
            {
                return (IntPtr.Size == 8);
            }
        }

        /// <summary>
        /// Asks the system on every read; the connection-type flags returned in desc are discarded.
        /// </summary>
        public static bool internetAvailable
        {
            get
            {
                int desc;
                return (InternetGetConnectedState(out desc, 0));
            }
        }

        /// <summary>
        /// Screens are re-read on each call, so this property and numberOfDisplays follow monitors
        /// being added or removed while the program runs.
        /// </summary>
        public bool multipleDisplays
        {
            get
            {
                Screen[] screens = Screen.AllScreens;
                return (screens.Length > 1);
            }
        }

        // number of display - specific to machine
        public int numberOfDisplays
        {
            get
            {
                return Screen.AllScreens.Length;
            }
        }

        public bool settingsWindowOpen
        {
            get
            {
                return m_settingsWindowOpen;
            }
            set
            {
                m_settingsWindowOpen = value;
            }
        }
        #endregion public properties

        #region public static methods
        /// <summary>
        /// LocalUserAppDataPath ends in a version folder, so the .. places the database beside it,
        /// where every version finds the same file. databaseName already begins with a separator,
        /// so each piece is joined by exactly one separator.
        /// </summary>
        public static string backgroundsDatabase
        {
            get
            {
                return Application.LocalUserAppDataPath + Path.DirectorySeparatorChar + ".." + databaseName;
            }
        }

        public static string databaseName
        {
            get
            {
                return Path.DirectorySeparatorChar + DATABASE_NAME;
            }
        }

        public static string logFile
        {
            get
            {
                // Sits in the same parent folder as the database; the log methods below write to
                // Trace and do not open this file themselves.
                return Application.LocalUserAppDataPath + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar + "Obnolin.log";
            }
        }
        #endregion

        public DTSettings(): base()
        {
            // Both handlers are empty, so subscribing them does not change how settings are
            // changed or saved.
            this.SettingsSaving += new SettingsSavingEventHandler(this.def_SettingsSaving);
            this.SettingChanging += new SettingChangingEventHandler(this.def_SettingChanging);
        }

        private void def_SettingChanging(object sender, SettingChangingEventArgs e)
        {
        }

        private void def_SettingsSaving(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        #region public properties
        /// <summary>
        /// Assigning null discards the cached collection, so the next read rebuilds it from
        /// activeBG.
        /// </summary>
        public BackgroundCollection backgrounds
        {
            set
            {
                m_backgrounds = value;
            }
            get
            {
                // Built once and then cached. A read returns null when activeBG is still zero
                // after the lookup or is negative, so callers must check. Building the collection
                // also rewrites activeBG, which saves the settings.
                if (m_backgrounds == null)
                {
                    if (this.activeBG == 0)
                    {
                        // Zero is the "no background chosen yet" default, so the first read picks
                        // the next image from the model; with none to pick, it stays at zero.
                        try
                        {
                            activeBG = Model.getNextImageId(null, Direction.Next);
                        }
                        catch (DttNeedsRandomizationException)
                        {
                        }
                    }
                    if (this.activeBG > 0)
                    {
                        m_backgrounds = new BackgroundCollection(this.activeBG, sameImageAllScreens);
                    }
                }
                return m_backgrounds;
            }
        }

        public string imageCacheFolder
        {
            get
            {
                // Each read checks the disk and creates the folder if needed, beside the version
                // folder like the database.
                var cacheFolder = Application.LocalUserAppDataPath + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar + "cache";
                if (!Directory.Exists(cacheFolder))
                {
                    Directory.CreateDirectory(cacheFolder);
                    log("Created " + cacheFolder);
                }
                return cacheFolder;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("20")]
        public double changeInterval
        {
            get
            {
                // Takes the Intervals member numbered timerType and finds the IntervalMultipliers
                // member with the same name. Its value is multiplied by selectedTimeValue: a
                // multiplier of 60 and a selected value of 20 give 1200. A timerType with no
                // Intervals member makes GetName return null, and Enum.Parse then throws.
                return selectedTimeValue * (int) Enum.Parse(typeof(IntervalMultipliers), Enum.GetName(typeof(Intervals), (Intervals) timerType));
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool sameImageAllScreens
        { 
            get
            {
                // Reads false on a single display whatever is stored; the stored choice is kept
                // for when more screens are attached.
                return multipleDisplays && (bool) this[SAME_IMAGE];
            }
            set
            {
                this[SAME_IMAGE] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("20")]
        public double selectedTimeValue
        {
            get
            {
                return (double) this[SELECTED_TIME_VALUE];
            }
            set
            {
                this[SELECTED_TIME_VALUE] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public DateTime nextBackgroundUpdate
        {
            get
            {
                try
                {
                    return  (DateTime) this[NEXT_BACKGROUND_UPDATE];
                }
                catch (Exception ex)
                {
                    DTSettings.log(ex);
                    // A stored value that cannot be cast to DateTime is replaced in memory by
                    // DateTime.MinValue, which is returned; nothing is saved here.
                    this[NEXT_BACKGROUND_UPDATE] = DateTime.MinValue;
                    return (DateTime) this[NEXT_BACKGROUND_UPDATE];
                }
            }
            set
            {
                this[NEXT_BACKGROUND_UPDATE] = value;
            }
        }

        [UserScopedSetting]
        public DateTime nextFeedUpdate
        {
            get
            {
                return Util.parsedDateOrDefault(this[NEXT_FEED_UPDATE],DateTime.MinValue);
            }
            set
            {
                this[NEXT_FEED_UPDATE] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string currentBmpFile
        {
            get
            {
                return (string) this[CURRENT_BMP_FILE];
            }
            set
            {
                // A background.bmp in the cache folder is removed on every assignment.
                var work = Program.def.imageCacheFolder + Path.DirectorySeparatorChar + "background.bmp";
                if (File.Exists(work))
                {
                    File.Delete(work);
                }

                work = this[CURRENT_BMP_FILE].ToString();
                // The previously recorded file is deleted only when its file name differs from the
                // new one. Reassigning the same composite, which getBitMap overwrites in place,
                // keeps it, while moving from 12.bmp to 15.bmp deletes 12.bmp.
                if (File.Exists(work)  && !Path.GetFileName(value).Equals(Path.GetFileName(work)))
                {
                    File.Delete(work);
                }
                this[CURRENT_BMP_FILE] = value;

                Save();
            }
        }

        [UserScopedSetting()]
        public string statusMessage
        {
            get
            {
                return (string) this[STATUS_MESSAGE];
            }
            set
            {
                this[STATUS_MESSAGE] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("1")]
        public int timerType
        {
            get
            {
                return (int) this[TIMER_TYPE];
            }
            set
            {
                this[TIMER_TYPE] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("0.0.0.0")]
        public string version
        {
            get
            {
                return (string) this[VERSION];
            }
            set
            {
                this[VERSION] = value;
                // version, downloadedVersion, currentBmpFile, activeBG, firstRun and pausedFlag
                // save on every assignment; other setters change only the in-memory value until
                // Save is called.
                Save();
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("0.0.0.0")]
        public string downloadedVersion
        {
            get
            {
                return (string) this[DOWNLOADED_VERSION];
            }
            set
            {
                this[DOWNLOADED_VERSION] = value;
                Save();
            }
        }

        [UserScopedSetting()]
        public string serial
        {
            get
            {
                return (string) this[SERIAL];
            }
            set
            {
                this[SERIAL] = value;
            }
        }

        [UserScopedSetting()]
        public string twu
        {
            get
            {
                return (string)this[TWITTER_USER];
            }
            set
            {
                this[TWITTER_USER] = value;
            }
        }

        [UserScopedSetting()]
        public string twp
        {
            get
            {
                return (string) this[TWITTER_PASSWORD];
            }
            set
            {
                this[TWITTER_PASSWORD] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool twf
        {
            get
            {
                return (bool) this[TWITTER_FLAG];
            }
            set
            {
                this[TWITTER_FLAG] = value;
            }
        }

        [UserScopedSetting()]
        public string imageName
        {
            get
            {
                return (string) this[IMAGE_NAME];
            }
            set
            {
                this[IMAGE_NAME] = value;
            }
        }

        [UserScopedSetting()]
        public string uuid
        {
            get
            {
                return (string) this[UUID];
            }
            set
            {
                this[UUID] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("pcsupport@obnolin.example")]
        public string emailAddress
        {
            get
            {
                return (string) this[EMAIL_ADDRESS];
            }
            set
            {
                this[EMAIL_ADDRESS] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("anonymous")]
        public string userName
        {
            get
            {
                return (string) this[USER_NAME];
            }
            set
            {
                this[USER_NAME] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("0")]
        public int activeBG
        {
            get
            {
                return (int) this[ACTIVE_BG];
            }
            set
            {
                // Zero is the unset value the backgrounds getter checks for. Every write persists
                // at once, including the one each BackgroundCollection constructor makes.
                this[ACTIVE_BG] = value;
                Save();
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool firstRun
        {
            get
            {
                return (bool) this[FIRST_RUN];
            }
            set
            {
                this[FIRST_RUN] = value;
                Save();
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool removeDatabase
        {
            get
            {
                return (bool) this[REMOVE_DATABASE];
            }
            set
            {
                this[REMOVE_DATABASE] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool updateCheck
        {
            get
            {
                return (bool) this[UPDATE_CHECK];
            }
            set
            {
                this[UPDATE_CHECK] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool forceClear
        {
            get
            {
                return (bool) this[FORCE_CLEAR];
            }
            set
            {
                this[FORCE_CLEAR] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool autochangeFlag
        {
            get
            {
                return (bool) this[AUTOCHANGE_FLAG];
            }
            set
            {
                this[AUTOCHANGE_FLAG] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool pausedFlag
        {
            get
            {
                return (bool) this[PAUSED_FLAG];
            }
            set
            {
                this[PAUSED_FLAG] = value;
                Save();
            }
        }

        public static bool isRemoteSession
        {
            get
            {
                try
                {
                    return SystemInformation.TerminalServerSession;
                }
                catch (Exception ex)
                {
                    // Any exception from the query is logged and the session is reported as local.
                    DTSettings.log(ex);
                }
                return false;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool showMenuBarItem
        {
            get
            {
                return (bool) this[SHOW_MENU_BAR_ITEM];
            }
            set
            {
                this[SHOW_MENU_BAR_ITEM] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool startAtLogin
        {
            get
            {
                return (bool) this[START_AT_LOGIN];
            }
            set
            {
                this[START_AT_LOGIN] = value;
            }
        }

        [UserScopedSetting()]
        [SettingsSerializeAs(SettingsSerializeAs.Binary)]
        public DateTime firstRunDate
        {
            get
            {
                // Stored inside the Binary Hashtable rather than under its own key. The first read
                // stamps the current time and saves, and later reads return that same moment.
                if (this.Binary[FIRST_RUN_DATE] == null)
                {
                    this.Binary[FIRST_RUN_DATE] = DateTime.Now;
                    this.Save();
                }
                return Util.parsedDateOrDefault(this.Binary[FIRST_RUN_DATE]);
            }
        }

        [UserScopedSetting()]
        [SettingsSerializeAs(SettingsSerializeAs.Binary)]
        [DefaultSettingValue("")]
        public System.Collections.Hashtable Binary
        {
            get
            {
                // Any key not given its own property is kept in this serialized Hashtable;
                // setObjectForKey and valueForKey read and write it. The empty default reads as
                // null, so the first read makes an empty table.
                if (this["Binary"] == null)
                {
                    this["Binary"] = new System.Collections.Hashtable();
                }
                return (System.Collections.Hashtable) this["Binary"];
            }
            set
            {
                this["Binary"] = value;
            }
        }

        #endregion public static properties

        #region public methods
        public void setObjectForKey(object value, string key)
        {
            // Prints a console line on each call and changes only the in-memory table, which is
            // persisted with the next Save.
            Console.WriteLine(Util.format(CultureInfo.CurrentCulture, "Using a generic setting for the key '{0}' in {1}", new object[] { key, "DTSettings.setObjectForKey" }));
            Binary[key] = value;
        }

        public Object valueForKey(string key)
        {
            Console.WriteLine(Util.format(CultureInfo.CurrentCulture, "Using a generic setting for the key '{0}' in {1}", new object[] { key, "getValueForKey" }));
            // A key never set returns null, as Hashtable does for missing keys.
            return Binary[key];
        }
        #endregion

        #region Advanced Debugging Logging
        public static void log(string message)
        {
            // Starts at the caller's frame and steps outward past frames whose method is named
            // log. A message sent through log(Exception) or log(origin, message) is thus tagged
            // with the method that called those, such as setBackground.
            int frameIndex = 1;
            StackTrace st = new StackTrace();
            StackFrame sf = st.GetFrame(frameIndex);
            while (sf.GetMethod().Name == "log")
            {
                sf = st.GetFrame(frameIndex++);
            }
            // Goes to whatever Trace listeners are configured, prefixed with the local time and
            // the calling method's name.
            Trace.WriteLine(Util.format("[{0}] {1}(): {2}", DateTime.Now, sf.GetMethod().Name, message));
        }
        
        public static void log(string origin, string message)
        {
            // The origin is put before the message; the calling method's name is still added by
            // the overload above.
            log(Util.format("{0}: {1}", origin, message));
        }

        public static void log(Exception e)
        {
            // Writes two entries, the exception type and message first, then the stack trace.
            log(Util.format("{0} {1}", e.GetType(), e.Message));
            log(e.StackTrace);
        }
        #endregion
    }
}
