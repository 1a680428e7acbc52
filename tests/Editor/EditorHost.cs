using System;
using Xunit;

namespace EditorTests
{
    /// <summary>
    /// The editor's main window, created once as Program.Main creates it; shown, which
    /// creates its map view and runs Game1.Initialize. Needs a display: the README runs the tests under
    /// xvfb-run, from the test output folder (the editor reads Content/ from the working folder).
    /// </summary>
    static class EditorHost
    {
        public static Editor.MainForm Form;
        /// <summary>The size and theme of the map Game1.Initialize made.</summary>
        public static (int, int, string) StartMap;

        public static Editor.MainForm Start()
        {
            if (Form == null)
            {
                Form = new Editor.MainForm(null);
                Form.Show();
                System.Windows.Forms.Application.DoEvents();
                Editor.Map map = Editor.Global.gameProperties.map;
                StartMap = (map.Width, map.Height, map.theme);
            }
            return Form;
        }
    }

    [CollectionDefinition("editor", DisableParallelization = true)]
    public class EditorCollection { }
}
