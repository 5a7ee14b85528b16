/*
 * Provides a base for Windows Forms document applications whose document is a StdSettings object.
 * It builds File and Edit menus when the form loads, opens, saves and tracks recent files, and
 * routes edits passed to ExecuteCommand into a bounded undo history. A subclass supplies the
 * extension, description and name, and can switch features off through the Has properties, which
 * decide which menu items are added. Executing a command changes StdSettings.Instance in place,
 * while undoing replaces the instance with what the command's Undo returns. Unsaved changes are
 * found by comparing the top of the undo stack with the command that was on top at the last save.
 * Commands executed between BeginAtomicCommand and EndAtomicCommand become one undo entry.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using DalvaLor.Misc.Utilities;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.Misc.ReflectionUtils;

namespace DalvaLor.Frameworks.ApplicationLib
{
	public abstract class StdApplication
	{
		public virtual bool HasOpen
		{
			get
			{
				return true;
			}
		}

		public virtual bool HasSave
		{
			get
			{
				return true;
			}
		}

		public virtual bool HasSaveAs
		{
			get
			{
				return true;
			}
		}

		public virtual bool HasNew
		{
			get
			{
				return true;
			}
		}

		public virtual bool HasUndo
		{
			get
			{
				return false;
			}
		}

        public virtual bool HasRecentFiles
        {
            get
            {
                return true;
            }
        }

		public virtual string FileMenuText
		{
			get
			{
				return "&File";
			}
		}
	
		public virtual string EditMenuText
		{
			get
			{
				return "&Edit";
			}
		}

        public abstract string Extension { get; }

        /// <summary>
        /// Builds a dialog filter with two entries: this application's files by extension, then all
        /// files. For example, description "Scenes" and extension "scn" give "Scenes
        /// (*.scn)|*.scn|All files (*.*)|*.*".
        /// </summary>
        public virtual string FileFilter
        {
            get
            {
                return SettingsDescription + " (*." + Extension + ")|*." + Extension + "|All files (*.*)|*.*";
            }
        }

        public abstract string SettingsDescription { get; }

        public abstract string AppName { get; }
        

		//delegate that copes with newly loaded settings
		public event EventHandler NewSettings;
        public event EventHandler FileOpened;

		/// <summary>
		/// While atomicCmd is set, ExecuteCommand still runs each command but collects it here
		/// instead of pushing it on the undo stack. A second Begin before End replaces the group
		/// being collected.
		/// </summary>
		public void BeginAtomicCommand(string description)
		{ 
			atomicCmd = new AtomicCommand(description);
		}

		/// <summary>
		/// atomicCmd is cleared before the group is executed, so ExecuteCommand pushes the group on
		/// the undo stack instead of adding it to itself. The group's commands have already run,
		/// and ExecuteCommand does not execute an AtomicCommand again.
		/// </summary>
		public void EndAtomicCommand() 
		{ 			
			AtomicCommand cmd = atomicCmd;
			atomicCmd = null;
			ExecuteCommand(cmd);
		}

		/// <summary>
		/// The undo entry that was on top when the document was last saved or opened; null means an
		/// empty history. The document is unchanged while this still equals undoStack.NextUndo.
		/// </summary>
		private Command savedCommand = null;

		public static StdApplication Instance { get { return instance; } }

		private static StdApplication instance;

		private AtomicCommand atomicCmd = null;

		private UndoStack undoStack = new UndoStack(30);
		private string fileName;

		Form mainForm;
		/// <summary>
		/// Sets the static Instance and the blank settings, then defers menu building to the form's
		/// Load event. Element 0 of the command-line arguments is the program itself, so a count
		/// above 1 means a file was passed. That file opens before any menu exists, which is why
		/// the history and recent-file code checks for null menu items.
		/// </summary>
		public StdApplication(Form mainForm, StdSettings blankSettings)
		{
			instance = this;
			StdSettings.BlankSettings = blankSettings;
			
			this.mainForm = mainForm;
			mainForm.Load += new EventHandler(FormLoad);
		
			//try to open file from command line parameter
			if(Environment.GetCommandLineArgs().Length>1)
			{
				try
				{
					OpenFile(Environment.GetCommandLineArgs()[1]);
				}
				catch(Exception ex)
				{
					Except.Report(ex, "Couldn't open file:");
				}
			}
		}

		MenuItem recentFilesMenuItem;
		MenuItem redoMenuItem;
		MenuItem undoMenuItem;
		/// <summary>
		/// Rebuilds the main menu from the existing items plus generated File and Edit menus,
		/// reusing a menu whose text matches FileMenuText or EditMenuText. Items are inserted at
		/// position 0 one by one, so each later insertion ends up above the earlier ones.
		/// </summary>
		void BuildMenus()
		{
            if (mainForm.Menu == null) mainForm.Menu = new MainMenu();
			ArrayList oldMenu = new ArrayList(mainForm.Menu.MenuItems);

			//add edit menu
			if(HasUndo)
			{
				MenuItem filemenu = null;
				bool added = false;
				foreach (MenuItem m in mainForm.Menu.MenuItems)
				{
					if (m.Text == EditMenuText) 
					{
						filemenu = m; break;
					}
				}

				if (filemenu == null)
				{
					added = true;
					filemenu = new MenuItem();
					filemenu.Index = 0;
					filemenu.Text = EditMenuText;
				}

				ArrayList newMenu = new ArrayList(filemenu.MenuItems);

				undoMenuItem = new MenuItem();
				undoMenuItem.Index = 2;
				undoMenuItem.Text = "&Undo";
				undoMenuItem.Shortcut = Shortcut.CtrlZ;
                
				
				undoMenuItem.Click += new EventHandler(undoMenuItem_Click);
				undoMenuItem.Enabled = false;
				newMenu.Insert(0, undoMenuItem);

				redoMenuItem = new MenuItem();
				redoMenuItem.Index = 2;
				redoMenuItem.Text = "&Redo";
				redoMenuItem.Shortcut = Shortcut.CtrlY;
                
				
				redoMenuItem.Click += new EventHandler(redoMenuItem_Click);
				redoMenuItem.Enabled = false;
				newMenu.Insert(0, redoMenuItem);

				filemenu.MenuItems.Clear();
				filemenu.MenuItems.AddRange((MenuItem[])newMenu.ToArray(typeof(MenuItem)));

				// A newly created Edit menu goes after an existing File menu, otherwise first. If
				// the File menu is generated below, it is inserted at position 0, so Edit still
				// ends up second.
				if (added)
				{
					bool add1 = false;
					if (mainForm.Menu.MenuItems.Count > 0 && mainForm.Menu.MenuItems[0].Text == FileMenuText)
					{
						add1 = true;
					}
					oldMenu.Insert(add1 ? 1 : 0, filemenu);
				}
			}

			if (HasSave || HasOpen || HasSaveAs || HasNew)
			{
				//add file menu
				MenuItem filemenu = null;
				bool added = false;
				foreach (MenuItem m in mainForm.Menu.MenuItems)
				{
					if (m.Text == FileMenuText) 
					{
						filemenu = m; break;
					}
				}

				if (filemenu == null)
				{
					added = true;
					filemenu = new MenuItem();
					filemenu.Index = 0;
					filemenu.Text = FileMenuText;
				}

				ArrayList newMenu = new ArrayList(filemenu.MenuItems);


				// Inserting at 0 in reverse order gives the final order New, Open, Save, Save As,
				// Recent Files, followed by any items the menu already had.
				if(HasRecentFiles)
				{
					recentFilesMenuItem = new MenuItem();
					recentFilesMenuItem.Index = 5;
					recentFilesMenuItem.Text = "&Recent Files";
					newMenu.Insert(0, recentFilesMenuItem);
				}


				if (HasSaveAs)
				{
					MenuItem saveAs = new MenuItem();
					saveAs.Index = 2;
					saveAs.Text = "Save &As";
					saveAs.Shortcut = Shortcut.CtrlA;
                    
					saveAs.Click += new EventHandler(saveAsMenuItem_Click);
					newMenu.Insert(0, saveAs);
				}
				if (HasSave)
				{
					MenuItem save = new MenuItem();
					save.Index = 1;
					save.Text = "&Save";
					save.Shortcut = Shortcut.CtrlS;
                    
					save.Click += new EventHandler(saveMenuItem_Click);
					newMenu.Insert(0, save);
				}
				if (HasOpen)
				{
					MenuItem open = new MenuItem();
					open.Index = 0;
					open.Text = "&Open";
					open.Shortcut = Shortcut.CtrlO;
                    
					open.Click += new EventHandler(openFileMenuItem_Click);
					newMenu.Insert(0, open);
				}
				if (HasNew)
				{
					MenuItem newitem = new MenuItem();
					newitem.Index = 0;
					newitem.Text = "&New";
					newitem.Shortcut = Shortcut.CtrlN;
                    
					newitem.Click += new EventHandler(newMenuItem_Click);
					newMenu.Insert(0, newitem);
				}
				
				filemenu.MenuItems.Clear();
				filemenu.MenuItems.AddRange((MenuItem[])newMenu.ToArray(typeof(MenuItem)));

				if (added)
				{
					oldMenu.Insert(0, filemenu);
				}
			}

			mainForm.Menu.MenuItems.Clear();
			mainForm.Menu.MenuItems.AddRange((MenuItem[])oldMenu.ToArray(typeof(MenuItem)));
		}

		/// <summary>
		/// Plain commands run against the current settings right away. An AtomicCommand is not run
		/// again, because its parts ran as they were collected.
		/// </summary>
		public void ExecuteCommand(Command cmd)
		{
			if (!(cmd is AtomicCommand))
			{
				cmd.Execute(StdSettings.Instance);
			}
			if (atomicCmd != null)
			{
				atomicCmd.Commands.Add(cmd);
			}
			else if (HasUndo)
			{
				// A command that cannot be undone makes the earlier history invalid, so the whole
				// stack is dropped. This also means the document counts as unchanged if
				// savedCommand is null.
				if (cmd.CanUndo)
				{
					undoStack.Do(cmd);
					undoMenuItem.Enabled = true;
					redoMenuItem.Enabled = false;
					SetUndoRedoText();
				}
				else
				{
					undoStack.Clear();
					undoMenuItem.Enabled = false;
					redoMenuItem.Enabled = false;
					SetUndoRedoText();
				}
			}
			else
			{
				// Without undo the stack still marks that something changed since the last save.
				undoStack.Do(cmd);
			}
			// Refreshes the title so the unsaved-changes star follows the new top of the stack.
			SetTitle();
		}

		/// <summary>
		/// Runs once the form exists: menus first, because the recent-files list and the undo items
		/// need their menu items to be present.
		/// </summary>
		void FormLoad(object sender,EventArgs e)
		{
			BuildMenus();
			ReloadRecentFiles();
			HandleNewSettings();
		}

		/// <summary>
		/// Lists stored recent files as "&amp;1 name", "&amp;2 name" and so on. i is incremented
		/// before its text is made, so numbering starts at 1, and the menu is disabled when the
		/// list is empty.
		/// </summary>
		public void ReloadRecentFiles()
		{
			if (HasRecentFiles && recentFilesMenuItem != null)
			{
                ArrayList recentFiles = AppSettings.Instance.Get("recentFiles", null) as ArrayList;
                if (recentFiles == null) recentFiles = new ArrayList();

                int i = 0;

                recentFilesMenuItem.MenuItems.Clear();
                foreach (string fn in recentFiles)
                {
                    MenuItem mi = new MenuItem();
                    mi.Index = i++;
                    mi.Text = "&" + (i).ToString() + " " + fn;
                    mi.Click += new EventHandler(recentFileMenuItem_Click);
                    recentFilesMenuItem.MenuItems.Add(mi);
                }

                recentFilesMenuItem.Enabled = !(recentFiles.Count == 0);
            }
		}

		/// <summary>
		/// Recovers the path by dropping the three-character "&amp;N " prefix. For example, "&amp;3
		/// C:\a.scn" gives "C:\a.scn". This works because NoteFileUsed keeps at most 9 entries, so
		/// N is one digit.
		/// </summary>
		void recentFileMenuItem_Click(object sender,EventArgs e)
		{
			try
			{
				MenuItem filemenu = sender as MenuItem;
				OpenFile(filemenu.Text.Substring(3));
			}
			catch(Exception ex)
			{
				Except.Report(ex, "Couldn't open file:");
			}
		}

		/// <summary>
		/// Asks before discarding unsaved edits. If StdSettings.Load throws, the exception reaches
		/// the caller's report, and the history and file name stay as they were.
		/// </summary>
		void OpenFile(string fileName)
		{
			if (CheckUnsavedChanges())
			{
				// The recent list is updated before loading. The file name is taken only once the
				// load succeeded, so a failed load leaves the open document under its own name.
                NoteFileUsed(fileName);
				ReloadRecentFiles();
				StdSettings.Load(fileName);
				this.fileName = fileName;
				StartFreshHistory();
				HandleNewSettings();
                
                OnFileOpened(EventArgs.Empty);
			}
		}	
		// The history belongs to the previous document. The new one starts with none and counts
		// as saved; the menus are missing while the constructor opens the command-line file.
		private void StartFreshHistory()
		{
			undoStack.Clear();
			savedCommand = null;
			if (undoMenuItem == null) return;
			undoMenuItem.Enabled = false;
			redoMenuItem.Enabled = false;
			SetUndoRedoText();
		}

		private OpenFileDialog MakeOpenDialog(string directory)
		{
			OpenFileDialog d = new OpenFileDialog();
			d.AddExtension = true;
			d.CheckFileExists = true;
			d.DefaultExt = Extension;
			d.Filter = FileFilter;
			d.DereferenceLinks = true;
			d.FileName = "";
			d.InitialDirectory = directory;
			d.Multiselect = false;
			d.RestoreDirectory = true;
			d.ShowReadOnly = false;
			d.Title = "Open"; 
			d.ValidateNames = true;
		
			return d;
		}

        private void HandleNewSettings()
        {
            OnNewSettings(EventArgs.Empty);
            SetTitle();
        }

		/// <summary>
		/// Returns true with no prompt when the top of the stack still matches the one recorded at
		/// save. For example, after saving with C2 on top, doing C3 makes it dirty and undoing C3
		/// makes it clean again.
		/// </summary>
		public bool CheckUnsavedChanges()
		{
			if (savedCommand == undoStack.NextUndo) return true;
			DialogResult response = MessageBox.Show("You have unsaved changes which will be lost if you continue - do you want to continue without saving?", "Unsaved changes", MessageBoxButtons.YesNo);
			return (response == DialogResult.Yes);
		}

		private void newMenuItem_Click(object sender,EventArgs e)
		{
			if (CheckUnsavedChanges()) 
			{
				StdSettings.Clear();
				fileName = null;
				StartFreshHistory();
                HandleNewSettings();
			}
		}

		private void openFileMenuItem_Click(object sender,EventArgs e)
		{
			try
			{
				OpenFileDialog d = MakeOpenDialog(AppSettings.Instance.GetStr("lastSaveDirectory", Environment.GetFolderPath(Environment.SpecialFolder.Personal)));
		
				if (d.ShowDialog()== DialogResult.OK)
				{
					OpenFile(d.FileName);
				}
            }
        	catch(Exception ex)
			{
				Except.Report(ex, "Couldn't open file:");
			}
		}

		/// <summary>
		/// Undo returns a replacement settings object through ref, so it must be written back to
		/// StdSettings.Instance before listeners are told. Afterwards NextRedo is the command just
		/// undone, so the view moves to its change.
		/// </summary>
		private void undoMenuItem_Click(object sender,EventArgs e)
		{
			try
			{
				StdSettings set = StdSettings.Instance;
                
				//undo old changes
				undoStack.Undo(ref set);
				
				StdSettings.Instance = set;
				HandleNewSettings();
				if (undoStack.NextRedo != null) undoStack.NextRedo.NavigateToChange();
				undoMenuItem.Enabled = (undoStack.Count > 0);
				redoMenuItem.Enabled = true;
				SetUndoRedoText();
            }
        	catch(Exception ex)
			{
				Except.Report(ex, "Couldn't undo:");
			}
		}

		/// <summary>
		/// Redo executes the command again on the current instance in place; the write-back keeps
		/// the same pattern as undo. NextUndo is now the command just redone.
		/// </summary>
		private void redoMenuItem_Click(object sender,EventArgs e)
		{
			try
			{            
				StdSettings set = StdSettings.Instance;
				undoStack.Redo(ref set);
                
				StdSettings.Instance = set;
				HandleNewSettings();
				if (undoStack.NextUndo!= null) undoStack.NextUndo.NavigateToChange();
				undoMenuItem.Enabled = true;
				redoMenuItem.Enabled = (undoStack.RedoCount > 0);
				SetUndoRedoText();
            
			}
			catch(Exception ex)
			{
				Except.Report(ex, "Couldn't redo:");
			}
		}

		/// <summary>
		/// Relies on Enabled matching a non-empty stack, because NextUndo and NextRedo are null
		/// when their stacks are empty.
		/// </summary>
		private void SetUndoRedoText()
		{
			if (undoMenuItem.Enabled)
			{
				undoMenuItem.Text = "Undo " + undoStack.NextUndo.Description;
			} 
			else 
				undoMenuItem.Text = "Undo";
			if (redoMenuItem.Enabled)
			{
				redoMenuItem.Text = "Redo " + undoStack.NextRedo.Description;
			}
			else 
				redoMenuItem.Text = "Redo";
		}


		/// <summary>
		/// A document with no name yet asks for one first; cancelling that dialog skips the save.
		/// </summary>
		private void saveMenuItem_Click(object sender,EventArgs e)
		{
			try
			{
				bool proceed = true;

				if (fileName == null)
				{
					if (!QueryForSaveName()) proceed = false;
				}

				if (proceed) SaveSettings();
			}
        	catch(Exception ex)
			{
				Except.Report(ex, "Couldn't save file:");
			}
		}

		
		/// <summary>
		/// Records the current top of the stack as the saved point, so SetTitle drops the star and
		/// CheckUnsavedChanges stops prompting. Nothing happens when no file name is set.
		/// </summary>
		private void SaveSettings()
		{
			if (fileName != null) 
			{
				//save settings to file
				Serialize.Save(StdSettings.Instance, fileName);
                
				//store away the directory we last saved in
				FileInfo fi = new FileInfo(fileName);
                AppSettings.Instance.Set("lastSaveDirectory", fi.Directory.FullName);

				//note file saved
				savedCommand = undoStack.NextUndo;
				
				SetTitle();
            }            
		}

		/// <summary>
		/// Changes fileName only when the dialog is confirmed, and returns whether it was.
		/// </summary>
		private bool QueryForSaveName()
		{
			SaveFileDialog d = MakeSaveDialog(AppSettings.Instance.GetStr("lastSaveDirectory", Environment.GetFolderPath(Environment.SpecialFolder.Personal)), "Unnamed");
 			if (d.ShowDialog()== DialogResult.OK)
			{
				fileName = d.FileName;
                return true;
			}            
            return false;
		}

		private SaveFileDialog MakeSaveDialog(string directory, string fileName)
		{
			SaveFileDialog d = new SaveFileDialog();
			d.AddExtension = true;
			d.CreatePrompt = false;
			d.DefaultExt = Extension;
			d.Filter = FileFilter;
			d.DereferenceLinks = true;
			d.FileName = fileName;
			d.InitialDirectory = directory;
			d.OverwritePrompt = true;
			d.RestoreDirectory = true;
			d.Title = "Save"; 
			d.ValidateNames = true;
		
			return d;
		}


		void OnNewSettings(EventArgs e)
		{
			NewSettings?.Invoke(this,e);
		}

		void OnFileOpened(EventArgs e)
		{
            FileOpened?.Invoke(this, e);
		}

		/// <summary>
		/// The title is set to the new name before saving, so it shows that name even if the save
		/// then fails.
		/// </summary>
		private void saveAsMenuItem_Click(object sender,EventArgs e)
		{
			try
			{
				if (QueryForSaveName())
				{
					SetTitle();
					SaveSettings();
				}
			}
			catch(Exception ex)
			{
				Except.Report(ex, "Couldn't save file:");
			}
		}

		/// <summary>
		/// The star appears only for a named file whose stack top differs from the saved point; an
		/// unnamed document shows just the application name.
		/// </summary>
		public void SetTitle()
		{
			string title = AppName;
			if (StdSettings.Instance != null)
			{
				if (fileName != null && fileName != "") 
				{
					title += " - " + fileName;
					if (savedCommand != undoStack.NextUndo) title+= " *";
				}
			}
			mainForm.Text = title;
		}

        /// <summary>
        /// Moves the file to the front of the stored list, removing any earlier copies, and keeps
        /// at most 9 entries. For example, [a, b, c] becomes [b, a, c] when b is opened.
        /// </summary>
        private void NoteFileUsed(string fileName)
        {
            ArrayList recentFiles = AppSettings.Instance.Get("recentFiles", null) as ArrayList;
            if (recentFiles == null) recentFiles = new ArrayList();

            while (recentFiles.Contains(fileName)) recentFiles.Remove(fileName);

            recentFiles.Insert(0, fileName);
            if (recentFiles.Count > 9) recentFiles.RemoveRange(9, recentFiles.Count - 9);
            AppSettings.Instance.Set("recentFiles", recentFiles);
            ReloadRecentFiles();
        }

    }





	/// <summary>
	/// Execute changes the settings passed to it in place, while Undo returns the settings object
	/// that should replace the current one.
	/// </summary>
	public abstract class Command
	{
		public abstract string Description {get;}

		public abstract void Execute(StdSettings settings);
		public abstract StdSettings Undo(StdSettings settings);

        public virtual bool CanUndo { get { return true; } }

        public virtual void NavigateToChange()
        {
        }
	}


	/// <summary>
	/// Keeps a deep copy of the settings taken before each execution. Undo hands back a further
	/// copy, so the stored snapshot is never changed by later edits. Redo calls Execute again,
	/// which takes a fresh snapshot.
	/// </summary>
	public abstract class CopyUndoCommand : Command
	{
		public CopyUndoCommand(string description)
		{
			this.description = description;
		}

		private StdSettings original;
		public override string Description
		{
			get
			{
				return description;
			}
		}
		string description;

		public override void Execute (StdSettings settings)
		{
			original = ObjUtils.DeepCopy(settings) as StdSettings;
			ActualExecute(settings);
		}
		public abstract void ActualExecute(StdSettings settings);

		public override StdSettings Undo(StdSettings settings)
		{
			return ObjUtils.DeepCopy(original) as StdSettings ;
		}
	}

	/// <summary>
	/// Stores only a property diff between the settings after execution and a copy taken before it,
	/// not a whole snapshot. Undo applies that diff to the current settings and returns the result.
	/// </summary>
	public abstract class DiffUndoCommand : Command
	{
		public DiffUndoCommand(string description)
		{
			this.description = description;
		}

        private Differ.DiffNode undoDiff;
        public override string Description
		{
			get
			{
				return description;
			}
		}
		string description;

		public override void Execute (StdSettings settings)
		{
			object original = ObjUtils.DeepCopy(settings);           
            ActualExecute(settings);            
            undoDiff = Differ.PropertyDiff(settings, original);            
		}
		public abstract void ActualExecute(StdSettings settings);

		public override StdSettings Undo(StdSettings settings)
		{
			return Differ.ApplyDiff(undoDiff, settings) as StdSettings;
		}
	}

	/// <summary>
	/// Holds done commands oldest first, newest last, with a separate redo list. Pushing beyond
	/// maxSize drops the oldest entry.
	/// </summary>
	public class UndoStack : System.Collections.IEnumerable
	{
		ArrayList stack = new ArrayList();
		ArrayList redoStack = new ArrayList();
		int maxSize;

		public UndoStack(int maxSize)
		{
			this.maxSize = maxSize;
		}

		/// <summary>
		/// A new command makes any undone commands unreachable, so the redo list is cleared.
		/// </summary>
		public void Do(Command c)
		{
			stack.Add(c);
			redoStack.Clear();
			if (stack.Count > maxSize)
			{
				stack.RemoveAt(0);
			}
		}

		public int Count { get { return stack.Count; } }
		public int RedoCount { get { return redoStack.Count; } }

		public void Clear()
		{
			stack.Clear();
			redoStack.Clear();
		}

		public Command NextUndo { get { return (Count == 0) ? null : stack[Count - 1] as Command; } }
		public Command NextRedo { get { return (redoStack.Count == 0) ? null : redoStack[redoStack.Count - 1] as Command; } }
		
		/// <summary>
		/// Moves the newest command to the redo list and replaces settings with its Undo result.
		/// The stack must not be empty, because RemoveAt with index -1 throws.
		/// </summary>
		public void Undo(ref StdSettings settings)
		{
			Command c = NextUndo;

			stack.RemoveAt(Count - 1);
			redoStack.Add(c);
			
			settings = c.Undo(settings);
			c.NavigateToChange();
		}

		/// <summary>
		/// Moves the command back to the done list and executes it again on the same settings
		/// object, so the ref argument keeps its value.
		/// </summary>
		public void Redo(ref StdSettings settings)
		{
			Command c = NextRedo;

			redoStack.RemoveAt(redoStack.Count - 1);
			stack.Add(c);

			c.Execute(settings);
			c.NavigateToChange();
		}

		public IEnumerator GetEnumerator()
		{
			return stack.GetEnumerator();
		}
	}

	public class AtomicCommand : Command
	{
		string description;

		public override string Description
		{
			get { return description; }
		}

		public ArrayList Commands { get { return commands; } }
		private ArrayList commands = new ArrayList();

		public AtomicCommand(string description) 
		{ 
			this.description = description;
		}

		/// <summary>
		/// Runs the parts in the order they were collected.
		/// </summary>
		public override void Execute(StdSettings settings)
		{						
			foreach (Command cmd in commands) 
			{
				cmd.Execute(settings);
			}
		}

		/// <summary>
		/// Undoes the parts newest first, passing each result to the next part, so every part sees
		/// the state its own execution left behind.
		/// </summary>
		public override StdSettings Undo(StdSettings settings)
		{
			foreach (Command cmd in new DalvaLor.Collections.IterReverse(commands))
			{			
				settings = cmd.Undo(settings);
			}
			return settings;
		}

		public override void NavigateToChange()
		{
			if (commands.Count > 0)
			{
				Command cmd = commands[0] as Command;
				cmd.NavigateToChange();
			}
		}
	}
}
