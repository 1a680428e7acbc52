using System.IO;
using System.Linq;
using Steamworks;

namespace DorreLio
{
    /// <summary>
    /// The profile save, written to Steam Cloud (Remote Storage) on Flush and on Close; bytes
    /// already written by an earlier Flush are not written again.
    /// </summary>
    class SteamSavegameWriteStream : MemoryStream
    {
        byte[] written;

        public override void Flush()
        {
            byte[] data = ToArray();
            if (written != null && data.SequenceEqual(written)) return;
            SteamRemoteStorage.FileWrite(SteamSavegameReadStream.FileName, data, data.Length);
            written = data;
        }

        protected override void Dispose(bool disposing)
        {
            Flush();
            base.Dispose(disposing);
        }
    }
}
