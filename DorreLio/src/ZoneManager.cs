/*
 * Builds and tracks the game's level structure. Load reads an ordered level list from the content
 * files into one flat progression list and groups index ranges of it into zones. It then appends
 * levels from a local custom folder, its subfolders and subscribed Steam Workshop level packs, and
 * wraps each group of those as a Package with its own zone and menu entry. Medal targets are then
 * attached by filename. Each ZoneLevel keeps its own unlock, completion and best-score state and
 * works out its medals. The static checks scan the official levels, or the zone ranges, to unlock
 * achievements. Load must run first, because the static constructor only creates empty lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorreLio.GameScreens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace DorreLio
{
    static class ZoneManager
    {
        /// <summary>
        /// Official zones only, in file order; custom packages keep their zones separately in
        /// custom.
        /// </summary>
        public static List<Zone> map;

        public static List<Package> custom; // levels from Workshop

        public static CustomMenu customZones;

        /// <summary>
        /// Every level in play order: the official levels come first, at indices below
        /// officialCount, and the custom levels follow.
        /// </summary>
        public static List<ZoneLevel> progression { get; private set; }

        /// <summary>
        /// Number of official levels, fixed before custom levels are appended, so indices from here
        /// on are custom.
        /// </summary>
        public static int officialCount { get; private set; }

        /// <summary>
        /// Indices of the first and last zones in map that have levels, or -1 if no zone has any.
        /// </summary>
        public static int FirstLegitZone;
        public static int LastLegitZone;

        public static bool forceMenuUpdate = true;

        public static int currentCustomZone = 0;

        /// <summary>
        /// Each time the count is set at or above 5, the custom-level achievement unlock is
        /// requested again.
        /// </summary>
        public static int customLevelsCompleted {
            get
            { return m_customLevelsCompleted; }
            set
            {
                m_customLevelsCompleted = value;
                if (m_customLevelsCompleted >= 5)
                {
                    AchievementManager.Unlock(AchievementManager.AchievementId.PLAY_CUSTOM_LEVEL);
                }
            }
        }
        private static int m_customLevelsCompleted = 0;

        /// <summary>
        /// Unlocks the level that follows the given progression index and saves the profile; at the
        /// last index it does nothing.
        /// </summary>
        public static void UnlockNext(int current)
        {
            if (current + 1 < progression.Count)
            {
                progression[current + 1].unlock();
                Global.gameProperties.currentProfile.saveProfile();
            }
        }

        static ZoneManager()
        {
            map = new List<Zone>();
            progression = new List<ZoneLevel>();
        }

        /// <summary>
        /// Reports whether the level after the zone's given level is still locked. It returns false
        /// when there is no zone, when the index is past the zone's levels, or when the level is
        /// the last in progression.
        /// </summary>
        public static bool NextLevelIsLocked(Zone zone, int zonelevel)
        {
            if (zone == null || zonelevel >= zone.getLevels().Count)
                return false;
            else
            {
                ZoneLevel level = zone.getLevels()[zonelevel];
                // If the level is not in progression, IndexOf gives -1, so the first progression
                // entry is checked instead.
                int prog_idx = progression.IndexOf(level);
                if (prog_idx + 1 >= progression.Count)
                    return false;
                else
                    return !progression[prog_idx + 1].unlocked;
            }
        }

        /// <summary>
        /// The argument is a progression index, compared against each zone's last-level index.
        /// </summary>
        public static bool LevelIsLastInZone(int level)
        {
            foreach (var q in map)
            {
                if (q.endIndex == level)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Skips zones without levels and returns the next zone after index that has some, or null
        /// if there is none.
        /// </summary>
        public static Zone GetNextLegit(int index)
        {
            for (int i = index + 1; i < map.Count; i++)
            {
                if (map[i].HasLevels)
                    return map[i];
            }
            return null;
        }

        public static void RefreshAll()
        {
            // Walks the zones from last to first, asking each one to recompute its locks.
            for (int i = map.Count - 1; i >= 0; i--)
            {
                map[i].updateLocks();
            }
        }

        public static void RefreshZone(int index)
        {
            map[index].updateLocks();
        }

        /// <summary>
        /// Updates the zone's level-select menu and returns whatever its input handling returns.
        /// </summary>
        public static int UpdateZoneMenu(MyGameTime gameTime, int index)
        {
            map[index].selectLevel.update(gameTime);
            return map[index].selectLevel.handleInput();
        }

        public static Zone GetZone(int index)
        {
            if (index >= ZoneManager.map.Count)
            {
                return null;
            }
            return ZoneManager.map[index];
        }

        /// <summary>
        /// Walks from the last zone back to the first: once any zone at or after i has an unlocked
        /// level, zone i and every zone before it are unlocked. With three zones where only zone 1
        /// has an unlocked level, zone 2 stays locked and zones 0 and 1 are open.
        /// </summary>
        public static void updatePaths()
        {
            bool done = false;
            for (int i = map.Count - 1; i >= 0; i--)
            {
                done = done || map[i].hasUnlocked();
                map[i].locked = !done;
            }
        }

        /// <summary>
        /// Reads progression.txt line by line. Lines starting with // are comments, and a line
        /// starting with # opens a zone. The two lines after a # line give the zone's x and y
        /// position. Every other non-empty line is a level entry of the form file or file,name, and
        /// a leading &amp; marks the level as unlocked from the start.
        /// </summary>
        public static void Load()
        {
            TextReader tr = new StreamReader(TitleContainer.OpenStream(Path.Combine("Levels", "progression.txt")));
            // The second value of the current zone header; -1 means no header has been read yet.
            int i = -1;
            int ii = -1;
            // Progression index of the current zone's first level.
            int zs = 0;
            Vector2 pos = Vector2.Zero;
            string line = "";
            while (line != null)
            {
                line = tr.ReadLine();
                if (line != null && !line.StartsWith("//"))
                {
                    if (line.StartsWith("#"))
                    {
                        // A new header closes the previous zone, which spans levels zs through the
                        // last level added so far.
                        if (i != -1)
                        {
                            map.Add(new Zone(pos, i, zs, progression.Count-1, ii));
                        }
                        string[] vals = line.Substring(1).Split(new char[] { ',' });
                        // In a header such as #a,b, b goes to i and a goes to ii; both are passed
                        // to the Zone constructor.
                        i = int.Parse(vals[1].Trim());
                        ii = int.Parse(vals[0]);
                        try 
                        {
                            // Reads the two lines after the header as x and y; on a
                            // FormatException the reader is closed and a FormatException naming
                            // the zone is thrown.
                            pos = new Vector2(Convert.ToInt32(tr.ReadLine()), Convert.ToInt32(tr.ReadLine()));
                        }
                        catch (FormatException)
                        {
                            tr.Close();
                            throw new FormatException("Missing or malformed position numbers in zone "+i);
                        }
                        // The new zone's first level is the next one to be added; level lines
                        // before the first header belong to no zone.
                        zs = progression.Count;
                    }
                    else if (!line.Equals(""))
                    {
                        string[] vals = line.Split(new char[] { ',' });
                        string name;
                        // Without a name field, the file name without its extension is used. The
                        // ZoneLevel constructor treats a numeric name as a localization id and any
                        // other name as literal text.
                        if (vals.Length <= 1)
                            name = Path.GetFileNameWithoutExtension(vals[0]);
                        else
                            name = vals[1];
                        ZoneLevel level;
                        if (line.StartsWith("&"))
                        {
                            vals[0] = vals[0].Substring(1);
                            level = new ZoneLevel(vals[0], name);
                            level.loadUnlock();
                        }
                        else
                        {
                            level = new ZoneLevel(vals[0], name);
                        }
                        // Every listed level must exist under the levels folder, or loading stops
                        // with FileNotFoundException.
                        if (!File.Exists(level.absoluteFilename))
                        {
                            tr.Close();
                            throw new FileNotFoundException("The level '" + vals[0] + "' in progression was not found");
                        }
                        progression.Add(level);
                    }
                }
            }
            // create the last zone
            if (i != -1)
                map.Add(new Zone(pos, i, zs, progression.Count-1, ii));
            // Set before the custom levels are appended, so it counts only official levels.
            officialCount = progression.Count;
            LoadCustomLevels();
            // Zones learn their own position in map; the custom package zones are not in map and
            // are not numbered here.
            for (i = 0; i < map.Count; i++)
            {
                map[i].thisIndex = i;
            }
            tr.Close();
            FirstLegitZone = -1;
            LastLegitZone = -1;
            for (i = 0; i < map.Count; i++)
            {
                if (FirstLegitZone == -1 && map[i].HasLevels)
                {
                    FirstLegitZone = i;
                }
                if (map[i].HasLevels)
                {
                    LastLegitZone = i;
                }
            }

            // time and flash targets
            StreamReader tw2 = new StreamReader(TitleContainer.OpenStream(Path.Combine("Levels", "medaltargets.csv")));
            // Each line is a filename followed by three flash targets and three time targets in
            // seconds; every progression entry with that exact filename gets the targets.
            while (!tw2.EndOfStream)
            {
                line = tw2.ReadLine();
                string[] vals = line.Split(new char[] { ',' });
                string filename = vals[0];
                for (int j = 0; j < progression.Count; j++)
                {
                    if (progression[j].filename.Equals(filename))
                        progression[j].setTargets(line);
                }
            }
            tw2.Close();
            // Lock state is recomputed only after all levels, including the custom ones, are
            // loaded.
            RefreshAll();
        }

        /// <summary>
        /// Collects custom level folders, turns each folder that holds .cmb files into a Package
        /// whose zone covers those levels, then builds the menu that lists the packages.
        /// </summary>
        public static void LoadCustomLevels()
        {
            // load custom levels
            String pt = Path.Combine(Game1.basedir, Path.Combine("Levels", "Custom"));
            // The custom folder is created if it is missing, so the folder scan below has a
            // directory to read.
            if (!Directory.Exists(pt))
                Directory.CreateDirectory(pt);
            custom = new List<Package>();

            var customLevelPaths = new List<string>();
            customLevelPaths.Add(pt);
            // The scan covers the custom folder itself and its direct subfolders only, not deeper
            // levels.
            customLevelPaths.AddRange(Directory.GetDirectories(pt));

            // scan workshop items
            PublishedFileId_t[] itemBuffer = new PublishedFileId_t[SteamUGC.GetNumSubscribedItems()];
            // Sizes the buffer from the subscribed-item count and fills it with the subscribed
            // item ids.
            uint itemCount = SteamUGC.GetSubscribedItems(itemBuffer, (uint)itemBuffer.Length);
            Global.Log("Found " + itemCount + " Workshop items.");
            foreach (PublishedFileId_t item in itemBuffer)
            {
                UInt64 size;
                string installFolder;
                bool legacyItem;
                // Only items that report install info and whose manifest says LEVEL_PACK are added
                // as level folders.
                if (SteamUGC.GetItemInstallInfo(item, out size, out installFolder, 512, out legacyItem))
                {
                    WsManifest manifest = WsManifest.Read(Path.Combine(installFolder, "manifest.dat"));
                    if (manifest != null && manifest.type == "LEVEL_PACK")
                        customLevelPaths.Add(installFolder);
                }
            }

            foreach (string levelPath in customLevelPaths)
            {
                // Progression index where this folder's levels will start.
                int fileZS = progression.Count;
                String[] files = (Directory.GetFiles(levelPath, "*.cmb"));
                if (files.Any())
                {
                    foreach (String file in files)
                    {
                        ZoneLevel levelData = new ZoneLevel(file, Path.GetFileNameWithoutExtension(file));
                        // Custom levels are unlocked as soon as they are loaded.
                        levelData.loadUnlock();
                        progression.Add(levelData);
                    }

                    Package package = new Package(levelPath);
                    package.zone = new Zone(Vector2.Zero, 67, fileZS, progression.Count - 1, 4);

                    // look for name override
                    WsManifest manifest = WsManifest.Read(Path.Combine(levelPath, "manifest.dat"));
                    // A level-pack manifest supplies the display name and the Steam id. Without
                    // one, a subfolder is named after its last path segment, and the root custom
                    // folder keeps the zone's default name.
                    if (manifest != null && manifest.type == "LEVEL_PACK")
                    {
                        if (!string.IsNullOrEmpty(manifest.displayname))
                        {
                            package.zone.overrideName = manifest.displayname;
                        }
                        package.steamId = manifest.steamid;
                    }
                    else
                    {
                        // don't show the directory name if it's the custom levels folder
                        if (levelPath != pt)
                            package.zone.overrideName = levelPath.Split(Path.DirectorySeparatorChar).Last();
                    }
                    // The zone's level menu, if it has one, gets a locked cursor and a short
                    // cursor time.
                    if (package.zone.selectLevel != null)
                    {
                        package.zone.selectLevel.LockCursor = true;
                        package.zone.selectLevel.cursorTime = 0.05f;
                    }
                    custom.Add(package);
                }
            }
            {
                int i;
                Vector2 size;
                // One menu entry per package, stacked 25 pixels apart from y 235, so the third
                // package sits at y 285; each entry is as wide as the measured name plus 20
                // pixels.
                CursorSpot[] zones = new CursorSpot[custom.Count];
                {
                    for (i = 0; i < custom.Count; i++)
                    {
                        // doesn't look at ToUpper or any of that, this is not perfectly accurate
                        size = Global.gameProperties.overworldfont.MeasureString(custom[i].name);
                        zones[i] = new CursorSpot(new Vector2(Overworld.menuLeft[1] - 20, 235 + i * 25),
                                                    size + new Vector2(20, 0));
                    }
                }
                {
                    // Lists packages with the arrow texture, left-justified, with the cursor
                    // starting on the first entry.
                    customZones = new CustomMenu(null, Global.gameProperties.content.Load<Texture2D>("ui/fancyarrow"), zones, 0);
                    customZones.LockCursor = true;
                    customZones.justify = CustomMenu.Justify.LEFT;
                    customZones.justifySize = -4;
                    customZones.SetCursorSpot(0);
                }
            }
        }

        /// <summary>
        /// Lower MedalType values are better, so taking the maximum from GOLD upward finds the
        /// worst medal. If every official level has gold except one bronze, BRONZE is passed on;
        /// one level with no medal makes the result NONE.
        /// </summary>
        public static void CheckMedalAchieve()
        {
            int allFlash = (int)ZoneLevel.MedalType.GOLD;
            int allTime = (int)ZoneLevel.MedalType.GOLD;
            for (int i =0; i<officialCount; i++)
            {
                var lvl = progression[i];
                allFlash = Math.Max(allFlash, (int)lvl.flashMedal);
                allTime = Math.Max(allTime, (int)lvl.timeMedal);
            }

            AchievementManager.UnlockWithMedal(AchievementManager.AchievementId.BRONZE_FLASH, (ZoneLevel.MedalType)allFlash);
            AchievementManager.UnlockWithMedal(AchievementManager.AchievementId.BRONZE_SPEED, (ZoneLevel.MedalType)allTime);

            // One worst-medal slot per quarter, each combining the flash and time medals of the
            // levels in that quarter's zones.
            int[] m2 = new int[4];
            for (int i = 0; i < m2.Length; i++)
                m2[i] = (int)ZoneLevel.MedalType.GOLD;
            foreach (var zone in map)
            {
                // quarter indexes m2 directly, so every zone's quarter must be between 0 and 3.
                var quarter = zone.quarter;
                for (int i = zone.startIndex; i <= zone.endIndex; i++)
                {
                    m2[quarter] = Math.Max(m2[quarter], (int)progression[i].flashMedal);
                    m2[quarter] = Math.Max(m2[quarter], (int)progression[i].timeMedal);
                }
            }
            AchievementManager.UnlockWithMedal(AchievementManager.AchievementId.BRONZE_LOWER, (ZoneLevel.MedalType)m2[0]);
            AchievementManager.UnlockWithMedal(AchievementManager.AchievementId.BRONZE_COMMON, (ZoneLevel.MedalType)m2[1]);
            AchievementManager.UnlockWithMedal(AchievementManager.AchievementId.BRONZE_ROYAL, (ZoneLevel.MedalType)m2[2]);
            AchievementManager.UnlockWithMedal(AchievementManager.AchievementId.BRONZE_SUMMIT, (ZoneLevel.MedalType)m2[3]);
        }

        /// <summary>
        /// A quarter counts as complete only if every level in every zone of that quarter is
        /// completed; a quarter with no zones stays complete.
        /// </summary>
        public static void CheckCompleteAchieve()
        {
            bool[] done = new bool[4];
            for (int i = 0; i < done.Length; i++)
                done[i] = true;

            foreach (var zone in map)
            {
                var quarter = zone.quarter;
                for (int i = zone.startIndex; i <= zone.endIndex; i++)
                {
                    if (!progression[i].completed)
                        done[quarter] = false;
                }
            }

            if (done[0]) AchievementManager.Unlock(AchievementManager.AchievementId.COMPLETE_LOWER);
            if (done[1]) AchievementManager.Unlock(AchievementManager.AchievementId.COMPLETE_COMMON);
            if (done[2]) AchievementManager.Unlock(AchievementManager.AchievementId.COMPLETE_ROYAL);
            if (done[3]) AchievementManager.Unlock(AchievementManager.AchievementId.COMPLETE_SUMMIT);
        }
    }

    /// <summary>
    /// Per-level state: file location, display name, unlock and completion flags, best scores, and
    /// medals computed against the level's targets.
    /// </summary>
    class ZoneLevel
    {
        /// <summary>
        /// Localization id, used only when the name given to the constructor was numeric.
        /// </summary>
        int nameId;
        String overrideName = "";

        /// <summary>
        /// The filename in the data folder.
        /// </summary>
        public string filename { get; private set; }
        /// <summary>
        /// The absolute filename.
        /// </summary>
        public string absoluteFilename
        {
            get
            {
                // Custom levels are stored with rooted paths and returned unchanged; official
                // levels are resolved under the base directory's Levels folder.
                if (Path.IsPathRooted(filename))
                    return filename;
                return Path.Combine(Game1.basedir, "Levels", filename);
            }
        }
        /// <summary>
        /// Name produced from localization file.
        /// </summary>
        public string name
        {
            get
            {
                if (!string.IsNullOrEmpty(overrideName))
                    return overrideName;
                else
                    return Profile.GetLevelString(nameId);
            }
        }
        private TimeSpan m_bestTime = TimeSpan.Zero;
        public TimeSpan bestTime
        {
            get
            {
                return m_bestTime;
            }
            private set
            {
                // Keeps cachedTimeString in step with each best-time change.
                m_bestTime = value;
                cachedTimeString = m_bestTime.ToString();
            }
        }

        /// <summary>
        /// Whether this level is unlocked.
        /// </summary>
        public bool unlocked { get; private set; }

        /// <summary>
        /// Whether this level has been completed, regardless of score.
        /// </summary>
        public bool completed { get; private set; }

        public string cachedTimeString = "";
        /// <summary>
        /// -1 means no flash result has been recorded.
        /// </summary>
        public int bestFlashes { get; private set; }

        /// <summary>
        /// The most flashes that still yield each medal, best medal first.
        /// </summary>
        public int[] flashTargets;
        /// <summary>
        /// The slowest times that still yield each medal, best medal first.
        /// </summary>
        public TimeSpan[] timeTargets;

        public enum MedalType
        {
            GOLD = 0,
            SILVER = 1,
            BRONZE = 2,
            NONE = 3
        }

        /// <summary>
        /// NONE until a best score meets at least the bronze target.
        /// </summary>
        public MedalType flashMedal { get; private set; }
        public MedalType timeMedal { get; private set; }

        public ZoneLevel(String filename, String name)
        {
            this.filename = filename;
            // A numeric name becomes the localization id; any other name is shown as is.
            if (!Int32.TryParse(name, out this.nameId))
                overrideName = name;
            bestTime = TimeSpan.Zero;
            bestFlashes = -1;
            unlocked = false;
            flashMedal = MedalType.NONE;
            timeMedal = MedalType.NONE;
            // Three slots each, for gold, silver and bronze in that order, filled by setTargets.
            flashTargets = new int[3];
            timeTargets = new TimeSpan[3];
        }

        public void loadUnlock()
        {
            unlocked = true;
        }

        /// <summary>
        /// Sets the same flag as loadUnlock; neither one saves the profile.
        /// </summary>
        public void unlock()
        {
            unlocked = true;
        }

        /// <summary>
        /// Marks the level complete without running the completion achievement check, unlike
        /// complete.
        /// </summary>
        public void loadComplete()
        {
            completed = true;
        }

        /// <summary>
        /// Marks the level as completed.
        /// </summary>
        public void complete()
        {
            completed = true;
            // Every completion re-checks the per-quarter completion achievements.
            ZoneManager.CheckCompleteAchieve();
        }

        /// <summary>
        /// Expects at least seven comma-separated fields: the filename, then the flash targets in
        /// fields 1 to 3 and the times in seconds in fields 4 to 6. For example, a line of the form
        /// name,3,5,8,20,30,45 gives flash targets {3,5,8} and time targets of 20, 30 and 45
        /// seconds.
        /// </summary>
        public void setTargets(String parse)
        {
            String[] vals = parse.Split(new char[] { ',' });
            for (int i = 1; i < 4; i++)
                flashTargets[i-1] = int.Parse(vals[i]);
            for (int i = 4; i < 7; i++)
                timeTargets[i - 4] = TimeSpan.FromSeconds(double.Parse(vals[i]));
        }

        /// <summary>
        /// Restores saved scores and recomputes the medals without any achievement check.
        /// </summary>
        public void loadBestScores(int flashes, TimeSpan time)
        {
            this.bestFlashes = flashes;
            this.bestTime = time;
            calcMedals();
        }

        /// <summary>
        /// Records the result only if it beats the best flash count or no count is recorded yet. It
        /// then recomputes the medals, checks the medal achievements and returns true; otherwise it
        /// returns false.
        /// </summary>
        public bool solvedFlashes(int flashes)
        {
            if (flashes < bestFlashes || bestFlashes == -1)
            {
                this.bestFlashes = flashes;
                calcMedals();
                ZoneManager.CheckMedalAchieve();
                return true;
            }
            return false;
        }

        public bool solvedTime(TimeSpan time)
        {
            // TimeSpan.Zero stands for no recorded time, so the first result is always taken.
            if (time < bestTime || bestTime == TimeSpan.Zero)
            {
                this.bestTime = time;
                calcMedals();
                ZoneManager.CheckMedalAchieve();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Target for the next better time medal. SILVER (1) gives timeTargets[0], the gold target,
        /// and NONE (3) gives timeTargets[2], the bronze target; at GOLD there is nothing better,
        /// so the result is null.
        /// </summary>
        public TimeSpan? nextLevelTime
        {
            get
            {
                if (timeMedal > MedalType.GOLD)
                    return timeTargets[(int)timeMedal-1];
                return null;
            }
        }
        public int? nextLevelFlash
        {
            get
            {
                if (flashMedal > MedalType.GOLD)
                    return flashTargets[(int)flashMedal - 1];
                return null;
            }
        }

        /// <summary>
        /// The medal is the index of the first target the best score meets, with the best target
        /// first. With flashTargets {3,5,8}, 4 flashes give index 1, SILVER, and 9 flashes meet
        /// none, so the medal stays NONE.
        /// </summary>
        void calcMedals()
        {
            flashMedal = MedalType.NONE;
            timeMedal = MedalType.NONE;
            if (bestFlashes > -1)
            {
                for (int i = 0; i < flashTargets.Length; i++)
                {
                    if (bestFlashes <= flashTargets[i])
                    {
                        flashMedal = (MedalType)i;
                        break;
                    }
                }
            }
            // A best time of zero means no time is recorded, so the time medal stays NONE.
            if (bestTime > TimeSpan.Zero)
            {
                for (int i = 0; i < timeTargets.Length; i++)
                {
                    if (bestTime <= timeTargets[i])
                    {
                        timeMedal = (MedalType)i;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A custom level group: the folder it was loaded from, the zone covering its levels and, for
    /// packs with a manifest, its Steam id.
    /// </summary>
    class Package
    {
        public Zone zone;
        public string directory;
        public ulong steamId;

        /// <summary>
        /// The package name comes from its zone, so a manifest or folder-name override set on the
        /// zone shows here.
        /// </summary>
        public string name { get { return zone.name; } }

        public Package(string directory)
        {
            this.directory = directory;
        }

        public void LoadSteamDetails()
        {
            if (steamId != 0)
            {
            }
        }

        public void MarkAsPlayed()
        {
            // Reports a played action to Steam for the item with this package's id.
            SteamRemoteStorage.SetUserPublishedFileAction(new PublishedFileId_t(steamId), EWorkshopFileAction.k_EWorkshopFileActionPlayed);
        }

        public void MarkAsCompleted()
        {
            SafeSteam.MarkPackComplete(new PublishedFileId_t(steamId));
        }
    }
}
