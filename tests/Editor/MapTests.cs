/*
 * Checks the start state that EditorHost recorded: a 40 by 40 first map with theme "default", and
 * "stone" loaded as tileset 1.
 */
using Editor;
using Xunit;

namespace EditorTests
{
    [Collection("editor")]
    public class MapTests
    {
        [Fact]
        public void StartBuildsTheDefaultMap()
        {
            EditorHost.Start();
            Assert.Equal((40, 40, "default"), EditorHost.StartMap);
            Assert.Equal(Tilesets.TilesetManager.GetTileset("stone"), Tilesets.TilesetManager.GetTileset(1));
            Assert.NotNull(Tilesets.TilesetManager.GetTileset("stone"));
        }
    }
}
