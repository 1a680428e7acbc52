using System;
using System.IO;
using System.Windows.Forms;
using Steamworks;

namespace Editor
{
    /// <summary>
    /// Shares a folder on the Steam Workshop: a level pack (maps) or a localization (a Photos
    /// language folder). It writes the folder's manifest.dat, which the game reads (display name,
    /// Workshop id, type), then hands the upload to Steam.
    /// </summary>
    public class SteamSubmit : Form
    {
        public enum Type { LEVEL_PACK, LOCALIZATION }

        readonly Type type;
        TextBox folder = new TextBox { Width = 300 };
        TextBox displayName = new TextBox { Width = 300 };
        CallResult<CreateItemResult_t> created;

        public SteamSubmit(Type type)
        {
            this.type = type;
            Text = type == Type.LEVEL_PACK ? "Share a Package" : "Share a Localization";
            var browse = new Button { Text = "Browse..." };
            var row = new FlowLayoutPanel { AutoSize = true };
            row.Controls.AddRange(new Control[] { folder, browse });
            Controls.Add(FormLayout.Grid(this, new[] { "Folder", "Name" }, row, displayName));
            browse.Click += (s, e) =>
            {
                var dialog = new FolderBrowserDialog();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    folder.Text = dialog.SelectedPath;
                    if (displayName.Text == "") displayName.Text = Path.GetFileName(dialog.SelectedPath);
                }
            };
            ((Button)AcceptButton).Click += (s, e) => { Submit(folder.Text, displayName.Text); Close(); };
            ((Button)CancelButton).Click += (s, e) => Close();
        }

        /// <summary>
        /// Writes manifest.dat (keeping the Workshop id of an earlier upload) and asks Steam to
        /// create the Workshop item; Steam's answer carries the new id.
        /// </summary>
        public void Submit(string path, string name)
        {
            if (!Directory.Exists(path))
            {
                MessageBox.Show("The folder '" + path + "' does not exist.", Text);
                return;
            }
            string manifest = Path.Combine(path, "manifest.dat");
            ulong steamid = 0;
            if (File.Exists(manifest))
                foreach (string line in File.ReadAllLines(manifest))
                    if (line.StartsWith("steamid:")) ulong.TryParse(line.Substring(8), out steamid);
            File.WriteAllLines(manifest, new[] { "display:" + name, "steamid:" + steamid, "type:" + type });

            created = CallResult<CreateItemResult_t>.Create(OnCreated);
            created.Set(SteamUGC.CreateItem(EditorSteam.gameAppId, EWorkshopFileType.k_EWorkshopFileTypeCommunity));
        }

        void OnCreated(CreateItemResult_t result, bool ioFailure)
        {
            Global.Log("Workshop item created: " + result.m_nPublishedFileId.m_PublishedFileId + " (" + result.m_eResult + ")");
        }
    }
}
