/*
 * Keeps the feeds table and the feed refresh cycle up to date, plus an instance list of feed
 * strings whose removal is refused for the program's own host. updateFeedsInBackground starts at
 * most one static BackgroundWorker. Its DoWork handler, backgroundUpdates, may first run the
 * version check in onlineUpdate. It then takes padlock without waiting and pulls two remote
 * category lists into the SQLite feeds table through updateFeedList. Next it loads every row with
 * feedList and calls readFeed on each Feed, reporting progress as it goes.
 * backgroundUpdatesCompleted then sets the next update time, the status text and the active
 * background, and finally clears the static worker so a later call can start another run. All
 * network reads go through fetchXmlDocument, and all database work uses the shared
 * Model.connection.
 */
using System;
using System.Collections;
using System.Data.SQLite;
using System.Xml;
using System.Net;
using Obnolin.Properties;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using Microsoft.Win32;
using System.Web;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;

namespace Obnolin {
    class FeedsController : CollectionBase {
        /// <summary>
        /// Lock object for the feed refresh in backgroundUpdates; that method uses
        /// Monitor.TryEnter, so a second refresh that finds it taken skips its work instead of
        /// waiting.
        /// </summary>
        private static object padlock = new object();
        /// <summary>
        /// Set to true just after backgroundUpdates takes padlock and reset in its finally block,
        /// so it reads false again even when the refresh throws.
        /// </summary>
        public static bool isUpdating = false;

        /// <summary>
        /// The one worker used for background updates: non-null while a run exists, reused by
        /// backgroundUpdates for ReportProgress, and disposed and nulled by
        /// backgroundUpdatesCompleted so updateFeedsInBackground can create the next one.
        /// </summary>
        private static BackgroundWorker staticBackgroundThread;

        public void Add(string feedname) {
            List.Add(feedname);
        }

        /// <summary>
        /// An index outside 0..Count-1 is ignored without an exception; an index in range is
        /// removed only when canRemove agrees.
        /// </summary>
        public void Remove(int index) {
            if (index > Count - 1 || index < 0) {
            } else if (canRemove(index)) {
                List.RemoveAt(index);
            }
        }

        /// <summary>
        /// Returns false only when the stored string parses as an absolute URI whose host contains
        /// the hard-coded host fragment; a string that is not a valid URI makes the Uri constructor
        /// throw, which is logged and the entry counts as removable.
        /// </summary>
        private bool canRemove(int index) {
            try {
                Uri uri = new Uri((string)List[index]);
                if (uri.Host.Contains("obnolin.example")) {
                    return false;
                }
            } catch (Exception e) {
                DTSettings.log(e);
            }
            return true;
        }

        /// <summary>
        /// Both lists are applied in a fixed order, the second only after the first succeeded, so
        /// the result is true only when both calls returned true.
        /// </summary>
        public static bool updateFeedList() {
            bool retValue = false;
            try {
                if (updateFeedList("http://www.obnolin.example/feed/promos.xml")) {
                    retValue = updateFeedList("http://www.obnolin.example/feed/categories.xml");
                }
            } catch (Exception e) {
                DTSettings.log(e);
            }
            return retValue;
        }

        /// <summary>
        /// Upserts one row per category element, keyed by URL: an existing row gets new name and
        /// priority values, and a new row is inserted with use set to true. The result is false
        /// when offline or after any exception, and categories written before the exception stay
        /// written.
        /// </summary>
        public static bool updateFeedList(string url) {
            bool retValue = false;
            try {
                if (DTSettings.internetAvailable) {
                    // When the fetch hit a WebException this document is null, so reading
                    // DocumentElement throws and the outer catch turns the call into a false
                    // result.
                    XmlDocument xmlDoc = fetchXmlDocument(new Uri(url));
                    XmlElement root = xmlDoc.DocumentElement;

                    // Each category element gives the feed URL from its href attribute, the
                    // display name from its text and an optional integer priority; a missing href
                    // throws and ends the loop for the remaining categories.
                    foreach (XmlElement e in root.SelectNodes("category")) {
                        string feedUrl = e.Attributes["href"].Value;
                        string feedName = e.InnerText;
                        int priority = 0;
                        if (e.Attributes["priority"] != null && !string.IsNullOrEmpty(e.Attributes["priority"].ToString())) {
                            try {
                                // The value is parsed with the current culture; a non-integer such
                                // as "high" is logged together with the element's XML, and the
                                // priority falls back to 0.
                                priority = int.Parse(e.Attributes["priority"].Value, CultureInfo.CurrentCulture);
                            } catch (Exception exc) {
                                DTSettings.log("Error parsing an XML feed");
                                DTSettings.log(e.InnerXml);
                                DTSettings.log(exc);
                                priority = 0;
                            }
                        }


                        // The SQL uses positional ? markers, so the order of the Parameters.Add
                        // calls must match the order of the markers; the @ names only serve to
                        // look the parameters up again.
                        SQLiteCommand com = Model.connection.CreateCommand();
                        com.CommandText = "select count(*) from feeds where url = ?";
                        com.Parameters.Add("@url", System.Data.DbType.String);
                        com.Parameters["@url"].Value = feedUrl;

                        int count = 0;
                        try {
                            // If the count query fails, the error is logged and count stays 0,
                            // which sends the feed into the insert branch below.
                            object scalar = com.ExecuteScalar().ToString();
                            if (scalar != null) {
                                count = int.Parse(scalar.ToString(), CultureInfo.CurrentCulture);
                            }
                        } catch (Exception exc) {
                            DTSettings.log("Error parsing an XML feed");
                            DTSettings.log(e.InnerXml);
                            DTSettings.log(exc);
                            priority = 0;
                        }

                        com.Dispose();
                        // count > 0 means the URL is already stored; the update changes only name
                        // and priority, so a use flag set through setFeedUseFlag survives the
                        // refresh.
                        if (count > 0) {
                            com = Model.connection.CreateCommand();
                            com.CommandText = "update feeds set name = ?, priority = ? where url = ?";
                            com.Parameters.Add("@name", System.Data.DbType.String);
                            com.Parameters["@name"].Value = feedName;
                            com.Parameters.Add("@priority", System.Data.DbType.Int64);
                            com.Parameters["@priority"].Value = priority;
                            com.Parameters.Add("@url", System.Data.DbType.String);
                            com.Parameters["@url"].Value = feedUrl;

                            com.ExecuteNonQuery();
                        } else {
                            com = Model.connection.CreateCommand();
                            // New feeds start enabled, because use is bound to true.
                            com.CommandText = "insert into feeds (url, name, use, priority) values (?, ?, ?, ?)";
                            com.Parameters.Add("@url", System.Data.DbType.String);
                            com.Parameters["@url"].Value = feedUrl;
                            com.Parameters.Add("@name", System.Data.DbType.String);
                            com.Parameters["@name"].Value = feedName;
                            com.Parameters.Add("@use", System.Data.DbType.Boolean);
                            com.Parameters["@use"].Value = true;
                            com.Parameters.Add("@priority", System.Data.DbType.Int64);
                            com.Parameters["@priority"].Value = priority;

                            com.ExecuteNonQuery();
                        }
                        com.Dispose();
                    }
                    // Reached only when every category element was written without an exception.
                    retValue = true;
                }
            } catch (Exception e) {
                DTSettings.log(e);
            }
            return retValue;
        }

        /// <summary>
        /// Creates and starts a worker only when staticBackgroundThread is null and the internet is
        /// available. When offline it starts nothing and sets nextFeedUpdate one minute ahead; when
        /// a worker already exists it only logs.
        /// </summary>
        public static void updateFeedsInBackground() {
            try {
                DTSettings.log("Beginning background update");
                if (FeedsController.staticBackgroundThread == null) {
                    DTSettings.log("There was no background thread running, starting a new one");
                    if (DTSettings.internetAvailable) {
                        DTSettings.log("Connected to the internet, the update may proceed");
                        staticBackgroundThread = new BackgroundWorker();
                        DTSettings.log("New background worker created");
                        // Required because backgroundUpdates calls ReportProgress;
                        // BackgroundWorker throws InvalidOperationException on that call when
                        // progress reporting is off.
                        staticBackgroundThread.WorkerReportsProgress = true;
                        staticBackgroundThread.DoWork += new DoWorkEventHandler(backgroundUpdates);
                        staticBackgroundThread.ProgressChanged += new ProgressChangedEventHandler(backgroundUpdatesProgressChanged);
                        staticBackgroundThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundUpdatesCompleted);
                        DTSettings.log("Background thread starting...");
                        staticBackgroundThread.RunWorkerAsync();
                    } else {
                        DTSettings.log("Not connected to the internet, postponing background update by one minute");
                        Program.def.statusMessage = "Unable to connect, postponing background update by one minute";
                        Program.def.nextFeedUpdate = DateTime.Now.AddMinutes(1);
                    }
                } else {
                    DTSettings.log("There is already a background thread executing, canceling this one");
                }
            } catch (Exception exc) {
                DTSettings.log(exc);
                // After logging, the exception still goes up to the caller.
                throw exc;
            }
        }

        /// <summary>
        /// UserState is the string passed to ReportProgress, for example "Updating feed: " followed
        /// by the feed name; the same text is written to both statusMessage and imageName.
        /// </summary>
        public static void backgroundUpdatesProgressChanged(object sender, ProgressChangedEventArgs e) {
            Program.def.statusMessage = e.UserState.ToString();
            Program.def.imageName = e.UserState.ToString();
        }

        /// <summary>
        /// Sets the next update one hour ahead and changes that to eight hours only for a
        /// successful, unpaused run. A cancelled run only sets a status, an errored run only logs,
        /// and a paused run reports completion without touching the wallpaper. The last two lines
        /// dispose and clear the static worker, which is what lets updateFeedsInBackground start
        /// again.
        /// </summary>
        public static void backgroundUpdatesCompleted(object sender, RunWorkerCompletedEventArgs e) {
            Program.def.nextFeedUpdate = DateTime.Now.AddHours(1);

            if (e.Cancelled) {
                Program.def.statusMessage = "Feed updates cancelled";
            } else if (e.Error != null) {
                DTSettings.log(e.Error.Message, "Error updating feeds (backgroundUpdatesComplete)");
            } else if (Program.def.pausedFlag) {
                // paused: the update is done, but the wallpaper stays as it is
                Program.def.statusMessage = "Feed update completed " + DateTime.Now.ToString();
            } else {
                // Replaces the one-hour value set at the top; a run that finishes at 10:00
                // schedules the next at 18:00.
                Program.def.nextFeedUpdate = DateTime.Now.AddHours(8);
                Program.def.statusMessage = "Feed update completed " + DateTime.Now.ToString();

                if (Program.def.backgrounds != null && Program.def.backgrounds.firstDisplay != null) {
                    // On the first run the current wallpaper is cleared once, and firstRun is
                    // reset so later runs skip this.
                    if (Program.def.firstRun) {
                        Wallpaper.Clear();
                        Program.def.firstRun = false;
                    }
                    BackgroundsController.setActiveBackground();
                } else {
                    // Called even when no first display is known. If firstDisplay is still null
                    // afterwards, the status says "No images found" when the last connectivity
                    // state was true, and says the site is unavailable otherwise.
                    BackgroundsController.setActiveBackground();

                    if (Program.def.backgrounds.firstDisplay == null) {
                        if (DTSettings.lastConnectivityState) {
                            DTSettings.log("No images found");
                            Program.def.statusMessage = "No images found";
                        } else {
                            Program.def.statusMessage = "Obnolin site unavailable";
                        }
                    }
                }
            }

            staticBackgroundThread.Dispose();
            staticBackgroundThread = null;
        }

        /// <summary>
        /// Variant that shows nothing when the installed version is already current.
        /// </summary>
        public static void onlineUpdate() {
            onlineUpdate(false);
        }

        /// <summary>
        /// Fetches a manifest from the update host and compares the version in its assemblyIdentity
        /// element with the version of this assembly. On a newer version it asks the user and, on
        /// Yes, opens the installer URL through Process.Start. Any exception shows a failure
        /// dialog. backgroundUpdates calls this on the worker thread, so the dialogs open there.
        /// </summary>
        public static void onlineUpdate(bool tellMeIfNoneIsAvailable) {
            try {
                DTSettings.log("Checking for updates");
                if (DTSettings.internetAvailable) {
                    DTSettings.log("System is online, checking for new version");

                    string defaultUpdateUrl;
                    // A non-empty updateurl.txt next to the executable replaces the default host.
                    // The manifest and installer names are appended straight to its text, so the
                    // URL needs its trailing slash, as the default has.
                    defaultUpdateUrl = Model.getFileContents(Application.StartupPath + @"\updateurl.txt");
                    if (string.IsNullOrEmpty(defaultUpdateUrl)) {
                        defaultUpdateUrl = "http://www.obnolin.example/releases/";
                        DTSettings.log("Using standard host: " + defaultUpdateUrl);
                    } else {
                        DTSettings.log("Using custom host: " + defaultUpdateUrl);
                    }
                    string manifestName = "Obnolin.application";
                    string updateFilename = "ObnolinSetup.exe";
                    string targetDir = Application.LocalUserAppDataPath + Path.DirectorySeparatorChar;

                    // Deletes any installer of that name in the per-user app-data folder;
                    // File.Delete does not throw when the file is absent.
                    File.Delete(targetDir + updateFilename);

                    Uri url = new Uri(defaultUpdateUrl + manifestName);

                    XmlDocument xmlDoc = fetchXmlDocument(url);
                    // fetchXmlDocument returns null only after a WebException; in that case this
                    // method logs and returns without showing a dialog.
                    if (xmlDoc == null) {
                        DTSettings.log("Unable to fetch the xml document from " + url.ToString());
                        return;
                    }
                    DTSettings.log("Fetched the xml document from " + url.ToString());

                    XmlElement root = xmlDoc.DocumentElement;
                    // The manifest elements sit in the asm.v1 namespace, so the XPath below needs
                    // a prefix bound to that URI; an unprefixed name would match nothing.
                    XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(xmlDoc.NameTable);
                    xmlnsManager.AddNamespace("asmv1", "urn:schemas-microsoft-com:asm.v1");

                    XmlElement assemblyElement = (XmlElement)root.SelectSingleNode("asmv1:assemblyIdentity", xmlnsManager);
                    if (assemblyElement != null) {
                        Version onlineVersion = new Version(assemblyElement.Attributes["version"].Value);
                        DTSettings.log("onlineVersion: " + onlineVersion.ToString());

                        // The local version comes from the assembly that defines the type of
                        // Program.def, copied through its string form.
                        Version localVersion = new Version(Assembly.GetAssembly(Program.def.GetType()).GetName().Version.ToString());
                        DTSettings.log("localVersion: " + localVersion.ToString());

                        if (onlineVersion > localVersion) {
                            DTSettings.log("Newer version found");
                            DialogResult dResult = MessageBox.Show(
                                "A newer version (" + onlineVersion.ToString()
                                + ") of Obnolin is available. Would you like to download it? (current version = " + localVersion.ToString()
                                + ")",
                                    "Upgrade Available from " + defaultUpdateUrl, MessageBoxButtons.YesNo);

                            if (dResult == DialogResult.Yes) {
                                // Process.Start on a URL hands it to the shell's default handler,
                                // and downloadedVersion records the offered version once the user
                                // has answered Yes.
                                Process.Start(defaultUpdateUrl + updateFilename);
                                Program.def.downloadedVersion = onlineVersion.ToString();
                            }
                        } else {
                            DTSettings.log("Version is current");
                            if (tellMeIfNoneIsAvailable) {
                                MessageBox.Show("You have the most recent version of Obnolin installed",
                                    "Version " + Program.def.version.ToString() + ": " + "Current");
                            }
                        }
                    }
                }
            } catch (Exception e) {
                MessageBox.Show(e.Message + Environment.NewLine + Environment.NewLine + "You can disable online updates on the" +
                    Environment.NewLine + "Updates tab of the preferences pane.", "Online Update Failed");
                DTSettings.log(e);
            }
        }

        /// <summary>
        /// DoWork handler running on a pool thread. Exceptions inside the locked section are logged
        /// and swallowed; exceptions outside it are logged and rethrown, and they reach
        /// backgroundUpdatesCompleted as e.Error.
        /// </summary>
        public static void backgroundUpdates(object sender, DoWorkEventArgs e) {
            try {
                DTSettings.log("Beginning background update...");

                if (Program.def.updateCheck) {
                    onlineUpdate();
                }

                DTSettings.log("Lowering thread priority...");
                // From here on the feed work runs at lowest priority on this pool thread, so it
                // yields the CPU to other threads.
                Thread.CurrentThread.Priority = ThreadPriority.Lowest;

                // TryEnter returns at once: when another refresh holds padlock, this run only logs
                // and ends.
                if (Monitor.TryEnter(padlock)) {
                    DTSettings.log("Obtained a monitor lock");
                    try {
                        DTSettings.log("Setting the update flag");
                        isUpdating = true;
                        if (updateFeedList()) {
                            DTSettings.log("Successfully updated the feed list");

                            DTSettings.log("Gathering the list of feeds");
                            // feedList returns every row, whether or not its use flag is set, in
                            // name order; each Feed is then fetched by readFeed.
                            ArrayList feeds = feedList();
                            foreach (Feed feed in feeds) {
                                DTSettings.log("Processing feed " + feed.name);
                                // The percentage is always 1; only the message is read by
                                // backgroundUpdatesProgressChanged.
                                staticBackgroundThread.ReportProgress(1, "Updating feed: " + feed.name);
                                feed.readFeed();
                            }

                            // initialImageId stays 0 when backgrounds is null or has no
                            // firstDisplay, and in that case the next background is picked at once
                            // after the feeds are read.
                            int initialImageId = 0;
                            if (Program.def.backgrounds != null) {
                                if (Program.def.backgrounds.firstDisplay != null) {
                                    initialImageId = Program.def.backgrounds.firstDisplay.bg_id;
                                } else {
                                    initialImageId = 0;
                                }
                            }
                            if (initialImageId == 0) {
                                BackgroundsController.setNextBackground(Direction.Next);
                            }
                            DTSettings.log("Randomizing selections...");
                            Model.submitStatistics();
                        } else {
                            DTSettings.log("Was not able to update the feed list");
                        }
                    } catch (Exception exc) {
                        DTSettings.log(exc);
                    } finally {
                        DTSettings.log("Clearing the update flag");
                        isUpdating = false;
                        DTSettings.log("Releasing the monitor lock");
                        Monitor.Exit(padlock);
                    }
                } else {
                    DTSettings.log("Could not obtain the monitor lock");
                }
            } catch (Exception exc) {
                DTSettings.log(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Sets the use flag of the row whose id is feedId; when no row has that id, nothing
        /// changes and no error is raised.
        /// </summary>
        public static void setFeedUseFlag(int feedId, bool state) {
            SQLiteCommand com = Model.connection.CreateCommand();
            com.CommandText = "update feeds set use=? where id=?";
            com.Parameters.Add("@use", System.Data.DbType.Boolean);
            com.Parameters["@use"].Value = state;
            com.Parameters.Add("@id", System.Data.DbType.Int64);
            com.Parameters["@id"].Value = feedId;
            com.ExecuteNonQuery();
        }

        /// <summary>
        /// Builds one Feed per feeds row, ordered by name. A row that fails to parse is logged and
        /// skipped, so the list can be shorter than the table; the logged values are whatever was
        /// parsed so far, and some may still hold the previous row's values.
        /// </summary>
        public static ArrayList feedList() {
            ArrayList ret = new ArrayList();
            SQLiteCommand com = Model.connection.CreateCommand();
            com.CommandText = "select id, url, name, backgrounds, lastFetched, use, priority from feeds order by name";
            SQLiteDataReader dr = com.ExecuteReader();

            int ID = 0;
            string URL = "";
            string NAME = "";
            int BGS = 0;
            string LASTFETCHED = "";
            bool USE = true;
            int PRIORITY = 0;
            if (dr.HasRows) {
                while (dr.Read()) {
                    object[] output = new object[dr.FieldCount];
                    dr.GetValues(output);

                    try {
                        ID = int.Parse(output[0].ToString(), CultureInfo.InvariantCulture);
                        URL = output[1].ToString();
                        NAME = output[2].ToString();
                        // int.Parse throws on an empty string, so a row whose backgrounds column
                        // reads as "" ends in the catch and is skipped.
                        BGS = int.Parse(output[3].ToString(), CultureInfo.InvariantCulture);
                        LASTFETCHED = output[4].ToString();
                        // bool.Parse accepts only "True" or "False" text in any case; any other
                        // text, such as "1", makes the row skip.
                        USE = bool.Parse(output[5].ToString());
                        PRIORITY = int.Parse(output[6].ToString(), CultureInfo.InvariantCulture);

                        Feed feed = new Feed(ID, URL, NAME, BGS, LASTFETCHED, USE, PRIORITY);
                        ret.Add(feed);
                    } catch (Exception exc) {
                        DTSettings.log(exc);

                        DTSettings.log("id", ID.ToString());
                        DTSettings.log("url", URL);
                        DTSettings.log("name", NAME);
                        DTSettings.log("backgrounds", BGS.ToString());
                        DTSettings.log("lastFetched", LASTFETCHED);
                        DTSettings.log("use", USE.ToString());
                        DTSettings.log("priority", PRIORITY.ToString());
                    }
                }
            }
            dr.Close();
            return ret;
        }

        /// <summary>
        /// Returns the parsed document on success and null after a WebException. When offline it
        /// returns a new empty XmlDocument whose DocumentElement is null. A malformed response
        /// throws XmlException to the caller, since only WebException is caught.
        /// </summary>
        public static XmlDocument fetchXmlDocument(Uri url) {
            // just responsible for fetching the xmldocument.
            XmlDocument xmlDoc = new XmlDocument();
            // With a null XmlResolver on both the document and the reader, external DTDs and
            // entities are not fetched while parsing.
            xmlDoc.XmlResolver = null;

            if (DTSettings.internetAvailable) {

                IWebProxy proxy = WebRequest.DefaultWebProxy;
                WebRequest req = WebRequest.Create(url);
                req.Proxy = proxy;
                // The request goes through the system default proxy, which authenticates with the
                // logged-on user's default credentials.
                req.Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
                // 30000 ms is 30 seconds; a GetResponse that takes longer raises a WebException,
                // and the method then returns null.
                req.Timeout = 30000;

                WebResponse resp = null;

                try {
                    resp = req.GetResponse();
                    XmlTextReader reader = new XmlTextReader(resp.GetResponseStream());
                    reader.XmlResolver = null;
                    xmlDoc.Load(reader);
                    reader.Close();
                } catch (WebException e) {
                    DTSettings.log(e);
                    xmlDoc = null;
                } finally {
                    // The finally block closes the response after success and after a WebException
                    // alike.
                    if (resp != null) {
                        resp.Close();
                    }
                }

            }
            return xmlDoc;
        }
    }
}
