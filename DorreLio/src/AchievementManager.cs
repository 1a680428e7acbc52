/*
 * Keeps the game's achievement table and two progress counters and mirrors them to Steam user
 * stats. When Steam stats are unavailable, it falls back to local flags that are saved with the
 * profile. The static constructor builds the table in enum order, so every lookup casts an
 * AchievementId straight to an index into achievements. During play the entry points are Unlock
 * and IncrementCounter. Read and Write move local flags and counters through a save stream, and
 * LoadDisplay replaces the built-in texts and icons with Steam's. Update must be called each
 * frame, or the double-kill window never closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Microsoft.Xna.Framework;
using Steamworks;

namespace DorreLio
{
    static class AchievementManager
    {
        /// <summary>
        /// Each member's name, through ToString, is the Steam achievement API name used by
        /// ClearAllAchievements, ReloadImageFor, IsUnlocked and Unlock, so renaming a member
        /// changes which Steam achievement it reaches. Values run positionally from 0;
        /// BRONZE_FLASH=5 restates what START_GAME at 4 already gives, and COUNT (48) equals the
        /// number of real entries.
        /// </summary>
        public enum AchievementId
        {
            COMPLETE_LOWER,         //0
            COMPLETE_COMMON,        //1
            COMPLETE_ROYAL,         //2
            COMPLETE_SUMMIT,        //3
            START_GAME,

            BRONZE_FLASH=5,         //5
            SILVER_FLASH,           //6
            GOLD_FLASH,             //7
            
            BRONZE_SPEED,           //8
            SILVER_SPEED,           //9
            GOLD_SPEED,             //10

            BRONZE_LOWER,           //11
            SILVER_LOWER,           //12
            GOLD_LOWER,             //13
            
            BRONZE_COMMON,          //14
            SILVER_COMMON,          //15
            GOLD_COMMON,            //16

            BRONZE_ROYAL,           //17
            SILVER_ROYAL,           //18
            GOLD_ROYAL,             //19

            BRONZE_SUMMIT,          //20
            SILVER_SUMMIT,          //21
            GOLD_SUMMIT,            //22

            PHOTO_1000,             //23
            PHOTO_2500,             //24
            PHOTO_5000,             //25

            POLAROID_25,            //26
            POLAROID_50,            //27
            POLAROID_75,            //28
            POLAROID_100,           //29

            ENDING_DIE,             //30
            ENDING_LOSE,            //31
            ENDING_WIN,             //32

            KILL_1,                 //33
            KILL_DOUBLE,            //34
            KILL_100,               //35

            SPICED_CIDER,           //36        (lv2)
            THE_UNKNOWN,            //37        (lv9)
            NO_TURTLE,              //38        (lv17)
            UNDER_PRESSURE,         //39        (lv20)
            NOT_THE_FALL,           //40        (lv27)
            GO_WITH_THE_FLOW,       //41        (lv34)
            LEAF_ON_THE_WIND,       //42

            COMMON_ACHIEVEMENT,     //43
            ROYAL_ACHIEVEMENT,      //44

            ROOM_FOR_ONE_MORE,      //45
            CREATE_CUSTOM_LEVEL,    //46
            PLAY_CUSTOM_LEVEL,      //47

            COUNT
        }

        /// <summary>
        /// Member names double as Steam stat names in IncrementCounter and PullFromSteam, and COUNT
        /// (2) sets how many counters the static constructor creates.
        /// </summary>
        public enum CounterId
        {
            KILLS,
            FLASHES,
            COUNT
        }

        /// <summary>
        /// One row of the table: name and desc start as the built-in text and are overwritten from
        /// Steam by ReloadImageFor; localImage keeps the content path given at construction, while
        /// image holds the Steam icon texture and stays null until LoadDisplay runs.
        /// </summary>
        public class Achievement
        {
            public bool unlocked;
            public string name;
            public Texture2D image;
            public string localImage;
            public string desc;
            public bool hidden;

            public Achievement(string name, string desc, string image)
            {
                this.name = name;
                this.desc = desc;
                this.localImage = image;
            }

            /// <summary>
            /// Only the six entries from SPICED_CIDER to GO_WITH_THE_FLOW pass true here; every
            /// other entry leaves hidden false.
            /// </summary>
            public Achievement(string name, string desc, string image, bool hidden)
                : this(name, desc, image)
            {
                this.hidden = hidden;
            }
        }

        /// <summary>
        /// Indexed by (int)AchievementId everywhere, so its order and length must match the enum
        /// exactly.
        /// </summary>
        public static List<Achievement> achievements = new List<Achievement>();
        /// <summary>
        /// Sized to achievements.Count in the static constructor; only START_GAME and indices 33 to
        /// 41 (KILL_1 through GO_WITH_THE_FLOW) are set true.
        /// </summary>
        public static bool[] availableInDemo;   //won't be included in file
        /// <summary>
        /// Groups ids into seven pages of six or seven entries; each page keeps its listed order
        /// rather than enum order, e.g. START_GAME leads the first page and THE_UNKNOWN comes
        /// before SPICED_CIDER on the last.
        /// </summary>
        public static AchievementId[][] pages = { new AchievementId[]{
            AchievementId.START_GAME,
            AchievementId.COMPLETE_LOWER,
            AchievementId.COMPLETE_COMMON,
            AchievementId.COMPLETE_ROYAL,
            AchievementId.COMPLETE_SUMMIT,
            AchievementId.PLAY_CUSTOM_LEVEL,
            AchievementId.CREATE_CUSTOM_LEVEL},

            new AchievementId[]{
            AchievementId.BRONZE_FLASH,
            AchievementId.SILVER_FLASH,
            AchievementId.GOLD_FLASH,
            AchievementId.BRONZE_SPEED,
            AchievementId.SILVER_SPEED,
            AchievementId.GOLD_SPEED},

            new AchievementId[]{
            AchievementId.BRONZE_LOWER,
            AchievementId.SILVER_LOWER,
            AchievementId.GOLD_LOWER,
            AchievementId.BRONZE_COMMON,
            AchievementId.SILVER_COMMON,
            AchievementId.GOLD_COMMON},

            new AchievementId[]{
            AchievementId.BRONZE_ROYAL,
            AchievementId.SILVER_ROYAL,
            AchievementId.GOLD_ROYAL,
            AchievementId.BRONZE_SUMMIT,
            AchievementId.SILVER_SUMMIT,
            AchievementId.GOLD_SUMMIT},

            new AchievementId[]{
            AchievementId.PHOTO_1000,
            AchievementId.PHOTO_2500,
            AchievementId.PHOTO_5000,
            AchievementId.POLAROID_25,
            AchievementId.POLAROID_50,
            AchievementId.POLAROID_75,
            AchievementId.POLAROID_100},

            new AchievementId[]{
            AchievementId.ENDING_DIE,
            AchievementId.ENDING_LOSE,
            AchievementId.ENDING_WIN,
            AchievementId.KILL_1,
            AchievementId.KILL_DOUBLE,
            AchievementId.KILL_100,},

            new AchievementId[]{
            AchievementId.THE_UNKNOWN,
            AchievementId.SPICED_CIDER,
            AchievementId.NO_TURTLE,
            AchievementId.UNDER_PRESSURE,
            AchievementId.NOT_THE_FALL,
            AchievementId.GO_WITH_THE_FLOW}};

        /// <summary>
        /// One running total per CounterId, indexed by its int value; all start at zero and are
        /// overwritten by Read or PullFromSteam.
        /// </summary>
        static List<int> achievementCounters = new List<int>();

        /// <summary>
        /// Length of the window after a kill in which a further kill unlocks KILL_DOUBLE.
        /// </summary>
        static TimeSpan totalTimeForDoubleKill = TimeSpan.FromSeconds(.5f);
        /// <summary>
        /// Time left in the current double-kill window; it starts at zero, so the first kill can
        /// never count as a double, and Update may push it below zero, which the greater-than-zero
        /// checks treat as closed.
        /// </summary>
        static TimeSpan doubleKillTimedown;

        /// <summary>
        /// Copied into currentPopupTime by PushPopup when an image is queued onto an empty queue.
        /// </summary>
        static TimeSpan totalPopupTime = TimeSpan.FromSeconds(5f);
        static TimeSpan popupPopTime = TimeSpan.FromMilliseconds(300);

        static Queue<Texture2D> achievementPopups = new Queue<Texture2D>();
        static Texture2D popupBackground;

        static TimeSpan currentPopupTime;
        public static SpriteFont achieveFont;
        public static SpriteFont achieveFontSm;

        static SpriteBatch popupBatch;

        /// <summary>
        /// Runs once before the class is first used; entries must be added in enum order because
        /// the list index is the enum value.
        /// </summary>
        static AchievementManager()
        {
            achievements.Add(new Achievement("Spelunker", "Completed the Lower Quarter.", "achieve/lower complete"));
            achievements.Add(new Achievement("Citizen", "Completed the Common Quarter.", "achieve/common complete"));
            achievements.Add(new Achievement("Aristocrat", "Completed the Royal Quarter.", "achieve/royal complete"));
            achievements.Add(new Achievement("Resolution", "Completed the Summit.", "achieve/summit complete"));
            achievements.Add(new Achievement("Taking off the lens cap.", "Launched the game.", "achieve/left the lens cap on"));

            achievements.Add(new Achievement("Camera Shy", "Earned the Bronze flash medal or better on every level.", "achieve/flash bronze"));
            achievements.Add(new Achievement("Recluse", "Earned the Silver flash medal or better on every level.", "achieve/flash silver"));
            achievements.Add(new Achievement("Thomas Pynchon", "Earned the Gold flash medal on every level.", "achieve/flash gold"));
            

            achievements.Add(new Achievement("100 ISO", "Earned the Bronze time medal or better on every level.", "achieve/time bronze"));
            achievements.Add(new Achievement("800 ISO", "Earned the Silver time medal or better on every level.", "achieve/time silver"));
            achievements.Add(new Achievement("1600 ISO", "Earned the Gold time medal on every level.", "achieve/time gold"));

            achievements.Add(new Achievement("Raider", "Earned all Bronze medals or better on each Lower Quarter level.", "achieve/lower bronze"));
            achievements.Add(new Achievement("Archaeologist", "Earned all Silver medals or better on each Lower Quarter level.", "achieve/lower silver"));
            achievements.Add(new Achievement("Howard Carter", "Earned all Gold medals on each Lower Quarter level.", "achieve/lower gold"));
     
            achievements.Add(new Achievement("Laborer", "Earned all Bronze medals or better on each Common Quarter level.", "achieve/common bronze"));
            achievements.Add(new Achievement("Organizer", "Earned all Silver medals or better on each Common Quarter level.", "achieve/common silver"));
            achievements.Add(new Achievement("Mary Jones", "Earned all Gold medals on each Common Quarter level.", "achieve/common gold"));
            
            achievements.Add(new Achievement("Governess", "Earned all Bronze medals or better on each Royal Quarter level.", "achieve/royal bronze"));
            achievements.Add(new Achievement("Princess", "Earned all Silver medals or better on each Royal Quarter level.", "achieve/royal silver"));
            achievements.Add(new Achievement("Queen Victoria", "Earned all Gold medals on each Royal Quarter level.", "achieve/royal gold"));
            
            achievements.Add(new Achievement("Hiker", "Earned all Bronze medals or better on each Summit level.", "achieve/summit bronze"));
            achievements.Add(new Achievement("Mountaineer", "Earned all Silver medals or better on each Summit level.", "achieve/summit silver"));
            achievements.Add(new Achievement("Sir Edmund Hillary", "Earned all Gold medals on each Summit level.", "achieve/summit gold"));
            
            achievements.Add(new Achievement("Photographer", "Took 1000 photos.", "achieve/1000 photos"));
            achievements.Add(new Achievement("Shutterbug", "Took 2500 photos.", "achieve/2500 photos"));
            achievements.Add(new Achievement("Ansel Adams", "Took 5000 photos.", "achieve/5000 photos"));

            achievements.Add(new Achievement("Scrapbooker", "Found 25% of the mementos.", "achieve/polaroids 25"));
            achievements.Add(new Achievement("Librarian", "Found 50% of the mementos.", "achieve/polaroids 50"));
            achievements.Add(new Achievement("Archivist", "Found 75% of the mementos.", "achieve/polaroids 75"));
            achievements.Add(new Achievement("Damnatio Memoriae Immunis", "Found every memento.", "achieve/polaroids 100"));

            achievements.Add(new Achievement("Death", "Finished the game and saw Ending A.", "achieve/death ending"));
            achievements.Add(new Achievement("Despair", "Finished the game and saw Ending B.", "achieve/end despair"));
            achievements.Add(new Achievement("Deliverance", "Finished the game and saw Ending D.", "achieve/deliverance ending"));

            achievements.Add(new Achievement("Jerk", "Killed one of the tower's denizens.", "achieve/1 kill"));
            achievements.Add(new Achievement("Monster", "Killed two creatures at once.", "achieve/double kill"));
            achievements.Add(new Achievement("Psycho", "Killed 100 creatures.", "achieve/100 kills"));
            
            achievements.Add(new Achievement("Spiced Cider", "Fell all the way down a level multiple times.", "achieve/spiced cider", true));
            achievements.Add(new Achievement("Second Thoughts", "Hesitated before the Tower.", "achieve/second thoughts", true));
            achievements.Add(new Achievement("That's No Turtle!", "Tried to jump on a creature.", "achieve/thats no turtle", true));
            achievements.Add(new Achievement("Under Pressure", "Died by being crushed against a flash.", "achieve/under pressure", true));
            achievements.Add(new Achievement("It's Not the Fall", "Fell onto a creature from great height.", "achieve/its not the fall", true));
            achievements.Add(new Achievement("Go With the Flow", "Ascend the Dilapidated Steps without crushing a slime.", "achieve/go with the flow", true));

            // These three entries fill indices 42 to 44 (LEAF_ON_THE_WIND, COMMON_ACHIEVEMENT,
            // ROYAL_ACHIEVEMENT) so ROOM_FOR_ONE_MORE lands at 45.
            achievements.Add(new Achievement("", "", ""));
            achievements.Add(new Achievement("", "", ""));

            achievements.Add(new Achievement("", "", ""));

            achievements.Add(new Achievement("Room for One More", "Ride the Grand Skyway to the top without using a flash.", ""));
            achievements.Add(new Achievement("Photo Shoppe", "Create a custom level in the level editor.","achieve/photoshoppe"));
            achievements.Add(new Achievement("Vacation Photos", "Complete 5 custom levels.", "achieve/vacation photos"));

            // Adds one zero per CounterId, giving the list its two slots before Read or
            // PullFromSteam index into it.
            for (int b = 0; b < (int)CounterId.COUNT; b++)
            {
                AchievementManager.achievementCounters.Add(0);
            }

            availableInDemo = new bool[achievements.Count];
            // Index 4 is START_GAME; the literal indices below match the enum positions written in
            // its comments, so reordering the enum would require changing them too.
            availableInDemo[(int)AchievementId.START_GAME] = true;
            //available in demo
            availableInDemo[33] = true; // 1 kill
            availableInDemo[34] = true; //double kill
            availableInDemo[35] = true; //100 kills
            availableInDemo[36] = true; //spiced cider
            availableInDemo[37] = true; // the unknown
            availableInDemo[38] = true; // no turtle
            availableInDemo[39] = true; // under pressure
            availableInDemo[40] = true; // not the fall
            availableInDemo[41] = true; // go with the flow
        }

        /// <summary>
        /// Walks every real id from 0 up to, but not including, COUNT, and clears both the local
        /// flag and the Steam achievement of the same name.
        /// </summary>
        public static void ClearAllAchievements()
        {
            for (AchievementManager.AchievementId b = AchievementManager.AchievementId.COMPLETE_LOWER; b < AchievementManager.AchievementId.COUNT; ++b)
            {
                AchievementManager.achievements[(int)b].unlocked = false;
                Steamworks.SteamUserStats.ClearAchievement(b.ToString());
            }
        }

        /// <summary>
        /// Disposes and replaces each icon texture, so no earlier image reference may be drawn
        /// after this runs.
        /// </summary>
        public static void LoadDisplay()
        {
            for (AchievementManager.AchievementId b = AchievementManager.AchievementId.COMPLETE_LOWER; b < AchievementManager.AchievementId.COUNT; ++b)
            {
                ReloadImageFor(b);
            }
        }


        /// <summary>
        /// Takes name and description from Steam's display attributes and disposes the previous
        /// icon before assigning the new one, so repeated calls do not keep old textures alive;
        /// localImage is left untouched.
        /// </summary>
        private static void ReloadImageFor(AchievementManager.AchievementId b)
        {
            AchievementManager.achievements[(int)b].name = Steamworks.SteamUserStats.GetAchievementDisplayAttribute(b.ToString(), "name");
            AchievementManager.achievements[(int)b].desc = Steamworks.SteamUserStats.GetAchievementDisplayAttribute(b.ToString(), "desc");
            if (AchievementManager.achievements[(int)b].image != null)
            {
                AchievementManager.achievements[(int)b].image.Dispose();
            }
            AchievementManager.achievements[(int)b].image = SafeSteam.GetSteamImage(Steamworks.SteamUserStats.GetAchievementIcon(b.ToString()));
        }

        /// <summary>
        /// Applies the saved unlocks and counters, so unlocks kept while Steam was unavailable
        /// are not lost.
        /// </summary>
        public static void Read(BinaryReader read, int version)
        {
            // The layout mirrors Write: an Int32 count, that many Booleans, then an Int32 count
            // and that many Int32 counters.
            int count = read.ReadInt32();
            int extra = 0;
            for (int b = 0; b < Math.Min(count, achievements.Count); ++b)
            {
                // Files before version 8 had no START_GAME entry at index 4, so their later entries
                // are one place further on.
                if (version < 8 && b == 4)
                {
                    extra++;
                }
                // A saved true sets the flag but a saved false never clears one, so reading merges
                // into flags already set; the bounds check drops an entry shifted past the end,
                // e.g. b = 47 in an old file would map to 48.
                if (read.ReadBoolean() && b + extra < achievements.Count)
                    achievements[b + extra].unlocked = true;
            }
            count = read.ReadInt32();
            // Counters, unlike flags, are overwritten with the saved value, and any slot beyond
            // the saved count keeps its current value.
            for (int b = 0; b < Math.Min(count, AchievementManager.achievementCounters.Count); ++b)
            {
                AchievementManager.achievementCounters[b] = read.ReadInt32();
            }
        }

        /// <summary>
        /// Writes no version number; the caller must pass the matching version to Read, and any
        /// value of 8 or more reads entries without the shift.
        /// </summary>
        public static void Write(BinaryWriter write)
        {
            write.Write(AchievementManager.achievements.Count);
            for (int b = 0; b < AchievementManager.achievements.Count; ++b)
            {
                write.Write(AchievementManager.achievements[b].unlocked);
            }
            write.Write(AchievementManager.achievementCounters.Count);
            for (int b = 0; b < AchievementManager.achievementCounters.Count; ++b)
            {
                write.Write(AchievementManager.achievementCounters[b]);
            }
        }

        public static void UnlockRetroactive()
        {
            ZoneManager.CheckMedalAchieve();
            ZoneManager.CheckCompleteAchieve();
            Global.gameProperties.photoAlbum.CheckAchieve();
            SafeSteam.CheckNumberOfCompletedPacks();
        }
        /// <summary>
        /// Replaces each local counter with the Steam stat of the same name, discarding counts
        /// loaded by Read; value starts at 0 and whatever GetStat writes to it is stored.
        /// </summary>
        public static void PullFromSteam()
        {
            for (AchievementManager.CounterId b = AchievementManager.CounterId.KILLS; b < AchievementManager.CounterId.COUNT; ++b)
            {
                int value = 0;
                Steamworks.SteamUserStats.GetStat(b.ToString(), out value);
                AchievementManager.achievementCounters[(int)b] = value;
            }
        }
        /// <summary>
        /// Loads the popup background and two fonts from content and creates a SpriteBatch on the
        /// game's graphics device, so that device must already exist.
        /// </summary>
        public static void LoadContent()
        {
            popupBackground = Global.gameProperties.content.Load<Texture2D>("achieve/popup");
            achieveFont = Global.gameProperties.content.Load<SpriteFont>("achievefont");
            achieveFontSm = Global.gameProperties.content.Load<SpriteFont>("achievefont_sm");

            popupBatch = new SpriteBatch(Global.gameProperties.graphics.GraphicsDevice);
        }
        /// <summary>
        /// Asks Steam only; the local unlocked flag kept by Unlock and Read is not consulted, so an
        /// unlock recorded only locally reads as false here.
        /// </summary>
        public static bool IsUnlocked(AchievementManager.AchievementId achievement)
        {
            bool flag = false;
            Steamworks.SteamUserStats.GetAchievement(achievement.ToString(), out flag);
            return flag;
        }
        /// <summary>
        /// Tries Steam first and stores stats on success, leaving the local flag unchanged. If
        /// stats were not obtained or SetAchievement fails, it records the unlock locally and saves
        /// the profile, but only the first time, so repeated calls for an id already flagged do not
        /// rewrite the save.
        /// </summary>
        public static void Unlock(AchievementManager.AchievementId id)
        {
            if (SafeSteam.UserStatsObtained && Steamworks.SteamUserStats.SetAchievement(id.ToString()))
            {
                Steamworks.SteamUserStats.StoreStats();
            }
            else if (!AchievementManager.achievements[(int)id].unlocked)
            {
                AchievementManager.achievements[(int)id].unlocked = true;
                Global.gameProperties.currentProfile.saveProfile();
            }
        }

        /// <summary>
        /// Unlocks a bronze, silver and gold triple starting at id, which must be a BRONZE_* member
        /// since silver and gold are taken as id + 1 and id + 2. The tests nest, so silver needs
        /// the bronze test passed too; with GOLD ordered below SILVER and BRONZE, a SILVER medal
        /// passes &lt;= BRONZE and &lt;= SILVER but not &lt;= GOLD, unlocking two.
        /// </summary>
        public static void UnlockWithMedal(AchievementId id, ZoneLevel.MedalType medal)
        {
            if (medal <= ZoneLevel.MedalType.BRONZE)
            {
                AchievementManager.Unlock(id);
                if (medal <= ZoneLevel.MedalType.SILVER)
                {
                    AchievementManager.Unlock(id + 1);
                    if (medal <= ZoneLevel.MedalType.GOLD)
                    {
                        AchievementManager.Unlock(id + 2);
                    }
                }
            }
        }

        /// <summary>
        /// Always bumps the local total; Steam is updated only when stats were obtained, and a
        /// rejected SetStat is logged without retry.
        /// </summary>
        public static void IncrementCounter(AchievementManager.CounterId id)
        {
            achievementCounters[(int)id] = achievementCounters[(int)id] + 1;
            if (SafeSteam.UserStatsObtained)
            {
                if (Steamworks.SteamUserStats.SetStat(id.ToString(), AchievementManager.achievementCounters[(int)id]))
                {
                    Steamworks.SteamUserStats.StoreStats();
                }
                else
                {
                    Global.Log("STEAM: Failed to set stat " + id.ToString() + " to " + achievementCounters[(int)id] + ".");
                }
            }
            
            // Example: a kill at 0 s opens a 0.5 s window; if Update has taken 0.3 s off it, a
            // kill then sees 0.2 s left and unlocks KILL_DOUBLE, and every kill restarts the
            // window.
            if (id == CounterId.KILLS)
            {
                if (doubleKillTimedown > TimeSpan.Zero)
                {
                    AchievementManager.Unlock(AchievementManager.AchievementId.KILL_DOUBLE);
                }

                doubleKillTimedown = totalTimeForDoubleKill;
            }
        }


        /// <summary>
        /// Gives the first image queued onto an empty queue the full five seconds; one queued
        /// behind others leaves the running timer alone.
        /// </summary>
        private static void PushPopup(Texture2D image)
        {
            if (achievementPopups.Count == 0)
            {
                currentPopupTime = totalPopupTime;
            }
            achievementPopups.Enqueue(image);
        }

        /// <summary>
        /// Only advances the double-kill window; a long frame can take it well below zero, which
        /// still reads as closed.
        /// </summary>
        public static void Update(MyGameTime gameTime)
        {
            if (AchievementManager.doubleKillTimedown > TimeSpan.Zero)
            {
                AchievementManager.doubleKillTimedown -= gameTime.ElapsedGameTime;
            }
        }


        public static void Draw(SpriteBatch spriteBatch)
        {
        }
    }
}
