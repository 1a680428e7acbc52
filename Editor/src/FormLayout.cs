/*
 * Lays out a dialog's fields in a two-column TableLayoutPanel and sets the form's OK and Cancel
 * buttons, which callers then reach through AcceptButton and CancelButton to hook their Click.
 */
using System.Windows.Forms;

namespace Editor
{
    /// <summary>
    /// The small dialogs' layout: labelled fields one under another, then OK and Cancel.
    /// </summary>
    static class FormLayout
    {
        public static TableLayoutPanel Grid(Form form, string[] labels, params Control[] fields)
        {
            var grid = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoSize = true, Padding = new Padding(8) };
            // Field i goes in row i beside labels[i], so labels needs at least as many entries as
            // fields. OK and Cancel take the next row, e.g. row 4 for four fields.
            for (int i = 0; i < fields.Length; i++)
            {
                grid.Controls.Add(new Label { Text = labels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                grid.Controls.Add(fields[i], 1, i);
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            grid.Controls.Add(ok, 0, fields.Length);
            grid.Controls.Add(cancel, 1, fields.Length);
            // Clicking either button closes a modal form with that button's DialogResult once its
            // Click handlers have run.
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            return grid;
        }
    }
}
