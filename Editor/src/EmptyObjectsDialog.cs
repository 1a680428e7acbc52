/*
 * Builds a fixed-size modal question whose three buttons each close the form with the DialogResult
 * Yes, No or Cancel, which the caller reads from ShowDialog.
 */
using System.Windows.Forms;

namespace Editor
{
    /// <summary>
    /// Asks what to do with shapes that have no tiles: Yes rebuilds them, No removes them,
    /// Cancel leaves them.
    /// </summary>
    public class EmptyObjectsDialog : Form
    {
        public EmptyObjectsDialog()
        {
            Text = "Empty objects";
            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = "Some shapes in this map have no tiles. Rebuild them (Yes) or remove them (No)?", AutoSize = true });
            // The flow break puts the buttons on a row below the label.
            layout.SetFlowBreak(layout.Controls[0], true);
            layout.Controls.Add(new Button { Text = "Yes", DialogResult = DialogResult.Yes });
            layout.Controls.Add(new Button { Text = "No", DialogResult = DialogResult.No });
            layout.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
            Controls.Add(layout);
            // No AcceptButton or CancelButton is set, so Enter and Escape pick nothing; closing
            // from the title bar returns Cancel.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }
    }
}
