using System;
using System.Windows.Forms;
using Steamworks;

namespace Editor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(String[] args)
        {
            Global.Log("Main (Program)");

            string file = "";
            bool isPhotoProc = false;
            try
            {
                // A failure here throws at once, so the outer catch shows it as an error dialog.
                if (!SteamAPI.Init())
                {
                    throw new Exception("SteamAPI failed to initialize.");
                }
                // Packsize.Test checks that the Steamworks.NET assembly matches the platform it is
                // running on.
                if (!Packsize.Test())
                {
                    throw new Exception("You're using the wrong Steamworks.NET Assembly for this platform!");
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                if (args.Length > 0)
                {
                    // The photoproc mode reads args[1]; if that argument is missing, the lookup
                    // throws and the outer catch reports the error in a dialog.
                    if (args[0] == "photoproc")
                    {
                        isPhotoProc = true;
                        file = args[1];
                    }
                    else
                    {
                        file = args[0];
                    }
                }
                if (isPhotoProc)
                {
                    string error = null;
                    try
                    {
                        // A null result means success; any string returned is treated as an error
                        // message.
                        error = PhotoProcess.PhotoProcessLogic.ProcessLogic(file, null);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("Exception occured in popup processing:\n" + e.Message);
                        Environment.Exit(1);
                    }
                    if (error != null)
                    {
                        Console.Error.WriteLine(error);
                        // Exit code 1 signals failure to the process that launched photo
                        // processing; success prints a line and returns normally.
                        Environment.Exit(1);
                    }
                    else
                    {
                        System.Console.WriteLine("Photos processed");
                    }
                }
                else
                {
                    // An empty file string is passed when no path was given on the command line.
                    Application.Run(new MainForm(file));
                }
            }

            catch (Exception e)
            {
                Global.Log(e.Message);
                MessageBox.Show("An error occured in Camera Obscura Editor:\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(1);
            }
            finally
            {
                SteamAPI.Shutdown();
            }
        }
    }
}
