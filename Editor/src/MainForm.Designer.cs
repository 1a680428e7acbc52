namespace Editor
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.sharePackageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shareLanguageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.resizeMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mapThemeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backgroundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateAllTilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.associateFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centerOnMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.showTilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showObjectsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showBackgroundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.processPopupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reversePopupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manualOnlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sharingOnlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modeTab = new System.Windows.Forms.TabControl();
            this.tabTilePage = new System.Windows.Forms.TabPage();
            this.backgroundCheckBox = new System.Windows.Forms.CheckBox();
            this.tilesetsListBox = new System.Windows.Forms.ListBox();
            this.listTilesetBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.trianglePanel = new System.Windows.Forms.Panel();
            this.rightTriangle = new System.Windows.Forms.CheckBox();
            this.leftTriangle = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tabObjectPage = new System.Windows.Forms.TabPage();
            this.addObjectButton = new System.Windows.Forms.Button();
            this.objectsListBox = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.objpanelWaypoint = new System.Windows.Forms.Panel();
            this.movingPlatformWarps = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.movingPlatformSpeed = new System.Windows.Forms.NumericUpDown();
            this.objpanelWaypoint_Next = new System.Windows.Forms.Button();
            this.objpanelPlatform = new System.Windows.Forms.Panel();
            this.objpanelmp_counterweightcheck = new System.Windows.Forms.CheckBox();
            this.trackVisibleCheckbox = new System.Windows.Forms.CheckBox();
            this.objpanelPlatform_Set = new System.Windows.Forms.Button();
            this.objpanelButton = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.objpanelButton_rotate = new System.Windows.Forms.Button();
            this.objpanelButton_setTarget = new System.Windows.Forms.Button();
            this.objpanelButton_removeTarget = new System.Windows.Forms.Button();
            this.objpanelButton_TypeSelection = new System.Windows.Forms.GroupBox();
            this.objpanelButton_singlePush = new System.Windows.Forms.RadioButton();
            this.objpanelButton_toggle = new System.Windows.Forms.RadioButton();
            this.objpanelButton_repeatPush = new System.Windows.Forms.RadioButton();
            this.objpanelButton_weightSwitch = new System.Windows.Forms.RadioButton();
            this.objpanelButton_start = new System.Windows.Forms.CheckBox();
            this.objpanelLightZone = new System.Windows.Forms.Panel();
            this.objpanelAIWP = new System.Windows.Forms.Panel();
            this.aiwpEnd = new System.Windows.Forms.RadioButton();
            this.aiwpStart = new System.Windows.Forms.RadioButton();
            this.objpanelDoorZone = new System.Windows.Forms.Panel();
            this.objpanelDoorZoneExRight = new System.Windows.Forms.RadioButton();
            this.objpanelDoorZoneExLeft = new System.Windows.Forms.RadioButton();
            this.objpanelPopup = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.popupTypeComboBox1 = new System.Windows.Forms.ComboBox();
            this.popupWildcardButton = new System.Windows.Forms.Button();
            this.popupWildcardList = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.objpanelPopup_text = new System.Windows.Forms.TextBox();
            this.objpanelEnemy = new System.Windows.Forms.Panel();
            this.objpanelEnemy_flip = new System.Windows.Forms.Button();
            this.objpanelSpawner = new System.Windows.Forms.Panel();
            this.spawnerStartRight = new System.Windows.Forms.RadioButton();
            this.spawnerStartsLeft = new System.Windows.Forms.RadioButton();
            this.spawnerChildren = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.spawnerInterval = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.spawnerEnemyType = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.objpanelDoor = new System.Windows.Forms.Panel();
            this.doorVisible = new System.Windows.Forms.CheckBox();
            this.objpanelImage = new System.Windows.Forms.Panel();
            this.objpanelImageBackground = new System.Windows.Forms.RadioButton();
            this.objpanelImageForeground = new System.Windows.Forms.RadioButton();
            this.objpanelImageFlipY = new System.Windows.Forms.CheckBox();
            this.objpanelImageFlipX = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.objpanelImageImages = new System.Windows.Forms.ComboBox();
            this.game11 = new Editor.Game1();
            this.tileContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.fillToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.objContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.menuStrip1.SuspendLayout();
            this.modeTab.SuspendLayout();
            this.tabTilePage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.listTilesetBindingSource)).BeginInit();
            this.trianglePanel.SuspendLayout();
            this.tabObjectPage.SuspendLayout();
            this.objpanelWaypoint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.movingPlatformSpeed)).BeginInit();
            this.objpanelPlatform.SuspendLayout();
            this.objpanelButton.SuspendLayout();
            this.objpanelButton_TypeSelection.SuspendLayout();
            this.objpanelAIWP.SuspendLayout();
            this.objpanelDoorZone.SuspendLayout();
            this.objpanelPopup.SuspendLayout();
            this.objpanelEnemy.SuspendLayout();
            this.objpanelSpawner.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spawnerChildren)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spawnerInterval)).BeginInit();
            this.objpanelDoor.SuspendLayout();
            this.objpanelImage.SuspendLayout();
            this.tileContextMenuStrip1.SuspendLayout();
            this.objContextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(662, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator5,
            this.sharePackageMenuItem,
            this.shareLanguageMenuItem,
            this.toolStripSeparator1,
            this.quitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.newToolStripMenuItem.Text = "New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.NewMap);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.openToolStripMenuItem.Text = "Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.OpenMap);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.SaveMap);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.S)));
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.saveAsToolStripMenuItem.Text = "Save As";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.SaveAs);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(183, 6);
            // 
            // sharePackageMenuItem
            // 
            this.sharePackageMenuItem.Name = "sharePackageMenuItem";
            this.sharePackageMenuItem.Size = new System.Drawing.Size(186, 22);
            this.sharePackageMenuItem.Text = "Share a Package";
            this.sharePackageMenuItem.Click += new System.EventHandler(this.sharePackageMenuItem_Click);
            // 
            // shareLanguageMenuItem
            // 
            this.shareLanguageMenuItem.Name = "shareLanguageMenuItem";
            this.shareLanguageMenuItem.Size = new System.Drawing.Size(186, 22);
            this.shareLanguageMenuItem.Text = "Share a Localization";
            this.shareLanguageMenuItem.Click += new System.EventHandler(this.shareLanguageMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(183, 6);
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            this.quitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
            this.quitToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.quitToolStripMenuItem.Text = "Exit";
            this.quitToolStripMenuItem.Click += new System.EventHandler(this.ExitMap);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem,
            this.toolStripSeparator3,
            this.resizeMapToolStripMenuItem,
            this.mapThemeToolStripMenuItem,
            this.backgroundToolStripMenuItem,
            this.updateAllTilesToolStripMenuItem,
            this.toolStripMenuItem1,
            this.toolStripSeparator2,
            this.associateFilesToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.DropDownOpening += new System.EventHandler(this.UpdateEditDropdown);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteObject);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(212, 6);
            // 
            // resizeMapToolStripMenuItem
            // 
            this.resizeMapToolStripMenuItem.Name = "resizeMapToolStripMenuItem";
            this.resizeMapToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.resizeMapToolStripMenuItem.Text = "Resize Map";
            this.resizeMapToolStripMenuItem.Click += new System.EventHandler(this.CallMapResize);
            // 
            // mapThemeToolStripMenuItem
            // 
            this.mapThemeToolStripMenuItem.Name = "mapThemeToolStripMenuItem";
            this.mapThemeToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.mapThemeToolStripMenuItem.Text = "Map Theme";
            this.mapThemeToolStripMenuItem.Click += new System.EventHandler(this.DoMapTheme);
            // 
            // backgroundToolStripMenuItem
            // 
            this.backgroundToolStripMenuItem.Name = "backgroundToolStripMenuItem";
            this.backgroundToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.backgroundToolStripMenuItem.Text = "Background";
            this.backgroundToolStripMenuItem.Click += new System.EventHandler(this.EditBackground);
            // 
            // updateAllTilesToolStripMenuItem
            // 
            this.updateAllTilesToolStripMenuItem.Name = "updateAllTilesToolStripMenuItem";
            this.updateAllTilesToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.updateAllTilesToolStripMenuItem.Text = "Update All Tiles";
            this.updateAllTilesToolStripMenuItem.Click += new System.EventHandler(this.UpdateAllMap);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(215, 22);
            this.toolStripMenuItem1.Text = "Remove Orphaned Targets";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.RemoveOrphanedTargets);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(212, 6);
            // 
            // associateFilesToolStripMenuItem
            // 
            this.associateFilesToolStripMenuItem.Name = "associateFilesToolStripMenuItem";
            this.associateFilesToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.associateFilesToolStripMenuItem.Text = "Associate Files";
            this.associateFilesToolStripMenuItem.Click += new System.EventHandler(this.AssociateFiles);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.centerOnMapToolStripMenuItem,
            this.toolStripSeparator4,
            this.showTilesToolStripMenuItem,
            this.showObjectsToolStripMenuItem,
            this.showBackgroundToolStripMenuItem,
            this.showGridToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // centerOnMapToolStripMenuItem
            // 
            this.centerOnMapToolStripMenuItem.Name = "centerOnMapToolStripMenuItem";
            this.centerOnMapToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.centerOnMapToolStripMenuItem.Text = "Center on Map";
            this.centerOnMapToolStripMenuItem.Click += new System.EventHandler(this.CenterView);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(167, 6);
            // 
            // showTilesToolStripMenuItem
            // 
            this.showTilesToolStripMenuItem.Checked = true;
            this.showTilesToolStripMenuItem.CheckOnClick = true;
            this.showTilesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showTilesToolStripMenuItem.Name = "showTilesToolStripMenuItem";
            this.showTilesToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.showTilesToolStripMenuItem.Text = "Show Tiles";
            this.showTilesToolStripMenuItem.Click += new System.EventHandler(this.InvalidateGame);
            // 
            // showObjectsToolStripMenuItem
            // 
            this.showObjectsToolStripMenuItem.Checked = true;
            this.showObjectsToolStripMenuItem.CheckOnClick = true;
            this.showObjectsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showObjectsToolStripMenuItem.Name = "showObjectsToolStripMenuItem";
            this.showObjectsToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.showObjectsToolStripMenuItem.Text = "Show Objects";
            this.showObjectsToolStripMenuItem.Click += new System.EventHandler(this.InvalidateGame);
            // 
            // showBackgroundToolStripMenuItem
            // 
            this.showBackgroundToolStripMenuItem.Checked = true;
            this.showBackgroundToolStripMenuItem.CheckOnClick = true;
            this.showBackgroundToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showBackgroundToolStripMenuItem.Name = "showBackgroundToolStripMenuItem";
            this.showBackgroundToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.showBackgroundToolStripMenuItem.Text = "Show Background";
            this.showBackgroundToolStripMenuItem.Click += new System.EventHandler(this.InvalidateGame);
            // 
            // showGridToolStripMenuItem
            // 
            this.showGridToolStripMenuItem.Checked = true;
            this.showGridToolStripMenuItem.CheckOnClick = true;
            this.showGridToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showGridToolStripMenuItem.Name = "showGridToolStripMenuItem";
            this.showGridToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.showGridToolStripMenuItem.Text = "Show Grid";
            this.showGridToolStripMenuItem.Click += new System.EventHandler(this.InvalidateGame);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.processPopupsToolStripMenuItem,
            this.reversePopupsToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // processPopupsToolStripMenuItem
            // 
            this.processPopupsToolStripMenuItem.Name = "processPopupsToolStripMenuItem";
            this.processPopupsToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.processPopupsToolStripMenuItem.Text = "Process Popups";
            this.processPopupsToolStripMenuItem.Click += new System.EventHandler(this.ProcessPopupsItem);
            // 
            // reversePopupsToolStripMenuItem
            // 
            this.reversePopupsToolStripMenuItem.Name = "reversePopupsToolStripMenuItem";
            this.reversePopupsToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.reversePopupsToolStripMenuItem.Text = "Reverse Popups";
            this.reversePopupsToolStripMenuItem.Click += new System.EventHandler(this.reversePopupsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.manualOnlineToolStripMenuItem,
            this.sharingOnlineToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // manualOnlineToolStripMenuItem
            // 
            this.manualOnlineToolStripMenuItem.Name = "manualOnlineToolStripMenuItem";
            this.manualOnlineToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F1)));
            this.manualOnlineToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.manualOnlineToolStripMenuItem.Text = "Manual (Online)";
            this.manualOnlineToolStripMenuItem.Click += new System.EventHandler(this.manualOnlineToolStripMenuItem_Click);
            // 
            // sharingOnlineToolStripMenuItem
            // 
            this.sharingOnlineToolStripMenuItem.Name = "sharingOnlineToolStripMenuItem";
            this.sharingOnlineToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.sharingOnlineToolStripMenuItem.Text = "Sharing (Online)";
            this.sharingOnlineToolStripMenuItem.Click += new System.EventHandler(this.sharingOnlineToolStripMenuItem_Click);
            // 
            // modeTab
            // 
            this.modeTab.Controls.Add(this.tabTilePage);
            this.modeTab.Controls.Add(this.tabObjectPage);
            this.modeTab.Dock = System.Windows.Forms.DockStyle.Left;
            this.modeTab.Location = new System.Drawing.Point(0, 24);
            this.modeTab.Name = "modeTab";
            this.modeTab.SelectedIndex = 0;
            this.modeTab.Size = new System.Drawing.Size(200, 464);
            this.modeTab.TabIndex = 2;
            this.modeTab.SelectedIndexChanged += new System.EventHandler(this.OnSwitchMode);
            // 
            // tabTilePage
            // 
            this.tabTilePage.Controls.Add(this.backgroundCheckBox);
            this.tabTilePage.Controls.Add(this.tilesetsListBox);
            this.tabTilePage.Controls.Add(this.label1);
            this.tabTilePage.Controls.Add(this.trianglePanel);
            this.tabTilePage.Location = new System.Drawing.Point(4, 22);
            this.tabTilePage.Name = "tabTilePage";
            this.tabTilePage.Padding = new System.Windows.Forms.Padding(3);
            this.tabTilePage.Size = new System.Drawing.Size(192, 438);
            this.tabTilePage.TabIndex = 0;
            this.tabTilePage.Text = "Tiles";
            this.tabTilePage.UseVisualStyleBackColor = true;
            this.tabTilePage.Enter += new System.EventHandler(this.UpdateTilesetsList);
            // 
            // backgroundCheckBox
            // 
            this.backgroundCheckBox.AutoSize = true;
            this.backgroundCheckBox.Location = new System.Drawing.Point(12, 265);
            this.backgroundCheckBox.Name = "backgroundCheckBox";
            this.backgroundCheckBox.Size = new System.Drawing.Size(95, 17);
            this.backgroundCheckBox.TabIndex = 3;
            this.backgroundCheckBox.Text = "Is Background";
            this.backgroundCheckBox.UseVisualStyleBackColor = true;
            // 
            // tilesetsListBox
            // 
            this.tilesetsListBox.DataSource = this.listTilesetBindingSource;
            this.tilesetsListBox.FormattingEnabled = true;
            this.tilesetsListBox.Location = new System.Drawing.Point(12, 24);
            this.tilesetsListBox.Name = "tilesetsListBox";
            this.tilesetsListBox.Size = new System.Drawing.Size(174, 238);
            this.tilesetsListBox.TabIndex = 1;
            this.tilesetsListBox.SelectedIndexChanged += new System.EventHandler(this.SelectedTileset);
            // 
            // listTilesetBindingSource
            // 
            this.listTilesetBindingSource.DataSource = typeof(Tilesets.Tileset);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Tilesets";
            // 
            // trianglePanel
            // 
            this.trianglePanel.Controls.Add(this.rightTriangle);
            this.trianglePanel.Controls.Add(this.leftTriangle);
            this.trianglePanel.Controls.Add(this.label4);
            this.trianglePanel.Location = new System.Drawing.Point(12, 288);
            this.trianglePanel.Name = "trianglePanel";
            this.trianglePanel.Size = new System.Drawing.Size(174, 100);
            this.trianglePanel.TabIndex = 2;
            this.trianglePanel.Visible = false;
            // 
            // rightTriangle
            // 
            this.rightTriangle.Appearance = System.Windows.Forms.Appearance.Button;
            this.rightTriangle.AutoSize = true;
            this.rightTriangle.Location = new System.Drawing.Point(32, 16);
            this.rightTriangle.Name = "rightTriangle";
            this.rightTriangle.Size = new System.Drawing.Size(23, 23);
            this.rightTriangle.TabIndex = 6;
            this.rightTriangle.Text = ">";
            this.rightTriangle.UseVisualStyleBackColor = true;
            this.rightTriangle.CheckedChanged += new System.EventHandler(this.TriangleRight);
            // 
            // leftTriangle
            // 
            this.leftTriangle.Appearance = System.Windows.Forms.Appearance.Button;
            this.leftTriangle.AutoSize = true;
            this.leftTriangle.Checked = true;
            this.leftTriangle.CheckState = System.Windows.Forms.CheckState.Checked;
            this.leftTriangle.Location = new System.Drawing.Point(3, 16);
            this.leftTriangle.Name = "leftTriangle";
            this.leftTriangle.Size = new System.Drawing.Size(23, 23);
            this.leftTriangle.TabIndex = 4;
            this.leftTriangle.Text = "<";
            this.leftTriangle.UseVisualStyleBackColor = true;
            this.leftTriangle.CheckedChanged += new System.EventHandler(this.TriangleLeft);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(90, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Triangle Direction";
            // 
            // tabObjectPage
            // 
            this.tabObjectPage.Controls.Add(this.addObjectButton);
            this.tabObjectPage.Controls.Add(this.objectsListBox);
            this.tabObjectPage.Controls.Add(this.label2);
            this.tabObjectPage.Controls.Add(this.objpanelWaypoint);
            this.tabObjectPage.Controls.Add(this.objpanelPlatform);
            this.tabObjectPage.Controls.Add(this.objpanelButton);
            this.tabObjectPage.Controls.Add(this.objpanelLightZone);
            this.tabObjectPage.Controls.Add(this.objpanelAIWP);
            this.tabObjectPage.Controls.Add(this.objpanelDoorZone);
            this.tabObjectPage.Controls.Add(this.objpanelPopup);
            this.tabObjectPage.Controls.Add(this.objpanelEnemy);
            this.tabObjectPage.Controls.Add(this.objpanelSpawner);
            this.tabObjectPage.Controls.Add(this.objpanelDoor);
            this.tabObjectPage.Controls.Add(this.objpanelImage);
            this.tabObjectPage.Location = new System.Drawing.Point(4, 22);
            this.tabObjectPage.Name = "tabObjectPage";
            this.tabObjectPage.Padding = new System.Windows.Forms.Padding(3);
            this.tabObjectPage.Size = new System.Drawing.Size(192, 438);
            this.tabObjectPage.TabIndex = 1;
            this.tabObjectPage.Text = "Objects";
            this.tabObjectPage.UseVisualStyleBackColor = true;
            // 
            // addObjectButton
            // 
            this.addObjectButton.Location = new System.Drawing.Point(12, 165);
            this.addObjectButton.Name = "addObjectButton";
            this.addObjectButton.Size = new System.Drawing.Size(75, 23);
            this.addObjectButton.TabIndex = 2;
            this.addObjectButton.Text = "Add Object";
            this.addObjectButton.UseVisualStyleBackColor = true;
            this.addObjectButton.Click += new System.EventHandler(this.AddObject);
            // 
            // objectsListBox
            // 
            this.objectsListBox.AllowDrop = true;
            this.objectsListBox.FormattingEnabled = true;
            this.objectsListBox.Items.AddRange(new object[] {
            "start door",
            "end door",
            "end door zone",
            "walker enemy",
            "pacer enemy",
            "flyer enemy",
            "climber enemy",
            "image",
            "button",
            "moving platform",
            "moving platform waypoint",
            "popup trigger",
            "light zone",
            "spawner",
            "checkpoint",
            "ai waypoint"});
            this.objectsListBox.Location = new System.Drawing.Point(12, 24);
            this.objectsListBox.Name = "objectsListBox";
            this.objectsListBox.Size = new System.Drawing.Size(174, 134);
            this.objectsListBox.TabIndex = 1;
            this.objectsListBox.DoubleClick += new System.EventHandler(this.AddObject);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Objects";
            // 
            // objpanelWaypoint
            // 
            this.objpanelWaypoint.Controls.Add(this.movingPlatformWarps);
            this.objpanelWaypoint.Controls.Add(this.label5);
            this.objpanelWaypoint.Controls.Add(this.movingPlatformSpeed);
            this.objpanelWaypoint.Controls.Add(this.objpanelWaypoint_Next);
            this.objpanelWaypoint.Location = new System.Drawing.Point(12, 194);
            this.objpanelWaypoint.Name = "objpanelWaypoint";
            this.objpanelWaypoint.Size = new System.Drawing.Size(174, 194);
            this.objpanelWaypoint.TabIndex = 7;
            this.objpanelWaypoint.Visible = false;
            // 
            // movingPlatformWarps
            // 
            this.movingPlatformWarps.AutoSize = true;
            this.movingPlatformWarps.Location = new System.Drawing.Point(10, 57);
            this.movingPlatformWarps.Name = "movingPlatformWarps";
            this.movingPlatformWarps.Size = new System.Drawing.Size(89, 17);
            this.movingPlatformWarps.TabIndex = 3;
            this.movingPlatformWarps.Text = "Warp to Next";
            this.movingPlatformWarps.UseVisualStyleBackColor = true;
            this.movingPlatformWarps.CheckedChanged += new System.EventHandler(this.ChangePlatformWarp);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 34);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(79, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Platform Speed";
            // 
            // movingPlatformSpeed
            // 
            this.movingPlatformSpeed.DecimalPlaces = 2;
            this.movingPlatformSpeed.Location = new System.Drawing.Point(92, 32);
            this.movingPlatformSpeed.Maximum = new decimal(new int[] {
            2000000000,
            0,
            0,
            0});
            this.movingPlatformSpeed.Name = "movingPlatformSpeed";
            this.movingPlatformSpeed.Size = new System.Drawing.Size(79, 20);
            this.movingPlatformSpeed.TabIndex = 1;
            this.movingPlatformSpeed.ValueChanged += new System.EventHandler(this.ChangeWarpSpeed);
            // 
            // objpanelWaypoint_Next
            // 
            this.objpanelWaypoint_Next.Location = new System.Drawing.Point(4, 4);
            this.objpanelWaypoint_Next.Name = "objpanelWaypoint_Next";
            this.objpanelWaypoint_Next.Size = new System.Drawing.Size(75, 23);
            this.objpanelWaypoint_Next.TabIndex = 0;
            this.objpanelWaypoint_Next.Text = "Set Next";
            this.objpanelWaypoint_Next.UseVisualStyleBackColor = true;
            this.objpanelWaypoint_Next.Click += new System.EventHandler(this.SetNextWaypoint);
            // 
            // objpanelPlatform
            // 
            this.objpanelPlatform.Controls.Add(this.objpanelmp_counterweightcheck);
            this.objpanelPlatform.Controls.Add(this.trackVisibleCheckbox);
            this.objpanelPlatform.Controls.Add(this.objpanelPlatform_Set);
            this.objpanelPlatform.Location = new System.Drawing.Point(12, 194);
            this.objpanelPlatform.Name = "objpanelPlatform";
            this.objpanelPlatform.Size = new System.Drawing.Size(174, 194);
            this.objpanelPlatform.TabIndex = 6;
            this.objpanelPlatform.Visible = false;
            // 
            // objpanelmp_counterweightcheck
            // 
            this.objpanelmp_counterweightcheck.AutoSize = true;
            this.objpanelmp_counterweightcheck.Location = new System.Drawing.Point(7, 52);
            this.objpanelmp_counterweightcheck.Name = "objpanelmp_counterweightcheck";
            this.objpanelmp_counterweightcheck.Size = new System.Drawing.Size(106, 17);
            this.objpanelmp_counterweightcheck.TabIndex = 4;
            this.objpanelmp_counterweightcheck.Text = "Counterweighted";
            this.objpanelmp_counterweightcheck.UseVisualStyleBackColor = true;
            this.objpanelmp_counterweightcheck.CheckedChanged += new System.EventHandler(this.CounterweightCheckedChanged);
            // 
            // trackVisibleCheckbox
            // 
            this.trackVisibleCheckbox.AutoSize = true;
            this.trackVisibleCheckbox.Location = new System.Drawing.Point(7, 34);
            this.trackVisibleCheckbox.Name = "trackVisibleCheckbox";
            this.trackVisibleCheckbox.Size = new System.Drawing.Size(82, 17);
            this.trackVisibleCheckbox.TabIndex = 1;
            this.trackVisibleCheckbox.Text = "Draw Track";
            this.trackVisibleCheckbox.UseVisualStyleBackColor = true;
            this.trackVisibleCheckbox.CheckStateChanged += new System.EventHandler(this.DrawTrackChanged);
            // 
            // objpanelPlatform_Set
            // 
            this.objpanelPlatform_Set.Location = new System.Drawing.Point(4, 4);
            this.objpanelPlatform_Set.Name = "objpanelPlatform_Set";
            this.objpanelPlatform_Set.Size = new System.Drawing.Size(110, 23);
            this.objpanelPlatform_Set.TabIndex = 0;
            this.objpanelPlatform_Set.Text = "Set First Waypoint";
            this.objpanelPlatform_Set.UseVisualStyleBackColor = true;
            this.objpanelPlatform_Set.Click += new System.EventHandler(this.SetFirstWaypoint);
            // 
            // objpanelButton
            // 
            this.objpanelButton.Controls.Add(this.button2);
            this.objpanelButton.Controls.Add(this.button1);
            this.objpanelButton.Controls.Add(this.objpanelButton_rotate);
            this.objpanelButton.Controls.Add(this.objpanelButton_setTarget);
            this.objpanelButton.Controls.Add(this.objpanelButton_removeTarget);
            this.objpanelButton.Controls.Add(this.objpanelButton_TypeSelection);
            this.objpanelButton.Controls.Add(this.objpanelButton_start);
            this.objpanelButton.Location = new System.Drawing.Point(12, 194);
            this.objpanelButton.Name = "objpanelButton";
            this.objpanelButton.Size = new System.Drawing.Size(174, 294);
            this.objpanelButton.TabIndex = 4;
            this.objpanelButton.Visible = false;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(89, 185);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 9;
            this.button2.Text = "Clear Targets";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(7, 117);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(107, 23);
            this.button1.TabIndex = 7;
            this.button1.Text = "Attach to Platform";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.AttachButtonToPlat);
            // 
            // objpanelButton_rotate
            // 
            this.objpanelButton_rotate.Location = new System.Drawing.Point(7, 146);
            this.objpanelButton_rotate.Name = "objpanelButton_rotate";
            this.objpanelButton_rotate.Size = new System.Drawing.Size(75, 23);
            this.objpanelButton_rotate.TabIndex = 4;
            this.objpanelButton_rotate.Text = "Rotate";
            this.objpanelButton_rotate.UseVisualStyleBackColor = true;
            this.objpanelButton_rotate.Click += new System.EventHandler(this.ButtonRotate);
            // 
            // objpanelButton_setTarget
            // 
            this.objpanelButton_setTarget.Location = new System.Drawing.Point(7, 185);
            this.objpanelButton_setTarget.Name = "objpanelButton_setTarget";
            this.objpanelButton_setTarget.Size = new System.Drawing.Size(75, 23);
            this.objpanelButton_setTarget.TabIndex = 5;
            this.objpanelButton_setTarget.Text = "Set Target";
            this.objpanelButton_setTarget.UseVisualStyleBackColor = true;
            this.objpanelButton_setTarget.Click += new System.EventHandler(this.ButtonSetTarget);
            // 
            // objpanelButton_removeTarget
            // 
            this.objpanelButton_removeTarget.Location = new System.Drawing.Point(7, 214);
            this.objpanelButton_removeTarget.Name = "objpanelButton_removeTarget";
            this.objpanelButton_removeTarget.Size = new System.Drawing.Size(75, 23);
            this.objpanelButton_removeTarget.TabIndex = 6;
            this.objpanelButton_removeTarget.Text = "Remove Target";
            this.objpanelButton_removeTarget.UseVisualStyleBackColor = true;
            this.objpanelButton_removeTarget.Click += new System.EventHandler(this.ButtonRemoveTarget);
            // 
            // objpanelButton_TypeSelection
            // 
            this.objpanelButton_TypeSelection.Controls.Add(this.objpanelButton_singlePush);
            this.objpanelButton_TypeSelection.Controls.Add(this.objpanelButton_toggle);
            this.objpanelButton_TypeSelection.Controls.Add(this.objpanelButton_repeatPush);
            this.objpanelButton_TypeSelection.Controls.Add(this.objpanelButton_weightSwitch);
            this.objpanelButton_TypeSelection.Location = new System.Drawing.Point(0, 0);
            this.objpanelButton_TypeSelection.Name = "objpanelButton_TypeSelection";
            this.objpanelButton_TypeSelection.Size = new System.Drawing.Size(120, 87);
            this.objpanelButton_TypeSelection.TabIndex = 8;
            this.objpanelButton_TypeSelection.TabStop = false;
            this.objpanelButton_TypeSelection.Text = "Button Type";
            // 
            // objpanelButton_singlePush
            // 
            this.objpanelButton_singlePush.AutoSize = true;
            this.objpanelButton_singlePush.Checked = true;
            this.objpanelButton_singlePush.Location = new System.Drawing.Point(17, 12);
            this.objpanelButton_singlePush.Name = "objpanelButton_singlePush";
            this.objpanelButton_singlePush.Size = new System.Drawing.Size(81, 17);
            this.objpanelButton_singlePush.TabIndex = 3;
            this.objpanelButton_singlePush.TabStop = true;
            this.objpanelButton_singlePush.Text = "Single Push";
            this.objpanelButton_singlePush.UseVisualStyleBackColor = true;
            this.objpanelButton_singlePush.CheckedChanged += new System.EventHandler(this.ButtonTypeChanged);
            // 
            // objpanelButton_toggle
            // 
            this.objpanelButton_toggle.AutoSize = true;
            this.objpanelButton_toggle.Location = new System.Drawing.Point(17, 29);
            this.objpanelButton_toggle.Name = "objpanelButton_toggle";
            this.objpanelButton_toggle.Size = new System.Drawing.Size(58, 17);
            this.objpanelButton_toggle.TabIndex = 3;
            this.objpanelButton_toggle.Text = "Toggle";
            this.objpanelButton_toggle.UseVisualStyleBackColor = true;
            this.objpanelButton_toggle.CheckedChanged += new System.EventHandler(this.ButtonTypeChanged);
            // 
            // objpanelButton_repeatPush
            // 
            this.objpanelButton_repeatPush.AutoSize = true;
            this.objpanelButton_repeatPush.Location = new System.Drawing.Point(17, 46);
            this.objpanelButton_repeatPush.Name = "objpanelButton_repeatPush";
            this.objpanelButton_repeatPush.Size = new System.Drawing.Size(99, 17);
            this.objpanelButton_repeatPush.TabIndex = 3;
            this.objpanelButton_repeatPush.Text = "Repeated Push";
            this.objpanelButton_repeatPush.UseVisualStyleBackColor = true;
            this.objpanelButton_repeatPush.CheckedChanged += new System.EventHandler(this.ButtonTypeChanged);
            // 
            // objpanelButton_weightSwitch
            // 
            this.objpanelButton_weightSwitch.AutoSize = true;
            this.objpanelButton_weightSwitch.Location = new System.Drawing.Point(17, 63);
            this.objpanelButton_weightSwitch.Name = "objpanelButton_weightSwitch";
            this.objpanelButton_weightSwitch.Size = new System.Drawing.Size(94, 17);
            this.objpanelButton_weightSwitch.TabIndex = 3;
            this.objpanelButton_weightSwitch.Text = "Weight Switch";
            this.objpanelButton_weightSwitch.UseVisualStyleBackColor = true;
            this.objpanelButton_weightSwitch.CheckedChanged += new System.EventHandler(this.ButtonTypeChanged);
            // 
            // objpanelButton_start
            // 
            this.objpanelButton_start.AutoSize = true;
            this.objpanelButton_start.Location = new System.Drawing.Point(17, 90);
            this.objpanelButton_start.Name = "objpanelButton_start";
            this.objpanelButton_start.Size = new System.Drawing.Size(76, 17);
            this.objpanelButton_start.TabIndex = 2;
            this.objpanelButton_start.Text = "Starts On?";
            this.objpanelButton_start.UseVisualStyleBackColor = true;
            this.objpanelButton_start.CheckStateChanged += new System.EventHandler(this.ButtonStartsChanged);
            // 
            // objpanelLightZone
            // 
            this.objpanelLightZone.Location = new System.Drawing.Point(12, 194);
            this.objpanelLightZone.Name = "objpanelLightZone";
            this.objpanelLightZone.Size = new System.Drawing.Size(174, 194);
            this.objpanelLightZone.TabIndex = 8;
            this.objpanelLightZone.Visible = false;
            // 
            // objpanelAIWP
            // 
            this.objpanelAIWP.Controls.Add(this.aiwpEnd);
            this.objpanelAIWP.Controls.Add(this.aiwpStart);
            this.objpanelAIWP.Location = new System.Drawing.Point(12, 194);
            this.objpanelAIWP.Name = "objpanelAIWP";
            this.objpanelAIWP.Size = new System.Drawing.Size(174, 241);
            this.objpanelAIWP.TabIndex = 13;
            this.objpanelAIWP.Visible = false;
            // 
            // aiwpEnd
            // 
            this.aiwpEnd.AutoSize = true;
            this.aiwpEnd.Location = new System.Drawing.Point(7, 27);
            this.aiwpEnd.Name = "aiwpEnd";
            this.aiwpEnd.Size = new System.Drawing.Size(44, 17);
            this.aiwpEnd.TabIndex = 1;
            this.aiwpEnd.TabStop = true;
            this.aiwpEnd.Text = "End";
            this.aiwpEnd.UseVisualStyleBackColor = true;
            this.aiwpEnd.CheckedChanged += new System.EventHandler(this.aiwpTypeChanged);
            // 
            // aiwpStart
            // 
            this.aiwpStart.AutoSize = true;
            this.aiwpStart.Location = new System.Drawing.Point(7, 7);
            this.aiwpStart.Name = "aiwpStart";
            this.aiwpStart.Size = new System.Drawing.Size(47, 17);
            this.aiwpStart.TabIndex = 0;
            this.aiwpStart.TabStop = true;
            this.aiwpStart.Text = "Start";
            this.aiwpStart.UseVisualStyleBackColor = true;
            this.aiwpStart.CheckedChanged += new System.EventHandler(this.aiwpTypeChanged);
            // 
            // objpanelDoorZone
            // 
            this.objpanelDoorZone.Controls.Add(this.objpanelDoorZoneExRight);
            this.objpanelDoorZone.Controls.Add(this.objpanelDoorZoneExLeft);
            this.objpanelDoorZone.Location = new System.Drawing.Point(12, 194);
            this.objpanelDoorZone.Name = "objpanelDoorZone";
            this.objpanelDoorZone.Size = new System.Drawing.Size(174, 208);
            this.objpanelDoorZone.TabIndex = 12;
            this.objpanelDoorZone.Visible = false;
            // 
            // objpanelDoorZoneExRight
            // 
            this.objpanelDoorZoneExRight.AutoSize = true;
            this.objpanelDoorZoneExRight.Location = new System.Drawing.Point(7, 25);
            this.objpanelDoorZoneExRight.Name = "objpanelDoorZoneExRight";
            this.objpanelDoorZoneExRight.Size = new System.Drawing.Size(70, 17);
            this.objpanelDoorZoneExRight.TabIndex = 1;
            this.objpanelDoorZoneExRight.TabStop = true;
            this.objpanelDoorZoneExRight.Text = "Exit Right";
            this.objpanelDoorZoneExRight.UseVisualStyleBackColor = true;
            this.objpanelDoorZoneExRight.CheckedChanged += new System.EventHandler(this.doorZoneDirChanged);
            // 
            // objpanelDoorZoneExLeft
            // 
            this.objpanelDoorZoneExLeft.AutoSize = true;
            this.objpanelDoorZoneExLeft.Location = new System.Drawing.Point(7, 7);
            this.objpanelDoorZoneExLeft.Name = "objpanelDoorZoneExLeft";
            this.objpanelDoorZoneExLeft.Size = new System.Drawing.Size(63, 17);
            this.objpanelDoorZoneExLeft.TabIndex = 0;
            this.objpanelDoorZoneExLeft.TabStop = true;
            this.objpanelDoorZoneExLeft.Text = "Exit Left";
            this.objpanelDoorZoneExLeft.UseVisualStyleBackColor = true;
            this.objpanelDoorZoneExLeft.CheckedChanged += new System.EventHandler(this.doorZoneDirChanged);
            // 
            // objpanelPopup
            // 
            this.objpanelPopup.Controls.Add(this.label9);
            this.objpanelPopup.Controls.Add(this.popupTypeComboBox1);
            this.objpanelPopup.Controls.Add(this.popupWildcardButton);
            this.objpanelPopup.Controls.Add(this.popupWildcardList);
            this.objpanelPopup.Controls.Add(this.label3);
            this.objpanelPopup.Controls.Add(this.objpanelPopup_text);
            this.objpanelPopup.Location = new System.Drawing.Point(12, 195);
            this.objpanelPopup.Name = "objpanelPopup";
            this.objpanelPopup.Size = new System.Drawing.Size(174, 240);
            this.objpanelPopup.TabIndex = 3;
            this.objpanelPopup.Visible = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(7, 180);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(31, 13);
            this.label9.TabIndex = 5;
            this.label9.Text = "Type";
            // 
            // popupTypeComboBox1
            // 
            this.popupTypeComboBox1.FormattingEnabled = true;
            this.popupTypeComboBox1.Location = new System.Drawing.Point(44, 179);
            this.popupTypeComboBox1.Name = "popupTypeComboBox1";
            this.popupTypeComboBox1.Size = new System.Drawing.Size(109, 21);
            this.popupTypeComboBox1.TabIndex = 4;
            this.popupTypeComboBox1.SelectedIndexChanged += new System.EventHandler(this.popupTypeChanged);
            // 
            // popupWildcardButton
            // 
            this.popupWildcardButton.Location = new System.Drawing.Point(121, 152);
            this.popupWildcardButton.Name = "popupWildcardButton";
            this.popupWildcardButton.Size = new System.Drawing.Size(50, 23);
            this.popupWildcardButton.TabIndex = 3;
            this.popupWildcardButton.Text = "Add";
            this.popupWildcardButton.UseVisualStyleBackColor = true;
            this.popupWildcardButton.Click += new System.EventHandler(this.PopupInsertWildcard);
            // 
            // popupWildcardList
            // 
            this.popupWildcardList.FormattingEnabled = true;
            this.popupWildcardList.Items.AddRange(new object[] {
            "jump",
            "left",
            "right",
            "flash",
            "pause",
            "popup_disable",
            "menu_enter",
            "menu_up",
            "menu_down",
            "menu_back",
            "menu_left",
            "menu_right",
            "peekleft",
            "peekright",
            "peekup",
            "peekdown"});
            this.popupWildcardList.Location = new System.Drawing.Point(7, 152);
            this.popupWildcardList.Name = "popupWildcardList";
            this.popupWildcardList.Size = new System.Drawing.Size(107, 21);
            this.popupWildcardList.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(62, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Popup Text";
            // 
            // objpanelPopup_text
            // 
            this.objpanelPopup_text.AcceptsReturn = true;
            this.objpanelPopup_text.Location = new System.Drawing.Point(4, 16);
            this.objpanelPopup_text.Multiline = true;
            this.objpanelPopup_text.Name = "objpanelPopup_text";
            this.objpanelPopup_text.Size = new System.Drawing.Size(167, 133);
            this.objpanelPopup_text.TabIndex = 0;
            this.objpanelPopup_text.TextChanged += new System.EventHandler(this.objpanel_PopupSetText);
            // 
            // objpanelEnemy
            // 
            this.objpanelEnemy.Controls.Add(this.objpanelEnemy_flip);
            this.objpanelEnemy.Location = new System.Drawing.Point(12, 194);
            this.objpanelEnemy.Name = "objpanelEnemy";
            this.objpanelEnemy.Size = new System.Drawing.Size(174, 194);
            this.objpanelEnemy.TabIndex = 5;
            this.objpanelEnemy.Visible = false;
            // 
            // objpanelEnemy_flip
            // 
            this.objpanelEnemy_flip.Location = new System.Drawing.Point(3, 4);
            this.objpanelEnemy_flip.Name = "objpanelEnemy_flip";
            this.objpanelEnemy_flip.Size = new System.Drawing.Size(75, 23);
            this.objpanelEnemy_flip.TabIndex = 0;
            this.objpanelEnemy_flip.Text = "Flip";
            this.objpanelEnemy_flip.UseVisualStyleBackColor = true;
            this.objpanelEnemy_flip.Click += new System.EventHandler(this.FlipEnemy);
            // 
            // objpanelSpawner
            // 
            this.objpanelSpawner.Controls.Add(this.spawnerStartRight);
            this.objpanelSpawner.Controls.Add(this.spawnerStartsLeft);
            this.objpanelSpawner.Controls.Add(this.spawnerChildren);
            this.objpanelSpawner.Controls.Add(this.label8);
            this.objpanelSpawner.Controls.Add(this.spawnerInterval);
            this.objpanelSpawner.Controls.Add(this.label7);
            this.objpanelSpawner.Controls.Add(this.spawnerEnemyType);
            this.objpanelSpawner.Controls.Add(this.label6);
            this.objpanelSpawner.Location = new System.Drawing.Point(12, 194);
            this.objpanelSpawner.Name = "objpanelSpawner";
            this.objpanelSpawner.Size = new System.Drawing.Size(174, 244);
            this.objpanelSpawner.TabIndex = 11;
            this.objpanelSpawner.Visible = false;
            // 
            // spawnerStartRight
            // 
            this.spawnerStartRight.AutoSize = true;
            this.spawnerStartRight.Checked = true;
            this.spawnerStartRight.Location = new System.Drawing.Point(10, 111);
            this.spawnerStartRight.Name = "spawnerStartRight";
            this.spawnerStartRight.Size = new System.Drawing.Size(80, 17);
            this.spawnerStartRight.TabIndex = 7;
            this.spawnerStartRight.TabStop = true;
            this.spawnerStartRight.Text = "Starts Right";
            this.spawnerStartRight.UseVisualStyleBackColor = true;
            // 
            // spawnerStartsLeft
            // 
            this.spawnerStartsLeft.AutoSize = true;
            this.spawnerStartsLeft.Location = new System.Drawing.Point(10, 87);
            this.spawnerStartsLeft.Name = "spawnerStartsLeft";
            this.spawnerStartsLeft.Size = new System.Drawing.Size(73, 17);
            this.spawnerStartsLeft.TabIndex = 6;
            this.spawnerStartsLeft.Text = "Starts Left";
            this.spawnerStartsLeft.UseVisualStyleBackColor = true;
            this.spawnerStartsLeft.CheckedChanged += new System.EventHandler(this.spawnDirChanged);
            // 
            // spawnerChildren
            // 
            this.spawnerChildren.Location = new System.Drawing.Point(86, 54);
            this.spawnerChildren.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spawnerChildren.Name = "spawnerChildren";
            this.spawnerChildren.Size = new System.Drawing.Size(85, 20);
            this.spawnerChildren.TabIndex = 5;
            this.spawnerChildren.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spawnerChildren.ValueChanged += new System.EventHandler(this.spawnerChildrenChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 56);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(71, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = "Max Children:";
            // 
            // spawnerInterval
            // 
            this.spawnerInterval.DecimalPlaces = 2;
            this.spawnerInterval.Location = new System.Drawing.Point(86, 29);
            this.spawnerInterval.Name = "spawnerInterval";
            this.spawnerInterval.Size = new System.Drawing.Size(85, 20);
            this.spawnerInterval.TabIndex = 3;
            this.spawnerInterval.ValueChanged += new System.EventHandler(this.spawnerIntervalChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 32);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(81, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "Spawn Interval:";
            // 
            // spawnerEnemyType
            // 
            this.spawnerEnemyType.FormattingEnabled = true;
            this.spawnerEnemyType.Location = new System.Drawing.Point(72, 4);
            this.spawnerEnemyType.Name = "spawnerEnemyType";
            this.spawnerEnemyType.Size = new System.Drawing.Size(99, 21);
            this.spawnerEnemyType.TabIndex = 1;
            this.spawnerEnemyType.SelectedIndexChanged += new System.EventHandler(this.spawnerTypeChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 8);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(69, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Enemy Type:";
            // 
            // objpanelDoor
            // 
            this.objpanelDoor.Controls.Add(this.doorVisible);
            this.objpanelDoor.Location = new System.Drawing.Point(12, 194);
            this.objpanelDoor.Name = "objpanelDoor";
            this.objpanelDoor.Size = new System.Drawing.Size(174, 194);
            this.objpanelDoor.TabIndex = 9;
            // 
            // doorVisible
            // 
            this.doorVisible.AutoSize = true;
            this.doorVisible.Location = new System.Drawing.Point(4, 4);
            this.doorVisible.Name = "doorVisible";
            this.doorVisible.Size = new System.Drawing.Size(56, 17);
            this.doorVisible.TabIndex = 0;
            this.doorVisible.Text = "Visible";
            this.doorVisible.UseVisualStyleBackColor = true;
            this.doorVisible.CheckStateChanged += new System.EventHandler(this.DoorVisibleChanged);
            // 
            // objpanelImage
            // 
            this.objpanelImage.Controls.Add(this.objpanelImageBackground);
            this.objpanelImage.Controls.Add(this.objpanelImageForeground);
            this.objpanelImage.Controls.Add(this.objpanelImageFlipY);
            this.objpanelImage.Controls.Add(this.objpanelImageFlipX);
            this.objpanelImage.Controls.Add(this.label10);
            this.objpanelImage.Controls.Add(this.objpanelImageImages);
            this.objpanelImage.Location = new System.Drawing.Point(12, 194);
            this.objpanelImage.Name = "objpanelImage";
            this.objpanelImage.Size = new System.Drawing.Size(174, 194);
            this.objpanelImage.TabIndex = 14;
            this.objpanelImage.Visible = false;
            // 
            // objpanelImageBackground
            // 
            this.objpanelImageBackground.AutoSize = true;
            this.objpanelImageBackground.Location = new System.Drawing.Point(6, 102);
            this.objpanelImageBackground.Name = "objpanelImageBackground";
            this.objpanelImageBackground.Size = new System.Drawing.Size(83, 17);
            this.objpanelImageBackground.TabIndex = 5;
            this.objpanelImageBackground.TabStop = true;
            this.objpanelImageBackground.Text = "Background";
            this.objpanelImageBackground.UseVisualStyleBackColor = true;
            this.objpanelImageBackground.CheckedChanged += new System.EventHandler(this.ImageForeBackChanged);
            // 
            // objpanelImageForeground
            // 
            this.objpanelImageForeground.AutoSize = true;
            this.objpanelImageForeground.Location = new System.Drawing.Point(6, 80);
            this.objpanelImageForeground.Name = "objpanelImageForeground";
            this.objpanelImageForeground.Size = new System.Drawing.Size(79, 17);
            this.objpanelImageForeground.TabIndex = 4;
            this.objpanelImageForeground.TabStop = true;
            this.objpanelImageForeground.Text = "Foreground";
            this.objpanelImageForeground.UseVisualStyleBackColor = true;
            this.objpanelImageForeground.CheckedChanged += new System.EventHandler(this.ImageForeBackChanged);
            // 
            // objpanelImageFlipY
            // 
            this.objpanelImageFlipY.AutoSize = true;
            this.objpanelImageFlipY.Location = new System.Drawing.Point(7, 46);
            this.objpanelImageFlipY.Name = "objpanelImageFlipY";
            this.objpanelImageFlipY.Size = new System.Drawing.Size(52, 17);
            this.objpanelImageFlipY.TabIndex = 3;
            this.objpanelImageFlipY.Text = "Flip Y";
            this.objpanelImageFlipY.UseVisualStyleBackColor = true;
            this.objpanelImageFlipY.CheckedChanged += new System.EventHandler(this.ImageFlipYChanged);
            // 
            // objpanelImageFlipX
            // 
            this.objpanelImageFlipX.AutoSize = true;
            this.objpanelImageFlipX.Location = new System.Drawing.Point(7, 25);
            this.objpanelImageFlipX.Name = "objpanelImageFlipX";
            this.objpanelImageFlipX.Size = new System.Drawing.Size(52, 17);
            this.objpanelImageFlipX.TabIndex = 2;
            this.objpanelImageFlipX.Text = "Flip X";
            this.objpanelImageFlipX.UseVisualStyleBackColor = true;
            this.objpanelImageFlipX.CheckedChanged += new System.EventHandler(this.ImageFlipXChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(4, 4);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(39, 13);
            this.label10.TabIndex = 1;
            this.label10.Text = "Image:";
            // 
            // objpanelImageImages
            // 
            this.objpanelImageImages.FormattingEnabled = true;
            this.objpanelImageImages.Location = new System.Drawing.Point(50, 1);
            this.objpanelImageImages.Name = "objpanelImageImages";
            this.objpanelImageImages.Size = new System.Drawing.Size(121, 21);
            this.objpanelImageImages.TabIndex = 0;
            this.objpanelImageImages.SelectedIndexChanged += new System.EventHandler(this.ImageObjectImageChange);
            // 
            // game11
            // 
            this.game11.AllowDrop = true;
            this.game11.Cursor = System.Windows.Forms.Cursors.Cross;
            this.game11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.game11.Location = new System.Drawing.Point(0, 24);
            this.game11.Name = "game11";
            this.game11.Size = new System.Drawing.Size(662, 464);
            this.game11.TabIndex = 1;
            this.game11.Text = "view";
            this.game11.ClientSizeChanged += new System.EventHandler(this.Resized);
            this.game11.Click += new System.EventHandler(this.MapClickHandler);
            // 
            // tileContextMenuStrip1
            // 
            this.tileContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fillToolStripMenuItem});
            this.tileContextMenuStrip1.Name = "tileContextMenuStrip1";
            this.tileContextMenuStrip1.Size = new System.Drawing.Size(90, 26);
            // 
            // fillToolStripMenuItem
            // 
            this.fillToolStripMenuItem.Enabled = false;
            this.fillToolStripMenuItem.Name = "fillToolStripMenuItem";
            this.fillToolStripMenuItem.Size = new System.Drawing.Size(89, 22);
            this.fillToolStripMenuItem.Text = "Fill";
            this.fillToolStripMenuItem.Click += new System.EventHandler(this.TileContextFlood);
            // 
            // objContextMenuStrip1
            // 
            this.objContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addObjectToolStripMenuItem,
            this.deleteToolStripMenuItem1});
            this.objContextMenuStrip1.Name = "objContextMenuStrip1";
            this.objContextMenuStrip1.Size = new System.Drawing.Size(135, 48);
            // 
            // addObjectToolStripMenuItem
            // 
            this.addObjectToolStripMenuItem.Name = "addObjectToolStripMenuItem";
            this.addObjectToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.addObjectToolStripMenuItem.Text = "Add Object";
            this.addObjectToolStripMenuItem.Click += new System.EventHandler(this.AddObject);
            // 
            // deleteToolStripMenuItem1
            // 
            this.deleteToolStripMenuItem1.Name = "deleteToolStripMenuItem1";
            this.deleteToolStripMenuItem1.Size = new System.Drawing.Size(134, 22);
            this.deleteToolStripMenuItem1.Text = "Delete";
            this.deleteToolStripMenuItem1.Click += new System.EventHandler(this.DeleteObject);
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar1.Location = new System.Drawing.Point(200, 471);
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new System.Drawing.Size(462, 17);
            this.hScrollBar1.TabIndex = 3;
            this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollChanged);
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar1.LargeChange = 5;
            this.vScrollBar1.Location = new System.Drawing.Point(645, 24);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(17, 447);
            this.vScrollBar1.TabIndex = 4;
            this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(662, 488);
            this.Controls.Add(this.vScrollBar1);
            this.Controls.Add(this.hScrollBar1);
            this.Controls.Add(this.modeTab);
            this.Controls.Add(this.game11);
            this.Controls.Add(this.menuStrip1);
            this.Name = "MainForm";
            this.Text = "Camera Obscura Level Editor";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResizeEnd += new System.EventHandler(this.Resized);
            this.SizeChanged += new System.EventHandler(this.Resized);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintMain);
            this.Resize += new System.EventHandler(this.Resized);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.modeTab.ResumeLayout(false);
            this.tabTilePage.ResumeLayout(false);
            this.tabTilePage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.listTilesetBindingSource)).EndInit();
            this.trianglePanel.ResumeLayout(false);
            this.trianglePanel.PerformLayout();
            this.tabObjectPage.ResumeLayout(false);
            this.tabObjectPage.PerformLayout();
            this.objpanelWaypoint.ResumeLayout(false);
            this.objpanelWaypoint.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.movingPlatformSpeed)).EndInit();
            this.objpanelPlatform.ResumeLayout(false);
            this.objpanelPlatform.PerformLayout();
            this.objpanelButton.ResumeLayout(false);
            this.objpanelButton.PerformLayout();
            this.objpanelButton_TypeSelection.ResumeLayout(false);
            this.objpanelButton_TypeSelection.PerformLayout();
            this.objpanelAIWP.ResumeLayout(false);
            this.objpanelAIWP.PerformLayout();
            this.objpanelDoorZone.ResumeLayout(false);
            this.objpanelDoorZone.PerformLayout();
            this.objpanelPopup.ResumeLayout(false);
            this.objpanelPopup.PerformLayout();
            this.objpanelEnemy.ResumeLayout(false);
            this.objpanelSpawner.ResumeLayout(false);
            this.objpanelSpawner.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spawnerChildren)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spawnerInterval)).EndInit();
            this.objpanelDoor.ResumeLayout(false);
            this.objpanelDoor.PerformLayout();
            this.objpanelImage.ResumeLayout(false);
            this.objpanelImage.PerformLayout();
            this.tileContextMenuStrip1.ResumeLayout(false);
            this.objContextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;
        private System.Windows.Forms.TabControl modeTab;
        private System.Windows.Forms.TabPage tabTilePage;
        private System.Windows.Forms.TabPage tabObjectPage;
        private System.Windows.Forms.ListBox tilesetsListBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.BindingSource listTilesetBindingSource;
        private System.Windows.Forms.ListBox objectsListBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button addObjectButton;
        private System.Windows.Forms.Panel objpanelPopup;
        private System.Windows.Forms.TextBox objpanelPopup_text;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem resizeMapToolStripMenuItem;
        private System.Windows.Forms.Panel objpanelButton;
        private System.Windows.Forms.GroupBox objpanelButton_TypeSelection;
        public System.Windows.Forms.RadioButton objpanelButton_singlePush;
        public System.Windows.Forms.RadioButton objpanelButton_toggle;
        public System.Windows.Forms.RadioButton objpanelButton_repeatPush;
        public System.Windows.Forms.RadioButton objpanelButton_weightSwitch;
        public static System.Windows.Forms.RadioButton objpanelButton_selectedType;
        private System.Windows.Forms.CheckBox objpanelButton_start;
        private System.Windows.Forms.Button objpanelButton_rotate;
        private System.Windows.Forms.Button objpanelButton_setTarget;
        private System.Windows.Forms.Button objpanelButton_removeTarget;
        private System.Windows.Forms.Panel objpanelEnemy;
        private System.Windows.Forms.Button objpanelEnemy_flip;
        private System.Windows.Forms.Panel objpanelPlatform;
        private System.Windows.Forms.Button objpanelPlatform_Set;
        private System.Windows.Forms.Panel objpanelWaypoint;
        private System.Windows.Forms.Button objpanelWaypoint_Next;
        private System.Windows.Forms.Button popupWildcardButton;
        private System.Windows.Forms.ComboBox popupWildcardList;
        public Game1 game11;
        private System.Windows.Forms.Panel objpanelLightZone;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem processPopupsToolStripMenuItem;
        private System.Windows.Forms.Panel trianglePanel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox rightTriangle;
        private System.Windows.Forms.CheckBox leftTriangle;
        private System.Windows.Forms.ToolStripMenuItem mapThemeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem associateFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem centerOnMapToolStripMenuItem;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown movingPlatformSpeed;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel objpanelDoor;
        private System.Windows.Forms.CheckBox doorVisible;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem showTilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showObjectsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showBackgroundToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem backgroundToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showGridToolStripMenuItem;
        private System.Windows.Forms.Panel objpanelSpawner;
        private System.Windows.Forms.NumericUpDown spawnerChildren;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown spawnerInterval;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox spawnerEnemyType;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.CheckBox backgroundCheckBox;
        private System.Windows.Forms.RadioButton spawnerStartRight;
        private System.Windows.Forms.RadioButton spawnerStartsLeft;
        private System.Windows.Forms.Panel objpanelDoorZone;
        private System.Windows.Forms.RadioButton objpanelDoorZoneExRight;
        private System.Windows.Forms.RadioButton objpanelDoorZoneExLeft;
        private System.Windows.Forms.HScrollBar hScrollBar1;
        private System.Windows.Forms.VScrollBar vScrollBar1;
        private System.Windows.Forms.CheckBox trackVisibleCheckbox;
        private System.Windows.Forms.ContextMenuStrip objContextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip tileContextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fillToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addObjectToolStripMenuItem;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox popupTypeComboBox1;
        private System.Windows.Forms.ToolStripMenuItem updateAllTilesToolStripMenuItem;
        private System.Windows.Forms.Panel objpanelAIWP;
        private System.Windows.Forms.RadioButton aiwpStart;
        private System.Windows.Forms.RadioButton aiwpEnd;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Panel objpanelImage;
        private System.Windows.Forms.RadioButton objpanelImageBackground;
        private System.Windows.Forms.RadioButton objpanelImageForeground;
        private System.Windows.Forms.CheckBox objpanelImageFlipY;
        private System.Windows.Forms.CheckBox objpanelImageFlipX;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox objpanelImageImages;
        private System.Windows.Forms.CheckBox objpanelmp_counterweightcheck;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.CheckBox movingPlatformWarps;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem sharePackageMenuItem;
        private System.Windows.Forms.ToolStripMenuItem shareLanguageMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem manualOnlineToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sharingOnlineToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reversePopupsToolStripMenuItem;
    }
}
