/*
 * Holds global settings and the language tables, and reads and writes the save profile. The static
 * constructor lists built-in language folders under Photos, picks the one named English or else
 * the first, then appends installed Steam workshop items whose manifest type is LOCALIZATION.
 * Assigning language reloads strings.txt and levels.txt from the chosen folder, and GetString and
 * GetLevelString serve those tables. Creating an instance loads the save; loadProfile reads fields
 * in the same order saveProfile writes them and gates newer fields on the stored version number,
 * so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace DorreLio
{
    class Profile
    {
        public static bool RumbleEnabled = true;
        public static bool Fullscreen = true;
        public static int screenWidth = 0, screenHeight = 0;
        private static int mlang = 0;
        /// <summary>
        /// The setter reloads both string tables on every assignment, including reassigning the
        /// same index.
        /// </summary>
        public static int language { get { return mlang; } set { mlang = value; LoadLanguageStrings(); } }
        static Profile()
        {
            languages = new List<string>(Directory.GetDirectories(Path.Combine(Game1.basedir, "Photos")));
            // mlang is set directly to -1 so that no strings load for a bogus index. Each folder
            // named english in any case assigns language and loads strings, and the fallback to 0
            // runs only when none matched.
            mlang = -1; for (int i = 0; i < languages.Count; i++) if (Path.GetFileName(languages[i]).ToLower().Equals("english")) language = i; if (language == -1) language = 0;
            
            // The array is sized to the subscription count and then filled with item ids.
            Steamworks.PublishedFileId_t[] subbedItems = new Steamworks.PublishedFileId_t[Steamworks.SteamUGC.GetNumSubscribedItems()];
            Steamworks.SteamUGC.GetSubscribedItems(subbedItems, (uint)subbedItems.Length);
            foreach (Steamworks.PublishedFileId_t item in subbedItems)
            {
                ulong sizeOnDisk; string folder; bool installed;
                // Only items with install info contribute, with the folder path capped at 512
                // characters. Workshop languages are added after all built-in folders, so built-in
                // indices stay the same.
                if (Steamworks.SteamUGC.GetItemInstallInfo(item, out sizeOnDisk, out folder, 512, out installed))
                {
                    WsManifest manifest = WsManifest.Read(Path.Combine(folder, "manifest.dat"));
                    if (manifest != null && manifest.type == "LOCALIZATION") languages.Add(folder);
                }
            }
        }
        /// <summary>
        /// Returns the last path segment of the selected folder, so .../Photos/English gives
        /// English; this name is what the save stores.
        /// </summary>
        public static string Language { get { string[] segs = languages[language].Split(Path.DirectorySeparatorChar); return segs.Last(); } }
        public static string LanguageDisplay
        {
            get
            {
                // Takes the display name from the folder's manifest when it is present and
                // non-null, otherwise falls back to the folder name.
                string manifest = Path.Combine(languages[language], "manifest.dat");
                if (File.Exists(manifest))
                {
                    WsManifest man = WsManifest.Read(manifest); 
                    if (man != null && man.displayname != null)
                        return man.displayname;
                }
                return Language;
            }
        }
        public static List<string> languages;
        private static List<string> strings, levels;
        /// <summary>
        /// Out-of-range indices log and return an empty string instead of throwing. Index 0 is the
        /// empty placeholder, so line n of strings.txt is index n.
        /// </summary>
        public static string GetString(int index) { if (index >= 0 && index < strings.Count) return strings[index]; Global.Log("Tried to get 'strings' string out of range: '" + index + "'."); return ""; }
        public static string GetLevelString(int index) { if (index >= 0 && index < levels.Count) return levels[index]; Global.Log("Tried to get 'levels' string out of range: '" + index + "'."); return ""; }

        public static void EndGamerPrivledgesMsg(IAsyncResult res)
        {
        }
    
        private static void LoadLanguageStrings()
        {
            StreamReader stream = new StreamReader(new FileStream(Path.Combine(languages[language], "strings.txt"), FileMode.Open));
            // Each call replaces both lists, and a blank entry is added first so file lines are
            // numbered from 1.
            strings = new List<string>(); strings.Add("");
            while (!stream.EndOfStream)
            {
                strings.Add(stream.ReadLine());
            }
            stream.Close();
            // do the same for levels.
            stream = new StreamReader(new FileStream(Path.Combine(languages[language], "levels.txt"), FileMode.Open));
            levels = new List<string>(); levels.Add("");
            while (!stream.EndOfStream)
            {
                levels.Add(stream.ReadLine());
            }
            stream.Close();
        }

        public Profile()
        {
            loadProfile();
        }

        private int FindLanguage(String lang)
        {
            // Compares the lowercased folder name with lang, which callers pass already
            // lowercased; an unknown name selects index 0 rather than failing.
            for (int i = 0; i < languages.Count; i++)
                if (languages[i].Split(Path.DirectorySeparatorChar).Last().ToLower() == lang)
                    return i;
            return 0;
        }
        private bool GetProfileReadStream(out Stream stream)
        {
            stream = new SteamSavegameReadStream();
            // An empty save stream is treated the same as no save at all.
            return stream.Length > 0;
        }
        private bool GetProfileWriteStream(out Stream stream)
        {
            stream = new SteamSavegameWriteStream();
            return true;
        }
        public void loadProfile()
        {
            // Do save game loading
            Stream stream;
            if (!GetProfileReadStream(out stream))
            {
                Console.WriteLine("Profile file not found.");
                return;
            }
            // Volumes default to 10 (1.0 after dividing) and are applied after the try block, so
            // they take effect even when reading fails; values read before a failure are kept.
            BinaryReader reader = new BinaryReader(stream); int volsound = 10, volmusic = 10;
            int version = -1;
            try
            {
                // Version gates: 9 adds fullscreen, 14 the flash_dismiss bindings, 15 the four
                // peek bindings and 16 the custom-level count. Level records need 13, achievements
                // 6, and the trailing flag 7.
                version = reader.ReadInt32();
                volsound = reader.ReadInt32();
                volmusic = reader.ReadInt32();
                RumbleEnabled = reader.ReadBoolean();
                if (version >= 9) Fullscreen = reader.ReadBoolean();
                // The saved language name is matched against the current folders, so a language
                // whose folder is gone falls back to index 0.
                language = FindLanguage(reader.ReadString().ToLower());
                screenWidth = reader.ReadInt32();
                screenHeight = reader.ReadInt32();
                if (version >= 16) ZoneManager.customLevelsCompleted = reader.ReadInt32();
                Global.gameProperties.photoAlbum.loadPictures(reader, version);
                // Bindings are read PC first, then XBox, in the same key order saveProfile writes
                // them; any change in that order shifts every later field.
                Global.gameState.controlManager.controlsPC["jump"].undescriptor(reader.ReadString());
                Global.gameState.controlManager.controlsPC["flash"].undescriptor(reader.ReadString());
                Global.gameState.controlManager.controlsPC["left"].undescriptor(reader.ReadString());
                Global.gameState.controlManager.controlsPC["right"].undescriptor(reader.ReadString());
                if (version >= 14) Global.gameState.controlManager.controlsPC["flash_dismiss"].undescriptor(reader.ReadString());
                if (version >= 15) Global.gameState.controlManager.controlsPC["peekdown"].undescriptor(reader.ReadString());
                if (version >= 15) Global.gameState.controlManager.controlsPC["peekleft"].undescriptor(reader.ReadString());
                if (version >= 15) Global.gameState.controlManager.controlsPC["peekright"].undescriptor(reader.ReadString());
                if (version >= 15) Global.gameState.controlManager.controlsPC["peekup"].undescriptor(reader.ReadString());
                Global.gameState.controlManager.controlsXBox["jump"].undescriptor(reader.ReadString());
                Global.gameState.controlManager.controlsXBox["flash"].undescriptor(reader.ReadString());
                Global.gameState.controlManager.controlsXBox["left"].undescriptor(reader.ReadString());
                Global.gameState.controlManager.controlsXBox["right"].undescriptor(reader.ReadString());
                if (version >= 14) Global.gameState.controlManager.controlsXBox["flash_dismiss"].undescriptor(reader.ReadString());
                if (version >= 15) Global.gameState.controlManager.controlsXBox["peekdown"].undescriptor(reader.ReadString());
                if (version >= 15) Global.gameState.controlManager.controlsXBox["peekleft"].undescriptor(reader.ReadString());
                if (version >= 15) Global.gameState.controlManager.controlsXBox["peekright"].undescriptor(reader.ReadString());
                if (version >= 15) Global.gameState.controlManager.controlsXBox["peekup"].undescriptor(reader.ReadString());
                // Saves older than version 13 reach the else branch, throw, and are logged by the
                // catch, while settings read before that point stay applied.
                if (version >= 13)
                {
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        string file = reader.ReadString();
                        bool unlocked = reader.ReadBoolean();
                        bool completed = reader.ReadBoolean();
                        int bestFlashes = reader.ReadInt32();
                        double bestTime = reader.ReadDouble();
                        int matchmap = -1;
                        // Records are matched by level filename; records for files not in
                        // progression are read and discarded.
                        for (int j = 0; j < ZoneManager.progression.Count; j++) if (ZoneManager.progression[j].filename == file) { matchmap = j; break; }
                        if (matchmap >= 0)
                        {
                            // Restore the level information to the current level.
                            if (unlocked) ZoneManager.progression[matchmap].loadUnlock();
                            if (completed) ZoneManager.progression[matchmap].loadComplete();
                            ZoneManager.progression[matchmap].loadBestScores(bestFlashes, TimeSpan.FromSeconds(bestTime));
                        }
                    }
                }
                else
                    throw new InvalidDataException("Unsupported save version '" + version + "'.");
                if (version >= 6)
                    AchievementManager.Read(reader, version);
                // Matches the false that saveProfile writes last; the value is discarded.
                if (version >= 7)
                    // Start with intro?
                    reader.ReadBoolean();
            }
            catch (Exception ex)
            {
                Global.Log("Exception while loading save game (version " + version + ")");
                Global.Log(ex.ToString());
            }
            finally
            {
                // Closing the reader also closes the stream, on success and failure alike.
                reader.Close();
            }
            Talmevik.MusicManager.MusicVolume = volmusic / 10f;
            Talmevik.MusicManager.SoundVolume = volsound / 10f;
        }
        public void saveProfile()
        {
            // Open up the file and get a filestream to it.
            Stream stream;
            if (!GetProfileWriteStream(out stream)) throw new Exception("Failed to open profile write stream.");

            BinaryWriter writer = new BinaryWriter(stream);
            // Always writes version 16, so every version-gated field that loadProfile checks is
            // present.
            writer.Write(16);
            // Volumes are stored as tenths truncated to int, so 0.75 saves as 7 and reloads as
            // 0.7.
            writer.Write((int)(Talmevik.MusicManager.SoundVolume * 10f));
            writer.Write((int)(Talmevik.MusicManager.MusicVolume * 10f));
            writer.Write(RumbleEnabled);
            writer.Write(Fullscreen);
            writer.Write(Language);
            writer.Write(screenWidth);
            writer.Write(screenHeight);
            writer.Write(ZoneManager.customLevelsCompleted);
            Global.gameProperties.photoAlbum.savePictures(writer);
            writer.Write(Global.gameState.controlManager.controlsPC["jump"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsPC["flash"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsPC["left"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsPC["right"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsPC["flash_dismiss"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsPC["peekdown"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsPC["peekleft"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsPC["peekright"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsPC["peekup"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsXBox["jump"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsXBox["flash"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsXBox["left"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsXBox["right"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsXBox["flash_dismiss"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsXBox["peekdown"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsXBox["peekleft"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsXBox["peekright"].descriptor());
            writer.Write(Global.gameState.controlManager.controlsXBox["peekup"].descriptor());
            
            // Saves only the first officialCount progression entries, each as filename, unlocked,
            // completed, best flashes and best time in seconds, the record layout loadProfile
            // reads.
            writer.Write(ZoneManager.officialCount);
            for (int i = 0; i < ZoneManager.officialCount; i++)
            {
                writer.Write(ZoneManager.progression[i].filename);
                writer.Write(ZoneManager.progression[i].unlocked);
                writer.Write(ZoneManager.progression[i].completed);
                writer.Write(ZoneManager.progression[i].bestFlashes);
                writer.Write(ZoneManager.progression[i].bestTime.TotalSeconds);
            }
            AchievementManager.Write(writer);

            writer.Write(false);
            writer.BaseStream.Flush();
            writer.Close();
        }

        private string PackageName(string name)
        {
            // Walks backwards so that removing a character does not shift the indices still to be
            // visited. Everything except ASCII letters and digits is removed, so My-Pack 2 becomes
            // MyPack2.
            for (int i = name.Length - 1; i >= 0; i--)
                if (name[i] < 'a' || name[i] > 'z')
                    if (name[i] < 'A' || name[i] > 'Z')
                        if (name[i] < '0' || name[i] > '9')
                            name = name.Remove(i, 1);
            return name;
        }
    }
}
