/*
 * Parses a key:value text file into a display name, Steam id and type, returning null if the file
 * is absent.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace DorreLio
{
    public class WsManifest
    {
        public String displayname;
        public ulong steamid;
        public String type;

        public static WsManifest Read(string path)
        {
            if (!File.Exists(path))
                return null;
            var manifest = new WsManifest();
            var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read));
            while (!reader.EndOfStream)
            {
                // Splitting at the first colon only keeps later colons in the value, so "display:
                // A: B" yields "A: B". Keys must match exactly, unknown keys and colon-less lines
                // are skipped, a repeated key overwrites, and an unparsable steamid leaves 0.
                var spl = reader.ReadLine().Split(new char[] { ':' }, 2);
                if (spl.Length == 2)
                {
                    if (spl[0] == "display")
                        manifest.displayname = spl[1].Trim();
                    else if (spl[0] == "steamid")
                        ulong.TryParse(spl[1], out manifest.steamid);
                    else if (spl[0] == "type")
                        manifest.type = spl[1].Trim();
                }
            }
            reader.Close();
            return manifest;
        }
    }
}
