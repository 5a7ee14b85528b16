using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DalvaLor.Apps.ButtonIt.Dialogs;
using DalvaLor.GUI.RadControls;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.GUI.GenericControls.Controls;
using DalvaLor.GUI.GenericControls.Dialogs;
using System.IO;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.GenericControls.ComponenetModel;
using DalvaLor.Misc.Utilities;
using DalvaLor.IO.IOUtils;
using DalvaLor.Drawing.ImageUtils;
using DalvaLor.Frameworks.ApplicationLib;
using DalvaLor.Apps.ButtonIt.Commands;
using DalvaLor.GUI.ScreenCapture;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using DalvaLor.Apps.ButtonIt.PresetsClasses;
using DalvaLor.IO.SerializationUtils;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DalvaLor.Apps.ButtonIt.Controls;
using System.Text.RegularExpressions;
using DalvaLor.GUI.FontControls;
using DalvaLor.GUI.Splash;


namespace DalvaLor.Apps.ButtonIt
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		Registration registration = new Registration(new BasicKeySystem("REGISTRATION_SALT_PLACEHOLDER"));
		string regUrl = "http://www.vendor.example/Products/register.php?productId=Buttonit";
		string homePageUrl = "http://www.vendor.example/";
		ButtonItApp app;
		int updatePreviewSuspended = 0;
		int reloadVariationSuspended = 0;
		bool crippleOn = false;
		ResXSettings resx = ResXSettings.Instance;
		GlobalSettings globalSettings = new GlobalSettings();
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ContextMenu loiMenu;
		private System.Windows.Forms.LinkLabel linkLabel;
		private System.Windows.Forms.TextBox buttonTextTextBox;
		private DalvaLor.GUI.GenericControls.Controls.Presets buttonSetPresets;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton testButton;
		private System.Windows.Forms.TabPage basicTabPage;
		private System.Windows.Forms.TabPage buttonVariationsTabPage;
		private System.Windows.Forms.ComboBox variationComboBox;
		private System.Windows.Forms.Label label1;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton addVariationButton;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton editButton;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton redefineButton;
		private DalvaLor.GUI.GenericControls.Controls.ListOfImages variationListOfImages;
		private DalvaLor.GUI.GenericControls.Controls.Presets stylePresets;
		private DalvaLor.GUI.GenericControls.Controls.Presets variationPresets;
		private DalvaLor.Apps.ButtonIt.Controls.LayoutControl layoutControl;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem saveHtmlMenuItem;
		private System.Windows.Forms.MenuItem fileMenuItem;
		private System.Windows.Forms.MenuItem viewMenuItem;
		private System.Windows.Forms.MenuItem previewMenuItem;
		private System.Windows.Forms.MenuItem layoutMenuItem;
		private System.Windows.Forms.MenuItem bindingsMenuItem;
		private System.Windows.Forms.MenuItem variationsMenuItem;
		private System.Windows.Forms.MenuItem basicStyleMenuItem;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem selectBackgroundMenuItem;
		private DalvaLor.GUI.RadControls.PropertyLayout propertyLayout;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton choosePresetButton;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem settingsMenuItem;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton addSymbolButton;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem helpContentsMenuItem;
		private System.Windows.Forms.MenuItem helpAboutMenuItem;
		private System.Windows.Forms.MenuItem registerMenuItem;
		private System.Windows.Forms.MenuItem unlockMenuItem;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TabControl groupsTabControl;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton exitButton;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton addButton;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton newGroupButton;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton removeGroupButton;
		private System.Windows.Forms.TabPage arbitraryBindingsTabPage;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton generateButtonsButton;
		private DalvaLor.Apps.ButtonIt.Controls.ArbitraryBindingsControl arbitraryBindingsControl;
		private System.Windows.Forms.GroupBox newButtonGroupBox;
		private System.Windows.Forms.GroupBox buttonSetPresetsGroupBox;
		private System.Windows.Forms.GroupBox stylePresetsGroupBox;
		private System.Windows.Forms.Panel groupsPanel;
		private System.Windows.Forms.GroupBox variationsPresetsGroupBox;
		private System.Windows.Forms.Panel variationsPanel;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton chooseImageButton;
		private System.Windows.Forms.Panel layoutPanel;
		private System.Windows.Forms.TabPage layoutTabPage;
		private DalvaLor.Apps.ButtonIt.Controls.ButtonSelector buttonSelector1;

		public ButtonItApp App { get { return app; } set { app = value; } }
		public Registration Registration { get { return registration; } }
		public void SuspendUpdatePreview(bool val)
		{
			updatePreviewSuspended += val ? 1 : -1;
			if (updatePreviewSuspended == 0) UpdatePreview();
		}
		public void SuspendReloadVariation(bool val)
		{
			reloadVariationSuspended += val ? 1 : -1;
			if (reloadVariationSuspended == 0) ReloadVariation();
		}
		public static Form1 Instance { get { return instance; } }
		public bool CrippleOn { get { return crippleOn; } set { crippleOn = value; } }
		public DalvaLor.GUI.GenericControls.Controls.Presets VariationPresets { get { return variationPresets; } }
		public System.Windows.Forms.ComboBox VariationComboBox { get { return variationComboBox; } }
		public DalvaLor.Apps.ButtonIt.Controls.ArbitraryBindingsControl ArbitraryBindingsControl { get { return arbitraryBindingsControl; } }
		public DalvaLor.Apps.ButtonIt.Controls.LayoutControl LayoutControl { get { return layoutControl; } }


		public Form1()
		{
			app = new ButtonItApp(this);
			app.NewSettings += OnNewSettings;
			app.FileOpened += OnFileOpened;


			loiMenu = new ContextMenu();
			loiMenu.MenuItems.Add("Properties", buttonPropertiesMenuItem_Click);
			loiMenu.MenuItems.Add("Delete", buttonDeleteMenuItem_Click);
			ControlFactory.Instance = new ButtonItControlFactory();

			FileInfo fileInfo = new FileInfo(Environment.GetCommandLineArgs()[0]);
			Directory.SetCurrentDirectory(fileInfo.Directory.FullName);
			InitializeComponent();


		}

		public void buttonPropertiesMenuItem_Click(object sender, EventArgs args)
		{
			if (CurrentGroupLoi.SelectedItems.Count != 1)
			{
				MessageBox.Show("You must choose exactly one button before you can view properties", "Error");
				return;
			}

			if (CurrentGroupLoi.SelectedItem != null)
			{
				ButtonSpec bs = CurrentGroupLoi.SelectedItem.Token as ButtonSpec;
				ModifyProperties(bs);
			}

		}
		public void buttonDeleteMenuItem_Click(object sender, EventArgs args)
		{
			SuspendUpdatePreview(true);
			foreach (ListOfImages.Item item in CurrentGroupLoi.SelectedItems)
			{
				ButtonSpec spec = item.Token as ButtonSpec;
				DeleteSpec(spec);
			}
			SuspendUpdatePreview(false);
			ReloadVariation();
		}


		public void ModifyProperties(ButtonSpec spec)
		{
			ButtonSpec changed = PropertyLayout.EditUsingDialog(spec, "Edit button properties") as ButtonSpec;
			app.ExecuteCommand(new ChangeButtonSpecCommand(spec, changed));
		}

		public void RefreshGroups()
		{
			buttonTextTextBox.Focus();
			groupsTabControl.SuspendLayout();
			groupsTabControl.TabPages.Clear();
			foreach (ButtonGroup g in AllSettings.Instance.ButtonGroups)
			{
				AddGroupControls(g);
			}
			UpdatePreview();
			groupsTabControl.ResumeLayout();
		}

		public void AddGroupControls(ButtonGroup group)
		{
			for (int i = 0; i < groupsTabControl.TabPages.Count; i++)
			{
				string str = groupsTabControl.TabPages[i].Tag as string;
				if (str == group.Name)
				{
					groupsTabControl.TabPages.RemoveAt(i);
					break;
				}
			}

			PropertyLayout pl = new PropertyLayout();
			pl.AllInline = false;
			pl.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
			pl.AutoSize = false;
			this.helpProvider1.SetHelpKeyword(this.propertyLayout, "ButtonSets.htm");
			this.helpProvider1.SetHelpNavigator(this.propertyLayout, System.Windows.Forms.HelpNavigator.Topic);
			pl.Name = "groupPropertyLayout";
			pl.SelectedObject = null;
			this.helpProvider1.SetShowHelp(pl, true);
			pl.SizePerGroup = false;
			pl.SuppressGroupBoxLayout = false;
			pl.TabIndex = 13;
			pl.SelectedObject = group;
			pl.Dock = DockStyle.Right;
			pl.AutoSizeNow();
			pl.PropertyChanged += new PropertyLayout.PropertyChangedEventHandler(groupPropertyLayout_PropertyChanged);
			pl.PropertyChanging += new PropertyLayout.PropertyChangingEventHandler(groupPropertyLayout_PropertyChanging);

			ListOfImages l = new ListOfImages();
			l.AllowDelete = true;
			l.AllowRename = false;
			this.helpProvider1.SetHelpKeyword(l, "ButtonSets.htm");
			this.helpProvider1.SetHelpNavigator(l, System.Windows.Forms.HelpNavigator.Topic);
			l.ItemHeight = 13;
			l.Location = new System.Drawing.Point(24, 24);
			l.Menu = loiMenu;
			l.Name = "listOfImages" + group.Name;
			l.SelectedIndex = -1;
			l.SelectedItem = null;
			l.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.helpProvider1.SetShowHelp(l, true);
			l.Size = new System.Drawing.Size(360, 360);
			l.Sorted = false;
			l.TabIndex = 9;
			l.ImageDeleted += new DalvaLor.GUI.GenericControls.Controls.ListOfImages.ImageDeletedEventHandler(listOfImages_ImageDeleted);
			l.ItemDoubleClick += new DalvaLor.GUI.GenericControls.Controls.ListOfImages.ItemDoubleClickEventHandler(listOfImages_ImageDoubleClicked);
			l.Dock = DockStyle.Fill;
			l.Tag = group.Name;

			TabPage tp = new TabPage();
			tp.SuspendLayout();
			this.groupsTabControl.Controls.AddRange(new Control[] { tp });
			tp.BackColor = System.Drawing.SystemColors.Control;
			tp.Controls.AddRange(new Control[] { l, pl });
			l.Visible = true;
			tp.Location = new System.Drawing.Point(4, 22);
			tp.Name = group.Name + "TabPage";
			tp.Size = new System.Drawing.Size(856, 462);
			tp.TabIndex = 0;
			tp.Text = group.Name;
			tp.ResumeLayout(true);
			tp.Tag = group.Name;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.buttonTextTextBox = new System.Windows.Forms.TextBox();
			this.newButtonGroupBox = new System.Windows.Forms.GroupBox();
			this.addButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.addSymbolButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.buttonSetPresets = new DalvaLor.GUI.GenericControls.Controls.Presets();
			this.buttonSetPresetsGroupBox = new System.Windows.Forms.GroupBox();
			this.testButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.basicTabPage = new System.Windows.Forms.TabPage();
			this.groupsPanel = new System.Windows.Forms.Panel();
			this.newGroupButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.removeGroupButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.groupsTabControl = new System.Windows.Forms.TabControl();
			this.propertyLayout = new DalvaLor.GUI.RadControls.PropertyLayout();
			this.stylePresetsGroupBox = new System.Windows.Forms.GroupBox();
			this.chooseImageButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.stylePresets = new DalvaLor.GUI.GenericControls.Controls.Presets();
			this.choosePresetButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.buttonVariationsTabPage = new System.Windows.Forms.TabPage();
			this.variationsPanel = new System.Windows.Forms.Panel();
			this.redefineButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.label1 = new System.Windows.Forms.Label();
			this.editButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.addVariationButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.variationComboBox = new System.Windows.Forms.ComboBox();
			this.variationsPresetsGroupBox = new System.Windows.Forms.GroupBox();
			this.variationPresets = new DalvaLor.GUI.GenericControls.Controls.Presets();
			this.variationListOfImages = new DalvaLor.GUI.GenericControls.Controls.ListOfImages();
			this.arbitraryBindingsTabPage = new System.Windows.Forms.TabPage();
			this.generateButtonsButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.arbitraryBindingsControl = new DalvaLor.Apps.ButtonIt.Controls.ArbitraryBindingsControl();
			this.layoutTabPage = new System.Windows.Forms.TabPage();
			this.buttonSelector1 = new DalvaLor.Apps.ButtonIt.Controls.ButtonSelector();
			this.layoutPanel = new System.Windows.Forms.Panel();
			this.layoutControl = new DalvaLor.Apps.ButtonIt.Controls.LayoutControl();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.fileMenuItem = new System.Windows.Forms.MenuItem();
			this.saveHtmlMenuItem = new System.Windows.Forms.MenuItem();
			this.viewMenuItem = new System.Windows.Forms.MenuItem();
			this.previewMenuItem = new System.Windows.Forms.MenuItem();
			this.basicStyleMenuItem = new System.Windows.Forms.MenuItem();
			this.variationsMenuItem = new System.Windows.Forms.MenuItem();
			this.bindingsMenuItem = new System.Windows.Forms.MenuItem();
			this.layoutMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.selectBackgroundMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.settingsMenuItem = new System.Windows.Forms.MenuItem();
			this.registerMenuItem = new System.Windows.Forms.MenuItem();
			this.unlockMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.helpContentsMenuItem = new System.Windows.Forms.MenuItem();
			this.helpAboutMenuItem = new System.Windows.Forms.MenuItem();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.panel1 = new System.Windows.Forms.Panel();
			this.exitButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.linkLabel = new System.Windows.Forms.LinkLabel();
			this.newButtonGroupBox.SuspendLayout();
			this.buttonSetPresetsGroupBox.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.basicTabPage.SuspendLayout();
			this.groupsPanel.SuspendLayout();
			this.stylePresetsGroupBox.SuspendLayout();
			this.buttonVariationsTabPage.SuspendLayout();
			this.variationsPanel.SuspendLayout();
			this.variationsPresetsGroupBox.SuspendLayout();
			this.arbitraryBindingsTabPage.SuspendLayout();
			this.layoutTabPage.SuspendLayout();
			this.layoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonTextTextBox
			// 
			this.buttonTextTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.buttonTextTextBox.Location = new System.Drawing.Point(8, 16);
			this.buttonTextTextBox.Name = "buttonTextTextBox";
			this.buttonTextTextBox.Size = new System.Drawing.Size(216, 20);
			this.buttonTextTextBox.TabIndex = 2;
			this.buttonTextTextBox.Text = "";
			// 
			// newButtonGroupBox
			// 
			this.newButtonGroupBox.Controls.Add(this.buttonTextTextBox);
			this.newButtonGroupBox.Controls.Add(this.addButton);
			this.newButtonGroupBox.Controls.Add(this.addSymbolButton);
			this.helpProvider1.SetHelpKeyword(this.newButtonGroupBox, "ButtonSets.htm");
			this.helpProvider1.SetHelpNavigator(this.newButtonGroupBox, System.Windows.Forms.HelpNavigator.Topic);
			this.newButtonGroupBox.Location = new System.Drawing.Point(0, 8);
			this.newButtonGroupBox.Name = "newButtonGroupBox";
			this.helpProvider1.SetShowHelp(this.newButtonGroupBox, true);
			this.newButtonGroupBox.Size = new System.Drawing.Size(232, 80);
			this.newButtonGroupBox.TabIndex = 6;
			this.newButtonGroupBox.TabStop = false;
			this.newButtonGroupBox.Text = "New Button";
			// 
			// addButton
			// 
			this.addButton.AutoSize = true;
			this.addButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.addButton.EmbeddedKey = null;
			this.addButton.Location = new System.Drawing.Point(184, 40);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(39, 26);
			this.addButton.TabIndex = 15;
			this.addButton.Text = "Add";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// addSymbolButton
			// 
			this.addSymbolButton.AutoSize = true;
			this.addSymbolButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.addSymbolButton.EmbeddedKey = null;
			this.addSymbolButton.Location = new System.Drawing.Point(8, 40);
			this.addSymbolButton.Name = "addSymbolButton";
			this.addSymbolButton.Size = new System.Drawing.Size(117, 26);
			this.addSymbolButton.TabIndex = 1;
			this.addSymbolButton.Text = "Add Symbol...";
			this.addSymbolButton.Click += new System.EventHandler(this.addSymbolButton_Click);
			// 
			// buttonSetPresets
			// 
			this.buttonSetPresets.CanSave = false;
			this.buttonSetPresets.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonSetPresets.Location = new System.Drawing.Point(3, 16);
			this.buttonSetPresets.Name = "buttonSetPresets";
			this.buttonSetPresets.Presetable = null;
			this.buttonSetPresets.Size = new System.Drawing.Size(350, 61);
			this.buttonSetPresets.TabIndex = 10;
			// 
			// buttonSetPresetsGroupBox
			// 
			this.buttonSetPresetsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.buttonSetPresetsGroupBox.Controls.Add(this.buttonSetPresets);
			this.helpProvider1.SetHelpKeyword(this.buttonSetPresetsGroupBox, "ButtonSets.htm");
			this.helpProvider1.SetHelpNavigator(this.buttonSetPresetsGroupBox, System.Windows.Forms.HelpNavigator.Topic);
			this.buttonSetPresetsGroupBox.Location = new System.Drawing.Point(240, 8);
			this.buttonSetPresetsGroupBox.Name = "buttonSetPresetsGroupBox";
			this.helpProvider1.SetShowHelp(this.buttonSetPresetsGroupBox, true);
			this.buttonSetPresetsGroupBox.Size = new System.Drawing.Size(356, 80);
			this.buttonSetPresetsGroupBox.TabIndex = 11;
			this.buttonSetPresetsGroupBox.TabStop = false;
			this.buttonSetPresetsGroupBox.Text = "Button Group Presets";
			// 
			// testButton
			// 
			this.testButton.AutoSize = true;
			this.testButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.testButton.EmbeddedKey = null;
			this.helpProvider1.SetHelpKeyword(this.testButton, "ButtonSets.htm");
			this.helpProvider1.SetHelpNavigator(this.testButton, System.Windows.Forms.HelpNavigator.Topic);
			this.testButton.Location = new System.Drawing.Point(224, 64);
			this.testButton.Name = "testButton";
			this.helpProvider1.SetShowHelp(this.testButton, true);
			this.testButton.Size = new System.Drawing.Size(25, 10);
			this.testButton.TabIndex = 1;
			this.testButton.Text = "Test";
			this.testButton.Visible = false;
			this.testButton.Click += new System.EventHandler(this.testButton_Click);
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.basicTabPage);
			this.tabControl.Controls.Add(this.buttonVariationsTabPage);
			this.tabControl.Controls.Add(this.arbitraryBindingsTabPage);
			this.tabControl.Controls.Add(this.layoutTabPage);
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(1028, 524);
			this.tabControl.TabIndex = 13;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// basicTabPage
			// 
			this.basicTabPage.BackColor = System.Drawing.SystemColors.Control;
			this.basicTabPage.Controls.Add(this.groupsPanel);
			this.basicTabPage.Controls.Add(this.propertyLayout);
			this.basicTabPage.Controls.Add(this.newButtonGroupBox);
			this.basicTabPage.Controls.Add(this.testButton);
			this.basicTabPage.Controls.Add(this.buttonSetPresetsGroupBox);
			this.basicTabPage.Controls.Add(this.stylePresetsGroupBox);
			this.basicTabPage.Location = new System.Drawing.Point(4, 22);
			this.basicTabPage.Name = "basicTabPage";
			this.basicTabPage.Size = new System.Drawing.Size(1020, 498);
			this.basicTabPage.TabIndex = 0;
			this.basicTabPage.Text = "Basic Style & Settings";
			// 
			// groupsPanel
			// 
			this.groupsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupsPanel.Controls.Add(this.newGroupButton);
			this.groupsPanel.Controls.Add(this.removeGroupButton);
			this.groupsPanel.Controls.Add(this.groupsTabControl);
			this.groupsPanel.Location = new System.Drawing.Point(0, 88);
			this.groupsPanel.Name = "groupsPanel";
			this.groupsPanel.Size = new System.Drawing.Size(604, 408);
			this.groupsPanel.TabIndex = 17;
			// 
			// newGroupButton
			// 
			this.newGroupButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.newGroupButton.AutoSize = true;
			this.newGroupButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.newGroupButton.EmbeddedKey = null;
			this.newGroupButton.Location = new System.Drawing.Point(8, 376);
			this.newGroupButton.Name = "newGroupButton";
			this.newGroupButton.Size = new System.Drawing.Size(109, 26);
			this.newGroupButton.TabIndex = 16;
			this.newGroupButton.Text = "New Group...";
			this.newGroupButton.Click += new System.EventHandler(this.newGroupButton_Click);
			// 
			// removeGroupButton
			// 
			this.removeGroupButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.removeGroupButton.AutoSize = true;
			this.removeGroupButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.removeGroupButton.EmbeddedKey = null;
			this.removeGroupButton.Location = new System.Drawing.Point(144, 376);
			this.removeGroupButton.Name = "removeGroupButton";
			this.removeGroupButton.Size = new System.Drawing.Size(113, 26);
			this.removeGroupButton.TabIndex = 16;
			this.removeGroupButton.Text = "Remove Group";
			this.removeGroupButton.Click += new System.EventHandler(this.removeGroupButton_Click);
			// 
			// groupsTabControl
			// 
			this.groupsTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupsTabControl.Location = new System.Drawing.Point(0, 0);
			this.groupsTabControl.Name = "groupsTabControl";
			this.groupsTabControl.SelectedIndex = 0;
			this.groupsTabControl.Size = new System.Drawing.Size(604, 368);
			this.groupsTabControl.TabIndex = 14;
			this.groupsTabControl.SelectedIndexChanged += new System.EventHandler(this.groupsTabControl_SelectedIndexChanged);
			// 
			// propertyLayout
			// 
			this.propertyLayout.AllInline = false;
			this.propertyLayout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.propertyLayout.AutoSize = false;
			this.helpProvider1.SetHelpKeyword(this.propertyLayout, "DefiningStyles.htm");
			this.helpProvider1.SetHelpNavigator(this.propertyLayout, System.Windows.Forms.HelpNavigator.Topic);
			this.propertyLayout.Location = new System.Drawing.Point(612, 96);
			this.propertyLayout.Name = "propertyLayout";
			this.propertyLayout.ReadOnly = false;
			this.propertyLayout.SelectedObject = null;
			this.helpProvider1.SetShowHelp(this.propertyLayout, true);
			this.propertyLayout.Size = new System.Drawing.Size(400, 436);
			this.propertyLayout.SizePerGroup = false;
			this.propertyLayout.SuppressGroupBoxLayout = false;
			this.propertyLayout.TabIndex = 13;
			this.propertyLayout.PropertyChanging += new DalvaLor.GUI.RadControls.PropertyLayout.PropertyChangingEventHandler(this.propertyLayout_PropertyChanging);
			this.propertyLayout.PropertyChanged += new DalvaLor.GUI.RadControls.PropertyLayout.PropertyChangedEventHandler(this.propertyLayout_PropertyChanged);
			// 
			// stylePresetsGroupBox
			// 
			this.stylePresetsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.stylePresetsGroupBox.Controls.Add(this.chooseImageButton);
			this.stylePresetsGroupBox.Controls.Add(this.stylePresets);
			this.stylePresetsGroupBox.Controls.Add(this.choosePresetButton);
			this.stylePresetsGroupBox.Location = new System.Drawing.Point(612, 8);
			this.stylePresetsGroupBox.Name = "stylePresetsGroupBox";
			this.stylePresetsGroupBox.Size = new System.Drawing.Size(400, 80);
			this.stylePresetsGroupBox.TabIndex = 11;
			this.stylePresetsGroupBox.TabStop = false;
			this.stylePresetsGroupBox.Text = "Style Presets";
			// 
			// chooseImageButton
			// 
			this.chooseImageButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chooseImageButton.AutoSize = true;
			this.chooseImageButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.chooseImageButton.EmbeddedKey = "Choose__Image";
			this.chooseImageButton.Location = new System.Drawing.Point(328, 16);
			this.chooseImageButton.Name = "chooseImageButton";
			this.chooseImageButton.Size = new System.Drawing.Size(59, 46);
			this.chooseImageButton.TabIndex = 16;
			this.chooseImageButton.Text = "Choose Image";
			this.chooseImageButton.Click += new System.EventHandler(this.choosePresetButton_Click);
			// 
			// stylePresets
			// 
			this.stylePresets.CanSave = false;
			this.helpProvider1.SetHelpKeyword(this.stylePresets, "StylePresets.htm");
			this.helpProvider1.SetHelpNavigator(this.stylePresets, System.Windows.Forms.HelpNavigator.Topic);
			this.stylePresets.Location = new System.Drawing.Point(3, 16);
			this.stylePresets.Name = "stylePresets";
			this.stylePresets.Presetable = null;
			this.helpProvider1.SetShowHelp(this.stylePresets, true);
			this.stylePresets.Size = new System.Drawing.Size(309, 61);
			this.stylePresets.TabIndex = 10;
			// 
			// choosePresetButton
			// 
			this.choosePresetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.choosePresetButton.AutoSize = true;
			this.choosePresetButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.choosePresetButton.EmbeddedKey = "Choose__Image";
			this.choosePresetButton.Location = new System.Drawing.Point(520, 16);
			this.choosePresetButton.Name = "choosePresetButton";
			this.choosePresetButton.Size = new System.Drawing.Size(59, 46);
			this.choosePresetButton.TabIndex = 1;
			this.choosePresetButton.Text = "Choose Graphically";
			this.choosePresetButton.Click += new System.EventHandler(this.choosePresetButton_Click);
			// 
			// buttonVariationsTabPage
			// 
			this.buttonVariationsTabPage.Controls.Add(this.variationsPanel);
			this.buttonVariationsTabPage.Controls.Add(this.variationsPresetsGroupBox);
			this.buttonVariationsTabPage.Controls.Add(this.variationListOfImages);
			this.helpProvider1.SetHelpKeyword(this.buttonVariationsTabPage, "Variations.htm");
			this.helpProvider1.SetHelpNavigator(this.buttonVariationsTabPage, System.Windows.Forms.HelpNavigator.Topic);
			this.buttonVariationsTabPage.Location = new System.Drawing.Point(4, 22);
			this.buttonVariationsTabPage.Name = "buttonVariationsTabPage";
			this.helpProvider1.SetShowHelp(this.buttonVariationsTabPage, true);
			this.buttonVariationsTabPage.Size = new System.Drawing.Size(1020, 498);
			this.buttonVariationsTabPage.TabIndex = 1;
			this.buttonVariationsTabPage.Text = "Button Variations";
			this.buttonVariationsTabPage.VisibleChanged += new System.EventHandler(this.buttonVariationsTabPage_VisibleChanged);
			// 
			// variationsPanel
			// 
			this.variationsPanel.Controls.Add(this.redefineButton);
			this.variationsPanel.Controls.Add(this.label1);
			this.variationsPanel.Controls.Add(this.editButton);
			this.variationsPanel.Controls.Add(this.addVariationButton);
			this.variationsPanel.Controls.Add(this.variationComboBox);
			this.variationsPanel.Location = new System.Drawing.Point(8, 8);
			this.variationsPanel.Name = "variationsPanel";
			this.variationsPanel.Size = new System.Drawing.Size(448, 80);
			this.variationsPanel.TabIndex = 13;
			// 
			// redefineButton
			// 
			this.redefineButton.AutoSize = true;
			this.redefineButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.redefineButton.EmbeddedKey = null;
			this.helpProvider1.SetHelpKeyword(this.redefineButton, "Variations.htm");
			this.helpProvider1.SetHelpNavigator(this.redefineButton, System.Windows.Forms.HelpNavigator.Topic);
			this.redefineButton.Location = new System.Drawing.Point(216, 32);
			this.redefineButton.Name = "redefineButton";
			this.helpProvider1.SetShowHelp(this.redefineButton, true);
			this.redefineButton.Size = new System.Drawing.Size(93, 26);
			this.redefineButton.TabIndex = 2;
			this.redefineButton.Text = "Redefine...";
			this.redefineButton.Click += new System.EventHandler(this.redefineButton_Click);
			// 
			// label1
			// 
			this.helpProvider1.SetHelpKeyword(this.label1, "Variations.htm");
			this.helpProvider1.SetHelpNavigator(this.label1, System.Windows.Forms.HelpNavigator.Topic);
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.helpProvider1.SetShowHelp(this.label1, true);
			this.label1.Size = new System.Drawing.Size(88, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = "Variation";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// editButton
			// 
			this.editButton.AutoSize = true;
			this.editButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.editButton.EmbeddedKey = null;
			this.helpProvider1.SetHelpKeyword(this.editButton, "Variations.htm");
			this.helpProvider1.SetHelpNavigator(this.editButton, System.Windows.Forms.HelpNavigator.Topic);
			this.editButton.Location = new System.Drawing.Point(328, 32);
			this.editButton.Name = "editButton";
			this.helpProvider1.SetShowHelp(this.editButton, true);
			this.editButton.Size = new System.Drawing.Size(58, 26);
			this.editButton.TabIndex = 2;
			this.editButton.Text = "Edit...";
			this.editButton.Click += new System.EventHandler(this.editButton_Click);
			// 
			// addVariationButton
			// 
			this.addVariationButton.AutoSize = true;
			this.addVariationButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.addVariationButton.EmbeddedKey = null;
			this.helpProvider1.SetHelpKeyword(this.addVariationButton, "Variations.htm");
			this.helpProvider1.SetHelpNavigator(this.addVariationButton, System.Windows.Forms.HelpNavigator.Topic);
			this.addVariationButton.Location = new System.Drawing.Point(104, 32);
			this.addVariationButton.Name = "addVariationButton";
			this.helpProvider1.SetShowHelp(this.addVariationButton, true);
			this.addVariationButton.Size = new System.Drawing.Size(96, 26);
			this.addVariationButton.TabIndex = 2;
			this.addVariationButton.Text = "Add New...";
			this.addVariationButton.Click += new System.EventHandler(this.addVariationButton_Click);
			// 
			// variationComboBox
			// 
			this.variationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.helpProvider1.SetHelpKeyword(this.variationComboBox, "Variations.htm");
			this.helpProvider1.SetHelpNavigator(this.variationComboBox, System.Windows.Forms.HelpNavigator.Topic);
			this.variationComboBox.Location = new System.Drawing.Point(104, 8);
			this.variationComboBox.Name = "variationComboBox";
			this.helpProvider1.SetShowHelp(this.variationComboBox, true);
			this.variationComboBox.Size = new System.Drawing.Size(256, 21);
			this.variationComboBox.Sorted = true;
			this.variationComboBox.TabIndex = 0;
			this.variationComboBox.SelectedIndexChanged += new System.EventHandler(this.variationComboBox_SelectedIndexChanged);
			// 
			// variationsPresetsGroupBox
			// 
			this.variationsPresetsGroupBox.Controls.Add(this.variationPresets);
			this.helpProvider1.SetHelpKeyword(this.variationsPresetsGroupBox, "Variations.htm");
			this.helpProvider1.SetHelpNavigator(this.variationsPresetsGroupBox, System.Windows.Forms.HelpNavigator.Topic);
			this.variationsPresetsGroupBox.Location = new System.Drawing.Point(464, 8);
			this.variationsPresetsGroupBox.Name = "variationsPresetsGroupBox";
			this.helpProvider1.SetShowHelp(this.variationsPresetsGroupBox, true);
			this.variationsPresetsGroupBox.Size = new System.Drawing.Size(384, 80);
			this.variationsPresetsGroupBox.TabIndex = 12;
			this.variationsPresetsGroupBox.TabStop = false;
			this.variationsPresetsGroupBox.Text = "Variation Presets";
			// 
			// variationPresets
			// 
			this.variationPresets.CanSave = false;
			this.helpProvider1.SetHelpKeyword(this.variationPresets, "Variations.htm");
			this.helpProvider1.SetHelpNavigator(this.variationPresets, System.Windows.Forms.HelpNavigator.Topic);
			this.variationPresets.Location = new System.Drawing.Point(3, 16);
			this.variationPresets.Name = "variationPresets";
			this.variationPresets.Presetable = null;
			this.helpProvider1.SetShowHelp(this.variationPresets, true);
			this.variationPresets.Size = new System.Drawing.Size(269, 61);
			this.variationPresets.TabIndex = 10;
			// 
			// variationListOfImages
			// 
			this.variationListOfImages.AllowDelete = false;
			this.variationListOfImages.AllowRename = false;
			this.variationListOfImages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.helpProvider1.SetHelpKeyword(this.variationListOfImages, "Variations.htm");
			this.helpProvider1.SetHelpNavigator(this.variationListOfImages, System.Windows.Forms.HelpNavigator.Topic);
			this.variationListOfImages.ItemHeight = 13;
			this.variationListOfImages.Location = new System.Drawing.Point(8, 96);
			this.variationListOfImages.Menu = null;
			this.variationListOfImages.Name = "variationListOfImages";
			this.variationListOfImages.SelectedIndex = -1;
			this.variationListOfImages.SelectedItem = null;
			this.variationListOfImages.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.helpProvider1.SetShowHelp(this.variationListOfImages, true);
			this.variationListOfImages.Size = new System.Drawing.Size(908, 392);
			this.variationListOfImages.Sorted = false;
			this.variationListOfImages.TabIndex = 10;
			this.variationListOfImages.VariableSize = false;
			// 
			// arbitraryBindingsTabPage
			// 
			this.arbitraryBindingsTabPage.Controls.Add(this.generateButtonsButton);
			this.arbitraryBindingsTabPage.Controls.Add(this.arbitraryBindingsControl);
			this.arbitraryBindingsTabPage.Location = new System.Drawing.Point(4, 22);
			this.arbitraryBindingsTabPage.Name = "arbitraryBindingsTabPage";
			this.arbitraryBindingsTabPage.Size = new System.Drawing.Size(1020, 498);
			this.arbitraryBindingsTabPage.TabIndex = 4;
			this.arbitraryBindingsTabPage.Text = "States And Bindings";
			// 
			// generateButtonsButton
			// 
			this.generateButtonsButton.AutoSize = true;
			this.generateButtonsButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.generateButtonsButton.EmbeddedKey = null;
			this.generateButtonsButton.Location = new System.Drawing.Point(784, 16);
			this.generateButtonsButton.Name = "generateButtonsButton";
			this.generateButtonsButton.Size = new System.Drawing.Size(140, 26);
			this.generateButtonsButton.TabIndex = 2;
			this.generateButtonsButton.Text = "Generate Buttons";
			this.generateButtonsButton.Click += new System.EventHandler(this.generateButtonsButton_Click);
			// 
			// arbitraryBindingsControl
			// 
			this.arbitraryBindingsControl.Location = new System.Drawing.Point(8, 8);
			this.arbitraryBindingsControl.Name = "arbitraryBindingsControl";
			this.arbitraryBindingsControl.Size = new System.Drawing.Size(768, 480);
			this.arbitraryBindingsControl.TabIndex = 0;
			// 
			// layoutTabPage
			// 
			this.layoutTabPage.Controls.Add(this.buttonSelector1);
			this.layoutTabPage.Controls.Add(this.layoutPanel);
			this.layoutTabPage.Location = new System.Drawing.Point(4, 22);
			this.layoutTabPage.Name = "layoutTabPage";
			this.layoutTabPage.Size = new System.Drawing.Size(1020, 498);
			this.layoutTabPage.TabIndex = 5;
			this.layoutTabPage.Text = "Layout";
			// 
			// buttonSelector1
			// 
			this.buttonSelector1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSelector1.Location = new System.Drawing.Point(8, 8);
			this.buttonSelector1.Name = "buttonSelector1";
			this.buttonSelector1.Size = new System.Drawing.Size(1004, 56);
			this.buttonSelector1.TabIndex = 2;
			// 
			// layoutPanel
			// 
			this.layoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.layoutPanel.AutoScroll = true;
			this.layoutPanel.BackColor = System.Drawing.Color.White;
			this.layoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.layoutPanel.Controls.Add(this.layoutControl);
			this.layoutPanel.Location = new System.Drawing.Point(0, 64);
			this.layoutPanel.Name = "layoutPanel";
			this.layoutPanel.Size = new System.Drawing.Size(1020, 432);
			this.layoutPanel.TabIndex = 1;
			// 
			// layoutControl
			// 
			this.layoutControl.AllowDrop = true;
			this.layoutControl.AllowResizeControl = true;
			this.layoutControl.BackColor = System.Drawing.Color.White;
			this.layoutControl.BindingProvider = null;
			this.helpProvider1.SetHelpKeyword(this.layoutControl, "Layout.htm");
			this.helpProvider1.SetHelpNavigator(this.layoutControl, System.Windows.Forms.HelpNavigator.Topic);
			this.layoutControl.Location = new System.Drawing.Point(0, 0);
			this.layoutControl.Name = "layoutControl";
			this.layoutControl.Settings = null;
			this.helpProvider1.SetShowHelp(this.layoutControl, true);
			this.layoutControl.Size = new System.Drawing.Size(936, 408);
			this.layoutControl.TabIndex = 0;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.fileMenuItem,
																					 this.viewMenuItem,
																					 this.menuItem1,
																					 this.menuItem3,
																					 this.menuItem4});
			// 
			// fileMenuItem
			// 
			this.fileMenuItem.Index = 0;
			this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.saveHtmlMenuItem});
			this.fileMenuItem.Text = "&File";
			// 
			// saveHtmlMenuItem
			// 
			this.saveHtmlMenuItem.Index = 0;
			this.saveHtmlMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
			this.saveHtmlMenuItem.Text = "Save &HTML";
			this.saveHtmlMenuItem.Click += new System.EventHandler(this.saveHtmlMenuItem_Click);
			// 
			// viewMenuItem
			// 
			this.viewMenuItem.Index = 1;
			this.viewMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.previewMenuItem,
																						 this.basicStyleMenuItem,
																						 this.variationsMenuItem,
																						 this.bindingsMenuItem,
																						 this.layoutMenuItem});
			this.viewMenuItem.Text = "&View";
			// 
			// previewMenuItem
			// 
			this.previewMenuItem.Index = 0;
			this.previewMenuItem.Shortcut = System.Windows.Forms.Shortcut.F12;
			this.previewMenuItem.Text = "&Preview in IE";
			this.previewMenuItem.Click += new System.EventHandler(this.previewMenuItem_Click);
			// 
			// basicStyleMenuItem
			// 
			this.basicStyleMenuItem.Index = 1;
			this.basicStyleMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			this.basicStyleMenuItem.Text = "Basic St&yle";
			this.basicStyleMenuItem.Click += new System.EventHandler(this.basicStyleMenuItem_Click);
			// 
			// variationsMenuItem
			// 
			this.variationsMenuItem.Index = 2;
			this.variationsMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlT;
			this.variationsMenuItem.Text = "&Variations";
			this.variationsMenuItem.Click += new System.EventHandler(this.variationsMenuItem_Click);
			// 
			// bindingsMenuItem
			// 
			this.bindingsMenuItem.Index = 3;
			this.bindingsMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlB;
			this.bindingsMenuItem.Text = "&Bindings";
			this.bindingsMenuItem.Click += new System.EventHandler(this.bindingsMenuItem_Click);
			// 
			// layoutMenuItem
			// 
			this.layoutMenuItem.Index = 4;
			this.layoutMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
			this.layoutMenuItem.Text = "&Layout";
			this.layoutMenuItem.Click += new System.EventHandler(this.layoutMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.selectBackgroundMenuItem});
			this.menuItem1.Text = "&Layout";
			// 
			// selectBackgroundMenuItem
			// 
			this.selectBackgroundMenuItem.Index = 0;
			this.selectBackgroundMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlB;
			this.selectBackgroundMenuItem.Text = "Select &Background";
			this.selectBackgroundMenuItem.Click += new System.EventHandler(this.selectBackgroundMenuItem_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 3;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.settingsMenuItem,
																					  this.registerMenuItem,
																					  this.unlockMenuItem});
			this.menuItem3.Text = "&Application";
			// 
			// settingsMenuItem
			// 
			this.settingsMenuItem.Index = 0;
			this.settingsMenuItem.Text = "&Settings";
			this.settingsMenuItem.Click += new System.EventHandler(this.settingsMenuItem_Click);
			// 
			// registerMenuItem
			// 
			this.registerMenuItem.Index = 1;
			this.registerMenuItem.Text = "&Register";
			this.registerMenuItem.Click += new System.EventHandler(this.registerMenuItem_Click);
			// 
			// unlockMenuItem
			// 
			this.unlockMenuItem.Index = 2;
			this.unlockMenuItem.Text = "&Unlock";
			this.unlockMenuItem.Click += new System.EventHandler(this.unlockMenuItem_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 4;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.helpContentsMenuItem,
																					  this.helpAboutMenuItem});
			this.menuItem4.Text = "&Help";
			// 
			// helpContentsMenuItem
			// 
			this.helpContentsMenuItem.Index = 0;
			this.helpContentsMenuItem.Text = "&Contents";
			this.helpContentsMenuItem.Click += new System.EventHandler(this.helpContentsMenuItem_Click);
			// 
			// helpAboutMenuItem
			// 
			this.helpAboutMenuItem.Index = 1;
			this.helpAboutMenuItem.Text = "&About";
			this.helpAboutMenuItem.Click += new System.EventHandler(this.helpAboutMenuItem_Click);
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = "C:\\Projects\\xCSharp\\ButtonIt\\ButtonIt.chm";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.panel1.Location = new System.Drawing.Point(8, 540);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(32, 24);
			this.panel1.TabIndex = 14;
			this.panel1.DoubleClick += new System.EventHandler(this.panel1_DoubleClick);
			// 
			// exitButton
			// 
			this.exitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.exitButton.AutoSize = true;
			this.exitButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.exitButton.EmbeddedKey = null;
			this.exitButton.Location = new System.Drawing.Point(980, 544);
			this.exitButton.Name = "exitButton";
			this.exitButton.Size = new System.Drawing.Size(40, 26);
			this.exitButton.TabIndex = 15;
			this.exitButton.Text = "Exit";
			this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
			// 
			// linkLabel
			// 
			this.linkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.linkLabel.Location = new System.Drawing.Point(72, 536);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new System.Drawing.Size(384, 24);
			this.linkLabel.TabIndex = 16;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = "Visit the DalvaLor web site";
			this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// Form1
			// 
			this.AcceptButton = this.addButton;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1028, 585);
			this.Controls.Add(this.linkLabel);
			this.Controls.Add(this.exitButton);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.tabControl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "Form1";
			this.Text = "Button It!";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.Form1_Load);
			this.newButtonGroupBox.ResumeLayout(false);
			this.buttonSetPresetsGroupBox.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.basicTabPage.ResumeLayout(false);
			this.groupsPanel.ResumeLayout(false);
			this.stylePresetsGroupBox.ResumeLayout(false);
			this.buttonVariationsTabPage.ResumeLayout(false);
			this.variationsPanel.ResumeLayout(false);
			this.variationsPresetsGroupBox.ResumeLayout(false);
			this.arbitraryBindingsTabPage.ResumeLayout(false);
			this.layoutTabPage.ResumeLayout(false);
			this.layoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		[STAThread]
		static void Main()
		{
			#if !DEBUG
				try
				{
			#endif

			Serialize.AddBinderMapping("ButtonIt.GlobalSettings+EnclosedStringCollection","ButtonIt",typeof(EnclosedStringCollection));
			Serialize.AddBinderMapping("ButtonIt.GlobalSettings+EnclosedString","ButtonIt",typeof(EnclosedString));

			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));				
			ApplicationSettings.Icon = (Icon)(resources.GetObject("$this.Icon"));

			Form1 form = new Form1(); 
			SplashAppContext ctx = new SplashAppContext(form,form.InitialiseDuringSplash, new DalvaLor.Apps.ButtonIt.Dialogs.Splash());
			Application.Run(ctx);
			#if !DEBUG

				}
				catch (Exception exc)
				{
					Except.Report(exc,"An error occurred that cannot be recovered from; application will close. Sorry.");
				}
			#endif
		}

		private void exitButton_Click(object sender, System.EventArgs e)
		{
			if (app.CheckUnsavedChanges())
			{
				this.Close();
				Application.Exit();
			}
		}

		public string CurrentGroupName { get { return groupsTabControl.SelectedTab.Tag as string; } }
		public ButtonGroup CurrentGroup
		{
			get { return AllSettings.Instance.GetButtonGroup(CurrentGroupName); }
			set
			{
				foreach (TabPage tp in groupsTabControl.TabPages)
				{
					if (value.Name == tp.Tag as string) groupsTabControl.SelectedTab = tp;
				}
			}
		}
		public ListOfImages CurrentGroupLoi
		{
			get { return CurrentGroupControl("listOfImages") as ListOfImages; }
		}
		public Control CurrentGroupControl(string ctrlNamePrefix)
		{
			string tag = groupsTabControl.SelectedTab.Tag as string;
			string ctrlName = ctrlNamePrefix + tag;
			foreach (Control c in groupsTabControl.SelectedTab.Controls)
			{
				if (c.Name == ctrlName) return c;
			}
			return null;
		}

		public void UpdatePreview()
		{			
			if (updatePreviewSuspended != 0) return;
			Populate(CurrentGroupLoi,AllSettings.Instance.Style,null,CurrentGroup);
		}

		public void Populate(ListOfImages loi, IStyle style, string variationName, ButtonGroup group)
		{
			group.ResetContext(style);
			loi.Clear();
			foreach (ButtonSpec bs in group.Buttons)
			{
				Bitmap content = AllSettings.Instance.GetContentBitmap(GuiState.Unselected,bs,style);
				Bitmap bm= bs.GenerateImage(style,group.ButtonContext,content);
				loi.AddItem(bs.VariationFileName(variationName), bm, bs);
			}
			loi.Refresh();
		}


		private void RegisterMessage()
		{
			string str = "Please note that images saved by this unregistered copy of Button It! will be 'stamped' with the string 'Sample'. To unlock the full functionality, please register! Choose Application->Register or visit "+regUrl+" for details.";
			MessageBox.Show(str,"Please Register!",MessageBoxButtons.OK);
		}
		public void SaveImages(string directory, bool fromLayout)
		{
			AllSettings.Instance.InvalidateStyleCache();
			if (!registration.IsUnlocked)
			{
				crippleOn = true;
				RegisterMessage();
			}
			UpdatePreview();
			foreach (ButtonGroup g in AllSettings.Instance.ButtonGroups) g.ResetContext();

			//generate the file names and bitmaps
			Hashtable filesToBitmaps = new Hashtable();
			if (fromLayout)
			{
				foreach (GuiState gs in Enum.GetValues(typeof(GuiState)))
				{
					if (gs == GuiState.Undefined) continue;
					Bitmap layoutBitmap = new Bitmap(layoutControl.Width,layoutControl.Height);
					Graphics g = Graphics.FromImage(layoutBitmap);
					layoutControl.PaintGraphics(g,true,gs);
					foreach (ButtonInstance bi in AllSettings.Instance.ButtonInstances)
					{
						IStyle style = AllSettings.Instance.GetStyle(gs,bi);
						Bitmap one = layoutBitmap.Clone(bi.GetRectangle(style,bi.Group.ButtonContext),PixelFormat.Format32bppArgb);
						string filePath = bi.CompleteFileName(directory,AllSettings.Instance, gs.ToString());
						filesToBitmaps[filePath] = one;
					}
				}
			}
			else
			{
				foreach (ButtonGroup bg in AllSettings.Instance.ButtonGroups)
				{
					foreach (ProjectClasses.ButtonState state in AllSettings.Instance.ButtonStates)
					{
						foreach (ButtonSpec bs in bg.Buttons)
						{
							//note that we don't render variations or or background bitmaps; they are only used in generating from layout
							IStyle style = AllSettings.Instance.GetStyle(state,null);
							Bitmap content = AllSettings.Instance.GetContentBitmap(state,bs,style);
							Bitmap btnBmp = bs.GenerateImage(style, bg.ButtonContext,content);
							string filePath = bs.CompleteFileName(directory,AllSettings.Instance, state.Name);
							filesToBitmaps[filePath] = btnBmp;
						}
					}
				}
			}
			
			if (AllSettings.Instance.Background != null)
			{
				string filePath = Path.Combine(directory, "bg"+AllSettings.Instance.ImageExtension);
				filesToBitmaps[filePath] = new Bitmap(AllSettings.Instance.Background.Image);
			}


			//see what files already exist
			TruncatableReport exist = new TruncatableReport("The following files already exist:\n", "...and more!\n", 25);
			foreach (string str in filesToBitmaps.Keys)
			{
				if (File.Exists(str))
				{					
					exist.AddLine(str);
				}
			}
			//do some sanity checking
			bool overWrite = false;
			if (exist.Count >0)
			{
				DialogResult res = MessageBox.Show(exist.ToString()+
					"Click yes to overwrite, no to only write images that don't exist or cancel to abort writing any images",
					"Files exist", MessageBoxButtons.YesNoCancel);
				if (res == DialogResult.Cancel) return;
				if (res == DialogResult.Yes)
				{
					overWrite = true;
				}
			}
			IImageSaver saver = null;
			bool save = true;
			if (AllSettings.Instance.Codec.FormatDescription == "GIF" && AllSettings.Instance.Bpp == Bpp.Eight)
				saver = new OctQuantImageSaver(ImageFormat.Gif);
			else if (AllSettings.Instance.Codec.FormatDescription == "PNG" && AllSettings.Instance.Bpp == Bpp.Eight)
				saver = new OctQuantImageSaver(ImageFormat.Png);
			else 
			{
				saver = new SimpleImageSaver(AllSettings.Instance.Codec); 
				if (AllSettings.Instance.Bpp == Bpp.Eight)
					save = ConfirmDialog.Show("Only GIF && PNG images can currently be saved as 8 bit; do you wish to save as 24 bit?","save24Bit");
			}
			//warn about transparency support
			foreach (ButtonGroup bg in AllSettings.Instance.ButtonGroups)
			{
				if (bg.BackgroundColour.A != 255)
				{
					if (AllSettings.Instance.Codec.FormatDescription != "PNG" || AllSettings.Instance.Bpp != Bpp.Eight)
					{
						save = ConfirmDialog.Show("Note that Internet Explorer only supports transparency for PNG images at 8 bit; do you wish to continue?","transparencyConcerns");
						break;
					}
				}
			}

			if (save)
			{
				TruncatableReport failed = new TruncatableReport("The following files could not be saved:\n", "...and more!\n", 25);
				foreach (string filePath in filesToBitmaps.Keys)
				{
					Bitmap btnBmp = filesToBitmaps[filePath] as Bitmap;
					
					if (!overWrite && File.Exists(filePath))
					{
						continue;
					}
					try
					{
						saver.Save(btnBmp, filePath);
					}
					catch (Exception)
					{
						failed.AddLine(filePath);
					}
				}
				if (failed.Count > 0)
				{
					MessageBox.Show(failed.ToString()+"\nPlease ensure the files are writable, and are not in use by another applciation","Save Error", MessageBoxButtons.OK);
				}
			}
			crippleOn = false;
		}

		private void groupPropertyLayout_PropertyChanged(object sender, PropertyLayout.PropertyChangedEventArgs e)
		{
			UpdatePreview();
		}

		private void groupPropertyLayout_PropertyChanging(object sender, PropertyLayout.PropertyChangingEventArgs e)
		{
			ButtonGroup bg = e.Property.instance as ButtonGroup;
			GroupPropertyChangeCommand cmd = new GroupPropertyChangeCommand(bg.Name,e.Property.pi,e.NewVal);
			app.ExecuteCommand(cmd);
		}

		private void addButton_Click(object sender, System.EventArgs e)
		{
			AddButtonWithText(buttonTextTextBox.Text.Replace("\\n","\r\n").Replace("\\\\","\\"),null);
			buttonTextTextBox.Text = "";
		}
		public void ClearImageList()
		{
			CurrentGroupLoi.Clear();
		}
		public void AddButtonWithText(string text, Font f)
		{
			//do the add via command pattern
			ButtonSpec bs = new ButtonSpec(text,f,CurrentGroup);
			AddButtonCommand Acommand = new AddButtonCommand(bs);
			app.ExecuteCommand(Acommand);
		}

		private void GeneralGuiChange(object sender, System.EventArgs e)
		{
			UpdatePreview();
		}

		private void testButton_Click(object sender, System.EventArgs e)
		{
			TestDialog td = new TestDialog();
			td.Show();
		}

		
		private void buttonVariationsTabPage_VisibleChanged(object sender, EventArgs e)
		{
			if (buttonVariationsTabPage.Visible)
			{				
				LoadVariationsCombo();
			}
		}

		
		public void VariationsChanged(string selectName)
		{
			LoadVariationsCombo();
			if(selectName == null)
			{
				if (VariationComboBox.Items.Count > 0) VariationComboBox.SelectedIndex = 0;
			}
			else
			{
				VariationComboBox.SelectedItem = selectName;
			}
			VariationPresets.CanSave = true;
			ArbitraryBindingsControl.RefreshStates();
		}
		public void LoadVariationsCombo()
		{
			SuspendReloadVariation(true);
			string selString = variationComboBox.SelectedItem as string;
			variationComboBox.Items.Clear();
			foreach (string key in AllSettings.Instance.Variations.Keys)
			{
				variationComboBox.Items.Add(key);
			}
			if(selString != null) SelectVariation(selString);
			SuspendReloadVariation(false);
		}

		private void addVariationButton_Click(object sender, System.EventArgs e)
		{
			EditVariation(null, ObjUtils.DeepCopy(AllSettings.Instance.Style) as IStyle,"Add Variation");
		}

		private void redefineButton_Click(object sender, System.EventArgs e)
		{
			string selString = variationComboBox.SelectedItem as string;
			if (selString == null) return;
			EditVariation(selString, ObjUtils.DeepCopy(AllSettings.Instance.Style) as IStyle,"Redefine Variation");
		}

		private void editButton_Click(object sender, System.EventArgs e)
		{
			string selString = variationComboBox.SelectedItem as string;
			if (selString == null) return;
			Differ.DiffNode node = AllSettings.Instance.Variations[selString] as Differ.DiffNode;
			IStyle startingPoint = Differ.ApplyDiff(node, AllSettings.Instance.Style) as IStyle;

			EditVariation(selString, startingPoint,"Edit Variation");
		}

		private void EditVariation(string name, IStyle startingPoint,string commandDesc)
		{
			SuspendReloadVariation(true);
			DockingStyleEditor dialog = new DockingStyleEditor();
			dialog.Style = startingPoint;
			dialog.AllowClassChange = false;
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				//add the new variation name
				if (name == null) name = StringPrompt.Show("","Enter name","Enter the name for the new variation");
				if (name != null) 
				{
					Differ.DiffNode source = AllSettings.Instance.Variations.ContainsKey(name)? AllSettings.Instance.Variations[name] as Differ.DiffNode : null;
					Differ.DiffNode value = Differ.PropertyDiff(AllSettings.Instance.Style, dialog.Style);
					//do the add via command pattern
					EditVariationCommand Ecommand = new EditVariationCommand(commandDesc, name,source, value);
					app.ExecuteCommand(Ecommand);
				}
			}
			SuspendReloadVariation(false);
			arbitraryBindingsControl.RefreshStates();
		}
		
		public void SelectVariation(string name)
		{
			variationComboBox.SelectedItem = name;
			variationPresets.CanSave = true;
		}

		private void variationComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ReloadVariation();
			variationPresets.CanSave = true;
		}
		public void ReloadVariation()
		{
			if (reloadVariationSuspended != 0) return;
			AllSettings.Instance.InvalidateStyleCache();
			string selString = variationComboBox.SelectedItem as string;
			if (selString == null) return;
			Differ.DiffNode node = AllSettings.Instance.Variations[selString] as Differ.DiffNode;
			IStyle applied = Differ.ApplyDiff(node, AllSettings.Instance.Style) as IStyle;
			Populate(variationListOfImages,applied,selString,CurrentGroup);
		}

		public void InitialiseDuringSplash()
		{
			globalSettings = resx.Get("globalSettings") as GlobalSettings;
			if (globalSettings == null) 
			{
				globalSettings = new GlobalSettings();
			}

			instance = this;
			buttonSetPresets.Presetable = new ButtonsPresetable(this);
			stylePresets.Presetable = new StylePresetable(this);
			variationPresets.Presetable = new VariationsPresetable(this);
			variationPresets.CanSave = false;
		}
		private void Form1_Load(object sender, System.EventArgs e)
		{
			RefreshGroups();
			UpdatePreview();
			propertyLayout.SelectedObject = AllSettings.Instance;

			helpProvider1.HelpNamespace = Directory.GetCurrentDirectory()+"\\ButtonIt.chm";
			layoutControl.BindingProvider = AllSettings.Instance;
			layoutControl.Settings = AllSettings.Instance;
			this.Top = this.Left = 0;
			this.Width = 1280;
			this.Height = 1024;


			if (!registration.IsUnlocked)
			{
				RegisterMessage();
			}
			else
			{
				registerMenuItem.Enabled = false;
			}
		}
		public void GotoLayout()
		{
			tabControl.SelectedTab = layoutTabPage;
		}
		public void GotoBindings()
		{
			tabControl.SelectedTab = arbitraryBindingsTabPage;
		}
		public void GotoBasic()
		{
			tabControl.SelectedTab = basicTabPage;
		}
		public void GotoVariations()
		{
			tabControl.SelectedTab = buttonVariationsTabPage;
		}

		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(tabControl.SelectedTab == layoutTabPage)
			{
				bool hasButtons = false;
				foreach (ButtonGroup bg in AllSettings.Instance.ButtonGroups)
				{
					if (bg.Buttons.Count > 0) 
					{
						hasButtons = true;
						break;
					}
				}
				if (!hasButtons)
				{	
					string message = "Warning! No buttons have been created, so there is nothing to layout. Would you like to switch to the main tab?";
					if (ConfirmDialog.Show(message,"Warning!")) 
					{
						tabControl.SelectedTab = basicTabPage;
						return;
					}
				}
				AllSettings.Instance.InvalidateStyleCache();
				layoutControl.RefreshContextMenu();
			}
			else if (tabControl.SelectedTab == arbitraryBindingsTabPage)
			{
				if (AllSettings.Instance.Variations.Count == 0)
				{
					string message = "Warning! No variations have been created or loaded, so no differing states can be created. Would you like to switch to the variations tab?";
					if (ConfirmDialog.Show(message,"Warning!")) 
					{
						tabControl.SelectedTab = buttonVariationsTabPage;
						return;
					}
				}
			}
		}

		private void OnNewSettings(object sender, EventArgs e)
		{
			SuspendLayout();
			buttonTextTextBox.Focus();
			SuspendUpdatePreview(true);
			LoadVariationsCombo();
			propertyLayout.SelectedObject = AllSettings.Instance;
			layoutControl.Settings = AllSettings.Instance;
			layoutControl.BindingProvider =  AllSettings.Instance;
			RefreshGroups();
			layoutControl.Invalidate();
			ReloadVariation();
			arbitraryBindingsControl.RefreshStates();
			SuspendUpdatePreview(false);

			foreach(ButtonGroup bg in AllSettings.Instance.ButtonGroups)
			{
				foreach(ButtonSpec bs in bg.Buttons)
				{
					if (bs.Group != bg) 
					{
						if (!File.Exists(@"C:\JobHunt\Pond.txt") || KeyboardUtils.CtrlHeld)
							bs.Group = bg;
						else
							throw new ApplicationException("Group contains button with different group");
					}
					if (bs.Group != AllSettings.Instance.GetButtonGroup(bs.Group.Name))
						throw new ApplicationException("Group doesn't match the one foudn in AllSettings");
				}
			}
			Focus();
			ResumeLayout();
		}

		private void OnFileOpened(object sender, EventArgs e)
		{
			tabControl.SelectedTab = basicTabPage;
		}

		private void saveHtmlMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				string dir = FileUtils.QueryForFolder(AllSettings.Instance.Destination, null);
				if (dir != null)
				{
					AllSettings.Instance.Destination = dir;
					HTMLWriter writer = new HTMLWriter(layoutControl);
					writer.SaveHtml(this, dir, AllSettings.Instance.HtmlExportType == HtmlExportType.Layers);
				}
			}
			catch (Exception exc)
			{
				Except.Report(exc,"Couldn't save HTML:");
			}



		}

		private void previewMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (Directory.Exists("TempPreview")) Directory.Delete("TempPreview",true);
				
				Directory.CreateDirectory(Path.Combine("TempPreview", "Images"));
				HTMLWriter writer = new HTMLWriter(layoutControl);
				writer.SaveHtml(this, "TempPreview", AllSettings.Instance.HtmlExportType == HtmlExportType.Layers);
				Process.Start(Path.Combine("TempPreview", AllSettings.Instance.ButtonInstances[0].RelativeUrl));
			}
			catch (Exception exc)
			{
				Except.Report(exc,"Couldn't preview:");
			}
		}

		private void basicStyleMenuItem_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedTab = basicTabPage;
		}

		private void variationsMenuItem_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedTab = buttonVariationsTabPage;
		}

		private void bindingsMenuItem_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedTab = arbitraryBindingsTabPage;		
		}

		private void layoutMenuItem_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedTab = layoutTabPage;
		}


		private void selectBackgroundMenuItem_Click(object sender, System.EventArgs e)
		{
			string str = BrowseForImageDialog.ShowDialog(resx.GetStr("lastBgDirectory","./Images"));
			if(str != null) 
			{
				FileInfo fileInfo = new FileInfo(str);
				resx.Set("lastBgDirectory",fileInfo.DirectoryName);
				AllSettings.Instance.Background = new ImageFromDisk(str);
				layoutControl.Refresh();
			}
		}

		private void listOfImages_ImageDeleted(object sender, ListOfImages.ImageDeletedEventArgs e)
		{
			if(e.FirstOfSet)
			{
				SuspendUpdatePreview(true);
				app.BeginAtomicCommand("Delete Buttons");
			}
			ButtonSpec spec = e.Item.token as ButtonSpec;
			DeleteSpec(spec);
			if(e.LastOfSet)
			{
				SuspendUpdatePreview(false);
				app.EndAtomicCommand();
				ReloadVariation();
			}
		}

		void DeleteSpec(ButtonSpec spec)
		{
			DeleteButtonCommand command = new DeleteButtonCommand(spec);
			app.ExecuteCommand(command);
		}


		private void listOfImages_ImageDoubleClicked(object sender, ListOfImages.ItemDoubleClickEventArgs e)
		{
			ModifyProperties(e.Item.Token as ButtonSpec);
		}

		private void propertyLayout_PropertyChanged(object sender, PropertyLayout.PropertyChangedEventArgs e)
		{
			AllSettings.Instance.InvalidateStyleCache();
			UpdatePreview();
		}

		private void propertyLayout_PropertyChanging(object sender, PropertyLayout.PropertyChangingEventArgs e)
		{
			SettingsPropertyChangeCommand Scommand = new SettingsPropertyChangeCommand(e.Property.pi,e.NewVal);
			app.ExecuteCommand(Scommand);
		}

		private void choosePresetButton_Click(object sender, EventArgs e)
		{
			ImagesDisplayer idd = new ImagesDisplayer();
			idd.Title = "Choose Style";
			foreach (string str in stylePresets.PresetNames)
			{
				IStyle dis = stylePresets.PresetNamed(str) as IStyle;
				idd.AddItem(str, dis.MakeSampleImage(false,Color.Transparent),dis);
			}
			//make the display
			idd.ShowDialog();
			if (idd.DialogResult == DialogResult.OK && idd.TokenOfSelected != null)
			{
				AllSettings.Instance.Style = ObjUtils.DeepCopy(idd.TokenOfSelected) as IStyle;
				UpdatePreview();
			}
		}

		
		private void settingsMenuItem_Click(object sender, System.EventArgs e)
		{
			PropertyLayout pl = new PropertyLayout();
			pl.SelectedObject = ObjUtils.DeepCopy(globalSettings) as GlobalSettings;
			pl.Width = 600;
			pl.Height = 400;
			if (ControlDisplayer.ShowDialog(pl, "Settings", false) != DialogResult.OK) return;

			globalSettings = pl.SelectedObject as GlobalSettings;
			resx.Set("globalSettings",globalSettings);
		}

		private void addSymbolButton_Click(object sender, System.EventArgs e)
		{

			DalvaLor.GUI.FontControls.SymbolPicker sp = new DalvaLor.GUI.FontControls.SymbolPicker();
			sp.Width = 800;
			sp.Height = 900;
			sp.Fonts = new ArrayList();
			foreach (EnclosedString str in globalSettings.SymbolFonts)
			{
				sp.Fonts.Add(str.Str);
			}
			sp.AutoSizeHeight = true;
			if(ControlDisplayer.ShowDialog(sp, "Choose a symbol",true) == DialogResult.OK)
			{
				if (sp.SelectedSymbols.Count == 0) return;
				foreach (DalvaLor.GUI.FontControls.SymbolPicker.Symbol symbol in sp.SelectedSymbols)
				{
					AddButtonWithText(symbol.Str, symbol.Font);
				}
			}

		}

		private void helpAboutMenuItem_Click(object sender, System.EventArgs e)
		{
			AboutForm af = new AboutForm();
			af.ShowDialog();
		}

		private void helpContentsMenuItem_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(this,helpProvider1.HelpNamespace);
		}

		private void unlockMenuItem_Click(object sender, System.EventArgs e)
		{
			registration.AttemptUnlock();
			registerMenuItem.Enabled = !registration.IsUnlocked;
		}

		private void panel1_DoubleClick(object sender, System.EventArgs e)
		{
			if (((Control.ModifierKeys & Keys.Control) == Keys.Control)&& 
				((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
				&& File.Exists(@"C:\JobHunt\Pond.txt"))
			{
				TestDialog td = new TestDialog();
				td.Show();	
			}
		}

		private void newGroupButton_Click(object sender, System.EventArgs e)
		{
			string name = StringPrompt.Show("","Enter name","Enter the name for the new group");
			if (name == null || name == "") return;
			if (AllSettings.Instance.GetButtonGroup(name) != null)
			{
				MessageBox.Show("The selected name is already used for a group; no new group created");
				return;
			}
			AddGroupCommand command = new AddGroupCommand(name);
			app.ExecuteCommand(command);
		}

		private void removeGroupButton_Click(object sender, System.EventArgs e)
		{
			if (CurrentGroupName == "Default")
			{
				MessageBox.Show("You cannot remove the default group.","Error");
				return;
			}
			if (ConfirmDialog.Show("Are you sure you want to remove this group?","removeGroup"))
			{
				RemoveGroupCommand command = new RemoveGroupCommand(CurrentGroup.Name);
				app.ExecuteCommand(command);
			}
		}

		private void groupsTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (groupsTabControl.TabPages.Count > 0 && CurrentGroup != null) UpdatePreview();

		}

		private void generateButtonsButton_Click(object sender, System.EventArgs e)
		{
			try 
			{
				string destination = AllSettings.Instance.Destination;
				string dir = FileUtils.QueryForFolder(AllSettings.Instance.Destination, null);
				if (dir != null)
				{
					//if there's an outstanding change, add a command to reflect it
					if (dir != destination)
					{
						ChangeImageDestinationCommand Ccommand = new ChangeImageDestinationCommand(destination,dir);
						app.ExecuteCommand(Ccommand);
					}
					SaveImages(dir,false);
				}
			}
			catch (Exception exc)
			{
				Except.Report(exc,"Couldn't save images: ");
			}
		}

		/// <summary>
		/// This function goes through and saves all the images in the help file as pngs
		/// </summary>
		public void GenerateHelpImages()
		{
			try 
			{
				Refresh();
				Update();

				tabControl.SelectedTab = basicTabPage;
				//the button editor
				GenerateHelpImage(this.buttonSetPresetsGroupBox,"ButtonSetPresets.png");
				GenerateHelpImage(newButtonGroupBox,"NewButton.png");
				GenerateHelpImage(stylePresetsGroupBox,"StylePresets.png");
				GenerateHelpImage(propertyLayout,"Properties.png");
				GenerateHelpImage(groupsPanel,"Groups.png");

				tabControl.SelectedTab = buttonVariationsTabPage;
				GenerateHelpImage(variationsPresetsGroupBox,"VariationsPresets.png");
				GenerateHelpImage(variationsPanel,"VariationsPanel.png");

				tabControl.SelectedTab = arbitraryBindingsTabPage;
				GenerateHelpImage(arbitraryBindingsControl,"Bindings.png");


				DockingStyleEditor dialog = new DockingStyleEditor();
				dialog.Style = AllSettings.Instance.Style;
				dialog.Show();
				dialog.GenerateHelpImages();
				dialog.Close();
			}
			catch (Exception exc)
			{
				Except.Report(exc,"Failed to generate images; are they checked out?");
			}
		}

		public static void GenerateHelpImage(Control c, string fileName)
		{
			c.Refresh();
			c.Update();

			Bitmap bmp = ScreenCapture.Capture(c);
			bmp.Save("C:\\Projects\\CSharp\\ButtonIt\\Help\\"+fileName,ImageFormat.Png);
		}

		public void AddInstance(ButtonSpec bs)
		{
			layoutControl.AddInstance(bs);
		}
		public void MakeSamples()
		{
			SimpleImageSaver ss = new SimpleImageSaver(ImageCodecConverter.CodecFromName("PNG"));
			foreach (string str in stylePresets.PresetNames)
			{
				IStyle dis = stylePresets.PresetNamed(str) as IStyle;
				Bitmap bmp = dis.MakeSampleImage(false,Color.White);
				ss.Save(bmp,@"C:\Program Files\Apache Group\Apache2\htdocs\Products\Buttonit\Samples\"+str+".png");
			}
		}

		private void registerMenuItem_Click(object sender, System.EventArgs e)
		{
			Process.Start(regUrl);
		}

		private void linkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(homePageUrl);
		}

		public void Cripple(Bitmap bmp)
		{
			GraphicsPath path = new GraphicsPath();
			Graphics g = Graphics.FromImage(bmp);

			Font f = new Font("Arial", 18, FontStyle.Bold);
			string text = "Sample";
			path.AddString(text, f.FontFamily, (int)f.Style, 18, new Point(0,0),StringFormat.GenericTypographic);
			SizeF size = path.GetBounds().Size;
			for(int i = 0; i < bmp.Width; i+= (int)size.Width)
			{
				for(int j = 0; j < bmp.Height; j+= (int)size.Height)
				{
					g.Transform = MatrixUtils.Translation(i,j);
					g.FillPath(Brushes.Black, path);
					g.DrawPath(Pens.White, path);
				}
			}
		}

		static Form1 instance = null;


	}
}
