// Stand-in (see SteamAPI.cs): stats and achievements of the signed-in user, kept in memory.
// Display names and descriptions come from achievements.txt beside this assembly
// (ID<TAB>name<TAB>description, the definitions the app carries on Steam).
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        static readonly HashSet<string> achieved = new HashSet<string>();
        static Dictionary<string, string[]> definitions;

        /// <summary>
        /// Both calls return true and do nothing else. Neither UserStatsReceived_t nor
        /// UserStatsStored_t ever follows. Stats and achievements are lost when the process ends,
        /// whereas Steam posts these callbacks and keeps the values on its servers.
        /// </summary>
        public static bool RequestCurrentStats() { return true; }
        public static bool StoreStats() { return true; }

        public static bool GetStat(string pchName, out int pData)
        {
            return stats.TryGetValue(pchName, out pData);
        }

        public static bool SetStat(string pchName, int nData)
        {
            stats[pchName] = nData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            achieved.Add(pchName);
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            achieved.Remove(pchName);
            return true;
        }

        public static int GetAchievementIcon(string pchName) { return 0; }

        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            if (definitions == null)
            {
                definitions = new Dictionary<string, string[]>();
                string file = Path.Combine(AppContext.BaseDirectory, "achievements.txt");
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 3) definitions[parts[0]] = parts;
                    }
            }
            string[] definition;
            if (!definitions.TryGetValue(pchName, out definition)) return "";
            if (pchKey == "name") return definition[1];
            if (pchKey == "desc") return definition[2];
            return "";
        }
    }
}
