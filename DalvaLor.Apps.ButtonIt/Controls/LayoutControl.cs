/*
 * Draws the project's button instances at their positions over an optional background, which can
 * be tiled. It implements DragDropAssistant.Model so the assistant can handle selection, moving
 * and deletion. Styles and content bitmaps come from an IBindingProvider, which must be set before
 * any painting or hit-testing. Edits are executed as commands through Form1.Instance.App: drops
 * from ButtonSelector, context-menu additions, moves and deletes. Multi-step edits are wrapped in
 * atomic commands. Assigning Settings regenerates the group contexts, and becoming visible clears
 * the image caches and tells the assistant the model changed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.GUI.GenericControls.Controls;
using DalvaLor.Misc.Utilities;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.Apps.ButtonIt.Commands;
using DalvaLor.Frameworks.ApplicationLib;

namespace DalvaLor.Apps.ButtonIt.Controls
{
	public class LayoutControl : System.Windows.Forms.UserControl, DalvaLor.Misc.Utilities.DragDropAssistant.Model
	{
		public LayoutControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The control passes itself as both the host control and the model, so the assistant
			// calls back into the Model members below.
			dragDropAssistant = new DalvaLor.Misc.Utilities.DragDropAssistant(this, this);

			// To prevent flicker
			this.SetStyle(ControlStyles.UserPaint, true);
			// Together with DoubleBuffer, this draws everything in WM_PAINT to an off-screen
			// buffer, so the background and buttons are not erased and redrawn visibly.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
		}

		public DragDropAssistant DragDropAssistant
		{
			get
			{
				return dragDropAssistant;
			}
		}

		public IBindingProvider BindingProvider
		{
			set
			{
				this.bindingProvider	= value;
			}
			get
			{
				return bindingProvider;
			}
		}

		//--------BEGIN--------------------------------Move and Resize Routines
		bool inAtomicMove = false;
		/// <summary>
		/// Only the assistant's move action opens an atomic command. While inAtomicMove is set,
		/// SetPosition records each position change as a MoveButtonCommand. Any other action string
		/// is ignored.
		/// </summary>
		public void BeginAtomicAction(string actionDesc)
		{
			if (actionDesc == DragDropAssistant.MoveString)
			{
				Form1.Instance.App.BeginAtomicCommand("Move Buttons");
				inAtomicMove = true;
			}
		}

		/// <summary>
		/// Closes the atomic command only if BeginAtomicAction opened one, so calls for other
		/// actions are harmless.
		/// </summary>
		public void EndAtomicAction()
		{
			if (inAtomicMove)
			{
				inAtomicMove = false;
				Form1.Instance.App.EndAtomicCommand();
			}
		}
		//--------END----------------------------------Move and Resize Routines

		#region IBindingProvider
		public interface IBindingProvider
		{
			DalvaLor.Apps.ButtonIt.Styles.IStyle GetStyle(GuiState bt, ButtonInstance instance);
			Bitmap GetContentBitmap(GuiState bt, ISpecProvider specProvider, IStyle style);
		}
		#endregion 
		
		/// <summary>
		/// Null may be assigned. Contexts are regenerated only for a non-null value, because
		/// RegenerateContext walks settings.ButtonGroups.
		/// </summary>
		public AllSettings Settings
		{
			get
			{
				return settings;
			}
			set
			{
				settings = value;
				if (settings != null)
				{
					this.RegenerateContext();
				}
			}
		}

		#region Generated Controls management
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			contextMenu = new System.Windows.Forms.ContextMenu();
			this.AllowDrop = true;
			this.BackColor = System.Drawing.Color.White;
			this.Name = "LayoutControl";
			this.Size = new System.Drawing.Size(640, 352);
			this.VisibleChanged += new System.EventHandler(this.LayoutControl_VisibleChanged);
			this.Load += new System.EventHandler(this.LayoutControl_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.LayoutControl_Paint);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.LayoutControl_DragDrop);
			this.DragOver += new System.Windows.Forms.DragEventHandler(this.LayoutControl_DragOver);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.LayoutControl_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LayoutControl_MouseDown);

		}
		#endregion

		/// <summary>
		/// Always measures with the Unselected style, so hit-testing and hover invalidation use one
		/// size per instance whatever state it is drawn in.
		/// </summary>
		public Rectangle NormalRectangle(ButtonInstance inst)
		{
			IStyle style	= bindingProvider.GetStyle(GuiState.Unselected, inst);
			return inst.GetRectangle(style, inst.Group.ButtonContext);
		}

		private bool PointIsInNormalRectangle(ButtonInstance inst, Point pt)
		{
			return (NormalRectangle(inst).Contains(pt));
		}
		private void LayoutControl_Load(object sender, System.EventArgs e)
		{
			RefreshContextMenu();
		}

		/// <summary>
		/// Builds one submenu per group, containing an item per spec labelled by
		/// VariationFileName(null) followed by the two "All" items. menuItemHash maps every item to
		/// its group, which is how ButtonMenuItemChosen finds the group. Without settings the
		/// existing menu is left untouched.
		/// </summary>
		public void RefreshContextMenu()
		{
			if (this.settings != null)
			{
				this.contextMenu.MenuItems.Clear();
				menuItemHash.Clear();
				MenuItem item = null;

				foreach (ButtonGroup group in settings.ButtonGroups)
				{
					MenuItem groupMenu = new MenuItem(group.Name);
					foreach (ButtonSpec spec in group.Buttons)
					{
						item = new MenuItem(spec.VariationFileName(null), new EventHandler(ButtonMenuItemChosen));
						groupMenu.MenuItems.Add(item);
						menuItemHash[item]	= group;
					}
					item = new MenuItem(LayoutControl.allHorizontal, new EventHandler(ButtonMenuItemChosen));
					groupMenu.MenuItems.Add(item);
					menuItemHash[item]	= group;
					item = new MenuItem(LayoutControl.allVertical, new EventHandler(ButtonMenuItemChosen));
					groupMenu.MenuItems.Add(item);
					menuItemHash[item]	= group;
					this.contextMenu.MenuItems.Add(groupMenu);
				}

				item = new MenuItem("Define Variation for Selected", new EventHandler(DefineVariationMenuItemChosen));
				this.contextMenu.MenuItems.Add(item);

				this.ContextMenu = contextMenu;
			}
		}

		/// <summary>
		/// The includer is filled from the primary selection only, but the chosen variations are
		/// applied to every selected instance inside a single atomic command, so they undo
		/// together.
		/// </summary>
		private void DefineVariationMenuItemChosen(object sender, EventArgs e)
		{
			Includer includer = new Includer();
			ButtonInstance inst = dragDropAssistant.PrimarySelected as ButtonInstance;
			if (inst != null)
			{
				inst.PopulateIncluderWithVariations(settings, includer);
				ControlDisplayer disp = new ControlDisplayer();
				disp.Control = includer;
				disp.Text = "Define Variation";
				disp.ShowDialog();
				if (disp.DialogResult == DialogResult.OK)
				{
					Form1.Instance.App.BeginAtomicCommand("Define Variations for Buttons");
					foreach (ButtonInstance dobj in dragDropAssistant.Selected) 
					{
						Form1.Instance.App.ExecuteCommand(new DefineButtonVariationsCommand(dobj.Id, includer.IncludedItems));
					}
					Form1.Instance.App.EndAtomicCommand();
				}
			}
			else
			{
				MessageBox.Show("You must select the button(s) for which you want to define variations", "Select buttons");
			}
		}

		/// <summary>
		/// The origin is the last mouse-down point, normally the right-click that opened the menu.
		/// An "All" item adds every spec in the group inside one atomic command. Any other item
		/// adds the first spec whose VariationFileName(null) equals the item text, and throws if
		/// none matches.
		/// </summary>
		private void ButtonMenuItemChosen(object sender, EventArgs e)
		{
			dragDropAssistant.ClearSelection();
			Point origin			= this.lastMouseDownPt;
			MenuItem item = sender as MenuItem;
			ButtonSpec spec = null;
			ArrayList addedInstances = new ArrayList();
			ButtonGroup group = this.menuItemHash[item] as ButtonGroup;

			if ((item.Text == allHorizontal) || (item.Text == allVertical))
			{
				Form1.Instance.App.BeginAtomicCommand("Add Buttons");
			}
			foreach (ButtonSpec bs in group.Buttons)
			{
				if ((item.Text == allHorizontal) || (item.Text == allVertical))
				{
					ButtonInstance instance	= AddInstance(bs, origin);
					addedInstances.Add(instance);
				}
				else if (bs.VariationFileName(null) == item.Text)
				{
					spec = bs;
					break;
				}
			}

			if ((item.Text == allHorizontal) || (item.Text == allVertical))
			{
				// move each added button to the menu point, offsetting the next one
				foreach (ButtonInstance instance in addedInstances)
				{
					// Each added instance is moved to the running origin, and the origin then
					// advances by that button's width or height. Horizontally, from (10,10) with
					// widths 40 and 30, the buttons land at (10,10) and (50,10).
					MoveButtonCommand cmd = new MoveButtonCommand(instance.Id, instance.Where, origin);
					Form1.Instance.App.ExecuteCommand(cmd);
					if (item.Text == LayoutControl.allHorizontal)
					{
						origin.X = origin.X + NormalRectangle(instance).Width;
					}
					else
					{
						origin.Y = origin.Y + NormalRectangle(instance).Height;
					}
				}
			}
			else
			{
				if (spec == null)
				{
					if ((item.Text == allHorizontal) || (item.Text == allVertical))
					{
						Form1.Instance.App.EndAtomicCommand();
					}
					throw new System.ApplicationException("Couldn't find button spec!");
				}
				AddInstance(spec, origin);
			}
			if ((item.Text == allHorizontal) || (item.Text == allVertical))
			{
				Form1.Instance.App.EndAtomicCommand();
			}
			dragDropAssistant.ModelChanged();
			this.Refresh();
		}

		/// <summary>
		/// Resets every group's context and compares it to its previous value with Equals. Any
		/// change clears all instance image caches, because cached images were rendered for the old
		/// context.
		/// </summary>
		public void RegenerateContext()
		{
			foreach (ButtonGroup bg in settings.ButtonGroups)
			{
				ButtonContext origContext = bg.ButtonContext;
				bg.ResetContext();
				if (!bg.ButtonContext.Equals(origContext))
				{
					ClearImageCaches();
				}
			}
		}

		/// <summary>
		/// Every instance drops its cached image and the whole control is invalidated, so the next
		/// paint re-renders all buttons.
		/// </summary>
		private void ClearImageCaches()
		{
			foreach (ButtonInstance instance in this.settings.ButtonInstances)
			{
				instance.ClearImageCache();
			}

			this.Invalidate();
		}

		/// <summary>
		/// Caches are cleared unconditionally on show, then contexts are regenerated before the
		/// assistant re-reads the objects.
		/// </summary>
		private void LayoutControl_VisibleChanged(object sender, System.EventArgs e)
		{
			if ((this.Visible) && (settings != null))
			{
				ClearImageCaches();
				RegenerateContext();
				dragDropAssistant.ModelChanged();
			}
		}

		private Point lastMousePt;
		private Point lastMouseDownPt;
		/// <summary>
		/// Repaints only the buttons whose normal rectangle the pointer has just entered or left,
		/// comparing the previous and current positions. Instances whose group context is empty are
		/// skipped. lastMousePt starts at (0,0).
		/// </summary>
		private void LayoutControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point ptCurrent		= new Point(e.X, e.Y);

			if (settings == null)
			{
				return;
			}

			foreach (ButtonInstance instance in this.settings.ButtonInstances)
			{
				if (!(instance.Group.ButtonContext.IsEmpty))
				{
					bool last	= PointIsInNormalRectangle(instance, lastMousePt);
					bool curr	= PointIsInNormalRectangle(instance, ptCurrent);

					if (last != curr)
					{
						this.Invalidate(this.NormalRectangle(instance));
					}
				}
			}

			this.lastMousePt	= ptCurrent;
		}
		#region DragDropAssistant.Model Members

		/// <summary>
		/// Returns null when no settings are assigned.
		/// </summary>
		public System.Collections.ICollection GetObjects()
		{
			if (settings != null)
			{
				return settings.ButtonInstances;
			}
			return null;
		}

		public Point GetMousePosition()
		{
			return this.PointToClient(Cursor.Position);
		}

		/// <summary>
		/// The style depends on the requested GuiState. The content bitmap is requested with a null
		/// style, and the instance's own image is drawn unscaled at Where.
		/// </summary>
		public void PaintObject(object obj, Graphics g, GuiState guiState)
		{
			ButtonInstance instance	= obj as ButtonInstance;

			IStyle style			= this.bindingProvider.GetStyle(guiState, instance);
			Bitmap content			= this.bindingProvider.GetContentBitmap(guiState, instance, null);

			Image im				= instance.GetImage(style, instance.Group.ButtonContext, content);
			g.DrawImageUnscaled(im, instance.Where);
		}

		public Rectangle GetRectangle(object obj)
		{
			ButtonInstance instance	= obj as ButtonInstance;
			return NormalRectangle(instance);
		}

		public bool AllowResize(object obj)
		{
			return false;
		}

		public bool AllowMove(object obj)
		{
			return true;
		}

		public bool AllowDelete(object obj)
		{
			return true;
		}

		public bool AllowResizeControl
		{
			get
			{
				return this.allowResizeControl;
			}
			set
			{
				this.allowResizeControl = value;
			}
		}

		/// <summary>
		/// Always true, so the assistant keeps this control at least as large as its parent.
		/// </summary>
		public bool MinControlSizeIsParentSize
		{
			get
			{
				return true;
			}
		}

		public void Delete(ArrayList objs)
		{
			RemoveInstanceCommand cmd = new RemoveInstanceCommand(objs);
			Form1.Instance.App.ExecuteCommand(cmd);
		}

		private bool allowResizeControl = false;

		/// <summary>
		/// During an atomic move, the change becomes a MoveButtonCommand from origPos to pt, so it
		/// can be undone. Otherwise Where is assigned directly with no command.
		/// </summary>
		public void SetPosition(object obj, Point pt, Point origPos)
		{
			ButtonInstance instance	= obj as ButtonInstance;
			if (inAtomicMove)
			{
				MoveButtonCommand cmd = new MoveButtonCommand(instance.Id, origPos, pt);
				Form1.Instance.App.ExecuteCommand(cmd);
			}
			else
			{
				instance.Where			= pt;
			}
		}

		public Point GetPosition(object obj)
		{
			ButtonInstance instance	= obj as ButtonInstance;
			return instance.Where;
		}
		#endregion

		private void LayoutControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			this.PaintGraphics(e.Graphics, false, GuiState.Unselected);
		}

		/// <summary>
		/// With noSelections, the clip area is first filled white. Tiling steps by the image size
		/// across the control, so a 100x80 image on 640x352 draws 7 columns and 5 rows. The
		/// assistant then paints the objects on top.
		/// </summary>
		public void PaintGraphics(Graphics g, bool noSelections, GuiState guiState)
		{
			if (noSelections)
			{
				g.FillRectangle(new SolidBrush(Color.White), g.ClipBounds);
			}
				
			if ((settings != null) && (settings.Background != null))
			{
				if (settings.TileBackground)
				{
					for (int x = 0; x < this.Width; x += settings.Background.Image.Width)
					{
						for (int y = 0; y < this.Height; y += settings.Background.Image.Height)
						{
							g.DrawImage(settings.Background.Image, x, y, 
								settings.Background.Image.Width, settings.Background.Image.Height);
						}
					}			
				}
				else
				{
					g.DrawImage(settings.Background.Image, 0, 0,
						settings.Background.Image.Width, settings.Background.Image.Height);
				}
			}

			this.dragDropAssistant.Paint(g, noSelections, guiState);
		}

		/// <summary>
		/// The position comes from Cursor.Position rather than e, and it becomes the origin for
		/// additions made from the context menu. A right-click on an object selects it, so menu
		/// actions apply to it.
		/// </summary>
		private void LayoutControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			lastMouseDownPt			= this.PointToClient(Cursor.Position);
			if (e.Button == MouseButtons.Right)
			{
				object obj			= this.dragDropAssistant.FindObject(lastMouseDownPt.X, lastMouseDownPt.Y);
				// Can't add from this angle because it sets the origin of the add.
				if (obj != null)
				{
					dragDropAssistant.Select(obj);
				}
			}
		}
		private AllSettings settings;
		private ContextMenu contextMenu;
		/// <summary>
		/// Maps each context-menu item to its ButtonGroup. It is cleared and refilled by
		/// RefreshContextMenu.
		/// </summary>
		private Hashtable menuItemHash = new Hashtable();
		private const string allHorizontal = "All, Horizontal";
		private const string allVertical = "All, Vertical";

		private IBindingProvider bindingProvider;

		#region Drag/Drop Code
		private DalvaLor.Misc.Utilities.DragDropAssistant dragDropAssistant;

		/// <summary>
		/// Every drag over the control is offered the Copy effect. LayoutControl_DragDrop then
		/// accepts only ButtonSpec data.
		/// </summary>
		private void LayoutControl_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect		= DragDropEffects.Copy;
		}

		/// <summary>
		/// e.X and e.Y are screen coordinates, so they are converted to client coordinates before
		/// placement.
		/// </summary>
		private void LayoutControl_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			ButtonSpec spec		= e.Data.GetData(typeof(ButtonSpec)) as ButtonSpec;
			if (spec != null)
			{
				AddInstance(spec, this.PointToClient(new Point(e.X, e.Y)));
			}
		}

		/// <summary>
		/// Places the new button beside the primary selection: at its top-right corner when
		/// orientation is horizontal, or its bottom-left corner otherwise. A selection at (20,30)
		/// sized 50x40 gives (70,30) or (20,70). With no selection it goes at (0,0).
		/// </summary>
		public ButtonInstance AddInstance(ButtonSpec bs)
		{
			Point ptOrigin		= new Point(0, 0);
			ButtonInstance prim	= dragDropAssistant.PrimarySelected as ButtonInstance;
			if (prim != null)
			{
				Rectangle rect = NormalRectangle(prim);
				if (AllSettings.Instance.HorizontalOrientation) 
				{
					ptOrigin = new Point(rect.Right, rect.Top);
				}
				else
				{
					ptOrigin = new Point(rect.Left, rect.Bottom);
				}
			}
			return AddInstance(bs, ptOrigin);
		}
		/// <summary>
		/// The returned instance is whatever is last in AllSettings.Instance.ButtonInstances after
		/// the command runs.
		/// </summary>
		public ButtonInstance AddInstance(ButtonSpec bs, Point where)
		{
			AddButtonInstanceCommand cmd = new AddButtonInstanceCommand(bs, where);
			Form1.Instance.App.ExecuteCommand(cmd);
			dragDropAssistant.ModelChanged();
			return AllSettings.Instance.ButtonInstances[AllSettings.Instance.ButtonInstances.Count - 1] as ButtonInstance;
		}
		#endregion
	}
}
