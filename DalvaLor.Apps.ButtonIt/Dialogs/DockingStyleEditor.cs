/*
 * Edits an IStyle through a PropertyLayout whose property groups appear as dockable contents of a
 * Magic DockingManager, next to a preview panel that shows a button drawn in the style. Setting
 * Style binds the layout, creates the preview once and reapplies a layout file saved for that
 * style. The nested LayoutManager turns the PropertyLayout's group add, remove, hide, restore and
 * relayout calls into docking contents. Layout files are applied only after the first Paint sets
 * loaded. UpdatePreview redraws the preview on Load and on each property change, and it needs
 * Style set first because previewPanel is created in the Style setter.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Crownwood.Magic.Common;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Docking;
using Crownwood.Magic.Menus;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.Collections;
using DalvaLor.Drawing.ImageUtils;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.GenericControls.Controls;
using DalvaLor.GUI.RadControls;
using DalvaLor.Misc.Utilities;
using TabControl = Crownwood.Magic.Controls.TabControl;


namespace DalvaLor.Apps.ButtonIt.Dialogs
{
	public class DockingStyleEditor : Form
	{
		/// <summary>
		/// Suffix added to style.ToString() to name the per-style layout file. A style whose
		/// ToString gives "Glossy" uses "GlossyDockingLayout.xml". The name has no directory, so it
		/// resolves against the current working directory.
		/// </summary>
		const string layoutFileName = "DockingLayout.xml";

		Panel previewPanel;
		IStyle style;
		public IStyle Style
		{
			get
			{
				return style;
			}
			set
			{
				// These flags are set before SelectedObject so that groups built during binding
				// use them. SuppressGroupBoxLayout is cleared again at the end of the setter.
				propertyLayout1.SuppressGroupBoxLayout = true;
				propertyLayout1.SizePerGroup = true;
				propertyLayout1.AllInline = true;
				style = value;
				propertyLayout1.SelectedObject = style;
				// The preview is built only on the first assignment. If contents already exist at
				// that point, AddContent puts it in the last content's window instead of docking
				// it at the top.
				if (previewPanel == null)
				{
					Panel container = new Panel();
					container.BorderStyle = BorderStyle.None;
					container.Location = new Point(480,48);
					container.Name = "container";
					container.Size = new System.Drawing.Size(184,128);
					container.TabIndex = 23;

					previewPanel = new Panel();
					previewPanel.BorderStyle = BorderStyle.None;
					previewPanel.Location = new Point(0,0);
					previewPanel.Name = "previewPanel";
					previewPanel.Size = new System.Drawing.Size(184,128);
					previewPanel.TabIndex = 23;

					container.Controls.Add(previewPanel);
					Controls.Add(container);

					_manager.InnerControl = container;

					AddContent(container, "Preview", State.DockTop);
				}
				// loaded stays false until the first Paint, so the first assignment skips the file
				// here and DockingStyleEditor_Paint applies it instead.
				if (loaded && File.Exists(style.ToString() + layoutFileName))
				{
					_manager.LoadConfigFromFile(style.ToString() + layoutFileName, true);
				}
				propertyLayout1.SuppressGroupBoxLayout = false;
			}
		}

		/// <summary>
		/// When a content's display size changes, its host panel is resized to the tab page area or
		/// to the display size. The GroupBox in the panel is then grown to fill it. With a 200x150
		/// tab page, the target is 182x117, and the box is finally made at least as large as the
		/// panel's client area. Controls[0] must exist; the preview container passes because its
		/// first child is a Panel, not a GroupBox.
		/// </summary>
		void ContentPropChanged(Content obj, Content.Property prop)
		{
			if (prop == Content.Property.DisplaySize)
			{
				Panel panel = obj.Control as Panel;
				WindowContentTabbed wct = obj.ParentWindowContent as WindowContentTabbed;
				Size controlSize = new Size(0,0);
				if (wct != null)
				{
					TabControl tc = wct.TabControl;
					panel.Size = tc.PageAreaRect.Size;
					controlSize.Width = panel.ClientSize.Width - 18;
					controlSize.Height = panel.ClientSize.Height - 33;
				}
				else
				{
					panel.Size = obj.DisplaySize;
					controlSize.Width = panel.Size.Width - 25;
					controlSize.Height = panel.Size.Height - 37;
				}
				GroupBox theOne = panel.Controls[0] as GroupBox;
				if (theOne != null)
				{
					ControlUtils.SizeToChildren(theOne, 6, 6);
					theOne.Width = Math.Max(theOne.Width, controlSize.Width);
					theOne.Height = Math.Max(theOne.Height, controlSize.Height);
					int w = Math.Max(theOne.Width, panel.ClientSize.Width);
					int h = Math.Max(theOne.Height, panel.ClientSize.Height);
					theOne.Width = w;
					theOne.Height = h;
				}
			}
		}
		public Content AddContent(Control ctl, string title, State state)
		{
			// The last content is captured before the new one is added, so the new content can
			// join that content's window.
			Content sample = _manager.Contents.Count == 0 ? null : _manager.Contents[_manager.Contents.Count-1];
			Content c = _manager.Contents.Add(ctl, title);
			c.PropertyChanged +=new Content.PropChangeHandler(ContentPropChanged);

			DefineContentState(c);
			// Control size plus 12 in each direction, so the 184x128 preview becomes 196x140. The
			// same size is used for docked, floating and auto-hide display.
			c.FloatingSize = new Size(ctl.Size.Width + 12, ctl.Size.Height + 12);
			c.DisplaySize = c.FloatingSize;
			c.AutoHideSize = c.FloatingSize;
			c.HideButton = false;

			DefineControlColors(c);

			// Add to the last window content so we can easily control what appears above what
			if (sample != null && sample.ParentWindowContent != null)
				_manager.AddContentToWindowContent(c, sample.ParentWindowContent);
			else
				_manager.AddContentWithState(c, state);
		
			return c;
		}



		public bool AllowClassChange
		{
			get
			{
				return chooseClassButton.Visible;
			}
			set
			{
				chooseClassButton.Visible = value;
			}
		}



		protected VisualStyle _style = VisualStyle.IDE;

		/// <summary>
		/// _colorIndex selects 0 to 3 in DefineControlColors, and _ignoreClose selects 0 to 4 in
		/// OnContentHiding.
		/// </summary>
		protected	int			_colorIndex = 0;
		protected	bool		_allowContextMenu = true;
		protected	bool		_customContextMenu = false;
		protected int			_ignoreClose = 0;
		protected	bool		_tabsBottom = true;
		protected	bool		_captionBars = true;
		protected	bool		_closeButtons = true;
		protected	TabControl.VisualAppearance _tabAppearance = TabControl.VisualAppearance.MultiForm;
		/// <summary>
		/// Set on the first Paint; it gates every application of the saved layout file.
		/// </summary>
		bool loaded = false;
		private System.ComponentModel.Container components = null;

		public DockingStyleEditor()
		{
			InitializeComponent();
			// propertyLayout1 exists only after InitializeComponent, so this order is required.
			propertyLayout1.LayoutManager = new LayoutManager(this, propertyLayout1);

			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			// Create docking manager and add event handlers
			_manager = new DockingManager(this, _style);
			_manager.ContextMenu += new DockingManager.ContextMenuHandler(OnContextMenu);
			_manager.ContentHiding += new DockingManager.ContentHidingHandler(OnContentHiding);
			_manager.TabControlCreated += new DockingManager.TabControlCreatedHandler(OnTabControlCreated);

			// Set the new outer control
			_manager.OuterControl = staticPanel;
		}



		protected void DefineContentState(Content c)
		{
			c.CaptionBar = _captionBars;
			c.CloseButton = _closeButtons;
		}

		/// <summary>
		/// Colours only Form or Panel contents. A _colorIndex outside 0 to 3 leaves the colours
		/// unchanged.
		/// </summary>
		protected void DefineControlColors(Content c)
		{
			if ((c.Control is Form)
				||
				(c.Control is Panel)
				)
			{
				switch(_colorIndex)
				{
					case 0:
						c.Control.BackColor = SystemColors.Control;
						c.Control.ForeColor = SystemColors.ControlText;
						break;
					case 1:
						c.Control.BackColor = Color.DarkSlateBlue;
						c.Control.ForeColor = Color.White;
						break;
					case 2:
						c.Control.BackColor = Color.Firebrick;
						c.Control.ForeColor = Color.White;
						break;
					case 3:
						c.Control.BackColor = Color.PaleGreen;
						c.Control.ForeColor = Color.Black;
						break;
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Adds Save Layout and Load Layout to the manager's popup. With _customContextMenu set,
		/// the Show All and Hide All entries are removed.
		/// </summary>
		protected void OnContextMenu(PopupMenu pm, CancelEventArgs cea)
		{
			if (!_allowContextMenu)
			{
				cea.Cancel = true;
			}
			else
			{
				pm.MenuCommands.Add(new MenuCommand("Save Layout", new EventHandler(saveLayoutMenuItemClick)));
				pm.MenuCommands.Add(new MenuCommand("Load Layout", new EventHandler(loadLayoutMenuItemClick)));
				if (_customContextMenu)
				{
					pm.MenuCommands.Remove(pm.MenuCommands["Show All"]);
					pm.MenuCommands.Remove(pm.MenuCommands["Hide All"]);
					pm.MenuCommands.Add(new MenuCommand("Custom 3"));
				}
			}
		}
		
		protected void saveLayoutMenuItemClick(object sender, System.EventArgs args)
		{
			// String concatenation calls style.ToString(), so this is the same file the Style
			// setter and Paint handler read.
			_manager.SaveConfigToFile(style + layoutFileName);
		}

		protected void loadLayoutMenuItemClick(object sender, System.EventArgs args)
		{
			propertyLayout1.LayoutManager.BeginLayoutChanges(); 
			// Does nothing when no file has been saved for the current style.
			if (File.Exists(style + layoutFileName))
				_manager.LoadConfigFromFile(style + layoutFileName);  
			propertyLayout1.LayoutManager.EndLayoutChanges(); 
		}

		/// <summary>
		/// 0 lets every content hide and 1 cancels all hiding. 2, 3 and 4 cancel only for Panel,
		/// Form or RichTextBox contents. Any other value lets the content hide.
		/// </summary>
		protected void OnContentHiding(Content c, CancelEventArgs cea)
		{
			switch(_ignoreClose)
			{
				case 0:
					break;
				case 1:
					cea.Cancel = true;
					break;
				case 2:
					cea.Cancel = (c.Control is Panel);
					break;
				case 3:
					cea.Cancel = (c.Control is Form);
					break;
				case 4:
					cea.Cancel = (c.Control is RichTextBox);
					break;
			}
		}

		protected void OnTabControlCreated(TabControl tabControl)
		{
			// With _tabsBottom true, PositionTop is false, so tabs appear at the bottom of every
			// tab control the manager creates.
			tabControl.PositionTop = !_tabsBottom;
			tabControl.Appearance = _tabAppearance;
		}
		protected Crownwood.Magic.Docking.DockingManager _manager;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton chooseClassButton;
		private DalvaLor.GUI.RadControls.PropertyLayout propertyLayout1;
		private DalvaLor.GUI.GenericControls.Controls.OkCancel okCancel2;
		private System.Windows.Forms.Panel staticPanel;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DockingStyleEditor));
			this.chooseClassButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.propertyLayout1 = new DalvaLor.GUI.RadControls.PropertyLayout();
			this.staticPanel = new System.Windows.Forms.Panel();
			this.okCancel2 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
			this.staticPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// chooseClassButton
			// 
			this.chooseClassButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chooseClassButton.AutoSize = true;
			this.chooseClassButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.chooseClassButton.EmbeddedKey = null;
			this.chooseClassButton.Location = new System.Drawing.Point(424, 8);
			this.chooseClassButton.Name = "chooseClassButton";
			this.chooseClassButton.Size = new System.Drawing.Size(25, 10);
			this.chooseClassButton.TabIndex = 12;
			this.chooseClassButton.Text = "Choose Class...";
			this.chooseClassButton.Click += new System.EventHandler(this.chooseClassButton_Click);
			// 
			// propertyLayout1
			// 
			this.propertyLayout1.AllInline = false;
			this.propertyLayout1.AutoSize = false;
			this.propertyLayout1.Location = new System.Drawing.Point(592, 32);
			this.propertyLayout1.Name = "propertyLayout1";
			this.propertyLayout1.ReadOnly = false;
			this.propertyLayout1.SelectedObject = null;
			this.propertyLayout1.Size = new System.Drawing.Size(32, 32);
			this.propertyLayout1.SizePerGroup = false;
			this.propertyLayout1.SuppressGroupBoxLayout = false;
			this.propertyLayout1.TabIndex = 13;
			this.propertyLayout1.Visible = false;
			this.propertyLayout1.PropertyChanging += new DalvaLor.GUI.RadControls.PropertyLayout.PropertyChangingEventHandler(this.propertyLayout1_PropertyChanging);
			this.propertyLayout1.PropertyChanged += new DalvaLor.GUI.RadControls.PropertyLayout.PropertyChangedEventHandler(this.propertyLayout1_PropertyChanged);
			// 
			// staticPanel
			// 
			this.staticPanel.BackColor = System.Drawing.Color.Transparent;
			this.staticPanel.Controls.Add(this.okCancel2);
			this.staticPanel.Controls.Add(this.chooseClassButton);
			this.staticPanel.Controls.Add(this.propertyLayout1);
			this.staticPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.staticPanel.Location = new System.Drawing.Point(0, 589);
			this.staticPanel.Name = "staticPanel";
			this.staticPanel.Size = new System.Drawing.Size(848, 40);
			this.staticPanel.TabIndex = 14;
			// 
			// okCancel2
			// 
			this.okCancel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.okCancel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.okCancel2.HasCancel = true;
			this.okCancel2.Location = new System.Drawing.Point(720, 8);
			this.okCancel2.Name = "okCancel2";
			this.okCancel2.Size = new System.Drawing.Size(120, 32);
			this.okCancel2.TabIndex = 14;
			// 
			// DockingStyleEditor
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(848, 629);
			this.Controls.Add(this.staticPanel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DockingStyleEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
			this.Text = "Edit Style";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.DockingStyleEditor_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DockingStyleEditor_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.DockingStyleEditor_Paint);
			this.staticPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void chooseClassButton_Click(object sender, System.EventArgs e)
		{
			// The selector starts from the current style. Only on OK is Style replaced, which
			// rebinds the layout and reloads its file before the preview is redrawn.
			StyleSelector selector = new StyleSelector();
			selector.Template = Style;
			selector.ShowDialog();
			if (selector.DialogResult == DialogResult.OK)
			{
				Style = selector.Selected;
				UpdatePreview();
			}
		}


		public void UpdatePreview()
		{
			// The cache is cleared first so the bitmap reflects properties just edited.
			AllSettings.Instance.InvalidateStyleCache();
			ButtonGroup.TransientSpec.Text = style.ExampleText;

			ButtonGroup.Transient.ResetContext(style);

			Bitmap whole = AllSettings.Instance.GetContentBitmap(GuiState.Unselected, ButtonGroup.TransientSpec, style);
			Bitmap overlay = ButtonGroup.TransientSpec.GenerateImage(style, ButtonGroup.Transient.ButtonContext, whole);
			// The generated image is laid onto a light gray bitmap of the same size, so its
			// transparent areas show gray. The panel is then sized to that bitmap.
			Bitmap pasteback = ColourUtils.ColourBitmap(Color.LightGray, overlay.Width, overlay.Height);
			ImageProcess.OverlayOnto(pasteback, overlay);
			previewPanel.BackgroundImage = pasteback;
			previewPanel.Height = pasteback.Height;
			previewPanel.Width = pasteback.Width;
			previewPanel.Update();
		}

		private void propertyLayout1_PropertyChanged(object sender, DalvaLor.GUI.RadControls.PropertyLayout.PropertyChangedEventArgs e)
		{
			UpdatePreview();
		}

		private void propertyLayout1_PropertyChanging(object sender, PropertyLayout.PropertyChangingEventArgs e)
		{
		}

		/// <summary>
		/// Load comes before the first Paint, so the preview is drawn before any saved layout is
		/// applied.
		/// </summary>
		private void DockingStyleEditor_Load(object sender, System.EventArgs e)
		{
			UpdatePreview();
		}


		private void DockingStyleEditor_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (!loaded)
			{
				loaded = true;
				
				if (File.Exists(style + layoutFileName))
				{
					_manager.LoadConfigFromFile(style + layoutFileName, true);
					foreach(Content c in _manager.Contents)
					{
						// After loading, the first content of each window is brought to front, so
						// each tabbed window opens on its first tab.
						if (c.ParentWindowContent != null && c == c.ParentWindowContent.Contents[0])
							c.BringToFront();
					}
				}
			}
		}

		public void GenerateHelpImages()
		{
			Form1.GenerateHelpImage(this, "StyleEditor.png");
		}

		private void DockingStyleEditor_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Cursor.Position is in screen coordinates, which is where the menu opens, rather
				// than at the form-relative point in e.
				Point point = Cursor.Position;
				_manager.OnShowContextMenu(point);
			}
		}

		/// <summary>
		/// Adapter called by the PropertyLayout. It hosts each property GroupBox as a docking
		/// content of the owning editor and positions the controls inside it.
		/// </summary>
		public class LayoutManager : PropertyLayout.ILayoutManager
		{
			PropertyLayout propLayout;
			DockingStyleEditor owner;
			int layoutChangesNesting = 0;
			public LayoutManager(DockingStyleEditor owner, PropertyLayout propLayout)
			{
				this.owner = owner;
				this.propLayout = propLayout;
			}

			public void BeginLayoutChanges()
			{
			}
			public void EndLayoutChanges()
			{
			}

			public void AddGroup(GroupBox box)
			{
				// The box is wrapped in a scrollable panel sized to it with a 4-pixel margin. Its
				// caption is cleared because the content's title shows the name. The other methods
				// find the content again with Contents[box.Name], the same string used here as the
				// title.
				Panel p = new Panel();
				p.AutoScroll = true;
				p.Controls.Add(box);
				ControlUtils.SizeToChildren(p, 4, 4);
				
				box.Text = "";
				owner.AddContent(p, box.Name, State.DockRight);
			}
			public void RemoveGroup(GroupBox box)
			{
				owner._manager.Contents.Remove(owner._manager.Contents[box.Name]);
			}
			public void HideGroup(GroupBox box)
			{
				Content c = owner._manager.Contents[box.Name];
				owner._manager.HideContent(c);
			}
			public void RestoreGroup(GroupBox box)
			{
				Content c = owner._manager.Contents[box.Name];
				owner._manager.ShowContent(c);
			}
			public void Relayout(bool firstTime)
			{
				ArrayList unchanged = new ArrayList();
				// When a saved layout will be reapplied, the front tabs of multi-content windows
				// are recorded first, so the reload at the end can bring them back to front.
				if (owner.loaded && File.Exists(owner.style.ToString() + layoutFileName))
				{
					foreach(Content c in owner._manager.Contents)
					{
						if (c.IsFront && c.ParentWindowContent != null && c.ParentWindowContent.Contents.Count != 1)
						{
							unchanged.Add(c);
						}
					}
					owner._manager.SaveConfigToArray();
				}
				
				ArrayList columnEntries = new ArrayList();
				// columnWidth is added as a gap above each control. The first control sits at 16;
				// if it is 20 high, the next one starts at 38.
				int columnWidth = 2;
				int maxWidth = 0;
				foreach(string grpname in propLayout.GroupBoxes.Keys)
				{
					GroupBox box = propLayout.GroupBoxes[grpname] as GroupBox;
					int ypos = 14;
					foreach(Control ctl in box.Controls)
					{
						if (!(ctl is Label))
						{
							Label label = propLayout.Label(ctl);
							// Each label is given its control's top. FinaliseColumn later sets the
							// horizontal positions.
							ctl.Top = ypos + columnWidth;
							ctl.Left = 4;
							maxWidth = Math.Max(maxWidth, ctl.Right);
							ypos = ctl.Bottom;
							label.Top = ctl.Top;
							label.Left = 4;
						}
					}
					if (firstTime)
					{
						// Only on the first layout is the box grown to fit its controls plus 6 and
						// at least its parent's size. Later relayouts keep sizes the user docked.
						box.Width = Math.Max(maxWidth + 6, box.Parent.Width);
						box.Height = Math.Max(ypos + 6, box.Parent.Height);
					}
					columnEntries.Add(box);
				}
				FinaliseColumn(columnEntries);
				if (owner.loaded && File.Exists(owner.style.ToString() + layoutFileName))
				{
					owner._manager.LoadConfigFromFile(owner.style.ToString() + layoutFileName, true);
					foreach(Content c in unchanged)
					{
						c.BringToFront();
					}
				}
			}
			/// <summary>
			/// hideLabels is true, so each box is its own key and label widths are aligned per box.
			/// rightPanelMaxes holds the widest Label in each box. In the second pass every label
			/// gets that width and each control starts 6 pixels to its right. With labels 60 and 85
			/// wide, all labels become 85 wide and controls move to left 91.
			/// </summary>
			private void FinaliseColumn(ArrayList columnEntries)
			{
				Hashtable rightPanelMaxes = new Hashtable();
				Hashtable leftPanelMaxes = new Hashtable();
				bool hideLabels = true;
				foreach(GroupBox box in columnEntries)
				{
					object key = hideLabels ? (object)box : 0;
					if (!rightPanelMaxes.ContainsKey(key)) rightPanelMaxes[key] = 0;
					if (!leftPanelMaxes.ContainsKey(key)) leftPanelMaxes[key] = 0;
					foreach(Control ctl in box.Controls)
					{
						if (ctl is Label)
							rightPanelMaxes[key] = Math.Max((int)rightPanelMaxes[key], ctl.Width);
						else
							leftPanelMaxes[key] = Math.Max((int)leftPanelMaxes[key], ctl.Width);
					}
				}
				foreach(GroupBox box in columnEntries)
				{
					object key = hideLabels ? (object)box : 0;
					foreach(Control ctl in box.Controls)
					{
						if (!(ctl is Label))
						{
							Label label = propLayout.Label(ctl);
							label.Left = 4;
							label.Width = (int)rightPanelMaxes[key];
							ctl.Left = (int)rightPanelMaxes[key] + 6;
						}
					}
				}
			}
		}
	}
}
