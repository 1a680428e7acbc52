using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BackgroundImporter;
using Microsoft.Xna.Framework;

namespace Editor
{
    /// <summary>
    /// Edits the map's background: its layers, each a strip of the theme's background with its
    /// repeat (-1 down to the map's bottom, -2 upward), and its offset. While open, the map draws
    /// what the form holds; OK keeps it (MainForm.EndBackgroundEdit), Cancel drops it.
    /// </summary>
    public class BackgroundEditor : Form
    {
        public bool Constructed { get; private set; }
        public float OffsetX { get { return (float)offsetX.Value; } }
        public float OffsetY { get { return (float)offsetY.Value; } }
        public List<StripInstance> Layers { get; private set; }

        NumericUpDown offsetX = new NumericUpDown { Minimum = -100000, Maximum = 100000, Width = 80 };
        NumericUpDown offsetY = new NumericUpDown { Minimum = -100000, Maximum = 100000, Width = 80 };
        ListBox layers = new ListBox { Width = 220, Height = 120 };
        ComboBox strip = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        NumericUpDown repeat = new NumericUpDown { Minimum = -2, Maximum = 1000, Width = 60 };

        public BackgroundEditor()
        {
            Text = "Background";
            Map map = Global.gameProperties.map;
            Layers = new List<StripInstance>((map.background ?? ThemeManager.background.defaultlayers).Select(l => new StripInstance(l.baseStrip, l.repeaty)));
            offsetX.Value = (decimal)map.backgroundOffset.X;
            offsetY.Value = (decimal)map.backgroundOffset.Y;
            strip.Items.AddRange(ThemeManager.background.strips.Select(s => (object)s.name).ToArray());
            if (strip.Items.Count > 0) strip.SelectedIndex = 0;

            var add = new Button { Text = "Add" };
            var remove = new Button { Text = "Remove" };
            var stripRow = new FlowLayoutPanel { AutoSize = true };
            stripRow.Controls.AddRange(new Control[] { strip, repeat, add, remove });
            Controls.Add(FormLayout.Grid(this, new[] { "Offset X", "Offset Y", "Layers", "Strip, repeat" }, offsetX, offsetY, layers, stripRow));

            add.Click += (s, e) =>
            {
                if (strip.SelectedItem == null) return;
                Layers.Add(new StripInstance((string)strip.SelectedItem, (int)repeat.Value));
                Changed(s, e);
            };
            remove.Click += (s, e) =>
            {
                if (layers.SelectedIndex < 0) return;
                Layers.RemoveAt(layers.SelectedIndex);
                Changed(s, e);
            };
            offsetX.ValueChanged += Changed;
            offsetY.ValueChanged += Changed;
            ((Button)AcceptButton).Click += (s, e) => Close();
            ((Button)CancelButton).Click += (s, e) => Close();
            ShowLayers();
            Constructed = true;
        }

        /// <summary>
        /// After the FormClosed handlers (MainForm.EndBackgroundEdit keeps OK's changes and clears
        /// bgform), the map view shows the map's own layers and offset again.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            MainForm.instance.InvalidateGame(this, e);
        }

        void ShowLayers()
        {
            layers.Items.Clear();
            layers.Items.AddRange(Layers.Select(l => (object)(l.baseStrip + " (" + l.repeaty + ")")).ToArray());
        }

        /// <summary>Shows the change in the map view at once.</summary>
        void Changed(object sender, EventArgs e)
        {
            ShowLayers();
            ThemeManager.background.SetLayers(Layers);
            ThemeManager.background.SetOffset(new Vector2(OffsetX, OffsetY));
            MainForm.instance.InvalidateGame(sender, e);
        }
    }
}
