/*
 * Wraps one shared SQLite connection and the queries the program runs on it: generic column reads
 * and writes by row id, picking the next wallpaper image, tracking which feeds are fetching, and
 * uploading display statistics. Every query method goes through the connection property. On first
 * use it may delete the database when a flag is set, copies a template database if none exists,
 * and then opens the connection. getNextImageId chains images through next_id and falls back to
 * random picks. submitStatistics posts unsent rows in batches of twenty and marks a batch uploaded
 * only after a successful post.
 */
using System;
using System.IO;
using System.Web;
using System.Data;
using System.Data.SQLite;
using System.Net;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;

namespace Obnolin
{
    static class Model
    {
        /// <summary>
        /// The connection shared by every method here. It is built by the connection property and
        /// reopened there whenever its state is Closed.
        /// </summary>
        static SQLiteConnection c;


        #region Static methods

        /// <summary>
        /// Reads a text file line by line and joins the lines with no separator, so line breaks are
        /// dropped: a file holding "ab" and "cd" on two lines yields "abcd". A missing file or any
        /// read error gives the empty string; errors are logged, not thrown.
        /// </summary>
        public static string getFileContents(string filename)
        {
            string c = "";

            try
            {
                if( File.Exists(filename) )
                {
                    System.IO.StreamReader file = File.OpenText(filename);
                    String line;

                    while( ( line = file.ReadLine() ) != null )
                    {
                        c += line;
                    }

                    file.Close();
                }
            }
            catch( Exception e )
            {
                DTSettings.log("Model.getFileContents(" + filename + "): " + e.GetType().ToString() + ": " + e.Message);
            }

            return c;
        }

        #endregion


        //===========================================================================================
        //===========================================================================================
        #region Database


        public static bool firstRun = true;


        /// <summary>
        /// Builds the connection on first access and opens it whenever it is closed, so callers can
        /// use it directly. The pending delete runs before the existence check, so a database
        /// deleted here is replaced by a fresh template copy in the same call.
        /// </summary>
        public static SQLiteConnection connection
        {
            get
            {
                try
                {
                    if (c == null)
                    {
                        // This flag is set in the catch below after a malformed-database error. It
                        // is saved, so the delete happens on the next start.
                        if (Program.def.removeDatabase)
                        {
                            File.Delete(DTSettings.backgroundsDatabase);

                            // The flag is cleared and saved at once, so later starts do not delete
                            // the freshly copied database again.
                            Program.def.removeDatabase = false;
                            Program.def.Save();
                        }

                        if (!File.Exists(DTSettings.backgroundsDatabase))
                        {
                            // The template file DTSettings.databaseName in the program's base
                            // directory becomes the working database. firstRun keeps its initial
                            // true on this path.
                            File.Copy((System.AppDomain.CurrentDomain.BaseDirectory + DTSettings.databaseName),
                                    DTSettings.backgroundsDatabase);
                        }
                        else
                        {
                            // firstRun becomes false only when an existing database is found while
                            // the connection is first built.
                            firstRun = false;
                        }

                        // The connection is only constructed here. Opening happens in the state
                        // check below, which also reopens a connection that was closed later.
                        c = new SQLiteConnection(
                            Util.format(CultureInfo.CurrentCulture, "Data Source={0};New=True;UTF8Encoding=True;Version=3;Pooling=True", DTSettings.backgroundsDatabase));
                    }

                    if (c.State == ConnectionState.Closed)
                    {
                        c.Open();
                    }
                }
                catch (Exception e)
                {
                    DTSettings.log(e);

                    // Only this exact SQLite message schedules the database for deletion on the
                    // next start; other errors are logged and passed on to the caller.
                    if (e.Message.Contains("The database disk image is malformed\r\nmalformed database schema"))
                    {
                        // The flag is read by the removeDatabase branch above the next time the
                        // connection is first built.
                        Program.def.removeDatabase = true;
                        Program.def.Save();

                        MessageBox.Show(
                            "Your database needs to be recreated. You did not lose any" + System.Environment.NewLine +
                            "critical data, although if you have rejected or rated images" + System.Environment.NewLine +
                            "you will need to rate them again when you see them." + System.Environment.NewLine +
                            "Please submit a bug report on the next screen and then" + System.Environment.NewLine +
                            "restart Obnolin",
                            "A Critical Database Error Occurred"
                        );

                        // Only the message is carried over; the new exception has no inner
                        // exception.
                        throw new DttException(e.Message, null);
                    }
                    // A bare throw passes the original exception on with its stack intact.
                    throw;
                }

                return c;
            }
        }


        /// <summary>
        /// Writes one column of one row chosen by id. The table and column names are formatted into
        /// the SQL text, while the value and id are bound as parameters. An id of 0 means no row,
        /// and the call does nothing. Example: ("backgrounds", 5, "myrating", 10) runs "update
        /// backgrounds set myrating = ? where id=?" with 10 and 5.
        /// </summary>
        public static void persistValueForKey(string table, int id, string key, object value)
        {
            if (id == 0)
            {
                return;
            }

            SQLiteCommand query;

            query = connection.CreateCommand();
            query.CommandText = Util.format(CultureInfo.CurrentCulture, "update {0} set {1} = ? where id=?", table, key);
            // The placeholders are positional "?", so the value must be added before the id to
            // match their order. The names only serve to look the parameters up. The value is
            // declared DbType.String whatever its type.
            query.Parameters.Add("@" + key, DbType.String);
            query.Parameters["@" + key].Value = value;
            query.Parameters.Add("@id", DbType.Int64);
            query.Parameters["@id"].Value = id;
            query.ExecuteNonQuery();
        }


        /// <summary>
        /// Runs a scalar query and converts the first column of the first row to int through its
        /// string form. Each failure gets its own exception: empty SQL, a failing statement, no row
        /// at all, or a non-integer result. getNextImageId catches DttNoDatabaseResultException to
        /// move on to its next fallback query.
        /// </summary>
        public static int getIntegerValue(string query)
        {
            object result = null;

            if (string.IsNullOrEmpty(query))
            {
                throw new DttException("Call to getIntegerValue with empty SQL query", null);
            }

            SQLiteCommand command = connection.CreateCommand();
            command.CommandText = query;

            try
            {
                result = command.ExecuteScalar();
            }
            catch (SQLiteException e)
            {
                throw new DttException("The SQL statement caused an exception", e);
            }
            catch (Exception e)
            {
                throw new DttException("getIntegerValue threw an exception", e);
            }

            // ExecuteScalar gives null only when no row comes back. A SQL NULL arrives as DBNull
            // instead; its ToString is "", so int.Parse fails and
            // DttInvalidDatabaseResultException is thrown.
            if (result == null)
            {
                throw new DttNoDatabaseResultException("No values satisfied the query: " + query, null);
            }

            try
            {
                // int.Parse accepts only whole numbers, so a value such as "3.5" is rejected.
                return int.Parse(result.ToString());
            }
            catch (Exception e)
            {
                throw new DttInvalidDatabaseResultException("The result was not a valid integer: " + result.ToString(), e);
            }
        }


        /// <summary>
        /// Runs SQL that has no parameters and returns nothing. Exceptions are not caught here, and
        /// checkDatabase relies on a SQLiteException reaching it.
        /// </summary>
        public static void exec(string sql)
        {
            SQLiteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }


        /// <summary>
        /// Counterpart of persistValueForKey. It returns null for id 0, null when no row matches,
        /// DBNull when the column holds NULL, and the raw value otherwise.
        /// </summary>
        public static object valueForKey(string table, int id, string key)
        {
            if (id == 0)
            {
                return null;
            }

            SQLiteCommand query;

            query = connection.CreateCommand();
            query.CommandText = Util.format(CultureInfo.CurrentCulture, "select {0} from {1} where id=?", key, table);
            query.Parameters.Add("@id", DbType.Int64);
            query.Parameters["@id"].Value = id;

            return query.ExecuteScalar();
        }


        /// <summary>
        /// Finds the selections row for a background. The result is 1 when backgroundId is zero or
        /// negative, and also on any failure, including no matching row; failures are logged.
        /// </summary>
        public static int getSelectionsIdFromBackgroundId(int backgroundId)
        {
            int id = 1;
            if (backgroundId > 0)
            {
                SQLiteCommand query = connection.CreateCommand();
                query.CommandText = Util.format(CultureInfo.InvariantCulture, "select id from selections where background_id=?");
                query.Parameters.Add("@background_id", DbType.Int64);
                query.Parameters["@background_id"].Value = backgroundId;

                try
                {
                    id = int.Parse(query.ExecuteScalar().ToString(), CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    DTSettings.log(e);
                    id = 1;
                }
            }
            return id;
        }

        #endregion


        //===========================================================================================
        //===========================================================================================
        #region Backgrounds

        
        public static void checkDatabase()
        {
            // Adds the next_id column to databases that lack it. The probe select fails with a "no
            // such column" message only when the column is missing; alter table then adds it with
            // default 0, so existing rows start unlinked. Other SQLite errors, and a failing
            // alter, reach the outer catch and are only logged.
            try
            {
                try
                {
                    exec("select max(next_id) from backgrounds");
                }
                catch (SQLiteException e)
                {
                    if (e.Message.Contains("no such column: next_id"))
                    {
                        exec("alter table backgrounds add column next_id int default 0");
                    }
                    else
                    {
                        throw e;
                    }
                }
            }
            catch (SQLiteException e)
            {
                DTSettings.log(e);
            }
        }


        /// <summary>
        /// Clears every next_id link so the image chain is rebuilt from random picks, then moves
        /// the display forward.
        /// </summary>
        public static void randomize()
        {
            exec("update backgrounds set next_id = 0");
            // The collection in memory still holds the old links; it is read again.
            Program.def.backgrounds = null;
            
            // Runs after both resets, so the move forward sees the cleared links and the dropped
            // collection.
            BackgroundsController.setNextBackground(Direction.Next);
        }


        /// <summary>
        /// Returns a random element of the list. It throws for a null list, an empty list, or a
        /// null element being picked.
        /// </summary>
        public static object getRandomArrayListValue(ArrayList list)
        {
            if (list == null)
            {
                throw new DttNullArgumentException("The ArrayList has not been initialized", null);
            }

            if (list.Count == 0)
            {
                throw new DttEmptyArgumentException("The ArrayList contains no randomizable values", null);
            }

            // A new generator seeded from the current tick count is made on each call. Next(Count)
            // returns an index from 0 to Count - 1.
            Random r = new Random((int)DateTime.Now.Ticks);
            object o = list[r.Next(list.Count)];

            if (o == null)
            {
                throw new DttEmptyArgumentException("For some reason, we didn't get a value out of this array list", null);
            }

            return o;
        }


        /// <summary>
        /// Stamps a background's lastseendate with the local current time. The first query in
        /// getNextImageId takes only rows where this is null, so a stamped image is not offered by
        /// it again. SQLite errors are logged together with the id, not thrown.
        /// </summary>
        public static void saveLastSeenDate(int bgid)
        {
            SQLiteConnection c = Model.connection;
            SQLiteCommand query = c.CreateCommand();
            query = c.CreateCommand();
            query.CommandText = "update backgrounds set lastseendate=? where id=?";
            query.Parameters.Add("@lastseendate", DbType.DateTime);
            query.Parameters["@lastseendate"].Value = DateTime.Now;
            query.Parameters.Add("@id", DbType.Int64);
            query.Parameters["@id"].Value = bgid;

            try
            {
                query.ExecuteNonQuery();
            }
            catch (SQLiteException e)
            {
                DTSettings.log(e);
                DTSettings.log(bgid.ToString());
            }
        }

        
        /// <summary>
        /// Picks the id to show after or before b, trying sources in order. For Next, it first
        /// takes an unseen image from a feed with priority above zero. Otherwise it follows b's
        /// saved link, and then random queries matched to the direction, followed by the other
        /// query. If all give 0, it clears the links and throws DttNeedsRandomizationException. For
        /// Next with b, the result is saved as b.next_id, so going forward again follows the same
        /// link.
        /// </summary>
        public static int getNextImageId(Background b, Direction direction)
        {
            int newId = 0;
            int oldId = 0;
            // The left join leaves priority null for a background whose feed has no feeds row, and
            // "null > 0" is not true, so such images are excluded.
            string query = "select backgrounds.id from backgrounds left join feeds on backgrounds.feed = feeds.url where lastseendate is null and backgrounds.id <> {0} and feeds.priority > 0 limit 1";

            try
            {
                if (direction == Direction.Next)
                {
                    // Only Next looks for unseen images; Previous goes straight to the saved
                    // links. A missing row throws DttNoDatabaseResultException, which is caught so
                    // newId stays 0.
                    newId = getIntegerValue(Util.format(CultureInfo.InvariantCulture, query, oldId));
                }
            }
            catch (DttNoDatabaseResultException)
            {
                newId = 0;
            }

            if (newId > 0)
            {
                // The unseen image is stamped before it is returned, so the unseen query will not
                // pick it again.
                saveLastSeenDate (newId);
            }

            if( b != null )
            {
                oldId = b.bg_id;
                if( newId == 0 )
                {
                    // With nothing unseen, the saved link is followed. A stored 0 means there is
                    // no link yet and falls through to the random search below.
                    newId = (direction == Direction.Next ? b.next_id : b.previous_id);
                }
                else
                {
                    // Reachable only for Next, since only Next runs the unseen query. The image is
                    // linked as b's next and returned at once.
                    b.next_id = newId;
                    b.save();
                    return newId;
                }
            }

            if (newId == 0)
            {
                // q1 picks images that have no next link yet (next_id = 0). q2 picks images that
                // no other row points to through next_id. Both require myrating < 20 and feeds.use
                // = 1, exclude oldId, and take one row in random order. For a chain 4→7 where 7
                // has next_id 0, q1 can return 7 but not 4, and q2 can return 4 but not 7.
                string q1 = "select backgrounds.id from backgrounds left join feeds on backgrounds.feed = feeds.url where myrating < 20 and backgrounds.id <> {0} and feeds.use = 1 and next_id = 0 order by Random() limit 1";
                string q2 = "select b.id from backgrounds b left join feeds on b.feed = feeds.url left join backgrounds p on b.id = p.next_id where b.myrating < 20 and b.id <> {0} and feeds.use = 1 and p.next_id is null order by Random() limit 1";
                query = (direction == Direction.Next ? q1 : q2);

                try
                {
                    newId = getIntegerValue(Util.format(CultureInfo.InvariantCulture, query, oldId));
                }
                catch (DttNoDatabaseResultException)
                {
                    // When the query matched to the direction finds nothing, the other one is
                    // tried. A second miss leaves newId at 0.
                    query = (direction == Direction.Next ? q2 : q1);
                    try
                    {
                        newId = getIntegerValue(Util.format(CultureInfo.InvariantCulture, query, oldId));
                    }
                    catch (DttNoDatabaseResultException)
                    {
                    }
                }
            }

            if (newId == 0)
            {
                // All links are cleared before throwing, the same update randomize runs, so the
                // next search starts from an unlinked set.
                exec("update backgrounds set next_id = 0");
                throw new DttNeedsRandomizationException("No candidate images were found, you should randomize", null);
            }

            // Links are saved only when moving forward; Previous never rewrites them.
            if (b != null && direction == Direction.Next)
            {
                b.next_id = newId;
                b.save();
            }

            return newId;
        }


        public static long validateImageSequence()
        {
            return 0;
        }

        #endregion


        //===========================================================================================
        //===========================================================================================
        #region Feed management


        public static ArrayList getListOfFeedPriorities()
        {
            // Returns the distinct feed priorities as ints, highest first. On any error it logs
            // and returns whatever was collected so far, which may be empty.
            ArrayList list = new ArrayList();

            try
            {
                SQLiteCommand command = connection.CreateCommand();
                command.CommandText = Util.format(CultureInfo.InvariantCulture, "select distinct priority from feeds order by priority desc");
                SQLiteDataReader results = command.ExecuteReader();
                if (results.HasRows)
                {
                    while (results.Read())
                    {
                        object[] row = new object[results.FieldCount];
                        results.GetValues(row);
                        list.Add(int.Parse(row[0].ToString(), CultureInfo.InvariantCulture));
                    }
                }
                results.Close();
            }
            catch (Exception e)
            {
                DTSettings.log(e);
            }

            return list;
        }


        /// <summary>
        /// Sets or clears isFetching for the feed with this url; the two public wrappers below call
        /// it with true or false. feedFetchComplete reads the flag back.
        /// </summary>
        private static void setFeedIsFetching(string feed, bool state)
        {
            SQLiteCommand query = connection.CreateCommand();
            query.CommandText = Util.format(CultureInfo.CurrentCulture, "update feeds set isFetching = ? where url=?", state, feed);
            // The flag is bound as DbType.Boolean and stored as 1 or 0, which is the value
            // feedFetchComplete counts against.
            query.Parameters.Add("@isFetching", DbType.Boolean);
            query.Parameters["@isFetching"].Value = state;
            query.Parameters.Add("@feed", DbType.String);
            query.Parameters["@feed"].Value = feed;
            query.ExecuteNonQuery();
        }


        public static void setFeedIsFetching(string feed)
        {
            setFeedIsFetching(feed, true);
        }


        public static void setFeedIsNotFetching(string feed)
        {
            setFeedIsFetching(feed, false);
        }


        /// <summary>
        /// True when no feed row has isFetching = 1, including when the feeds table is empty.
        /// count(*) always returns one row, so the scalar is never null here.
        /// </summary>
        public static bool feedFetchComplete()
        {
            SQLiteCommand query = connection.CreateCommand();
            query.CommandText = "select count(*) from feeds where isFetching = 1";
            return int.Parse(query.ExecuteScalar().ToString(), CultureInfo.CurrentCulture) == 0;
        }

        #endregion


        //===========================================================================================
        //===========================================================================================
        #region Statistics

        const int NUM_STATS_TO_POST = 20;

        /// <summary>
        /// Passes the latest display_date to Util.parsedDateOrDefault, with firstRunDate as the
        /// fallback. For an empty table, max returns NULL, and that DBNull is what gets passed.
        /// </summary>
        public static DateTime getLastDisplayedDateFromStatistics()
        {
            SQLiteCommand query = connection.CreateCommand();
            query.CommandText = Util.format(CultureInfo.CurrentCulture, "select max(display_date) from statistics");

            object o = query.ExecuteScalar();

            return Util.parsedDateOrDefault(o, Program.def.firstRunDate);
        }


        /// <summary>
        /// Uploads unsent statistics rows in id order. Each row adds "background_id=duration" to a
        /// form body joined by "&amp;", and an "uploaded = 1" update for its id to a batch
        /// statement. Example: rows (1, 12, …, 30) and (2, 9, …, 45) give "12=30&amp;9=45" and two
        /// updates for ids 1 and 2. At twenty rows the batch is posted; on success the updates run
        /// and the buffers reset.
        /// </summary>
        public static void submitStatistics()
        {
            SQLiteDataReader results = null;
            try
            {
                SQLiteCommand query = connection.CreateCommand();
                query.CommandText = Util.format(CultureInfo.CurrentCulture, "select id, background_id, display_date, duration from statistics where (uploaded = 0) order by id");
                // The reader stays open while exec runs the batch update on the same connection.
                // It is closed in the outer finally.
                results = query.ExecuteReader();
                // We'll only grab stats *NUM_STATS_TO_POST* at a time...
                int statsToPost = NUM_STATS_TO_POST;
                int statsPosted = 0;
                string args = "";
                string updateStatement = "";

                if (results.HasRows)
                {
                    while (results.Read())
                    {
                        object[] row = new object[results.FieldCount];

                        results.GetValues(row);


                        if (!string.IsNullOrEmpty(args))
                        {
                            args += "&";
                        }
                        args += Util.format(CultureInfo.CurrentCulture, "{0}={1}", row[1], row[3]);
                        updateStatement += Util.format(CultureInfo.CurrentCulture, "update statistics set uploaded = 1 where id = {0}; ", row[0]);
                        ++statsPosted;


                        // A batch is sent once statsPosted reaches NUM_STATS_TO_POST; rows left over
                        // when the reader runs out are not sent and stay at uploaded = 0 for the
                        // next call.
                        if( statsPosted >= statsToPost )
                        {
                            // Without internet the loop stops, and the collected batch stays
                            // unsent.
                            if( !DTSettings.internetAvailable )
                            {
                                break;
                            }

                            WebRequest request = WebRequest.Create("http://www.wallpaper-service.example/api/track");
                            request.Method = "POST";
                            request.ContentType = "application/x-www-form-urlencoded";
                            // The ASCII encoder writes one byte per character, turning other
                            // characters into "?", so the string length equals the body length in
                            // bytes.
                            request.ContentLength = args.Length;
                            IWebProxy proxy = WebRequest.DefaultWebProxy;
                            request.Proxy = proxy;
                            // The default proxy is used with the current user's credentials; the
                            // request times out after 30 seconds.
                            request.Proxy.Credentials = CredentialCache.DefaultCredentials;
                            request.Timeout = 30000;

                            StreamWriter requestStream = null;
                            StreamReader responseStream = null;
                            WebResponse theResponse = null;
                            HttpWebResponse status = null;

                            try
                            {
                                // Closing the writer completes the request body before GetResponse
                                // is called.
                                requestStream = new StreamWriter(request.GetRequestStream(), System.Text.Encoding.ASCII);
                                requestStream.Write(args);
                                requestStream.Close();

                                theResponse = request.GetResponse();
                                status = (HttpWebResponse)theResponse;

                                if (status.StatusCode != HttpStatusCode.OK)
                                {
                                    if (status.StatusCode == HttpStatusCode.InternalServerError)
                                    {
                                        DTSettings.log("Could not submit statistics", "Internal server error");
                                        if (theResponse != null)
                                        {
                                            theResponse.Close();
                                        }
                                        return;
                                    }
                                    
                                    // Break leaves the read loop for any other non-OK status, so
                                    // this batch is not marked and the remaining rows wait for the
                                    // next call.
                                    break;
                                }

                                responseStream = new StreamReader(theResponse.GetResponseStream()); // We don't actually do anything with it

                                // The response body is read to the end and discarded.
                                responseStream.ReadToEnd();
                                responseStream.Close();
                            }
                            catch (Exception e)
                            {
                                DTSettings.log(e.Message, e.GetType().ToString());
                                if (theResponse != null)
                                {
                                    theResponse.Close();
                                }
                                // Returning skips the update, so the batch's rows keep uploaded =
                                // 0 and are sent again on a later call.
                                return;
                            }
                            finally
                            {
                                 if (theResponse != null)
                                {
                                    theResponse.Close();
                                }
                           }

                            // Rows are marked uploaded only after the post succeeded.
                            exec(updateStatement);

                            // The buffers are reset so the next twenty rows form a new batch.
                            statsPosted = 0;
                            args = "";
                            updateStatement = "";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every error, database errors from the updates included, is logged with this
                // prefix and not thrown.
                DTSettings.log(e.Message, "updateStatistics:" + e.GetType().ToString());
            }
            finally
            {
                if (results != null)
                {
                    results.Close();
                }
            }
        }

        #endregion
    }
}
