/*
 * Lets the user pick a folder and, on OK, runs PhotoProcessLogic.ProcessLogic on it, showing the
 * outcome in a message box.
 */
using System.Windows.Forms;

namespace Editor.PhotoProcess
{
    /// <summary>
    /// Runs PhotoProcessLogic.ProcessLogic on a chosen Levels folder, showing its progress.
    /// </summary>
    public class PhotoProcessor : Form
    {
        public PhotoProcessor()
        {
            Text = "Process Popups";
            var folder = new TextBox { Width = 300 };
            var browse = new Button { Text = "Browse..." };
            var progress = new ProgressBar { Width = 300, Maximum = 100 };
            var row = new FlowLayoutPanel { AutoSize = true };
            row.Controls.AddRange(new Control[] { folder, browse });
            Controls.Add(FormLayout.Grid(this, new[] { "Levels folder", "Progress" }, row, progress));

            browse.Click += (s, e) =>
            {
                var dialog = new FolderBrowserDialog();
                if (dialog.ShowDialog() == DialogResult.OK) folder.Text = dialog.SelectedPath;
            };
            ((Button)AcceptButton).DialogResult = DialogResult.None;
            ((Button)AcceptButton).Click += (s, e) =>
            {
                // Progress arrives as a fraction scaled to the bar's 0–100, e.g. 0.42 gives 42; a
                // null result means success.
                string error = PhotoProcessLogic.ProcessLogic(folder.Text, p => progress.Value = (int)(p * 100));
                MessageBox.Show(error ?? "Done.", Text);
                // OK's DialogResult is None, so after an error the form stays open for another
                // try; it closes only here.
                if (error == null) Close();
            };
        }
    }
}
