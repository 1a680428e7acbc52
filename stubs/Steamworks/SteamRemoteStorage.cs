// Stand-in (see SteamAPI.cs): Steam Cloud files kept in the folder "cloud" beside the program.
using System;
using System.IO;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        const int Quota = 100 * 1024 * 1024;

        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "cloud"); } }

        static string PathOf(string pchFile) { return Path.Combine(Folder, pchFile); }

        /// <summary>
        /// Total is a fixed 100 MiB, and "available" counts only the files in the local folder,
        /// whereas Steam reports the account's cloud quota for the app.
        /// </summary>
        public static bool GetQuota(out int pnTotalBytes, out int puAvailableBytes)
        {
            long used = 0;
            if (Directory.Exists(Folder))
                foreach (string file in Directory.GetFiles(Folder)) used += new FileInfo(file).Length;
            pnTotalBytes = Quota;
            puAvailableBytes = (int)(Quota - used);
            return true;
        }

        public static bool FileExists(string pchFile) { return File.Exists(PathOf(pchFile)); }

        public static int GetFileSize(string pchFile)
        {
            return FileExists(pchFile) ? (int)new FileInfo(PathOf(pchFile)).Length : 0;
        }

        public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
        {
            if (!FileExists(pchFile)) return 0;
            using (var stream = File.OpenRead(PathOf(pchFile)))
                return stream.Read(pvData, 0, Math.Min(cubDataToRead, (int)stream.Length));
        }

        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            Directory.CreateDirectory(Folder);
            using (var stream = File.Create(PathOf(pchFile)))
                stream.Write(pvData, 0, cubData);
            return true;
        }

        public static SteamAPICall_t SetUserPublishedFileAction(PublishedFileId_t unPublishedFileId, EWorkshopFileAction eAction)
        {
            return new SteamAPICall_t();
        }
    }
}
