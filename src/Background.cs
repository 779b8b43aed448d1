/*
 * Models one wallpaper record stored in the SQLite backgrounds table, together with a local image
 * file whose path is kept in cachePath. The writes in save, saveLastSeenDate and saveMyRating all
 * match the row by source URL. The full constructor calls download when no cached file exists;
 * download fetches the image into the cache folder and then calls save to store the new path.
 * Records form a forward chain through next_id, and previous_id finds the row that points at this
 * one. Rejecting a background unlinks it from that chain and rebuilds the active collection; other
 * ratings are stored locally and then sent to a web endpoint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;
using System.Net;
using System.IO;
using System.Globalization;
using System.Data;
using System.Data.SQLite;
namespace Obnolin {
    class Background {
        /// <summary>
        /// Rating value that marks a background as rejected; hasRejectRating compares against it.
        /// setMyRating sends any rating above 5 down the reject path, which this value (20) falls
        /// into.
        /// </summary>
        public const int REJECT = 20;
        private float m_rating;
        private int m_myrating;
        private Dictionary<String, WeakReference> wallpaperBitmapCache = new Dictionary<string,WeakReference>();
        /// <summary>
        /// Shared by all instances; its initial MinValue (year 1) is how setDownloadProgress
        /// recognises that nothing has been posted yet.
        /// </summary>
        private static DateTime lastProgressPostDate = DateTime.MinValue;
        private static object padlock = new object();
        private Point refPoint;
        private Screen[] screens;
        private int m_next_id;

        public float rating { get { return m_rating; } set {m_rating = value;} }
        public int myrating { get {return m_myrating;} set {m_myrating = value;}}
        public int next_id { 
            get {
                // Reading this property can write to the database: a link to an id that no longer
                // exists is reset to 0 and saved. The save call reads next_id again, but m_next_id
                // is already 0 by then, so this check is not entered a second time.
                if (m_next_id > 0 && !BackgroundsController.backgroundExists(m_next_id)) {
                    next_id = 0;
                    this.save();
                }
                return m_next_id;
            }
            set {
                m_next_id = value;
            }
        }
        public int previous_id {
            get {
                int prevId = 0;
                try {
                    // Looks up the row whose next_id points at this background; when there is no
                    // such row, the no-result exception is swallowed and 0 is returned.
                    prevId = Model.getIntegerValue("select id from backgrounds where next_id = " + this.bg_id);
                } catch (DttNoDatabaseResultException) {
                }
                return prevId;
            }
        }
        public string sourceURL { get { return m_sourceURL; } set { m_sourceURL = value; } }
        public string feed { get { return m_feed; } set { m_feed = value; } }
        public string title { get { return m_title; } set { m_title = value; } }
        public DateTime? uploadDate { get { return m_uploadDate; } set { m_uploadDate = value; } }
        public DateTime lastSeenDate { get { return m_lastSeenDate; } set { m_lastSeenDate = value; } }
        public string credit { get { return m_credit; } set { m_credit = value; } }
        public string role { get { return m_role; } set { m_role = value; } }
        public string thumbnail { get { return m_thumbnail; } set { m_thumbnail = value; } }
        public string author { get { return m_author; } set { m_author = value; } }
        /// <summary>
        /// MinValue makes a freshly built instance look as if it has never been seen, until
        /// lastSeenDate is set.
        /// </summary>
        private DateTime m_lastSeenDate = DateTime.MinValue;
        public int bg_id { get { return m_bg_id; } set { m_bg_id = value; } }
        public string artistUrl { get { return m_artistUrl; } set { m_artistUrl = value; } }
        public bool flip { get { return m_flip; } set { m_flip = value; } }
        /// <summary>
        /// Alias for sourceURL; the save methods bind it as the value for their where sourceurl=?
        /// clause.
        /// </summary>
        public string fullsizeUrlString { get { return sourceURL; } set { this.sourceURL = value; } }
        ArrayList screensToSetOn = new ArrayList();
        /// <summary>
        /// Static flag shared by all instances. download sets it while running and clears it before
        /// each return and before it throws the not-found exception.
        /// </summary>
        public static bool downloading = false;

        public float progress { get { return m_progress; } set { m_progress = value; } }
        public Uri downloadURL { get { return m_downloadURL; } set { m_downloadURL = value; } }
        public string outputFilePath { get { return m_outputFilePath; } set { m_outputFilePath = value; } }
        public FileStream outputFileHandler { get { return m_outputFileHandler; } set { m_outputFileHandler = value; } }
        public int estimatedSize { get { return m_estimatedSize; } set { m_estimatedSize = value; } }

        public Background() { }
        public Background(int newId, string newSourceUrl, string newFeed, string newTitle, DateTime? newUploadDate, DateTime newLastSeenDate, string newAuthor, float newRating, int newMyRating, string newArtistUrl, string newCredit, string newRole, string newThumbnail, bool newFlip, string newCachePath, int newNextId) {
            this.bg_id = newId;
            this.sourceURL = newSourceUrl;
            this.feed = newFeed;
            this.title = newTitle;
            this.uploadDate = newUploadDate;
            this.lastSeenDate = newLastSeenDate;
            this.author = newAuthor;
            this.rating = newRating;
            this.myrating = newMyRating;
            this.artistUrl = newArtistUrl;
            this.credit = newCredit;
            this.role = newRole;
            this.thumbnail = newThumbnail;
            this.flip = newFlip;
            this.cachePath = newCachePath;
            // next_id is assigned before the download below, because a successful download calls
            // save, which persists next_id.
            this.next_id = newNextId;
            // Download only when no path is recorded or the recorded file has gone; if the
            // download reports failure, cachePath is cleared to an empty string.
            if (string.IsNullOrEmpty(newCachePath) || !File.Exists(this.cachePath))
            {
                try
                {
                    string message;
                    string fileNameRetrieved;
                    if (!this.download(out fileNameRetrieved, out message))
                    {
                        this.cachePath = "";
                    }
                }
                catch (DttImageNotFoundException e)
                {
                    DTSettings.log(e);
                    // The not-found case reaches the caller, so a record with neither a download
                    // nor a cached file is never returned from this constructor. Any other
                    // exception is only logged, and construction completes with cachePath
                    // unchanged.
                    throw e;
                }
                catch (Exception e)
                {
                    DTSettings.log(e);
                }
            }
        }
        public void save() {
            // use an up to date connection here because the calling threads might not have possesion of one at any specific time
            String countSql = @"select count(*) from backgrounds where sourceurl=?";
            {
                SQLiteConnection connection = Model.connection;
                SQLiteCommand command = connection.CreateCommand();
                command.CommandText = countSql;
                command.Parameters.Add("@id", DbType.String);
                command.Parameters["@id"].Value = this.sourceURL;
                // SQLite returns COUNT(*) as a boxed Int64, hence the cast to long; a count above
                // zero means a row with this source URL already exists.
                if ((long)command.ExecuteScalar() > 0)
                {
                    // A fresh command drops the parameter bound for the count query. The ?
                    // placeholders are bound by position, so the Add calls below must follow the
                    // column order in the SQL text.
                    command = connection.CreateCommand();
                    command.CommandText = @"update backgrounds set id=?, feed=?, title=?, uploaddate=?, author=?, rating=?, artisturl=?, credit=?, role=?, thumbnail=?, flip=?, next_id=? ";
                    // An empty cachePath leaves the stored cachepath column untouched rather than
                    // blanking it; the matching parameter is added under the same test so the
                    // placeholder count stays in step.
                    if (this.cachePath != null && this.cachePath.ToString().Length > 0)
                    {
                        command.CommandText += ", cachepath=?";
                    }
                    command.CommandText += " where sourceurl=?";

                    command.Parameters.Add("@id", DbType.Int64);
                    command.Parameters["@id"].Value = this.bg_id;
                    command.Parameters.Add("@feed", DbType.String);
                    command.Parameters["@feed"].Value = this.feed;
                    command.Parameters.Add("@title", DbType.String);
                    command.Parameters["@title"].Value = this.title;
                    command.Parameters.Add("@uploaddate", DbType.DateTime);
                    command.Parameters["@uploaddate"].Value = this.uploadDate;
                    command.Parameters.Add("@author", DbType.String);
                    command.Parameters["@author"].Value = this.author;
                    command.Parameters.Add("@rating", DbType.Double);
                    command.Parameters["@rating"].Value = this.rating;
                    command.Parameters.Add("@artisturl", DbType.String);
                    command.Parameters["@artisturl"].Value = this.artistUrl;
                    command.Parameters.Add("@credit", DbType.String);
                    command.Parameters["@credit"].Value = this.credit;
                    command.Parameters.Add("@role", DbType.String);
                    command.Parameters["@role"].Value = this.role;
                    command.Parameters.Add("@thumbnail", DbType.String);
                    command.Parameters["@thumbnail"].Value = this.thumbnail;
                    command.Parameters.Add("@flip", DbType.Boolean);
                    command.Parameters["@flip"].Value = this.flip;
                    command.Parameters.Add("@next_id", DbType.Int64);
                    command.Parameters["@next_id"].Value = this.next_id;
                    if (this.cachePath != null && this.cachePath.ToString().Length > 0)
                    {
                        command.Parameters.Add("@cachePath", DbType.String);
                        command.Parameters["@cachePath"].Value = this.cachePath;
                    }
                    command.Parameters.Add("@sourceurl", DbType.String);
                    command.Parameters["@sourceurl"].Value = this.fullsizeUrlString;

                    command.ExecuteNonQuery();
                }
                else
                {
                    // The insert writes only the columns listed. next_id, cachepath, lastseendate
                    // and myrating are left to the table, and later calls to save or the
                    // single-column setters fill them in.
                    command.CommandText = @"insert into backgrounds(id, sourceurl, feed, title, uploaddate, author, rating, artisturl, credit, role, thumbnail, flip) values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                    command.Parameters.Add("@id", DbType.Int64);
                    command.Parameters["@id"].Value = this.bg_id;
                    command.Parameters.Add("@sourceurl", DbType.String);
                    command.Parameters["@sourceurl"].Value = this.fullsizeUrlString;
                    command.Parameters.Add("@feed", DbType.String);
                    command.Parameters["@feed"].Value = this.feed;
                    command.Parameters.Add("@title", DbType.String);
                    command.Parameters["@title"].Value = this.title;
                    command.Parameters.Add("@uploaddate", DbType.DateTime);
                    command.Parameters["@uploaddate"].Value = this.uploadDate;
                    command.Parameters.Add("@author", DbType.String);
                    command.Parameters["@author"].Value = this.author;
                    command.Parameters.Add("@rating", DbType.Double);
                    command.Parameters["@rating"].Value = this.rating;
                    command.Parameters.Add("@artisturl", DbType.String);
                    command.Parameters["@artisturl"].Value = this.artistUrl;
                    command.Parameters.Add("@credit", DbType.String);
                    command.Parameters["@credit"].Value = this.credit;
                    command.Parameters.Add("@role", DbType.String);
                    command.Parameters["@role"].Value = this.role;
                    command.Parameters.Add("@thumbnail", DbType.String);
                    command.Parameters["@thumbnail"].Value = this.thumbnail;
                    command.Parameters.Add("@flip", DbType.Boolean);
                    command.Parameters["@flip"].Value = this.flip;
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (System.Data.SQLite.SQLiteException e)
                    {
                        DTSettings.log(e);
                        DTSettings.log(this.sourceURL);
                    }
                    try
                    {
                        // Set the active background's next_id to 0
                        string bgId = Program.def.activeBG.ToString();
                        // After a new row is inserted, the active background's forward link is
                        // cleared; a failure here is logged and not thrown.
                        Model.exec("update backgrounds set next_id = 0 where id = " + bgId);
                    }
                    catch (System.Data.SQLite.SQLiteException e)
                    {
                        DTSettings.log(e);
                        DTSettings.log(this.sourceURL);
                    }
                }
            }
        }
        public override string ToString() {
            return Util.listProperties(this);
        }
        public void initialize() {

        }
        public void setDownloadProgress(float progress, bool force) {
            // Throttles progress posts to at most one every 0.8 seconds unless force is set. For
            // example, after a post at t=10.0s, a call at 10.5s is ignored and one at 10.9s is
            // accepted. Only the shared timestamp is updated here.
            if ((force || lastProgressPostDate.Year == 1 || DateTime.Now.Subtract(lastProgressPostDate).TotalSeconds > 0.8))
            {
                lastProgressPostDate = DateTime.Now;
            }
        }
        public string ratingIssuer {
            get {
                // A configured serial takes precedence. Otherwise a GUID is created once and saved
                // to settings, so the same issuer identifier is reused in later sessions.
                if (!string.IsNullOrEmpty(Program.def.serial))
                    return Program.def.serial;
                else {
                    if (string.IsNullOrEmpty(Program.def.uuid)) {
                        Program.def.uuid = System.Guid.NewGuid().ToString();
                        Program.def.Save();
                    }
                    return Program.def.uuid;
                }
            }
        }

        private Image image {
            get {
                String cachePath = this.cachePath;
                if (cachePath == null)
                    return null;
                return null;
            }
        }

        public double interestingness() {
            DateTime myLastSeenDate = Util.parsedDateOrDefault(this.lastSeenDate, DateTime.MinValue);
            // Despite its name, this value counts weeks since the record was last seen (seconds
            // divided by 604800). Anything up to and including one week gives 0. Three days gives
            // 0.43, which becomes 0; fourteen days gives 2.0.
            double secondsSinceLastSeen = DateTime.Now.Subtract(myLastSeenDate).TotalSeconds / (1 * 60 * 60 * 24 * 7); // Newness grows = One Week
            if (secondsSinceLastSeen > 1.0)
                return secondsSinceLastSeen;
            return 0.0;
        }

        private string m_cachePath;

        public string cachePath { get { return m_cachePath; } set { m_cachePath = value; } }

        /// <summary>
        /// Writes only lastseendate for the row matching the source URL. A URL with no matching row
        /// changes nothing, and SQLite errors are logged rather than thrown.
        /// </summary>
        public void saveLastSeenDate() {
            SQLiteConnection conn = Model.connection;
            SQLiteCommand comm = conn.CreateCommand();
            comm = conn.CreateCommand();
            comm.CommandText = @"update backgrounds set lastseendate=? where sourceurl=?";
            comm.Parameters.Add("@lastseendate", DbType.DateTime);
            comm.Parameters["@lastseendate"].Value = this.lastSeenDate;
            comm.Parameters.Add("@sourceurl", DbType.String);
            comm.Parameters["@sourceurl"].Value = this.fullsizeUrlString;
            try
            {
                comm.ExecuteNonQuery();
            }
            catch (System.Data.SQLite.SQLiteException e)
            {
                DTSettings.log(e);
                DTSettings.log(this.sourceURL);
            }
        }

        /// <summary>
        /// Same single-column pattern as saveLastSeenDate, used by setMyRating to store the user's
        /// own rating.
        /// </summary>
        private void saveMyRating() {
            SQLiteConnection conn = Model.connection;
            SQLiteCommand comm = conn.CreateCommand();
            comm = conn.CreateCommand();
            comm.CommandText = @"update backgrounds set myrating=? where sourceurl=?";
            comm.Parameters.Add("@myrating", DbType.Int64);
            comm.Parameters["@myrating"].Value = this.myrating;
            comm.Parameters.Add("@sourceurl", DbType.String);
            comm.Parameters["@sourceurl"].Value = this.fullsizeUrlString;
            try
            {
                comm.ExecuteNonQuery();
            }
            catch (System.Data.SQLite.SQLiteException e)
            {
                DTSettings.log(e);
                DTSettings.log(this.sourceURL);
            }
        }
        public void setMyRating(int newRating) {
            // only save to the server once
            if (newRating < Background.REJECT && this.myrating == newRating)
                return;
            // If there is no internet, then show a balloon
            if (!DTSettings.internetAvailable)
            {
                MainForm.showBalloonTip("Please submit your rating again when your connected to the internet");
                return;
            }
            // Any rating above 5, and so REJECT, takes this path. Choosing No in the dialog leaves
            // everything unchanged.
            if (newRating > 5) {
                DialogResult dialogResult = System.Windows.Forms.MessageBox.Show("Obnolin will never show this background again if you reject it. Do you want to proceed?", 
                "Reject Background", 
                MessageBoxButtons.YesNo);
                if (dialogResult == DialogResult.Yes)
                {
                    Background backgroundPrevious = null;
                    this.myrating = newRating;
                    this.saveMyRating();
                    Model.exec("delete from selections where background_id=" + this.bg_id.ToString(CultureInfo.InvariantCulture));
                    // Both neighbours are read before next_id is cleared; otherwise the forward
                    // link needed for the splice below would already be 0.
                    int currentNextId = this.next_id;
                    int currentPreviousId = this.previous_id;
                    if (currentNextId > 0)
                    {
                        this.next_id = 0;
                        this.save();
                    }
                    if (currentPreviousId > 0)
                    {
                        backgroundPrevious = BackgroundsController.getBackgroundFromBackgroundId(currentPreviousId);
                        if (backgroundPrevious != null)
                        {
                            // Splices this background out of the chain: the previous record now
                            // points to whatever this one pointed to. For example, 4→7→9 becomes
                            // 4→9.
                            backgroundPrevious.next_id = currentNextId;
                            backgroundPrevious.save();
                        }
                    }
                    // The rebuilt collection starts at the previous background when one was found,
                    // otherwise at the former next one.
                    if (backgroundPrevious != null)
                    {
                        Program.def.backgrounds = new BackgroundCollection(backgroundPrevious, Program.def.sameImageAllScreens);
                    }
                    else
                    {
                        Program.def.backgrounds = new BackgroundCollection(BackgroundsController.getBackgroundFromBackgroundId(currentNextId), Program.def.sameImageAllScreens);
                    }
                    BackgroundsController.setActiveBackground();
                }
                // The reject path returns here, so only ratings of 5 or below reach the web
                // request below.
                return;
            } else {
                this.myrating = newRating;
                this.saveMyRating();
            }
            // The query string carries the background id, the issuer from ratingIssuer and the new
            // rating value.
            Uri rssUri = new Uri(Util.format(CultureInfo.CurrentCulture, "http://obnolin.com/api/rate?id={0}&issuer={1}&rating={2}", this.bg_id, this.ratingIssuer, newRating));

            if (rssUri == null)
                return;

            IWebProxy configuredWebProxy = WebRequest.DefaultWebProxy;
            WebRequest req = WebRequest.Create(rssUri);
            req.Proxy = configuredWebProxy;
            // Credentials are set on the shared default proxy object, so they remain on it for
            // later requests that use that object.
            req.Proxy.Credentials = CredentialCache.DefaultCredentials;

            WebResponse result = null;

            try {
                // Only success or failure matters: the response body is not read, and a
                // WebException is logged rather than thrown.
                result = req.GetResponse();
            } catch (WebException ex) {
                DTSettings.log(ex);
                DTSettings.log(ex.Status.ToString());
            } finally {
                if (result != null)
                    result.Close();
            }
        }

        public void shift(int level) {
            int shift = level;
            // Int32.Parse throws FormatException if the keepHistory setting is not an integer
            // string.
            int historyMax = Int32.Parse(Program.def.valueForKey("keepHistory").ToString(), CultureInfo.CurrentCulture);
        }

        public bool clearCache() {
            return false;
        }

        public string menuDescription {
            get {
                String title = "Untitled";
                // author, title and role must be non-null, because their Length is read directly.
                // Taking a title T and an author A, both present gives "T by A", only T gives "T",
                // only A gives "by A", and neither gives "Untitled".
                if (this.author.Length > 0 && this.title.Length > 0) {
                    title = Util.format(CultureInfo.CurrentCulture, "{0} by {1}", this.title, this.author);
                } else {
                    if (this.title.Length > 0)
                        title = this.title;
                    else if (this.author.Length > 0)
                        title = Util.format(CultureInfo.CurrentCulture, "by {0}", this.author);
                }
                if (this.role.Length > 0)
                    ;
                return title;
            }
        }

        private int m_bg_id;

        public float downloadProgress() {
            return 0f;
        }

        /// <summary>
        /// Each hasXRating flag is true for exactly one myrating value. The matching setters ignore
        /// their argument, so these flags change only when myrating itself changes.
        /// </summary>
        public bool hasNoRating { 
            get { return this.myrating == 0; } 
        }
        public void setHasNoRating(bool has) { }
        public bool hasOneRating { 
            get { return this.myrating == 1; } 
        }
        public void setHasOneRating(bool has) { }
        public bool hasTwoRating { 
            get { return this.myrating == 2; } 
        }
        public void setHasTwoRating(bool has) { }
        public bool hasThreeRating { 
            get { return this.myrating == 3; } 
        }
        public void setHasThreeRating(bool has) { }
        public bool hasFourRating { 
            get { return this.myrating == 4; } 
        }
        public void setHasFourRating(bool has) { }
        public bool hasFiveRating {
            get { return this.myrating == 5; } 
        }
        public void setHasFiveRating(bool has) { }
        public bool hasRejectRating { 
            get { return this.myrating == Background.REJECT; } 
        }
        public void setHasRejectRating(bool has) { }

        private bool cachePathFileExists() {
            // File.Exists returns false for a null or empty path, so an unset cachePath counts as
            // a missing file.
            if (File.Exists(this.cachePath))
		        return true;
	        return false;
        }

        public void refresh() {
            // File.Delete throws on an empty or null path, so refresh expects cachePath to be set.
            File.Delete(this.cachePath);
            this.cachePath = "";
            this.save();
        }

        public bool download(out string fileNameRetrieved, out string message) {
            MainForm.showActiveIcon();
            downloading = true;
            bool success = false;
            // Starts as the current path, so the early-exit branch below returns the existing
            // file.
            fileNameRetrieved = this.cachePath;
            message = Util.format(CultureInfo.CurrentCulture, "Attempted to download image for background {0}", this.bg_id);
            if (this.cachePathFileExists()) {
                message = "File already exists on disk, returning current path: " + this.cachePath;
                success = true;
            } else {
                String cacheFolder = Program.def.imageCacheFolder;
                // A missing upload date is filled in memory here; it reaches the database only
                // through the save after a successful fetch.
                if (!this.uploadDate.HasValue) {
                    this.uploadDate = DateTime.Now;
                }
                String prefix = this.bg_id.ToString(CultureInfo.CurrentCulture);
                // The target is the cache folder plus "<bg_id>.jpg", for example id 42 gives
                // "<cacheFolder>\42.jpg", so records that share an id share one file.
                String filenameWithPath = cacheFolder + "\\" + prefix;
                fileNameRetrieved = filenameWithPath + ".jpg";
                String isUrl = this.sourceURL;
                // Execution continues past this check. new Uri then throws for a null or empty
                // string, and the catches below return false with the message rewritten.
                if (isUrl == null || isUrl.Length == 0) {
                    message = Util.format(CultureInfo.CurrentCulture, "Background[{0}] has an empty URL string", this.bg_id);
                    fileNameRetrieved = "";
                }
                Uri uriToDownload = null;
                try {
                    uriToDownload = new Uri(isUrl);
                } catch (System.UriFormatException e) {
                    message = Util.format(CultureInfo.CurrentCulture, "Invalid Url: {0} [{1}: {2}]", isUrl, e.GetType().ToString(), e.Message);
                    fileNameRetrieved = "";
                    downloading = false;
                    return false;
                }     
                catch (System.ArgumentNullException e) {
                    message = Util.format(CultureInfo.CurrentCulture, "Invalid Url: {0} [{1}: {2}]", isUrl, e.GetType().ToString(), e.Message);
                    fileNameRetrieved = "";
                    downloading = false;
                    return false;
                }
                if (ImageFetcher.fetchImageFile(uriToDownload, fileNameRetrieved))
                {
                    // The absolute path is stored and persisted at once, so the constructor and
                    // later reads find the file again.
                    this.cachePath = Path.GetFullPath(fileNameRetrieved);
                    this.save();
                    success = true;
                }
                else
                {
                    downloading = false;
                    message = "Not connected to the internet, could not download " + isUrl;
                    // This branch is reached only after cachePathFileExists was false. Success
                    // therefore needs the file to have appeared since then; otherwise the
                    // not-found exception is thrown instead of returning false.
                    success = File.Exists(this.cachePath);
                    if (!success)
                    {
                        throw new DttImageNotFoundException("Not connected to internet and invalid cachepath for image " + this.bg_id, null);
                    }
                }
            }
            DTSettings.log(message);
            downloading = false;
            return success;
        }

        /// <summary>
        /// Backing fields for the properties above. m_progress and m_uploadDate are public, so they
        /// can also be set directly without going through their properties.
        /// </summary>
        public float m_progress;
        private Uri m_downloadURL;
        private string m_outputFilePath;
        private System.IO.FileStream m_outputFileHandler;
        private int m_estimatedSize;
        private string m_sourceURL;
        private string m_feed;
        private string m_title;
        public DateTime? m_uploadDate;
        private string m_credit;
        private string m_role;
        private string m_thumbnail;
        private string m_author;
        private string m_artistUrl;
        private bool m_flip;

    }
}
