// Stand-in for the Crownwood.Magic docking library (no registry serves it): only what the style
// editor calls, on plain Windows Forms controls. Contents are tab pages of windows docked to an
// edge of the form; there is no floating, auto-hide or dragging.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Crownwood.Magic.Common;
using Crownwood.Magic.Menus;

namespace Crownwood.Magic.Docking
{
	public enum State
	{
		Floating,
		DockTop,
		DockBottom,
		DockLeft,
		DockRight
	}

	/// <summary>
	/// A control shown by the docking manager, under its title.
	/// </summary>
	public class Content
	{
		public enum Property
		{
			DisplaySize,
			FloatingSize,
			AutoHideSize
		}

		public delegate void PropChangeHandler(Content obj, Property prop);

		public event PropChangeHandler PropertyChanged;

		private Control control;
		private string title;
		private Size displaySize;
		private Size floatingSize;
		private Size autoHideSize;
		private bool hideButton = true;
		private bool captionBar = true;
		private bool closeButton = true;
		internal bool visible = true;
		internal WindowContent parentWindowContent;
		internal TabPage page;

		public Content(Control control, string title)
		{
			this.control = control;
			this.title = title;
			page = new TabPage(title);
			control.Location = Point.Empty;
			page.Controls.Add(control);
		}

		public Control Control
		{
			get { return control; }
		}

		public string Title
		{
			get { return title; }
		}

		public Size DisplaySize
		{
			get { return displaySize; }
			set
			{
				displaySize = value;
				OnPropertyChanged(Property.DisplaySize);
			}
		}

		public Size FloatingSize
		{
			get { return floatingSize; }
			set { floatingSize = value; }
		}

		public Size AutoHideSize
		{
			get { return autoHideSize; }
			set { autoHideSize = value; }
		}

		public bool HideButton
		{
			get { return hideButton; }
			set { hideButton = value; }
		}

		public bool CaptionBar
		{
			get { return captionBar; }
			set { captionBar = value; }
		}

		public bool CloseButton
		{
			get { return closeButton; }
			set { closeButton = value; }
		}

		/// <summary>
		/// Whether this is the selected tab of its window.
		/// </summary>
		public bool IsFront
		{
			get
			{
				WindowContentTabbed window = parentWindowContent as WindowContentTabbed;
				return window != null && visible && window.TabControl.SelectedTab == page;
			}
		}

		public WindowContent ParentWindowContent
		{
			get { return parentWindowContent; }
		}

		public void BringToFront()
		{
			WindowContentTabbed window = parentWindowContent as WindowContentTabbed;
			if (window != null && visible)
			{
				window.TabControl.SelectedTab = page;
			}
		}

		internal void OnPropertyChanged(Property prop)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, prop);
			}
		}
	}

	public class ContentCollection : CollectionBase
	{
		public Content Add(Content content)
		{
			List.Add(content);
			return content;
		}

		public void Remove(Content content)
		{
			if (content != null && List.Contains(content))
			{
				List.Remove(content);
			}
		}

		public bool Contains(Content content)
		{
			return List.Contains(content);
		}

		public int IndexOf(Content content)
		{
			return List.IndexOf(content);
		}

		public Content this[int index]
		{
			get { return (Content) List[index]; }
		}

		/// <summary>
		/// The content with the title, or null.
		/// </summary>
		public Content this[string title]
		{
			get
			{
				foreach (Content content in List)
				{
					if (content.Title == title)
					{
						return content;
					}
				}
				return null;
			}
		}
	}

	/// <summary>
	/// The contents the manager knows; removing one takes it off the form.
	/// </summary>
	public class ManagerContentCollection : ContentCollection
	{
		private DockingManager manager;

		internal ManagerContentCollection(DockingManager manager)
		{
			this.manager = manager;
		}

		public Content Add(Control control, string title)
		{
			return Add(new Content(control, title));
		}

		public new void Remove(Content content)
		{
			if (content != null && content.parentWindowContent != null)
			{
				content.parentWindowContent.RemoveContent(content);
			}
			base.Remove(content);
		}
	}

	/// <summary>
	/// A window docked to an edge of the form, holding contents.
	/// </summary>
	public class WindowContent : Panel
	{
		private ContentCollection contents = new ContentCollection();
		private State state;

		internal WindowContent(State state)
		{
			this.state = state;
		}

		public ContentCollection Contents
		{
			get { return contents; }
		}

		public State State
		{
			get { return state; }
		}

		internal virtual void AddContent(Content content)
		{
			contents.Add(content);
			content.parentWindowContent = this;
		}

		internal virtual void RemoveContent(Content content)
		{
			contents.Remove(content);
			content.parentWindowContent = null;
		}

		internal virtual void ShowPage(Content content, bool show)
		{
		}
	}

	/// <summary>
	/// A docked window whose contents share one tab strip.
	/// </summary>
	public class WindowContentTabbed : WindowContent
	{
		private Crownwood.Magic.Controls.TabControl tabControl = new Crownwood.Magic.Controls.TabControl();

		internal WindowContentTabbed(State state) : base(state)
		{
			tabControl.Dock = DockStyle.Fill;
			Controls.Add(tabControl);
			tabControl.SizeChanged += new EventHandler(tabControl_SizeChanged);
		}

		public Crownwood.Magic.Controls.TabControl TabControl
		{
			get { return tabControl; }
		}

		internal override void AddContent(Content content)
		{
			base.AddContent(content);
			ShowPage(content, content.visible);
			content.OnPropertyChanged(Content.Property.DisplaySize);
		}

		internal override void RemoveContent(Content content)
		{
			tabControl.TabPages.Remove(content.page);
			base.RemoveContent(content);
			Visible = tabControl.TabPages.Count > 0;
		}

		/// <summary>
		/// Shows or hides a content's tab, in the order of the window's contents; the window is
		/// hidden while it has no tab.
		/// </summary>
		internal override void ShowPage(Content content, bool show)
		{
			tabControl.TabPages.Remove(content.page);
			if (show)
			{
				int index = 0;
				foreach (Content c in Contents)
				{
					if (c == content)
					{
						break;
					}
					if (tabControl.TabPages.Contains(c.page))
					{
						index++;
					}
				}
				tabControl.TabPages.Insert(index, content.page);
			}
			Visible = tabControl.TabPages.Count > 0;
		}

		private void tabControl_SizeChanged(object sender, EventArgs e)
		{
			foreach (Content content in Contents)
			{
				content.OnPropertyChanged(Content.Property.DisplaySize);
			}
		}
	}

	/// <summary>
	/// Docks contents to the edges of a form, between its outer control (outermost) and its inner
	/// control, and stores where they are in a file.
	/// </summary>
	public class DockingManager
	{
		public delegate void ContextMenuHandler(PopupMenu pm, CancelEventArgs cea);
		public delegate void ContentHidingHandler(Content c, CancelEventArgs cea);
		public delegate void TabControlCreatedHandler(Crownwood.Magic.Controls.TabControl tabControl);

		public event ContextMenuHandler ContextMenu;
		public event ContentHidingHandler ContentHiding;
		public event TabControlCreatedHandler TabControlCreated;

		private ContainerControl container;
		private VisualStyle style;
		private ManagerContentCollection contents;
		private ArrayList windows = new ArrayList();
		private Control innerControl;
		private Control outerControl;

		public DockingManager(ContainerControl container, VisualStyle style)
		{
			this.container = container;
			this.style = style;
			contents = new ManagerContentCollection(this);
		}

		public ManagerContentCollection Contents
		{
			get { return contents; }
		}

		public Control InnerControl
		{
			get { return innerControl; }
			set { innerControl = value; }
		}

		public Control OuterControl
		{
			get { return outerControl; }
			set { outerControl = value; }
		}

		private static DockStyle DockOf(State state)
		{
			switch (state)
			{
				case State.DockTop: return DockStyle.Top;
				case State.DockBottom: return DockStyle.Bottom;
				case State.DockLeft: return DockStyle.Left;
				case State.DockRight: return DockStyle.Right;
			}
			return DockStyle.None;
		}

		/// <summary>
		/// Puts the content in a new window docked as the state says.
		/// </summary>
		public WindowContent AddContentWithState(Content content, State state)
		{
			WindowContentTabbed window = new WindowContentTabbed(state);
			window.Dock = DockOf(state);
			window.Size = content.DisplaySize;
			windows.Add(window);
			container.Controls.Add(window);
			// Docking runs from the back of the z-order, so the outer control goes last to stay
			// outermost, and the inner control first.
			if (outerControl != null)
			{
				outerControl.SendToBack();
			}
			if (innerControl != null && innerControl.Parent == container)
			{
				innerControl.BringToFront();
			}
			if (TabControlCreated != null)
			{
				TabControlCreated(window.TabControl);
			}
			return AddContentToWindowContent(content, window);
		}

		/// <summary>
		/// Adds the content to the window's tabs; the window grows to the content's display size.
		/// </summary>
		public WindowContent AddContentToWindowContent(Content content, WindowContent window)
		{
			if (content.parentWindowContent != null)
			{
				content.parentWindowContent.RemoveContent(content);
			}
			window.Width = Math.Max(window.Width, content.DisplaySize.Width);
			window.Height = Math.Max(window.Height, content.DisplaySize.Height);
			window.AddContent(content);
			return window;
		}

		/// <summary>
		/// Hides the content unless a ContentHiding handler cancels.
		/// </summary>
		public void HideContent(Content content)
		{
			if (content == null || !content.visible)
			{
				return;
			}
			CancelEventArgs cea = new CancelEventArgs();
			if (ContentHiding != null)
			{
				ContentHiding(content, cea);
			}
			if (!cea.Cancel)
			{
				content.visible = false;
				if (content.parentWindowContent != null)
				{
					content.parentWindowContent.ShowPage(content, false);
				}
			}
		}

		/// <summary>
		/// Shows a hidden content again; false when it was showing already.
		/// </summary>
		public bool ShowContent(Content content)
		{
			if (content == null || content.visible)
			{
				return false;
			}
			content.visible = true;
			if (content.parentWindowContent != null)
			{
				content.parentWindowContent.ShowPage(content, true);
			}
			return true;
		}

		/// <summary>
		/// Shows the context menu of the contents at the point (screen coordinates): Show All,
		/// Hide All and the ContextMenu handlers' commands.
		/// </summary>
		public void OnShowContextMenu(Point screenPos)
		{
			PopupMenu pm = new PopupMenu();
			pm.MenuCommands.Add(new MenuCommand("Show All", new EventHandler(showAll_Click)));
			pm.MenuCommands.Add(new MenuCommand("Hide All", new EventHandler(hideAll_Click)));
			CancelEventArgs cea = new CancelEventArgs();
			if (ContextMenu != null)
			{
				ContextMenu(pm, cea);
			}
			if (cea.Cancel)
			{
				return;
			}
			System.Windows.Forms.ContextMenu menu = new System.Windows.Forms.ContextMenu();
			foreach (MenuCommand command in pm.MenuCommands)
			{
				MenuItem item = new MenuItem(command.Text);
				item.Click += new EventHandler(new CommandRunner(command).Run);
				menu.MenuItems.Add(item);
			}
			menu.Show(container, container.PointToClient(screenPos));
		}

		private class CommandRunner
		{
			private MenuCommand command;

			public CommandRunner(MenuCommand command)
			{
				this.command = command;
			}

			public void Run(object sender, EventArgs e)
			{
				command.PerformClick();
			}
		}

		private void showAll_Click(object sender, EventArgs e)
		{
			foreach (Content content in contents)
			{
				ShowContent(content);
			}
		}

		private void hideAll_Click(object sender, EventArgs e)
		{
			foreach (Content content in contents)
			{
				HideContent(content);
			}
		}

		#region configuration
		/// <summary>
		/// One line a content: title, window number, the window's state, width and height, shown,
		/// in front; separated by tabs.
		/// </summary>
		public byte[] SaveConfigToArray()
		{
			StringWriter writer = new StringWriter();
			foreach (Content content in contents)
			{
				WindowContent window = content.parentWindowContent;
				if (window == null)
				{
					continue;
				}
				writer.WriteLine(string.Join("\t", new string[] {
					content.Title, windows.IndexOf(window).ToString(), window.State.ToString(),
					window.Width.ToString(), window.Height.ToString(), content.visible.ToString(), content.IsFront.ToString() }));
			}
			return System.Text.Encoding.UTF8.GetBytes(writer.ToString());
		}

		public void SaveConfigToFile(string fileName)
		{
			File.WriteAllBytes(fileName, SaveConfigToArray());
		}

		public void LoadConfigFromFile(string fileName)
		{
			LoadConfigFromFile(fileName, false);
		}

		/// <summary>
		/// Puts the contents named in the file back in their windows, with their sizes and
		/// visibility; contents the file does not name stay where they are.
		/// </summary>
		public void LoadConfigFromFile(string fileName, bool ignored)
		{
			Hashtable loadedWindows = new Hashtable();
			ArrayList fronts = new ArrayList();
			foreach (string line in File.ReadAllLines(fileName))
			{
				string[] fields = line.Split('\t');
				if (fields.Length < 7)
				{
					continue;
				}
				Content content = contents[fields[0]];
				if (content == null)
				{
					continue;
				}
				WindowContent window = loadedWindows[fields[1]] as WindowContent;
				if (window == null)
				{
					State state = (State) Enum.Parse(typeof(State), fields[2]);
					int index = Int32.Parse(fields[1]);
					window = (index < windows.Count && ((WindowContent) windows[index]).State == state) ? (WindowContent) windows[index] : null;
					if (window == null)
					{
						window = AddContentWithState(content, state);
					}
					window.Size = new Size(Int32.Parse(fields[3]), Int32.Parse(fields[4]));
					loadedWindows[fields[1]] = window;
				}
				if (content.parentWindowContent != window)
				{
					AddContentToWindowContent(content, window);
				}
				window.Size = new Size(Int32.Parse(fields[3]), Int32.Parse(fields[4]));
				if (Boolean.Parse(fields[5]))
				{
					ShowContent(content);
				}
				else if (content.visible)
				{
					content.visible = false;
					window.ShowPage(content, false);
				}
				if (Boolean.Parse(fields[6]))
				{
					fronts.Add(content);
				}
			}
			foreach (Content content in fronts)
			{
				content.BringToFront();
			}
		}
		#endregion
	}
}
