#region Using Statements
using System;
using Steamworks;
#endregion

namespace DorreLio
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Initialize SteamAPI, if this fails we bail out because we depend on Steam for lots of stuff.
                // You don't have to initialize the Steam Client Wrapper first, that will happen automagically
                // the first time you call a Steam API function.
                if (!SteamAPI.Init())
                {
                    throw new Exception("SteamAPI failed to initialize.");
                }

                if (!Packsize.Test())
                {
                    throw new Exception("You're using the wrong Steamworks.NET Assembly for this platform!");
                }

                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
            catch (ObjectDisposedException)
            {
                // completely ignored - most likely occurs when the game is exited before the game actually starts
            }
            catch (Exception e)
            {
                Global.Log("\n===== Unhandled exception =====");
                Global.Log(e.ToString());
            }
            finally
            {
                SteamAPI.Shutdown();
            }
        }
    }
#endif
}
