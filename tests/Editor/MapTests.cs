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
            Map map = Global.gameProperties.map;
            Assert.Equal((40, 40), (map.Width, map.Height));
            Assert.Equal("default", map.theme);
            Assert.Equal(Tilesets.TilesetManager.GetTileset("stone"), Tilesets.TilesetManager.GetTileset(1));
            Assert.NotNull(Tilesets.TilesetManager.GetTileset("stone"));
        }
    }
}
