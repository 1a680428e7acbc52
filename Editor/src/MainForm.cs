/*
 * Runs the level editor's main window: menu handlers create, open, save and close maps through
 * Global.gameProperties.map, while the Tiles and Objects tabs switch game11 between tile mode and
 * object mode. ObjectSelected takes the selected object, copies its fields into the one matching
 * property panel and hides the others. Each panel control's change handler then writes its value
 * back into map.selectedObject, but only if that object is still of the expected type. Several
 * commands only arm shared state on Global (settingTarget, settingTarget2, removingTarget,
 * triangleDir) or on Game1.viewoffset for other code to consume. Scroll bars and centering convert
 * between tile units and pixel offsets at 64 pixels per tile, and SaveUnsaved guards every action
 * that would discard the current map.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.IO;

using Tilesets;

using MapLoader;
using Microsoft.Win32;
using System.Diagnostics;
using Editor.PhotoProcess;

namespace Editor {

    public partial class MainForm : Form {

        /// <summary>
        /// Cleared after a file dialog has been shown and set again when the map view is clicked;
        /// code elsewhere reads it.
        /// </summary>
        public static bool TakeInput = true;

        /// <summary>
        /// Set by the constructor so that static callers and ObjectSelected can reach the single
        /// form through MainForm.instance.
        /// </summary>
        public static MainForm instance;

        /// <summary>
        /// The form is built in a fixed order: controls first, then the Object list is trimmed, the
        /// image and type combo boxes are filled, and the path to load is stored.
        /// </summary>
        public MainForm(String load) {
            Global.Log("ctor (MainForm)");
            instance = this;
            InitializeComponent();

            EditorSteam.Init();

            // "popup trigger" and "ai waypoint" are taken out of the Objects list, so they cannot
            // be added by name from that list, and the Tools menu is removed from the menu bar.
            objectsListBox.Items.Remove("popup trigger");
            objectsListBox.Items.Remove("ai waypoint");
            menuStrip1.Items.RemoveByKey("toolsToolStripMenuItem");
      
            // The path is relative to the current working directory, so the editor must be started
            // from the folder that holds Content. Each file name is reduced to its name without
            // extension; for example, Content/imageobj/tree.png becomes "tree".
            String[] imageObjects = Directory.GetFiles("Content/imageobj");
            for (int i = 0; i < imageObjects.Length; ++i) {
                imageObjects[i] = Path.GetFileNameWithoutExtension(imageObjects[i]);
            }
            objpanelImageImages.DataSource = imageObjects;
            // Setting index 0 needs at least one file in the folder; with none, SelectedIndex is
            // out of range and the constructor throws.
            objpanelImageImages.SelectedIndex = 0;

            // This must run before any spawner or popup is selected, because ObjectSelected
            // indexes these combo boxes by enum value.
            InitializeTypes(null, null);
            
            // The constructor only stores the requested path on Global; it does not load the map
            // itself.
            Global.loadMap = load;

            Global.Log("end ctor (MainForm)");
        }

        /// <summary>
        /// Holds the open background editor, or null when none is open; EditBackground uses it to
        /// allow only one editor at a time.
        /// </summary>
        public BackgroundEditor bgform;

        /// <summary>
        /// Set by the resize events and consumed by OnPaintMain, so that any number of resizes
        /// leads to a single background reload on the next paint.
        /// </summary>
        private bool refreshBgView;

        /// <summary>
        /// The tileset list is bound from ThemeManager.displayList, so this should run only once
        /// that list has been filled.
        /// </summary>
        public void InitializeAfterGame() {

            UpdateTilesetsList(null, null);

        }

        /// <summary>
        /// Shows only the last path segment, with "*" added when there are unsaved changes; a null
        /// filename shows as "[Untitled]".
        /// </summary>
        public void UpdateWindowTitle(String filename, bool unsaved) {
            string name;
            if (filename == null) {
                name = "[Untitled]";
            } else {
                // Splits on the platform separator; for example, a path ending in
                // "Levels\Custom\a.cmb" on Windows yields "a.cmb".
                string[] temp = filename.Split(Path.DirectorySeparatorChar);
                name = temp[temp.Length - 1];
            }
            this.Text = name + (unsaved ? "*" : "") + " - Camera Obscura Level Editor";
        }

        #region MenuItemFunctions

        /// <summary>
        /// Always asks for a path and writes there directly, without the start and end door checks
        /// that SaveMap applies.
        /// </summary>
        private void SaveAs(object sender, EventArgs e) {
            SaveFileDialog SaveMapDialog = new SaveFileDialog();
            SaveMapDialog.Title = "Save Map";
            SaveMapDialog.OverwritePrompt = true;
            SaveMapDialog.Filter = "Camera Obscura Map Files (*.cmb) | *.cmb";
            // Suggests the current file's name as the default in the dialog.
            SaveMapDialog.FileName = Path.GetFileName(Global.gameProperties.map.filename);
            
            if (SaveMapDialog.ShowDialog() == DialogResult.OK) {
                Global.gameProperties.map.SaveMapNative(SaveMapDialog.FileName);
            }
            

        }

        /// <summary>
        /// Returns true when the caller may go on and discard the map: there are no unsaved
        /// changes, the user chose No, or the user chose Yes and the save succeeded. It returns
        /// false on Cancel, and also when a save fails validation or its dialog is cancelled.
        /// </summary>
        private bool SaveUnsaved() {
            if (!Global.gameProperties.map.unsavedChanges) {
                return true;
            }

            DialogResult result = MessageBox.Show("Map has unsaved changes.  Save now?",
                "Save Changes",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);

            // SaveMap's result is passed through, so a map rejected for missing doors keeps the
            // pending action from going ahead.
            if (result == DialogResult.Yes) {
                return SaveMap();
            } else if (result == DialogResult.No) {
                return true;
            } else if (result == DialogResult.Cancel) {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Replaces the current map with a new 40 by 40 tile map and centers the view on it, but
        /// only after any unsaved changes have been dealt with.
        /// </summary>
        private void NewMap(object sender, EventArgs e) {
            if (!SaveUnsaved()) {
                return;
            }

            Global.Log("NewMap (MainForm)");
            
            // Because of CenterView, the view offset becomes (-1280, -1280): 40 tiles × 64 pixels
            // / 2 on each axis.
            Global.gameProperties.map.New(new Vector2(40, 40));

            CenterView(sender, e);

            Invalidate();
        }

        /// <summary>
        /// Loads a .cmb file chosen by the user, after giving the user a chance to save the current
        /// map.
        /// </summary>
        private void OpenMap(object sender, EventArgs e) {
            if (!SaveUnsaved()) {
                return;
            }

            Global.Log("OpenMap (MainForm)");
            OpenFileDialog OpenMapDialog = new OpenFileDialog();
            OpenMapDialog.Title = "Load Map";
            OpenMapDialog.Multiselect = false;
            OpenMapDialog.Filter = "Camera Obscura Map Files (*.cmb)|*.cmb";

            if (OpenMapDialog.ShowDialog() == DialogResult.OK) {
                // After the load, the view is centered and the scroll bar ranges are refitted to
                // the new map's size.
                Global.gameProperties.map.LoadMap(OpenMapDialog.FileName);
                CenterView(sender, e);
                UpdateScrollbars();
                Invalidate();
                // This is cleared after the dialog, and a later click on the map view sets it
                // again.
                TakeInput = false;
            }

            Global.Log("end OpenMap (MainForm)");
        }

        private void SaveMap(object sender, EventArgs e) {
            SaveMap();
        }

        /// <summary>
        /// Checks the map before writing it: it needs at least one START door, and at least one END
        /// door or any door zone. Only after that does it ask for a path, and only when the map has
        /// none. Returns true only if the file was written.
        /// </summary>
        private bool SaveMap() {

            String filename = Global.gameProperties.map.filename;

            List<MapObject> doorZones = Global.gameProperties.map.GetObjectsOfType<DoorZoneObject>();
            List<MapObject> doors = Global.gameProperties.map.GetObjectsOfType<DoorObject>();

            bool foundEndDoor = false;
            bool foundStartDoor = false;

            // Any number of doors may exist; the loop only records whether each door type appears
            // at least once.
            foreach (MapObject o in doors) {
                if (((DoorObject)o).type == DoorType.START) {
                    foundStartDoor = true;
                } else if (((DoorObject)o).type == DoorType.END) {
                    foundEndDoor = true;
                }
            }
            // Any door zone, whatever its settings, satisfies the end door requirement.
            foreach (MapObject dz in doorZones) {
                foundEndDoor = true;
            }

            if (!foundEndDoor) {
                MessageBox.Show("Map must have an End Door");
                return false;
            }
            if (!foundStartDoor) {
                MessageBox.Show("Map must have a Start Door");
                return false;
            }

            // An untitled map (null or empty filename) triggers the save dialog, which opens in
            // Levels/Custom under the current working directory.
            if (filename == null || filename == "") {
                SaveFileDialog SaveMapDialog = new SaveFileDialog();
                SaveMapDialog.Title = "Save Map";
                SaveMapDialog.OverwritePrompt = true;
                SaveMapDialog.Filter = "Camera Obscura Map Files (*.cmb) | *.cmb";
                SaveMapDialog.InitialDirectory = System.IO.Path.Combine(
                    System.IO.Directory.GetCurrentDirectory(), "Levels", "Custom");

                // Cancelling the dialog returns false, so callers such as SaveUnsaved treat it as
                // "do not proceed".
                TakeInput = false;
                if (SaveMapDialog.ShowDialog() == DialogResult.OK) {
                    filename = SaveMapDialog.FileName;
                }
                else {
                    return false;
                }
            }

            Global.Log("SaveMap (MainForm) '" + filename + "'");

            Global.gameProperties.map.SaveMapNative(filename);

            Global.Log("end SaveMap (MainForm)");

            return true;
        }

        private void ExitMap(object sender, EventArgs e) {
            if (!SaveUnsaved()) {
                return;
            }

            // The answer holds for the closing that follows, which would otherwise ask again.
            Global.gameProperties.map.unsavedChanges = false;
            Application.Exit();
        }

        /// <summary>
        /// Runs for every way the window can close, and cancels the close if the user declines to
        /// resolve unsaved changes.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e) {
            if (!SaveUnsaved()) {
                e.Cancel = true;
                return;
            }

            base.OnFormClosing(e);
        }

        #endregion

        #region HomeTab
        /// <summary>
        /// Gives game11 keyboard focus, so that Tab handling in ProcessCmdKey applies after a click
        /// on the map.
        /// </summary>
        void MapClickHandler(object sender, EventArgs e) {
            game11.Focus();
            TakeInput = true;
        }

        //Sets item source to available Tilesets
        private void UpdateTilesetsList(object sender, EventArgs e) {
            // The current selection index is kept so that rebinding the data source does not reset
            // the chosen tileset.
            int index = tilesetsListBox.SelectedIndex;
            tilesetsListBox.DataSource = ThemeManager.displayList;
            tilesetsListBox.Refresh();

            // An index that is no longer valid falls back to the first tileset; an empty list
            // would make index 0 out of range as well.
            if (index >= 0 && index < tilesetsListBox.Items.Count) {
                tilesetsListBox.SelectedIndex = index;
            } else {
                tilesetsListBox.SelectedIndex = 0;
            }
        }

        //Saving off selected tileset
        private void SelectedTileset(object sender, EventArgs e) {
            // The selection becomes the tileset used for painting. The triangle direction panel is
            // shown only for triangle tilesets, and a null selection hides it.
            ThemeManager.currentTileset = (Tileset)tilesetsListBox.SelectedItem;
            if (ThemeManager.currentTileset != null && ThemeManager.currentTileset.isTriangle) {
                trianglePanel.Visible = true;
            } else {
                trianglePanel.Visible = false;
            }
            trianglePanel.Invalidate();
        }

        #endregion

        #region ObjectTab

        /// <summary>
        /// Shared by the Add button, a double-click in the list and the context menu. The selected
        /// list text is turned into a new object through MapObject.GetObject.
        /// </summary>
        private void AddObject(object sender, EventArgs e) {
            Global.gameProperties.map.AddObject(MapObject.GetObject(
                (string)objectsListBox.SelectedItem
                ));

            game11.Invalidate();
        }

        #endregion

        //Function to capture tab event
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {

            // Tab or Shift+Tab while the map view has focus switches modes instead of moving
            // focus; returning true consumes the key.
            if (keyData == Keys.Tab || keyData == (Keys.Tab | Keys.Shift)) {

                if (ActiveControl == game11) {
                    ToggleMode();
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        //Toggles between Tile mode (0) and Object mode (1)
        public void ToggleMode() {
            // Flips index 0 to 1 and 1 to 0. Changing the index raises OnSwitchMode, which updates
            // game11.
            modeTab.SelectedIndex = 1 - modeTab.SelectedIndex;
            // Focus is put back on the map view so that the next Tab toggles again instead of
            // entering the tab control.
            ActiveControl = game11;
        }

        /// <summary>
        /// Tile mode has no context menu on the map view, while object mode gets the Add Object /
        /// Delete menu.
        /// </summary>
        private void OnSwitchMode(object sender, EventArgs e) {
            if (modeTab.SelectedIndex == 0) {
                game11.modeIsTile = true;
                game11.ContextMenuStrip = null;
            } else {
                game11.modeIsTile = false;
                game11.ContextMenuStrip = objContextMenuStrip1;
            }

        }

        /// <summary>
        /// Assumes obj is also map.selectedObject, because several branches cast map.selectedObject
        /// rather than obj. Setting control values here raises their change handlers, which write
        /// the same values back into the selected object.
        /// </summary>
        public void ObjectSelected(MapObject obj) {
            bool viewButton = false;
            bool viewPlatform = false;
            bool viewEnemy = false;
            bool viewPopup = false;
            bool viewWaypoint = false;
            bool viewLightZone = false;
            bool viewDoor = false;
			bool viewDoorZone = false;
            bool viewSpawner = false;
            bool viewAIWaypoint = false;
            bool viewImage = false;


            // The branches are tested in order and only the first match sets its panel flag. Any
            // other type, including null, leaves every panel hidden.
            if (obj is PopupTrigger) {
                viewPopup = true;
                objpanelPopup_text.Text = ((PopupTrigger)obj).text;
                popupTypeComboBox1.SelectedIndex = (int)((PopupTrigger)obj).popupType;
                objpanelPopup.Invalidate();
            } else if (obj is ButtonObject) {
                viewButton = true;
                // The button type is mirrored into the static ButtonObject.selectedType as well as
                // into the radio buttons.
                objpanelButton_start.Checked = ((ButtonObject)Global.gameProperties.map.selectedObject).startState;
                ButtonObject.selectedType = ((ButtonObject)Global.gameProperties.map.selectedObject).type;
                switch (ButtonObject.selectedType)
                {
                    case ButtonType.SinglePress:
                        MainForm.instance.objpanelButton_singlePush.Checked = true;
                        break;
                    case ButtonType.Toggle:
                        MainForm.instance.objpanelButton_toggle.Checked = true;
                        break;
                    case ButtonType.RepeatedPress:
                        MainForm.instance.objpanelButton_repeatPush.Checked = true;
                        break;
                    case ButtonType.WeightSwitch:
                        MainForm.instance.objpanelButton_weightSwitch.Checked = true;
                        break;
                }
                objpanelButton.Invalidate();
            } else if (obj is EnemyObject) {
                viewEnemy = true;
                objpanelEnemy.Invalidate();
            } else if (obj is MovingPlatformObject) {
                viewPlatform = true;
                trackVisibleCheckbox.Checked = ((MovingPlatformObject)obj).drawTrack;
                objpanelmp_counterweightcheck.Checked = ((MovingPlatformObject)obj).counterweight;
                objpanelPlatform.Invalidate();
            } else if (obj is MovingPlatformWaypoint) {
                viewWaypoint = true;
                // Velocity is shown divided by 64; for example, a velocity of 160 displays as
                // 2.50. Negative values are shown as 0 because the control's minimum is 0.
                movingPlatformSpeed.Value =
                    (decimal)((double)Math.Max(0, ((MovingPlatformWaypoint)Global.gameProperties.map.selectedObject).velocity) / 64);
                movingPlatformWarps.Checked = ((MovingPlatformWaypoint)Global.gameProperties.map.selectedObject).warps;
                objpanelWaypoint.Invalidate();
            } else if (obj is LightZone) {
                viewLightZone = true;
                objpanelLightZone.Invalidate();
            } else if (obj is DoorObject) {
                viewDoor = true;
                doorVisible.Checked = (obj as DoorObject).isVisible;
                objpanelDoor.Invalidate();
            } else if (obj is DoorZoneObject) {
                viewDoorZone = true;
                if ((obj as DoorZoneObject).exitsRight) {
                    objpanelDoorZoneExRight.Checked = true;
                } else {
                    objpanelDoorZoneExLeft.Checked = true;
                }
                objpanelDoorZone.Invalidate();
            } else if (obj is SpawnerObject) {
                viewSpawner = true;
                // The combo index is the enum's integer value; this matches only while
                // InitializeTypes has listed the enum names in value order starting at 0.
                spawnerEnemyType.SelectedItem = spawnerEnemyType.Items[(int)((SpawnerObject)obj).type];
                // spawnerChildren has a minimum of 1, and spawnerInterval keeps the control's
                // default maximum of 100. A value outside these ranges makes the assignment throw
                // ArgumentOutOfRangeException.
                spawnerChildren.Value = ((SpawnerObject)obj).maxChildren;
                spawnerInterval.Value = (decimal)((SpawnerObject)obj).interval;
                if (((SpawnerObject)obj).startsLeft) {
                    spawnerStartRight.Checked = false;
                    spawnerStartsLeft.Checked = true;
                } else {
                    spawnerStartRight.Checked = true;
                    spawnerStartsLeft.Checked = false;
                }

                objpanelSpawner.Invalidate();
            } else if (obj is AIWaypointObject) {
                viewAIWaypoint = true;
                if (((AIWaypointObject)Global.gameProperties.map.selectedObject).type == AIWaypointType.START) {
                    aiwpStart.Checked = true;
                } else {
                	aiwpEnd.Checked = true;
                }
                objpanelAIWP.Invalidate();
            } else if (obj is ImageObject) {
                viewImage = true;
                // If the stored texture key is no longer in Content/imageobj, IndexOf returns -1
                // and the first image is shown. The resulting change event then writes that first
                // image's key into the object.
                objpanelImageImages.SelectedIndex = Math.Max(0, 
                    objpanelImageImages.Items.IndexOf(((ImageObject)Global.gameProperties.map.selectedObject).textureKey));
                if(((ImageObject)Global.gameProperties.map.selectedObject).foreground) {
                    objpanelImageForeground.Checked = true;
                } else {
                    objpanelImageBackground.Checked = true;
                }
                objpanelImageFlipX.Checked = ((ImageObject)Global.gameProperties.map.selectedObject).flipx;
                objpanelImageFlipY.Checked = ((ImageObject)Global.gameProperties.map.selectedObject).flipy;
                objpanelImage.Invalidate();
            }

            // All panels share one position, so at most one is made visible and the rest are
            // hidden.
            objpanelButton.Visible = viewButton;
            objpanelPopup.Visible = viewPopup;
            objpanelEnemy.Visible = viewEnemy;
            objpanelPlatform.Visible = viewPlatform;
            objpanelWaypoint.Visible = viewWaypoint;
            objpanelLightZone.Visible = viewLightZone;
            objpanelDoor.Visible = viewDoor;
            objpanelSpawner.Visible = viewSpawner;
            objpanelDoorZone.Visible = viewDoorZone;
            objpanelAIWP.Visible = viewAIWaypoint;
            objpanelImage.Visible = viewImage;
        }

        #region MenuItems
        private void DeleteObject(object sender, EventArgs e) {
            Global.gameProperties.map.DeleteObject();
            Invalidate();
            game11.Invalidate();
        }

        /// <summary>
        /// Runs each time the Edit menu opens, so that Delete is enabled only while an object is
        /// selected.
        /// </summary>
        private void UpdateEditDropdown(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject != null) {
                deleteToolStripMenuItem.Enabled = true;
            } else {
                deleteToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// The map is resized only on OK; the scroll bar maximums are then refitted to the new
        /// width and height.
        /// </summary>
        private void CallMapResize(object sender, EventArgs e) {
            MapResizeForm resizeForm = new MapResizeForm();
            if (resizeForm.ShowDialog() == DialogResult.OK) {
                Global.gameProperties.map.ChangeSize(resizeForm.result);
                UpdateScrollbars();
                game11.Invalidate();
            }
        }

        #endregion

        #region ObjectPageFunctions

        /// <summary>
        /// This and the target buttons only store the selected object on Global. Choosing the
        /// object to link to is left to whatever code reads Global.settingTarget.
        /// </summary>
        private void SetFirstWaypoint(object sender, EventArgs e) {
            Global.settingTarget = Global.gameProperties.map.selectedObject;
        }

        private void SetNextWaypoint(object sender, EventArgs e) {
            Global.settingTarget = Global.gameProperties.map.selectedObject;
        }

        /// <summary>
        /// Adds a quarter turn each time, so a button cycles through 0, π/2, π and 3π/2.
        /// </summary>
        private void ButtonRotate(object sender, EventArgs e) {
            ((ButtonObject)Global.gameProperties.map.selectedObject).rotation += Math.PI / 2;
            // On reaching 2π, 2π is subtracted. A small positive remainder left by floating-point
            // error, below π/2, is snapped to exactly 0.
            if (((ButtonObject)Global.gameProperties.map.selectedObject).rotation >= 2 * Math.PI) {
                ((ButtonObject)Global.gameProperties.map.selectedObject).rotation -= 2 * Math.PI;
                if (((ButtonObject)Global.gameProperties.map.selectedObject).rotation > 0 &&
                    ((ButtonObject)Global.gameProperties.map.selectedObject).rotation < (Math.PI / 2))
                {
                        ((ButtonObject)Global.gameProperties.map.selectedObject).rotation = 0;
                }
            }
            game11.Invalidate();
        }

        /// <summary>
        /// Arms target linking for the selected button; ButtonRemoveTarget does the same through
        /// Global.removingTarget.
        /// </summary>
        private void ButtonSetTarget(object sender, EventArgs e) {
            Global.settingTarget = Global.gameProperties.map.selectedObject;
        }

        private void ButtonRemoveTarget(object sender, EventArgs e) {
            Global.removingTarget = Global.gameProperties.map.selectedObject;
        }
        
        private void PopupInsertWildcard(object sender, EventArgs e) {
            if (popupWildcardList.Text != "") {
                // For example, choosing "jump" appends " {control.jump}". The text change then
                // reaches the trigger through objpanel_PopupSetText, and an empty choice adds
                // nothing.
                objpanelPopup_text.Text += " {control." + popupWildcardList.Text + "}";
                objpanelPopup_text.Invalidate();
            }
        }

        #endregion

        #region Tools
        /// <summary>
        /// Opens the photo processor as a modal dialog; nothing is read back from it here.
        /// </summary>
        private void ProcessPopupsItem(object sender, EventArgs e) {
            PhotoProcessor popupDialog =
                new PhotoProcessor();
            popupDialog.ShowDialog();
        }
        #endregion

        #region Triangles

        /// <summary>
        /// The two check boxes act as a pair: checking one clears the other and sets triangleDir to
        /// 0 for left or 1 for right. Unchecking the checked one by clicking it leaves both cleared
        /// and triangleDir unchanged.
        /// </summary>
        private void TriangleLeft(object sender, System.EventArgs e) {
            if (leftTriangle.Checked) {
                rightTriangle.Checked = false;
                Global.triangleDir = 0;
            }
        }

        private void TriangleRight(object sender, System.EventArgs e) {
            if (rightTriangle.Checked) {
                leftTriangle.Checked = false;
                Global.triangleDir = 1;
            }
        }
        #endregion

        #region EditItems

        private void DoMapTheme(object sender, EventArgs e) {
            MapTheme themer = new MapTheme();
            themer.ShowDialog();
        }

        /// <summary>
        /// Registers .cmb files for the current user only, under HKEY_CURRENT_USER, so no
        /// administrator rights are needed.
        /// </summary>
        private void AssociateFiles(object sender, EventArgs e) {
            RegistryKey baseKey = Registry.CurrentUser.CreateSubKey(
                "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.cmb");
            
            // Any per-user UserChoice under Explorer's FileExts entry is deleted first, since
            // Explorer prefers it over the class written below. The false argument avoids an
            // exception when the key is missing.
            baseKey.DeleteSubKey("UserChoice", false);


            RegistryKey FileTypeKey = Registry.CurrentUser.CreateSubKey("Software\\Classes\\.cmb");
            // The default value names the class whose DefaultIcon and shell\open\command keys are
            // created next. The icon is co_doc.ico, taken from the executable's folder.
            FileTypeKey.SetValue("", "cameraobscura.cmb");

            RegistryKey DefaultIconKey = FileTypeKey.CreateSubKey("DefaultIcon");
            DefaultIconKey.SetValue("", '"' + Path.Combine(
                Path.GetDirectoryName(Application.ExecutablePath), "co_doc.ico") + '"');

            RegistryKey ShellKey = FileTypeKey.CreateSubKey("shell");
            RegistryKey OpenKey = ShellKey.CreateSubKey("open");
            RegistryKey OpenCommandKey = OpenKey.CreateSubKey("command");
            OpenCommandKey.SetValue("", '"' + Application.ExecutablePath + "\" \"%1\"");

            OpenCommandKey.Close();
            OpenKey.Close();
            ShellKey.Close();
            DefaultIconKey.Close();
            FileTypeKey.Close();
            baseKey.Close();

            MessageBox.Show("Map files (*.cmb) associated.", "File Association Complete",
                MessageBoxButtons.OK);
        }

        private void CenterView(object sender, EventArgs e) {
            // Places the map's middle at the view origin using 64 pixels per tile; for example, a
            // 100 by 60 map gives an offset of (-3200, -1920).
            game11.SetViewOffset(
                new Vector2(
                    -Global.gameProperties.map.Width * 64 / 2,
                    -Global.gameProperties.map.Height * 64 / 2
                ));

            game11.Invalidate();
        }

        private void AttachButtonToPlat(object sender, EventArgs e) {
            Global.settingTarget2 = Global.gameProperties.map.selectedObject;
        }

        /// <summary>
        /// Hooked to the View menu toggles. It pushes the map's background layers and offset into
        /// ThemeManager.background before redrawing, so the background reflects the map's current
        /// settings.
        /// </summary>
        public void InvalidateGame(object sender, EventArgs e) {
            ThemeManager.background.SetLayers(Global.gameProperties.map.background);
            ThemeManager.background.SetOffset(Global.gameProperties.map.backgroundOffset);

            game11.Invalidate();
        }

        /// <summary>
        /// The editor is modeless and only one instance is allowed; a second click while it is open
        /// does nothing.
        /// </summary>
        private void EditBackground(object sender, EventArgs e) {
            if (bgform == null) {
                bgform = new BackgroundEditor();
                bgform.Show();
                bgform.FormClosed += EndBackgroundEdit;
            }
        }

        /// <summary>
        /// Copies the offset and layers into the map, and marks it unsaved, only when the editor
        /// closed with OK. Clearing bgform lets EditBackground open a new editor later.
        /// </summary>
        private void EndBackgroundEdit(object sender, FormClosedEventArgs e) {
            if (bgform.DialogResult == DialogResult.OK) {
                Global.gameProperties.map.backgroundOffset = new Vector2(bgform.OffsetX, bgform.OffsetY);
                Global.gameProperties.map.background = bgform.Layers;
                Global.gameProperties.map.unsavedChanges = true;
            }

            bgform = null;

            game11.Invalidate();
        }
        #endregion

        #region Images

        /// <summary>
        /// Several resize events are wired here and all only set the flag; the reload is deferred
        /// to OnPaintMain.
        /// </summary>
        private void Resized(object sender, EventArgs e) {
            refreshBgView = true;
        }

        /// <summary>
        /// Enum.GetNames returns names sorted by underlying value, so each item's index equals its
        /// enum value when the values run 0, 1, 2 and so on. Calling this twice would duplicate the
        /// items.
        /// </summary>
        private void InitializeTypes(object sender, ControlEventArgs e) {
            foreach (string type in System.Enum.GetNames(typeof(MapLoader.EnemyType))) {
                spawnerEnemyType.Items.Add(type);
            }
            foreach (string type in System.Enum.GetNames(typeof(MapLoader.PopupType))) {
                popupTypeComboBox1.Items.Add(type);
            }

        }

        /// <summary>
        /// Reloads the background at most once per paint, and only after a resize has set the flag.
        /// </summary>
        private void OnPaintMain(object sender, PaintEventArgs e) {
            if (refreshBgView) {
                refreshBgView = false;
                ThemeManager.ReloadBackground(false);
            }
        }

        /// <summary>
        /// These properties expose the View menu check states, which begin checked; their Click
        /// handler only triggers a redraw.
        /// </summary>
        public bool ShowTiles {
            get { return showTilesToolStripMenuItem.Checked; }
        }

        public bool ShowObjects {
            get { return showObjectsToolStripMenuItem.Checked; }
        }

        public bool ShowBackground {
            get { return showBackgroundToolStripMenuItem.Checked; }
        }

        public bool ShowGrid {
            get { return showGridToolStripMenuItem.Checked; }
        }
        #endregion

        #region ScrollBars

        void ScrollChanged(object sender, EventArgs e) {
            // Scroll values are in tiles and the offset is in negative pixels; for example,
            // horizontal 3 and vertical 2 give (-192, -128). Both bars share this handler, so both
            // axes are rebuilt from both bars.
            Game1.viewoffset = -new Vector2(hScrollBar1.Value * 64, vScrollBar1.Value * 64);
            game11.Invalidate();
        }

        /// <summary>
        /// Maximum is set before Value, because a ScrollBar rejects a Value outside its Minimum to
        /// Maximum range.
        /// </summary>
        public void UpdateScrollbars() {
            vScrollBar1.Maximum = Global.gameProperties.map.Height;
            hScrollBar1.Maximum = Global.gameProperties.map.Width;

            // Converts the pixel offset back to tiles and clamps it to the map size; for example,
            // an offset Y of -320 gives 5, and a positive offset gives 0.
            vScrollBar1.Value = (int)MathHelper.Clamp(-Game1.viewoffset.Y / 64, 0, Global.gameProperties.map.Height);
            hScrollBar1.Value = (int)MathHelper.Clamp(-Game1.viewoffset.X / 64, 0, Global.gameProperties.map.Width);

            vScrollBar1.Invalidate();
            hScrollBar1.Invalidate();
        }
        #endregion

        void TileContextFlood(object sender, EventArgs e) {
            // The fill position comes from the context menu's top-left corner, converted to map
            // coordinates by Map.ConvertToMap.
            Vector2 actual = Map.ConvertToMap(new Vector2(tileContextMenuStrip1.Bounds.Left, tileContextMenuStrip1.Bounds.Top));

            Global.gameProperties.map.Flood((int)actual.X, (int)actual.Y);

            game11.Invalidate();
        }
        void UpdateAllMap(object sender, EventArgs e) {
            Global.gameProperties.map.tiles.UpdateGroup();
            // Unlike the panel handlers below, this command marks the map as changed.
            Global.gameProperties.map.unsavedChanges = true;
            game11.Invalidate();
        }
        /// <summary>
        /// This and the following panel handlers ignore the event unless the selected object has
        /// the matching type, so they also do nothing while the panels are being filled for another
        /// kind of object.
        /// </summary>
        void doorZoneDirChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is DoorZoneObject) {
                if (objpanelDoorZoneExRight.Checked) {
                    ((DoorZoneObject)Global.gameProperties.map.selectedObject).exitsRight = true;
                } else {
                    ((DoorZoneObject)Global.gameProperties.map.selectedObject).exitsRight = false;
                }
            }
        }
        void aiwpTypeChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is AIWaypointObject) {
                if (aiwpStart.Checked) {
                    ((AIWaypointObject)Global.gameProperties.map.selectedObject).type = AIWaypointType.START;
                } else {
                    ((AIWaypointObject)Global.gameProperties.map.selectedObject).type = AIWaypointType.END;
                }
            }
        }
        void DrawTrackChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is MovingPlatformObject) {
                ((MovingPlatformObject)Global.gameProperties.map.selectedObject).drawTrack =
                    trackVisibleCheckbox.Checked;
            }
        }
        void popupTypeChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is PopupTrigger) {
                ((PopupTrigger)Global.gameProperties.map.selectedObject).popupType = (PopupType)popupTypeComboBox1.SelectedIndex;
            }
        }
        void spawnerIntervalChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is SpawnerObject) {
                ((SpawnerObject)Global.gameProperties.map.selectedObject).interval = (float)spawnerInterval.Value;
            }

        }
        void spawnerChildrenChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is SpawnerObject) {
                ((SpawnerObject)Global.gameProperties.map.selectedObject).maxChildren = (int)spawnerChildren.Value;
            }

        }
        void spawnerTypeChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is SpawnerObject) {
                ((SpawnerObject)Global.gameProperties.map.selectedObject).type = (EnemyType)spawnerEnemyType.SelectedIndex;
            }

        }

        void FlipEnemy(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is EnemyObject) {
                ((EnemyObject)Global.gameProperties.map.selectedObject).startsRight =
                    !((EnemyObject)Global.gameProperties.map.selectedObject).startsRight;
                game11.Invalidate();
            }
        }

        /// <summary>
        /// The displayed value is multiplied back by 64 and truncated toward zero; for example,
        /// 1.01 becomes 64.64 and is stored as 64, which later displays as 1.00.
        /// </summary>
        void ChangeWarpSpeed(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is MovingPlatformWaypoint) {
                ((MovingPlatformWaypoint)Global.gameProperties.map.selectedObject).velocity =
                    (int)(movingPlatformSpeed.Value * 64);
            }
        }

        void CounterweightCheckedChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is MovingPlatformObject) {
                ((MovingPlatformObject)Global.gameProperties.map.selectedObject).counterweight =
                    objpanelmp_counterweightcheck.Checked;
            }
        }

        void DoorVisibleChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is DoorObject) {
                ((DoorObject)Global.gameProperties.map.selectedObject).isVisible =
                    doorVisible.Checked;
            }
        }


        void ButtonStartsChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is ButtonObject) {
                ((ButtonObject)Global.gameProperties.map.selectedObject).startState =
                    objpanelButton_start.Checked;
            }
        }

        /// <summary>
        /// The new type comes from the radio button that raised the event. Any button other than
        /// the first three maps to WeightSwitch, and the static selectedType is kept equal to the
        /// object's type.
        /// </summary>
        void ButtonTypeChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is ButtonObject) {
                var control = (RadioButton)sender;
                var button = (ButtonObject)Global.gameProperties.map.selectedObject;
                
                if (control == objpanelButton_singlePush) {
                    button.type = ButtonType.SinglePress;
                } else if (control == objpanelButton_toggle) {
                    button.type = ButtonType.Toggle;
                } else if (control == objpanelButton_repeatPush) {
                    button.type = ButtonType.RepeatedPress;
                } else {
                    button.type = ButtonType.WeightSwitch;
                }
                ButtonObject.selectedType = button.type;
            }
        }

        /// <summary>
        /// Fires on every keystroke and on wildcard inserts, passing the whole text to setText each
        /// time.
        /// </summary>
        void objpanel_PopupSetText(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is PopupTrigger) {
                (Global.gameProperties.map.selectedObject as PopupTrigger)
                    .setText(objpanelPopup_text.Text);
            }
        }
        void spawnDirChanged(object sender, System.EventArgs e) {
            if (Global.gameProperties.map.selectedObject is SpawnerObject) {
                ((SpawnerObject)Global.gameProperties.map.selectedObject).startsLeft =
                    spawnerStartsLeft.Checked;
            }
        }

        /// <summary>
        /// Removes all of the selected button's targets at once, which ButtonRemoveTarget does not
        /// do.
        /// </summary>
        void button2_Click(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is ButtonObject) {
                ((ButtonObject)Global.gameProperties.map.selectedObject).targets.Clear();
                game11.Invalidate();
            }
        }

        /// <summary>
        /// The null check lets the handler return when no map exists yet, as when the image list is
        /// first filled. The stored key is the file name without extension, as listed in the
        /// constructor.
        /// </summary>
        void ImageObjectImageChange(object sender, EventArgs e) {
            if(Global.gameProperties.map == null) {
                return;
            }
            if(Global.gameProperties.map.selectedObject is ImageObject) {
                ((ImageObject)Global.gameProperties.map.selectedObject).textureKey =
                    (string)objpanelImageImages.SelectedValue;
                game11.Invalidate();
            }
        }
        void ImageFlipXChanged(object sender, EventArgs e) {
        if (Global.gameProperties.map.selectedObject is ImageObject) {
                ((ImageObject)Global.gameProperties.map.selectedObject).flipx = 
                    objpanelImageFlipX.Checked;
                game11.Invalidate();
            }
        }
        void ImageFlipYChanged(object sender, EventArgs e) {
        if (Global.gameProperties.map.selectedObject is ImageObject) {
                ((ImageObject)Global.gameProperties.map.selectedObject).flipy =
                    objpanelImageFlipY.Checked;
                game11.Invalidate();
            }
        }
        /// <summary>
        /// Both radio buttons call this; Foreground's checked state alone decides the value, so
        /// either event gives the same result.
        /// </summary>
        void ImageForeBackChanged(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is ImageObject) {
                ((ImageObject)Global.gameProperties.map.selectedObject).foreground =
                    objpanelImageForeground.Checked;
            }
        }

        /// <summary>
        /// Reports how many references RemoveOrphans cleared, as returned by that call.
        /// </summary>
        void RemoveOrphanedTargets(object sender, EventArgs e) {
            MessageBox.Show("Cleaned " + Global.gameProperties.map.RemoveOrphans() + " references.",
                "Orphans", MessageBoxButtons.OK);
        }

        void ChangePlatformWarp(object sender, EventArgs e) {
            if (Global.gameProperties.map.selectedObject is MovingPlatformWaypoint) {
                ((MovingPlatformWaypoint)Global.gameProperties.map.selectedObject).warps = movingPlatformWarps.Checked;
            }
        }

        /// <summary>
        /// Both share commands open a modeless SteamSubmit form in a different mode, level pack or
        /// localization.
        /// </summary>
        void sharePackageMenuItem_Click(object sender, EventArgs e) {
            new SteamSubmit(SteamSubmit.Type.LEVEL_PACK).Show();
        }

        void shareLanguageMenuItem_Click(object sender, EventArgs e) {
            new SteamSubmit(SteamSubmit.Type.LOCALIZATION).Show();
        }

        /// <summary>
        /// Both help commands open a fixed web page through the shell's default handler for the
        /// address.
        /// </summary>
        void manualOnlineToolStripMenuItem_Click(object sender, EventArgs e) {
            ProcessStartInfo sInfo = new ProcessStartInfo("http://steamcommunity.com/sharedfiles/filedetails/?id=371645262");
            Process.Start(sInfo);
        }

        void sharingOnlineToolStripMenuItem_Click(object sender, EventArgs e) {
            ProcessStartInfo sInfo = new ProcessStartInfo("http://steamcommunity.com/sharedfiles/filedetails/?id=369649759");
            Process.Start(sInfo);
        }

        /// <summary>
        /// The dialog starts at the application folder and cannot create new folders.
        /// ReversePopulate is run on the chosen folder only when the user confirms.
        /// </summary>
        void reversePopupsToolStripMenuItem_Click(object sender, EventArgs e) {
            FolderBrowserDialog selectFolderDialog = new FolderBrowserDialog();
            selectFolderDialog.ShowNewFolderButton = false;
            selectFolderDialog.Description = "Select Levels folder:";
            selectFolderDialog.SelectedPath = Application.StartupPath;
            if (selectFolderDialog.ShowDialog() == DialogResult.OK) {
                string errorMessage = PhotoProcessLogic.ReversePopulate(selectFolderDialog.SelectedPath);
                // A null or empty message means success and shows nothing; any other text is shown
                // as an error.
                if (!string.IsNullOrEmpty(errorMessage)) {
                    MessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
