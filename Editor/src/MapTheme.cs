/*
 * Offers the folder names under Content/theme, sorted, with the map's current theme preselected;
 * OK stores a different choice on the map and flags unsaved changes.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Editor
{
    /// <summary>
    /// Picks one of the theme folders under Content/theme; OK sets it as the map's theme.
    /// </summary>
    public class MapTheme : Form
    {
        ComboBox themes = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };

        public MapTheme()
        {
            Text = "Map Theme";
            // A relative path, so it is resolved against the working directory.
            themes.Items.AddRange(Directory.GetDirectories(Path.Combine("Content", "theme")).Select(Path.GetFileName).OrderBy(t => t).ToArray());
            themes.SelectedItem = Global.gameProperties.map.theme;
            Controls.Add(FormLayout.Grid(this, new[] { "Theme" }, themes));
            ((Button)AcceptButton).Click += (s, e) =>
            {
                // Picking nothing or the same theme leaves unsavedChanges as it was.
                if (themes.SelectedItem != null && (string)themes.SelectedItem != Global.gameProperties.map.theme)
                {
                    Global.gameProperties.map.theme = (string)themes.SelectedItem;
                    Global.gameProperties.map.unsavedChanges = true;
                }
            };
        }
    }
}
