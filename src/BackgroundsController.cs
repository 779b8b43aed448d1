/*
 * Chooses and applies desktop backgrounds, reading each background's row from the SQLite
 * backgrounds table and keeping forward links between rows so a history can be walked again. State
 * is shared through Program.def: the active background id, the current BackgroundCollection, the
 * screen settings and the time of the next change. setActiveBackground either reapplies the
 * configured background or falls through to setNextBackground. setNextBackground gets the
 * neighbouring id from Model, loads it through getBackgroundFromBackgroundId and applies the new
 * collection. Each lookup by id first confirms the row exists with backgroundExists.
 */
using System;
using System.Data.SQLite;
using System.Data;
using System.Globalization;

namespace Obnolin {
    class BackgroundsController {
        int m_historyOffset;
        object m_preselect;
        Background m_selectedObject;

        int historyOffset {
            get { return m_historyOffset; }
            set { m_historyOffset = value; }
        }

        object preselect {
            get { return m_preselect; }
            set { m_preselect = value; }
        }

        Background selectedObject {
            get {
                return m_selectedObject;
            }
            set { m_selectedObject = value; }
        }

        public BackgroundsController() { }

        public void awakeFromNib() {

        }

        /// <summary>
        /// Applies a background only in a local session, but the next-update time is pushed forward
        /// on every call, so a remote session still waits a full changeInterval before the next
        /// attempt. A nonzero activeBG pins the wallpaper, while zero means rotate to the next one.
        /// </summary>
        public static void setActiveBackground() {
            if (!DTSettings.isRemoteSession) {
                if (Program.def.activeBG != 0) {
                    // Reloads from the database only when nothing is shown yet or a different id
                    // is shown, so repeated calls with the same active id reuse the object already
                    // loaded.
                    if (Program.def.backgrounds.firstDisplay == null || Program.def.backgrounds.firstDisplay.bg_id != Program.def.activeBG) {
                        try {
                            Program.def.backgrounds.firstDisplay = getBackgroundFromBackgroundId(Program.def.activeBG);
                        } catch (DttImageNotFoundException) {
                            // After this catch firstDisplay keeps its old value. If the id simply
                            // has no row, the lookup returns null instead, and the null check
                            // below skips applying.
                            DTSettings.log("Active background appears to be inactive, leaving the wallpaper as it is");
                        }
                    }
                    if (Program.def.backgrounds.firstDisplay != null) {
                        Program.def.backgrounds.setBackground();
                    }
                } else {
                   setNextBackground(Direction.Next);
                }
            }
            // For example, a changeInterval of 300 schedules the next change five minutes after
            // this call.
            Program.def.nextBackgroundUpdate = DateTime.Now.AddSeconds(Program.def.changeInterval);
        }

        /// <summary>
        /// Returns null when Model reports no id above zero or when any step throws, since every
        /// exception here is logged and swallowed.
        /// </summary>
        public static Background getNextBackground(Background currentBackground, Direction direction) {
            Background resultBackground = null;
            try {
                int nextId = Model.getNextImageId(currentBackground, direction);
                
                if (nextId > 0) {
                    resultBackground = getBackgroundFromBackgroundId(nextId);

                    // Records the link so the history can be followed again. Moving forward stores
                    // the new id as the current row's next_id. Moving any other way stores the
                    // current id as the result's next_id, so stepping forward from the earlier
                    // background returns here; going back from id 7 to id 4 saves 4.next_id = 7.
                    if (currentBackground != null && direction == Direction.Next) {
                        currentBackground.next_id = nextId;
                        currentBackground.save();
                    } else if (currentBackground != null) {
                        resultBackground.next_id = currentBackground.bg_id;
                        resultBackground.save();
                    }
                }
            } catch (Exception e) {
                DTSettings.log(e);
            }
            
            return resultBackground;
        }

        public static Background setNextBackground(Direction direction) {
            // Starts from the first display's background, or from null when no collection exists
            // yet.
            return setNextBackground(Program.def.backgrounds == null ? null : Program.def.backgrounds.firstDisplay, direction);
        }

        public static Background setNextBackground(Background currentBackground, Direction direction) {
            // With separate images per screen and more than one background loaded, a forward step
            // builds the new collection from the existing Item(1) without querying the database.
            // In every other case the background comes from getNextBackground and may be null.
            if (direction == Direction.Next && !Program.def.sameImageAllScreens && Program.def.backgrounds != null && Program.def.backgrounds.Count > 1) {
                Program.def.backgrounds = new BackgroundCollection(Program.def.backgrounds.Item(1), Program.def.sameImageAllScreens);
            } else {
                Program.def.backgrounds = new BackgroundCollection(getNextBackground(currentBackground, direction), 
                                                                   Program.def.sameImageAllScreens);
            }
            try {
                // Returns the new first background only when one exists and setBackground reports
                // success. Otherwise it returns null, with Program.def.backgrounds already
                // replaced.
                if (Program.def.backgrounds.firstDisplay != null && Program.def.backgrounds.setBackground()) {
                    return Program.def.backgrounds.firstDisplay;
                }
            } catch (DttImageNotFoundException e) {
                throw e;
            }
            catch (Exception e) {
                DTSettings.log(e);
            }
            return null;
        }

        /// <summary>
        /// Returns null when no row has this id or when reading or parsing fails. A
        /// DttImageNotFoundException is logged and rethrown.
        /// </summary>
        public static Background getBackgroundFromBackgroundId(int id) {
            Background b = null;
            SQLiteDataReader r = null;
            if (backgroundExists(id)) {
                try {
                    SQLiteCommand c = Model.connection.CreateCommand();
                    // The handle indexes below depend on the column order in this select, so any
                    // change here must be matched in the constructor call.
                    c.CommandText = Util.format(System.Globalization.CultureInfo.CurrentCulture, 
                                                "select id, sourceUrl, feed, title, uploadDate, lastSeenDate, author, rating, myrating, artistUrl, credit, role, thumbnail, flip, cachePath, next_id from backgrounds where id=?");
                    c.Parameters.Add("@id", DbType.Int64);
                    c.Parameters["@id"].Value = id;
                    r = c.ExecuteReader();
                    
                    if (r.HasRows) {
                        // If several rows came back, each one replaces b, so the last row read is
                        // returned.
                        while (r.Read()) {
                            object[] handle = new object[r.FieldCount];
                            // Copies the row into an array indexed by select-list position.
                            // Numbers are parsed with the invariant culture, uploadDate is cast
                            // straight from the stored value, and lastSeenDate falls back to
                            // DateTime.MinValue when it is empty or unparseable.
                            r.GetValues(handle);

                            //build image
                            b = new Background(int.Parse(handle[0].ToString(), CultureInfo.InvariantCulture),//id
                                                handle[1].ToString(),//sourceUrl
                                                handle[2].ToString(),//feed
                                                handle[3].ToString(),//title
                                                (DateTime?)handle[4],
                                                Util.parsedDateOrDefault(handle[5], DateTime.MinValue),//lastSeenDate
                                                handle[6].ToString(),//author
                                                float.Parse(handle[7].ToString(), CultureInfo.InvariantCulture),//rating
                                                int.Parse(handle[8].ToString(), CultureInfo.InvariantCulture),//myRating
                                                handle[9].ToString(),//artistUrl
                                                handle[10].ToString(),//credit
                                                handle[11].ToString(),//role
                                                handle[12].ToString(),//thumbnail
                                                bool.Parse(handle[13].ToString()),//flip
                                                handle[14].ToString(),//cachePath
                                                int.Parse(handle[15].ToString(), CultureInfo.InvariantCulture));//next_id
                        }
                    }
                } catch (DttImageNotFoundException e) {
                    DTSettings.log(e);
                    throw e;
                } catch (Exception e) {
                    DTSettings.log(e);
                } finally {
                    // Closes the reader on every path, including the rethrow above.
                    if (r != null) {
                        r.Close();
                    }
                }
            }
            return b;
        }
        
        /// <summary>
        /// The single parameter fills the ? placeholder. SQLite returns count(*) as a long, which
        /// is why the result is cast to long before comparing. An id with no row gives false.
        /// </summary>
        public static bool backgroundExists(int id) {
            SQLiteCommand c = Model.connection.CreateCommand();
            c.CommandText = "select count(*) from backgrounds where id=?";
            c.Parameters.Add("@id", DbType.Int64);
            c.Parameters["@id"].Value = id;
            
            return (long)c.ExecuteScalar() > 0;
        }
    }
}
