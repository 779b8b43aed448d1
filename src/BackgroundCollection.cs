/*
 * Builds one background per display and composites them into a single bitmap that becomes the
 * tiled desktop wallpaper. The constructors choose the backgrounds: either the same one on every
 * screen or successive ones from Model.getNextImageId. They also record the first one's id in
 * Program.def.activeBG. setBackground, behind a non-blocking lock, calls getBitMap, which
 * downloads missing files, scales and crops each image to its screen, draws it where that screen
 * sits in the composite, and saves the result as a .bmp in the image cache folder. Once the
 * wallpaper is applied, setBackground stamps last-seen dates, writes statistics rows and updates
 * the settings that name the active image and the bitmap file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Data;
using System.Security.Cryptography;
using System.Data.SQLite;

namespace Obnolin
{
    /// <summary>
    /// Holds one Background per screen, in the same order as Screen.AllScreens; index 0 is the
    /// primary entry used for activeBG.
    /// </summary>
    class BackgroundCollection : CollectionBase
    {
        /// <summary>
        /// Path of the composite written by the last getBitMap call. It is null while a build is
        /// starting and empty after a failed one; bmpPath derives its result from it, and the
        /// concurrency log message in setBackground prints it.
        /// </summary>
        private string outputFilePath;
        /// <summary>
        /// Per-instance lock taken with Monitor.TryEnter in setBackground, so only calls on the
        /// same collection exclude each other.
        /// </summary>
        private object padlock = new object();
        /// <summary>
        /// The activeBG value this collection replaced when it was built. setBackground compares it
        /// with the first display's id to decide whether to send a status update, then overwrites
        /// it.
        /// </summary>
        private int previousBG;
        /// <summary>
        /// True while getBitMap is running a second time after re-downloading an undecodable file;
        /// a decode failure during that call returns an empty path instead of recursing again.
        /// </summary>
        private bool refetching;

        /// <summary>
        /// Same entry as activeBackground. Assigning to an empty collection appends instead, and
        /// appending null leaves it empty.
        /// </summary>
        public Background firstDisplay
        {
            get
            {
                if (Count > 0)
                {
                    return (Background) List[0];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Count > 0)
                {
                    List[0] = value;
                }
                else
                {
                    Add(value);
                }
            }
        }

        //create collections
        public BackgroundCollection(Background b, bool same)
        {
            Screen[] screens = Screen.AllScreens;
            for(int i = 0; i < screens.Length; i++)
            {
                if (i > 0 && same == false)
                {
                    // Each further screen takes the image after the previous screen's: starting at
                    // A, three screens get A, next(A) and next(next(A)). If a lookup yields null,
                    // the following lookup is passed null.
                    b = BackgroundsController.getBackgroundFromBackgroundId(Model.getNextImageId(b, Direction.Next));
                }
                
                if  (Count <= i)
                {
                    // Add ignores null, so a missing background leaves fewer items than screens,
                    // and firstDisplay may be null below.
                    Add(b);
                }
                else
                {
                    List[i] = b;
                }
            }
            // Side effect: building a collection updates and saves the persisted active id (0, so
            // the rotation advances, when there is no background); the id it replaces is kept for
            // the comparison in setBackground.
            previousBG = Program.def.activeBG;
            Program.def.activeBG = (this.firstDisplay == null ? 0 : this.firstDisplay.bg_id);
        }

        /// <summary>
        /// Built from the persisted active id and the same-image setting, which reads false on a
        /// single display.
        /// </summary>
        public BackgroundCollection()
            : this(Program.def.activeBG, Program.def.sameImageAllScreens)
        {
        }

        /// <summary>
        /// With same set to true, an id that yields no background puts nothing in the collection,
        /// and activeBG becomes 0.
        /// </summary>
        public BackgroundCollection(int backgroundId, bool same)
            : this(BackgroundsController.getBackgroundFromBackgroundId(backgroundId), same)
        {
        }


        /// <summary>
        /// Null entries are dropped, so Count can be smaller than the number of screens. Index i
        /// matches screen i only up to the first dropped entry; after it, later images shift to
        /// earlier screens.
        /// </summary>
        public void Add(Background aBackground)
        {
            if (aBackground != null)
            {
                List.Add(aBackground);
            }
        }

        public Background activeBackground
        {
            get
            {
                if (this.Count > 0)
                {
                    return this.Item(0);
                }
                return null;
            }
        }

        //Removing an item
        public void Remove(int index)
        {
            // An out-of-range index shows a message box and leaves the list unchanged rather than
            // throwing.
            if (index > Count - 1 || index < 0)
            {
                MessageBox.Show("Index not valid!");
            }
            else
            {
                List.RemoveAt(index);
            }
        }

        /// <summary>
        /// Casts without checks, so an out-of-range index throws ArgumentOutOfRangeException from
        /// the underlying list.
        /// </summary>
        public Background Item(int Index)
        {
            return (Background) List[Index];
        }

        /// <summary>
        /// Returns the saved composite's path, or an empty string when a download, file read,
        /// second decode or save fails. It also returns empty when the collection is empty, because
        /// reading firstDisplay.cachePath then throws inside the try below.
        /// </summary>
        private string getBitMap()
        {
            String message = ""; //error message returned to calling routine
            String mesg = ""; //error message 
            
            Screen[] screens = Screen.AllScreens;
            Rectangle MaxD = new Rectangle();
            Point ScreenOffset = new Point(0, 0);
            this.outputFilePath = null;

            //calculate bounds in which we can work
            foreach (Screen s in screens)
            {
                // MaxD starts empty and takes in every screen's Bounds through
                // BoundsUtilities.AddBounds; the composite's size is taken from it after
                // ZeroRectangle.
                MaxD = BoundsUtilities.AddBounds(MaxD, s.Bounds);

            }

            //get ScreenOffest => possibly negative coordinates if two monitors with a second monitor being positioned 
            //to the left or above the primary monitor.
            //if the second is below the primary monitor it will still have a postive coordinates because the primary
            //monitors origen is hopefully at 0, 0
            if (MaxD.X < 0)
            {
                ScreenOffset.X = System.Math.Abs(MaxD.X);
            }
            if (MaxD.Y < 0)
            {
                ScreenOffset.Y = System.Math.Abs(MaxD.Y);
            }

            //zero out the boundary rectangle
            Rectangle DisplaysBoundary = BoundsUtilities.ZeroRectangle(MaxD, ScreenOffset);

            // One bitmap covers all screens; it is disposed on each early return and after saving.
            Bitmap bitmap = new Bitmap(DisplaysBoundary.Width, DisplaysBoundary.Height);
            foreach(Background item in List)
            {
                // Every item needs a local file before drawing starts. A failed download ends the
                // whole build before anything is drawn and before the thread priority is lowered.
                if (string.IsNullOrEmpty(item.cachePath))
                {
                    if (!item.download(out mesg, out message))
                    {
                        bitmap.Dispose();
                        return ""; //there was an error... return blank back to calling method
                    }
                }
                DTSettings.log("Cachepath => " + item.cachePath);
            }
            // The finally below sets the priority back to Normal, not to whatever the thread had
            // on entry.
            System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Lowest;
            try
            {
                // The composite is named after the first display's cached file. Each distinct
                // first image therefore gets its own .bmp, and a rebuild with the same first image
                // overwrites it.
                this.outputFilePath = Program.def.imageCacheFolder 
                    + Path.DirectorySeparatorChar 
                    + Path.GetFileNameWithoutExtension(firstDisplay.cachePath) 
                    + ".bmp";

                System.IO.FileStream fs = null;
                Bitmap img = null;
                int i;
                for (i = 0; i < Count; i++)
                {
                    //need to get all cached files instead of downloading them again
                    try
                    {
                        // Reads the local copy; a missing or locked file ends the build with an
                        // empty path.
                        fs = File.OpenRead(Item(i).cachePath);
                    }
                    catch (Exception ex)
                    {
                DTSettings.log(ex);
                        bitmap.Dispose();
                        return "";
                    }

                    if (fs == null)
                    {
                        throw new Exception("The background file stream was invalid");
                    }

                    try
                    {
                        using (System.Drawing.Image source = System.Drawing.Image.FromStream(fs))
                        {
                            // Copying into a new Bitmap lets the stream close while the copy stays
                            // usable; an image from Image.FromStream needs its stream kept open.
                            img = new Bitmap(source);
                        }
                    }
                    catch (Exception ex)
                    {
                DTSettings.log(ex);
                        // A file that cannot be decoded is fetched again and the composite is
                        // built anew, once; if it still cannot be decoded, the result is an empty
                        // path.
                        fs.Close();
                        bitmap.Dispose();
                        if (refetching)
                        {
                            return "";
                        }
                        refetching = true;
                        try
                        {
                            Item(i).refresh();
                            Item(i).download(out mesg, out message);
                            // The recursive call redoes every screen from the start with
                            // refetching set, so a second failure on any file returns an empty
                            // path.
                            return getBitMap();
                        }
                        finally
                        {
                            refetching = false;
                        }
                    }
                    finally
                    {
                        fs.Close();
                    }

                    Size ScreenSize;
                    ScreenSize = new Size(screens[i].Bounds.Width, screens[i].Bounds.Height);

                    int iWidth = img.Width;
                    int iHeight = img.Height;

                    float fResizePercent;
                    float fPercentWidth = (float) ScreenSize.Width / (float) iWidth;
                    float fPercentHeight = (float) ScreenSize.Height / (float) iHeight;
                    // Scales by the larger ratio so the image covers the whole screen. For a
                    // 1920x1080 screen and a 1600x1200 image, the ratios are 1.2 and 0.9, so 1.2
                    // is used and the image becomes 1920x1440.
                    if (fPercentHeight < fPercentWidth)
                    {
                        fResizePercent = fPercentWidth;
                    }
                    else
                    {
                        fResizePercent = fPercentHeight;
                    }

                    int newWidth = (int)(iWidth * fResizePercent);
                    int newHeight = (int)(iHeight * fResizePercent);
                    
                    Bitmap newBitMap = null;
                    Graphics graphTemp = null;
                    //Bitmap to Bitmap's processing
                    newBitMap = new Bitmap(newWidth, newHeight);
                    graphTemp = Graphics.FromImage(newBitMap);
                    //High quality processing
                    graphTemp.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        
                    //smoothing
                    graphTemp.DrawImage(img, 0, 0, newWidth, newHeight);
                    graphTemp.Dispose();

                    // The mirror is applied before cropping; the crop is centred, so it takes the
                    // same area either way.
                    if (Item(i).flip)
                    {
                        newBitMap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    }

                    // Centres the crop, with each side the smaller of the scaled size and the
                    // screen size. In the 1920x1440 example it starts at (0, 180) and is
                    // 1920x1080.
                    Rectangle cropArea = new Rectangle((newWidth - (ScreenSize.Width)) / 2, (newHeight - (ScreenSize.Height)) / 2,
                        (newWidth < ScreenSize.Width ? newWidth : ScreenSize.Width),
                        (newHeight < ScreenSize.Height ? newHeight : ScreenSize.Height));

                    try
                    {
                        img.Dispose();
                        // The image copied from the file is no longer needed once scaled, so it is
                        // disposed before img is reused for the crop.
                        img = newBitMap.Clone(cropArea, newBitMap.PixelFormat);

                        graphTemp = Graphics.FromImage(bitmap);
                        //good quality processing
                        graphTemp.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                        // A screen that starts at a negative coordinate or ends past the
                        // composite's edge cannot be drawn at its own bounds alone. Because the
                        // composite is set as tiled wallpaper, its image is also drawn where the
                        // tiling repeats that area.
                        if (screens[i].Bounds.X < 0 || screens[i].Bounds.Y < 0 || screens[i].Bounds.X + screens[i].Bounds.Width > bitmap.Width || screens[i].Bounds.Y + screens[i].Bounds.Height > bitmap.Height)
                        {
                            // need to wrap around the image which is larger than the actual screen size 
                            
                            int newX = screens[i].Bounds.X;
                            int newY = screens[i].Bounds.Y;
                            if (screens[i].Bounds.Y < 0)
                            {
                                newY = bitmap.Height + screens[i].Bounds.Y;
                            }
                            else if (screens[i].Bounds.Y + screens[i].Bounds.Height > bitmap.Height)
                            {
                                newY = -(bitmap.Height - screens[i].Bounds.Height + screens[i].Bounds.Y);
                            }
                            
                            if (screens[i].Bounds.X < 0)
                            {
                                // Example: in a 3840-wide composite, a screen at X = -1920 is
                                // drawn at 3840 - 1920 = 1920.
                                newX = bitmap.Width + screens[i].Bounds.X;
                            }
                            else if (screens[i].Bounds.X + screens[i].Bounds.Width > bitmap.Width)
                            {
                                newX = -(bitmap.Width - screens[i].Bounds.Width - screens[i].Bounds.X);
                            }
                            // Three draws cover a wrap on X, on Y or on both. On an axis that does
                            // not wrap, the new and original coordinates are equal, so a repeated
                            // draw lands in the same place.
                            graphTemp.DrawImage(img, new Rectangle(newX, newY, screens[i].Bounds.Width, screens[i].Bounds.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
                            graphTemp.DrawImage(img, new Rectangle(newX, screens[i].Bounds.Y, screens[i].Bounds.Width, screens[i].Bounds.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
                            graphTemp.DrawImage(img, new Rectangle(screens[i].Bounds.X, newY, screens[i].Bounds.Width, screens[i].Bounds.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
                        }
                        else
                        {
                            // Here both coordinates are non-negative, so Math.Abs leaves the
                            // screen's own origin.
                            graphTemp.DrawImage(img, Math.Abs(screens[i].Bounds.X), Math.Abs(screens[i].Bounds.Y));
                        }
                        graphTemp.Dispose();
                    }
                    catch (Exception ex)
                    {
                        // A failure on one screen is only logged. The loop continues and the
                        // composite is still saved, with that screen's area holding whatever was
                        // drawn before the failure.
                        DTSettings.log(ex);
                    }
                    finally
                    {
                        if (img != null)
                        {
                            // img here is the cropped clone, disposed each pass; the decoded
                            // image was disposed before the crop.
                            img.Dispose(); img = null;
                        }
                        if (newBitMap != null)
                        {
                            newBitMap.Dispose(); newBitMap = null;
                        }                        
                    }   
                }
                if (bitmap == null)
                {
                    this.outputFilePath = "";
                }
                else
                {
                    try
                    {
                        //save the bitmap to the image cache folder
                        bitmap.Save(this.outputFilePath, System.Drawing.Imaging.ImageFormat.Bmp);
                    }
                    catch (Exception ex)
                    {
                        // An empty path makes bmpPath return empty and is what setBackground then
                        // hands to Wallpaper.Set.
                        DTSettings.log(ex);
                        this.outputFilePath = "";
                    }  
                    finally
                    {
                        if (bitmap != null)
                        {
                            bitmap.Dispose(); bitmap = null;
                        }
                    }      
                }
            }
            catch (Exception e)
            {
                DTSettings.log(e);
                this.outputFilePath = "";
            }
            finally
            {
                System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Normal;
            }
            // Forces a collection so the large bitmaps are released promptly; the early returns
            // above skip it.
            System.GC.Collect();
            return this.outputFilePath;
        }

        /// <summary>
        /// Returns true when the wallpaper was applied, and also when another call holds the lock,
        /// in which case nothing is done. Returns false when Wallpaper.Set fails or any step
        /// throws.
        /// </summary>
        public bool setBackground()
        {
            bool success = false;
            // TryEnter does not wait, so an overlapping call on the same collection is skipped
            // rather than queued.
            if (Monitor.TryEnter(padlock))
            {
                try
                {
                    MainForm.showActiveIcon();
                    int i=0;
                    // The composite is built and saved first. Everything inside this block runs
                    // only when Wallpaper.Set reports success.
                    if (Wallpaper.Set(getBitMap(), Wallpaper.Style.Tiled))
                    {
                        SQLiteCommand cmd;
                        foreach (Background item in List)
                        {
                            // Every entry is stamped and saved, including screens that share one
                            // image.
                            item.lastSeenDate = DateTime.Now;
                            item.saveLastSeenDate();
                            i = 0;
                            // Checks the collection held by Program.def.backgrounds, which need
                            // not be this one. If that property is unset, reading it builds a new
                            // collection, and building one rewrites activeBG.
                            if (Program.def.backgrounds.firstDisplay != null)
                            {
                                // Each screen's image gets its own row, with the whole seconds
                                // since it was last seen.
                                i = (int)(DateTime.Now - Util.parsedDateOrDefault(item.lastSeenDate)).TotalSeconds;
                                cmd = Model.connection.CreateCommand();
                                // The four ? placeholders are filled in the order the parameters
                                // are added below.
                                cmd.CommandText = "insert into statistics (background_id, url, display_date, duration) values (?, ?, ?, ?)";
                                cmd.Parameters.Add("@background_id", DbType.Int64);
                                cmd.Parameters["@background_id"].Value = item.bg_id;
                                cmd.Parameters.Add("@url",DbType.String);
                                cmd.Parameters["@url"].Value = item.sourceURL;
                                cmd.Parameters.Add("@display_date",DbType.DateTime);
                                cmd.Parameters["@display_date"].Value = Util.parsedDateOrDefault(item.lastSeenDate);
                                cmd.Parameters.Add("@duration",DbType.Int64);
                                cmd.Parameters["@duration"].Value = i;
                                cmd.ExecuteNonQuery();
                                cmd.Dispose();
                                // item.save runs only on this branch, while saveLastSeenDate above
                                // runs for every entry.
                                item.save();
                            }
                        }
                        if (Program.def.backgrounds.firstDisplay != null && previousBG != Program.def.backgrounds.firstDisplay.bg_id)
                        {
                            Twitterer.update("Now using '" + firstDisplay.menuDescription + "' from Obnolin as my wallpaper... " + firstDisplay.artistUrl);
                        }
                        // Updated after the comparison above, so setting the same image again does
                        // not post again.
                        previousBG = Program.def.activeBG = Program.def.backgrounds.firstDisplay.bg_id;
                        // The currentBmpFile setter deletes the previous composite when its file
                        // name differs, then saves the settings.
                        Program.def.currentBmpFile = bmpPath();
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    DTSettings.log(ex);
                }
                finally
                {
                    Monitor.Exit(padlock);
                }
            }
            else
            {
                DTSettings.log("Concurrent background set operations... not setting to " + outputFilePath);
                // Reported as success so the caller treats the skipped call as done.
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Rebuilds the path in the current cache folder from the last composite's file name.
        /// Returns empty when no composite was saved or the last build failed.
        /// </summary>
        public string bmpPath()
        {
            if (!string.IsNullOrEmpty(outputFilePath))
            {
                return Program.def.imageCacheFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(outputFilePath) + ".bmp";
            }
            return "";
        }
        //end of wallpaper
    }
}
