using System.IO;
using Steamworks;

namespace DorreLio
{
    /// <summary>
    /// The profile save, written to Steam Cloud (Remote Storage) on Flush and on Close.
    /// </summary>
    class SteamSavegameWriteStream : MemoryStream
    {
        bool closed;

        public override void Flush()
        {
            if (!closed) SteamRemoteStorage.FileWrite(SteamSavegameReadStream.FileName, ToArray(), (int)Length);
        }

        protected override void Dispose(bool disposing)
        {
            Flush();
            closed = true;
            base.Dispose(disposing);
        }
    }
}
