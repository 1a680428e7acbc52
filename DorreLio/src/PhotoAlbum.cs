/*
 * Reads a list of photo files and their level numbers from an index text file and tracks which
 * photos have been found. findPhoto marks one, checks the percentage-based achievements and saves
 * the profile, while getText reads a found photo's text. savePictures and loadPictures write and
 * read the found flags as a count followed by one boolean each, and loading also accepts older
 * save layouts.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace DorreLio
{
    class PhotoAlbum
    {
        /// <summary>
        /// Parallel arrays whose length comes from the first line of the index file: the file path,
        /// the level number and the found flag for each photo.
        /// </summary>
        private string[] photos;
        private int[] photoLevels;
        private bool[] foundPhotos;
        public bool HasPhoto(int index)
        {
            return foundPhotos[index];
        }
        public string GetPhoto(int index)
        {
            return photos[index];
        }
        public int GetPhotoLevel(int index)
        {
            return photoLevels[index];
        }

        public PhotoAlbum()
        {
            StreamReader photoFileReader = new StreamReader(
                TitleContainer.OpenStream(
                    Path.Combine("Photos", "index.txt")
                )
            );
            photos = new string[Convert.ToInt32(photoFileReader.ReadLine())];
            photoLevels = new int[photos.Length];
            for (int i = 0; i < photos.Length; i++)
            {
                // Each later line is "name;level", and the name is placed under Photos and the
                // current Profile.Language folder, so the path differs by language. A line without
                // ';' makes lines[1] throw.
                string[] lines = photoFileReader.ReadLine().Split(';');
                photos[i] = Path.Combine("Photos", Profile.Language, lines[0]);
                photoLevels[i] = Convert.ToInt32(lines[1]);
            }
            photoFileReader.Close();
            foundPhotos = new bool[photos.Length];
        }

        public int size()
        {
            return photos.Length;
        }

        public void findPhoto(int id)
        {
            // An id at or beyond the array length is ignored and nothing is saved.
            if (id < foundPhotos.Length)
            {
                foundPhotos[id] = true;
                CheckAchieve();
                Global.gameProperties.currentProfile.saveProfile();
            }
        }

        public string getText(int id)
        {
            string text = "";
            try
            {
                if(foundPhotos[id])
                    using (StreamReader reader = new StreamReader(TitleContainer.OpenStream(photos[id])))
                    {
                        text = "";
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            text += line + '\n';
                        }
                        // Drops the final '\n' that the loop appends; lines "a" and "b" build
                        // "a\nb\n" and return "a\nb".
                        text = text.Substring(0, text.Length - 1);
                        reader.Close();
                        return text;
                    }
                else
                    return Profile.GetString(49);
            }
            catch (Exception ex)
            {
                // Any failure while reading returns the exception message itself as the text and
                // also writes it to the console.
                text = ex.Message;
                Console.WriteLine(ex.Message);
            }
            return text;
        }

        public void savePictures(BinaryWriter writer)
        {
            writer.Write(foundPhotos.Length);
            for (int i = 0; i < foundPhotos.Length; i++)
            {
                writer.Write(foundPhotos[i]);
            }
        }

        public void loadPictures(BinaryReader reader, int version)
        {
            // Saves with a version below 10 still have their flags read, but the values are
            // discarded so the reader moves past them. Version 3 stores no count and uses a fixed
            // 68 entries, version 4 and later read the count first, and versions below 3 read
            // nothing.
            bool icarus = false;
            if (version < 10)
            {
                icarus = true;
            }
            int length = 0;
            if (version == 3)
            {
                length = 68;
            }
            if (version >= 4)
            {
                length = reader.ReadInt32();
            }
            for (int i = 0; i < length; i++)
            {
                // Stored entries beyond the current album length are read and skipped, so the
                // reader still ends after the whole block.
                if (!icarus && i < foundPhotos.Length)
                {
                    foundPhotos[i] = reader.ReadBoolean();
                }
                else
                {
                    reader.ReadBoolean();
                }
            }
        }

        public void CheckAchieve()
        {
            int numTaken = 0;
            for (int i = 0; i < foundPhotos.Length; i++)
            {
                if (foundPhotos[i])
                {
                    numTaken++;
                }
            }

            // pct is found over total; 5 of 20 gives 0.25 and unlocks only POLAROID_25, 20 of 20
            // unlocks all four. With no photos, 0/0 is NaN and no comparison passes.
            float pct = (float)numTaken / foundPhotos.Length;
            if (pct >= .25)
            {
                AchievementManager.Unlock(AchievementManager.AchievementId.POLAROID_25);
                if (pct >= .5)
                {
                    AchievementManager.Unlock(AchievementManager.AchievementId.POLAROID_50);
                    if (pct >= .75)
                    {
                        AchievementManager.Unlock(AchievementManager.AchievementId.POLAROID_75);
                        if (pct >= 1)
                        {
                            AchievementManager.Unlock(AchievementManager.AchievementId.POLAROID_100);
                        }
                    }
                }
            }
        }
    }
}
