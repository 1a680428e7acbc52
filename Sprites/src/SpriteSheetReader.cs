/*
 * Builds a SpriteSheet from a content stream laid out as a file count with one record per file,
 * then an animation count with one named frame list per animation; the read order must match the
 * stream exactly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Sprites {
    public class SpriteSheetReader : ContentTypeReader<SpriteSheet> {
        protected override SpriteSheet Read(ContentReader input, SpriteSheet existingInstance) {
            SpriteSheet sheet = new SpriteSheet();

            int numfiles = input.ReadInt32();
            for(int i = 0; i < numfiles; i++) {
                // Arguments are evaluated left to right: name, normal name, width, height, x
                // offset, y offset. A repeated name makes AddFile throw.
                sheet.AddFile(new SpriteFile(input.ReadString(), input.ReadString(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32()));
            }
            int numanims = input.ReadInt32();
            for(int i = 0; i < numanims; i++) {
                SpriteAnimation anim = new SpriteAnimation(input.ReadString());
                int numframes = input.ReadInt32();
                for(int j = 0; j < numframes; j++) {
                    // Reads frame id, length in milliseconds, then file name.
                    anim.AddFrame(new Frame(input.ReadInt32(), input.ReadInt32(), input.ReadString()));
                }
                sheet.AddAnimation(anim);
            }
            return sheet;
        }
    }
}
