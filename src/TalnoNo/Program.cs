/*
 * Program entry point: builds Game1 inside a using block, runs Go and turns any escaping exception
 * into a dialog. Go loads an optional mod from the -mod command-line option (skipped in demo
 * builds), then initialises the constants and options. It then creates the ScreenManager with a
 * LoadScreen and updates it with the frame time until the window closes. An
 * AccessViolationException triggers an executable swap that offers to restart on the .NET
 * Framework build. Any other exception shows a crash dialog that can email the message.
 */
namespace TalnoNo
{
    using System;
    using System.Diagnostics;

    class Game1 : IDisposable
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main(string[] args)
        {
            // Both catches are inside the using block, so their dialogs appear before Dispose ends
            // the process.
            using (Game1 gm = new Game1())
            {
                try
                {
                    gm.Go(args);
                }
                catch (System.AccessViolationException e)
                {
                    // This exception type is sent to the executable swap rather than the generic
                    // crash report.
                    RenameEXE(e.Message);
                }
                catch (Exception e)
                {
                    GenerateErrorMessage(e.Message);
                }
            }
        }

        /// <summary>
        /// Shows a warning, then looks for the alternate and the main executables in the current
        /// working directory. If either is missing, it falls back to the crash report with no files
        /// changed. Otherwise, it moves the main executable to a third name and gives the alternate
        /// the main name.
        /// </summary>
        private static void RenameEXE(string message)
        {
            System.Windows.Forms.MessageBox.Show("There was a problem initializing MONO.\n\nIf this problem persists, please visit the Northwind Studio messageboard (http://northwindstudio.example/forum)", string.Empty + Resources.gameTitle + " Catastrophic Error");

            // get current directory
            string currDir = System.IO.Directory.GetCurrentDirectory();
            string netPath = System.IO.Path.Combine(currDir, "atom_net.exe");
            if (!System.IO.File.Exists(netPath))
            {
                GenerateErrorMessage(message); // get outta here!
                return;
            }
            // regular file name
            string oldPath = System.IO.Path.Combine(currDir, "atomzombiesmasher.exe");
            string monoPath = System.IO.Path.Combine(currDir, "atom_mono.exe"); // new name (precautionary)

            if (!System.IO.File.Exists(oldPath))
            {
                GenerateErrorMessage(message);
                return;
            }

            // rename old filename to new one
            System.IO.File.Move(oldPath, monoPath);

            // rename .NET to original file name
            System.IO.File.Move(netPath, oldPath);

            // Yes launches the renamed executable by its path; No sends the message to the crash
            // report instead.
            if (System.Windows.Forms.MessageBox.Show("Do you want to revert to .NET Framework and try running Atom Zombie Smasher again?", string.Empty + Resources.gameTitle + " Catastrophic Error", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                // restart the app
                Process.Start(oldPath);
            }
            else
            {
                GenerateErrorMessage(message);
            }
        }

        /// <summary>
        /// The message is wrapped in quotes for both the dialog and the email body. Sending happens
        /// only on Yes, and the confirmation appears only when Helpers.SendEmail returns true, so a
        /// failed send shows nothing.
        /// </summary>
        private static void GenerateErrorMessage(string message)
        {
            string errorText = "\"" + message + "\"";
            if (System.Windows.Forms.MessageBox.Show(string.Empty + Resources.gameTitle + " has encountered a catastrophic error:\n\n" + errorText +
            "\n\n\nPlease visit the northwindstudio.example messageboard for technical assistance.\n\nSend this crash report to northwindstudio.example?", string.Empty + Resources.gameTitle + " Catastrophic Error", System.Windows.Forms.MessageBoxButtons.YesNo)
            == System.Windows.Forms.DialogResult.Yes)
            {
                // The subject has the form [<title> crash].
                string subject = string.Format("[{0} crash]", Resources.gameTitle);
                
                if (Helpers.SendEmail(subject, errorText, null))
                {
                    // show a message box with "message was sent" text.
                    System.Windows.Forms.MessageBox.Show("Message has been sent to northwindstudio.example.\n\nAtom Zombie Smasher will now shut down.", "Message sent");
                }
            }
        }

        /// <summary>
        /// Assigned in Go; the frame loop runs through it.
        /// </summary>
        ScreenManager screenManager;

        public Game1()
        {
        }

        public void Go(string[] args)
        {
            // The demo check comes first because demo builds skip mod loading entirely.
            Helpers.isDemo = Helpers.isDemoCheck();

            if (Helpers.isDemo == false)
            {
                // See if user wants to load mod
                string modOption = string.Empty;
                Helpers.ParseCommandline(args, "-mod", out modOption);

                // load mod, skip intro screen
                if (Constants.GetManifestDictionary(modOption) && !string.IsNullOrEmpty(modOption))
                {
                    string modName;
                    string modAuthor; string modDescription;

                    string modPath = StorageManager.GetModFullPath(modOption);

                    // The mod name and path are recorded only when the mod's data file loads; the
                    // author, name and description it reads are not kept.
                    if (Helpers.LoadModDataFile(modPath, out modAuthor, out modName, out modDescription))
                    {
                        Constants.loadedModName = modOption;
                        Constants.loadedModPath = modPath;
                    }     
                }
            }

            Constants.InitializeVariables();
            // Options are loaded before the ScreenManager is created.
            Constants.optionsData = StorageManager.LoadOptions();
            
            // Create the screen manager
            screenManager = new ScreenManager(args);

            screenManager.AddScreen(new LoadScreen());

            // Each pass gets the elapsed frame time from the window and passes it to
            // ScreenManager.Update; the loop ends once the window is no longer open.
            while (screenManager.App.IsOpened())
            {
                float elapsedTime = screenManager.App.GetFrameTime();
                screenManager.Update(elapsedTime);
            }

        }

        /// <summary>
        /// Killing the process ends it at once, so no code after the using block in Main runs.
        /// </summary>
        public void Dispose()
        {
            // kill mono dll thread.
            Process.GetCurrentProcess().Kill();
        }
    }
}
