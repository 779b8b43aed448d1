using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Management;

namespace Obnolin
{
    static class Program
    {
        // application settings (aka preferences)
        public static DTSettings def;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Control.CheckForIllegalCrossThreadCalls = true;

                // false if this is the second copy of Obnolin running
                // we'll deal with true at the end of this
                bool createdNew;
                // The named mutex is created already owned. createdNew is false when another
                // process holds the name, and in that case Main falls through and exits without a
                // message.
                Mutex m = new Mutex(true, "Obnolin.exe", out createdNew);

                // if we are the only copy running
                if (createdNew)
                {
                    // Only the copy that runs starts a new log, so a second copy leaves the first
                    // copy's log alone. File.Delete does not throw when the file is absent, and
                    // any other failure goes to the outer catch.
                    File.Delete(DTSettings.logFile);

                    // create listener that saves any log info to the log file
                    Trace.AutoFlush = true;
                    Trace.Listeners.Add(new TextWriterTraceListener(DTSettings.logFile));

                    DTSettings.log("Program Start");


                    // get settings (aka preferences)
                    try
                    {
                        // If this throws, def stays null. Every later use of def then throws
                        // NullReferenceException inside its own try, so the version check is
                        // skipped and the first-run check is only logged.
                        def = new DTSettings();
                    }
                    catch (Exception e)
                    {
                        // couldn't create the settings object, try anyway in hopes that things work out, but things probably won't be awesome at this point
                        DTSettings.log("Could not create preferences object", e.Message);
                    }

                    // get the current program version
                    Version local = null;
                    try
                    {
                        // get the version from the application object and convert it into a Version for easier comparison below
                        local = new Version(System.Reflection.Assembly.GetAssembly(def.GetType()).GetName().Version.ToString());
                    }
                    catch (Exception e)
                    {
                        // something went wrong getting the local version from the currently running program
                        DTSettings.log("Could not get local version", e.Message);
                    }

                    // get the version from the settings file
                    Version setting = null;
                    // new Version throws on an empty or malformed string. setting then stays null
                    // and no upgrade happens.
                    try
                    {
                        // get the version from the settings object and convert it into a Version for easier comparison below
                        setting = new Version(def.version);
                    }
                    catch (Exception e)
                    {
                        // something went wrong getting the version from the settings file
                        DTSettings.log("Could not get version from preferences", e.Message);
                    }

                    // if the setting schema is out of date reset it
                    // if either of the versions are null, forget about updating the settings, something wrong
                    if (setting != null && local != null && setting < local)
                    {
                        try
                        {
                            // Only ConfigurationErrorsException is caught here. Any other
                            // exception reaches the outer catch and opens the feedback window
                            // instead of continuing startup.
                            def.Upgrade();
                        }
                        catch (ConfigurationErrorsException e)
                        {
                            // weird config error
                            DTSettings.log("Could not upgrade settings", e.Message);
                        }

                        // write the current version into the preferences
                        try
                        {
                            // This is set after Upgrade so values brought in by Upgrade cannot
                            // replace the current version.
                            def.version = local.ToString();
                        }
                        catch (Exception e)
                        {
                            // something wrong with the settings
                            DTSettings.log("Could not set version in preferences object", e.Message);
                        }
                    }

                    // log the contents of Win32_Processor
                    ManagementClass mg = null;
                    ManagementObjectCollection moc = null;
                    try
                    {
                        mg = new ManagementClass("Win32_Processor");
                    }
                    catch (Exception e)
                    {
                        DTSettings.log("Could not create management class object", e.Message);
                    }

                    // only if an actual object was created above...
                    if (mg != null)
                    {
                        try
                        {
                            moc = mg.GetInstances();
                        }
                        catch (Exception e)
                        {
                            DTSettings.log("Could not get management object collection", e.Message);
                        }

                        // only if an actual object was created above...
                        if (moc != null)
                        {
                            try
                            {
                                foreach (ManagementObject mo in moc)
                                {
                                    foreach (var item in mo.Properties)
                                    {
                                        // A null property value is logged as an empty string
                                        // rather than throwing.
                                        DTSettings.log(item.Name, (item.Value == null) ? "" : item.Value.ToString());
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                DTSettings.log("Could not log management object values", e.Message);
                            }
                        }
                    }

                    // These OSInfo calls have no try of their own. A failure here ends startup
                    // through the outer catch.
                    DTSettings.log("OS Name, Version & Product Type\n");
                    DTSettings.log(Util.format("OS Name: Microsoft {0}", OSInfo.GetOSName()));
                    DTSettings.log(Util.format("OS Version: {0}", OSInfo.OSVersion));
                    DTSettings.log(Util.format("OS Service Pack: {0}", OSInfo.GetOSServicePack()));
                    DTSettings.log(Util.format("OS Product Type: {0}\n\n", OSInfo.GetOSProductType()));

                    // log the screen information
                    try
                    {
                        foreach (Screen sc in Screen.AllScreens)
                        {
                            DTSettings.log("===================");
                            DTSettings.log("Display Information");
                            DTSettings.log("Primary: " + sc.Primary.ToString());
                            DTSettings.log("WorkingArea: " + sc.WorkingArea.ToString());
                            DTSettings.log("BitsPerPixel: " + sc.BitsPerPixel.ToString());
                            DTSettings.log("Bounds: " + sc.Bounds.ToString() + Environment.NewLine + Environment.NewLine);
                        }
                    }
                    catch (Exception e)
                    {
                        // something is wrong with the screen information gathering process...
                        DTSettings.log("Could not log screen object values", e.Message);
                    }


                    // Visual styles and text rendering must be set before the first control is
                    // created. SetCompatibleTextRenderingDefault throws once a window exists, so
                    // these calls stay ahead of new MainForm.
                    try
                    {
                        // the "Application" class
                        Application.EnableVisualStyles();
                    }
                    catch (Exception e)
                    {
                        DTSettings.log("Could not enable visual styles", e.Message);
                    }

                    try
                    {
                        // the "Application" class
                        Application.SetCompatibleTextRenderingDefault(false);
                    }
                    catch (Exception e)
                    {
                        DTSettings.log("Could not set compatible text rendering default", e.Message);
                    }

                    try
                    {
                        // The database is checked before the main form and the feed update that
                        // use it. A failure is logged and startup continues.
                        Model.checkDatabase();
                    }
                    catch (Exception e)
                    {
                        DTSettings.log("checkDatabase failed");
                        DTSettings.log(e);
                    }

                    // This stays null if the constructor fails. The openPreferences call below
                    // then throws and is only logged.
                    MainForm mainWindow = null;
                    try
                    {
                        mainWindow = new MainForm();
                    }
                    catch (Exception e)
                    {
                        // this is the main form that houses everything
                        DTSettings.log("Could not create the main form", e.Message);
                    }

                    try
                    {
                        // The feed update starts before the message loop.
                        FeedsController.updateFeedsInBackground();
                    }
                    catch (Exception e)
                    {
                        // at least we tried!
                        DTSettings.log("Could not update feeds in background", e.Message);
                    }

                    try
                    {
                        // if this is the first run, open the preferences
                        if (def.firstRun)
                        {
                            mainWindow.openPreferences();
                        }
                    }
                    catch (Exception e)
                    {
                        DTSettings.log("Could not open the preferences pane", e.Message);
                    }

                    // Run without a form does not show any window. The loop lasts until the
                    // application exits it, so the mutex stays held for that whole time.
                    try
                    {
                        // start the message loop
                        Application.Run();
                    }
                    catch (Exception e)
                    {
                        DTSettings.log("Could not run the application", e.Message);
                    }

                    // it's necessary to keep the 'm' ojbect alive
                    GC.KeepAlive(m);
                }
            }
            catch (Exception e)
            {
                // This catches anything not handled by the inner blocks, including the mutex and
                // log setup, and shows the feedback window modally before Main returns.
                DTSettings.log(e);

                // FeedbackForm is a singleton
                FeedbackForm feedback = FeedbackForm.GetInstance(e);
                feedback.ShowDialog();
            }
            // program exits when Main exits
        }
    }
}
