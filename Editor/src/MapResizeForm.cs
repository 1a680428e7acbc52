using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;

namespace Editor
{
    /// <summary>
    /// Asks for the map's new width and height, and how many tiles the old map moves by (a
    /// positive shift crops from the left or top, a negative one adds room there).
    /// </summary>
    public class MapResizeForm : Form
    {
        /// <summary>In tiles: X and Y are the shift of the old map's origin, Width and Height the new size.</summary>
        public Rectangle result;

        NumericUpDown width = Number(1, 1000), height = Number(1, 1000), shiftX = Number(-1000, 1000), shiftY = Number(-1000, 1000);

        static NumericUpDown Number(int min, int max)
        {
            return new NumericUpDown { Minimum = min, Maximum = max, Width = 80 };
        }

        public MapResizeForm()
        {
            Text = "Resize Map";
            width.Value = Global.gameProperties.map.Width;
            height.Value = Global.gameProperties.map.Height;
            Controls.Add(FormLayout.Grid(this, new[] { "Width", "Height", "Shift X", "Shift Y" }, width, height, shiftX, shiftY));
            ((Button)AcceptButton).Click += (s, e) => result = new Rectangle((int)shiftX.Value, (int)shiftY.Value, (int)width.Value, (int)height.Value);
        }
    }
}
