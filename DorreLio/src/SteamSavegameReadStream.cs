using System.IO;
using Steamworks;

namespace DorreLio
{
    /// <summary>
    /// The profile save as read from Steam Cloud (Remote Storage); a missing file reads as empty.
    /// </summary>
    class SteamSavegameReadStream : MemoryStream
    {
        public const string FileName = "profile.sav";

        public SteamSavegameReadStream() : base(Read()) { }

        static byte[] Read()
        {
            byte[] data = new byte[SteamRemoteStorage.FileExists(FileName) ? SteamRemoteStorage.GetFileSize(FileName) : 0];
            if (data.Length > 0) SteamRemoteStorage.FileRead(FileName, data, data.Length);
            return data;
        }
    }
}
