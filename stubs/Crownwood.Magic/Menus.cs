// Stand-in for the Crownwood.Magic docking library (no registry serves it): only what the style
// editor calls, on plain Windows Forms controls.
using System;
using System.Collections;

namespace Crownwood.Magic.Common
{
	public enum VisualStyle
	{
		IDE,
		Plain
	}
}

namespace Crownwood.Magic.Menus
{
	/// <summary>
	/// A menu entry with the handler its click runs.
	/// </summary>
	public class MenuCommand
	{
		private string text;
		private EventHandler click;

		public MenuCommand(string text) : this(text, null)
		{
		}

		public MenuCommand(string text, EventHandler click)
		{
			this.text = text;
			this.click = click;
		}

		public string Text
		{
			get { return text; }
		}

		public void PerformClick()
		{
			if (click != null)
			{
				click(this, EventArgs.Empty);
			}
		}
	}

	public class MenuCommandCollection : CollectionBase
	{
		public void Add(MenuCommand command)
		{
			List.Add(command);
		}

		public void Remove(MenuCommand command)
		{
			if (command != null)
			{
				List.Remove(command);
			}
		}

		/// <summary>
		/// The command with the text, or null.
		/// </summary>
		public MenuCommand this[string text]
		{
			get
			{
				foreach (MenuCommand command in List)
				{
					if (command.Text == text)
					{
						return command;
					}
				}
				return null;
			}
		}
	}

	/// <summary>
	/// The commands of a context menu, shown as a Windows Forms context menu.
	/// </summary>
	public class PopupMenu
	{
		private MenuCommandCollection menuCommands = new MenuCommandCollection();

		public MenuCommandCollection MenuCommands
		{
			get { return menuCommands; }
		}
	}
}
