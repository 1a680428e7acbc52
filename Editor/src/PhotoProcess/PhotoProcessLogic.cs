/*
 * Moves the text of photo popups out of map files into numbered text files, and back again.
 * ProcessLogic walks each level listed in progression.txt and gives every non-instruction
 * PopupTrigger a running albumIndex in left-to-right order. It writes that trigger's text to
 * Photos/English and records the file in Photos/index.txt. ReversePopulate reads that index and
 * copies each file's text back into the trigger whose albumIndex points at it. Both place Photos
 * beside the Map directory and rewrite each map in place, so ReversePopulate depends on indices
 * that ProcessLogic has already saved into the same maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MapLoader;

namespace Editor.PhotoProcess {
    using MapObject = MapLoader.MapObject;
    using PopupTrigger = MapLoader.PopupTrigger;

    static class PhotoProcessLogic {
        /// <summary>
        /// Populates the levels based on the information found in Photos/
        /// </summary>
        /// <param name="path">The path to Map/</param>
        /// <returns>An error, if any occurs</returns>
        public static String ReversePopulate(String path) {
            // The checks run in order and stop at the first missing piece, and nothing is written
            // until all of them pass.
            if (!Directory.Exists(path)) return "The specified path was not found.";
            if (!File.Exists(Path.Combine(path, "progression.txt"))) return "No 'progression.txt' file found in specified directory.";

            // --- START PROCESSING ---

            string photoPath = Path.Combine(Directory.GetParent(path).FullName, "Photos");
            if (!Directory.Exists(photoPath)) return "No Photos directory.";
            string englishPath = Path.Combine(photoPath, "English");
            if (!Directory.Exists(englishPath)) return "No English directory.";
            if (!File.Exists(Path.Combine(photoPath, "index.txt"))) return "No 'index.txt' file found in the Photos directory.";

            StreamReader index = new StreamReader(new FileStream(Path.Combine(photoPath, "index.txt"), FileMode.Open));
            // The first line of index.txt holds the entry count, which sizes the array. Each later
            // line has the form 'name;levelIndex' and only the name is kept, so names[k] is the
            // file for albumIndex k.
            string[] names = new string[int.Parse(index.ReadLine())];
            int u = 0;
            while(!index.EndOfStream){
                string[] str = index.ReadLine().Split(';');
                names[u++] = str[0];
            }
            index.Close();

            List<String> levels = PhotoProcessLogic.levels(Path.Combine(path, "progression.txt")); //the levels
            for (int i = 0; i < levels.Count; i++) {
                string level = levels[i];
                try {
                    BinaryReader reader = new BinaryReader(new FileStream(Path.Combine(path, level), FileMode.Open));
                    CameraObscuraMap map = new CameraObscuraMap(reader);
                    reader.Close();

                    List<MapObject> photoList = map.GetObjectsOfType<PopupTrigger>();
                    // Instruction popups are removed walking backwards, so that RemoveAt never
                    // shifts an entry that has not been visited yet.
                    for (int j = photoList.Count - 1; j >= 0; j--)
                        if (((PopupTrigger)photoList[j]).popupType == PopupType.Instructions) photoList.RemoveAt(j);
                    foreach (MapObject photo in photoList) {
                        PopupTrigger pt = (PopupTrigger)photo;
                        // The albumIndex stored by ProcessLogic picks the text file, so the order
                        // of triggers in the list does not matter here.
                        StreamReader photoReader = new StreamReader(new FileStream(Path.Combine(englishPath, names[pt.albumIndex]), FileMode.Open));
                        pt.text = photoReader.ReadToEnd();
                        photoReader.Close();
                    }

                    // FileMode.Create truncates the original map file before the edited map is
                    // saved in its place.
                    BinaryWriter output = new BinaryWriter(new FileStream(Path.Combine(path, level), FileMode.Create));
                    map.Save(output);
                    output.Close();
                } catch (FileNotFoundException) {
                    // Returning here leaves every earlier level already rewritten, while later
                    // levels are not touched.
                    return "Map file '" + level + "' in progression.txt not found";
                }
            }
            return null;
        }

        public delegate void ProgressCallback(float progress);

        /// <summary>
        /// Gets the logic from all of the levels
        /// </summary>
        /// <param name="path">The path to Map/</param>
        /// <returns>An error, if any occurs</returns>
        public static String ProcessLogic(String path, ProgressCallback progress) {
            if (!Directory.Exists(path)) return "The specified path was not found.";
            if (!File.Exists(Path.Combine(path, "progression.txt"))) return "No 'progression.txt' file found in specified directory.";

            // --- START PROCESSING ---

            string photoPath = Path.Combine(Directory.GetParent(path).FullName, "Photos");
            // CreateDirectory does nothing if the folder exists, so a rerun reuses Photos/English
            // and overwrites files with the same names.
            Directory.CreateDirectory( photoPath );
            Directory.CreateDirectory( Path.Combine(photoPath, "English" ));
            // index.txt is truncated now but only filled after the loop, so an early return leaves
            // it empty.
            StreamWriter index = new StreamWriter(new FileStream(Path.Combine(photoPath, "index.txt"), FileMode.Create));
            // count numbers photos across all levels rather than per level, and each value becomes
            // a trigger's albumIndex.
            int count = 0;
            int levelsDone = 0;

            List<String> levels = PhotoProcessLogic.levels(Path.Combine(path, "progression.txt")); //the levels
            List<string> lines = new List<string>();
            for (int i = 0; i < levels.Count; i++) {
                string level = levels[i];
                try {
                    BinaryReader reader = new BinaryReader(new FileStream(Path.Combine(path, level), FileMode.Open));
                    CameraObscuraMap map = new CameraObscuraMap(reader);
                    reader.Close();

                    List<MapObject> photoList = map.GetObjectsOfType<PopupTrigger>();
                    for (int j = photoList.Count - 1; j >= 0; j--)
                        if (((PopupTrigger)photoList[j]).popupType == PopupType.Instructions) photoList.RemoveAt(j);

                    // This is a selection sort on X position, so album numbers run left to right
                    // within a level; for example, X values 40, 10 and 25 come out as 10, 25, 40.
                    // Because the comparison is strict, on equal X the trigger that appears
                    // earlier in photoList wins.
                    List<MapObject> sortedList = new List<MapObject>();
                    while (photoList.Count > 0) {
                        MapObject lowest = null;
                        foreach (MapObject mapObj in photoList) {
                            if (lowest == null || mapObj.position.X < lowest.position.X)
                                lowest = mapObj;
                        }
                        sortedList.Add(lowest);
                        photoList.Remove(lowest);
                    }

                    foreach (MapObject photo in sortedList) {
                        PopupTrigger pt = (PopupTrigger)photo;
                        // The save below persists this albumIndex, and that stored value is how
                        // ReversePopulate later finds this text.
                        pt.albumIndex = count;
                        // Each index line pairs the padded file name with the level's position i
                        // in progression.txt.
                        lines.Add(PadLeft(count, levels.Count) + ".txt;" + i);
                        StreamWriter text = new StreamWriter(new FileStream(Path.Combine(photoPath, "English", PadLeft(count, levels.Count) + ".txt"), FileMode.Create));
                        text.Write(pt.text);
                        text.Close();
                        count++;
                    }

                    BinaryWriter output = new BinaryWriter(new FileStream(Path.Combine(path, level), FileMode.Create));
                    map.Save(output);
                    output.Close();

                    // Progress is reported as i/levels.Count before anything is incremented, so
                    // with 4 levels the callback sees 0, 0.25, 0.5 and 0.75, and never 1.
                    if (progress != null)
                        progress((float)i / levels.Count );
                    levelsDone++;
                } catch (FileNotFoundException) {
                    String error = "Map file '" + level + "' in progression.txt not found";
                    index.Close();
                    return error;
                }
            }
            // This header count is what ReversePopulate reads to size its name array.
            index.WriteLine(lines.Count);
            foreach (String s in lines)
                index.WriteLine(s);
            index.Close();

            return null;
        }

        /// <summary>
        /// Pads index with leading zeros up to the digit count of count, computed as
        /// floor(log10(count))+1. Callers pass the number of levels, so with 12 levels index 3
        /// becomes '03'. Longer numbers are never trimmed, so index 150 stays '150'.
        /// </summary>
        private static String PadLeft(int index, int count) {
            String str = index.ToString();
            for (int i = (int)Math.Floor(Math.Log10(count)) + 1; i > index.ToString().Length; i--) {
                str = "0" + str;
            }
            return str;
        }

        /// <summary>
        /// Gets the levels that are in the progression.txt file at the given address
        /// </summary>
        /// <param name="progression">The path to progression.txt</param>
        /// <returns></returns>
        private static List<String> levels(String progression) {
            // Reads progression.txt until ReadLine returns null, skipping blank lines and lines
            // that start with '//'.
            StreamReader reader = new StreamReader(new FileStream(progression, FileMode.Open));
            List<string> levels = new List<string>();
            string line = "";

            while (line != null) {
                line = reader.ReadLine();
                if (line != null && !line.StartsWith("//")) {
                    // A '#' line opens a three-line block, and its next two lines are consumed
                    // unread. Scanning then carries on, so entries after the block are still
                    // collected.
                    if (line.StartsWith("#")) {
                        //hit a door, meaning we have just passed the last file. break.
                        reader.ReadLine(); //discard the other 2 lines
                        reader.ReadLine();
                    } else if (!line.Equals("")) {

                        // Only the first comma-separated field is kept as the map file name, and a
                        // leading '&' is stripped, so '&cave.map,x' yields 'cave.map'.
                        string[] layers = line.Split(',');
                        if (line.StartsWith("&")) {
                            layers[0] = layers[0].Substring(1);
                        }
                        levels.Add(layers[0]);
                    }
                }
            }
            reader.Close();

            return levels;
        }
    }
}
