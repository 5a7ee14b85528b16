/*
 * Keeps named presets for whatever object is assigned to Presetable, one file per preset in a
 * directory named after its preset type id, and offers them in a combo box for loading, saving and
 * deleting. Assigning Presetable builds a HashtablePresetStore for that directory, starts a
 * FileSystemWatcher on it and reads the file list; assigning null, as the constructor does,
 * disables the child controls. Saving deep-copies the object from MakePreset and writes it with
 * the watcher switched off, and loading deep-copies the stored object before handing it over. Any
 * outside change to the directory marks the list stale and reloads it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using DalvaLor.Collections;
using System.Windows.Forms;
using DalvaLor.IO.IOUtils;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.Misc.Utilities;

namespace DalvaLor.GUI.GenericControls.Controls
{
	/// <summary>
	/// Lets the user save, load and delete named presets.
	/// </summary>
	public class Presets : System.Windows.Forms.UserControl
	{
		public class PresetException : Exception
		{
			private PresetException(string text) : base(text)
			{}
		}
		private ImageButton loadButton;
		private System.Windows.Forms.ComboBox loadComboBox;
		private System.Windows.Forms.TextBox saveNameTextBox;
		private ImageButton saveButton;
		private ImageButton deleteButton;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#region shared states
		/// <summary>
		/// Whether this control has been loaded yet...
		/// </summary>
		private bool loaded = false;
		#endregion

		#region Presets object management
		public interface IPresetStore
		{
			ICollection PresetNames{get;}
			object PresetNamed(string name);
			void SetPreset(string name, object val);
			void SavePreset(string name, object val);
			void DeletePreset(string name);
			void LoadPresetList();
		}
		/// <summary>
		/// Keeps presets in two tables: presetsHash holds live objects from SetPreset or
		/// SavePreset, serialisedHash holds raw bytes read from files. A name can be in both, and
		/// the live object wins in PresetNamed.
		/// </summary>
		private class HashtablePresetStore : IPresetStore
		{
			private string dirName;
			private IPresetable presetable;
			private Hashtable presetsHash = new Hashtable();
			private Hashtable serialisedHash = new Hashtable();
			public ICollection PresetNames
			{
				get{
					Set ret = new Set(serialisedHash.Keys);
					ret.AddRange(presetsHash.Keys);
					return ret;
				}
			}
			public HashtablePresetStore(IPresetable presetable, string dirName)
			{
				this.presetable = presetable;
				this.dirName = dirName;
			}
			public object PresetNamed(string name)
			{
				if(presetsHash.ContainsKey(name))
					return presetsHash[name];
				// Bytes are deserialised on every call and the result is not cached, so each
				// request yields a fresh object and owner drawing pays that cost for each item.
				byte[] serialised = serialisedHash[name] as byte[];
				return Serialize.DeserialiseBinary(serialised);
			}
			public void SetPreset(string name, object val)
			{
				presetsHash[name] = val;
			}
			public void SavePreset(string name, object val)
			{
				this.SetPreset(name, val);
				byte[] serialised = Serialize.SerialiseBinary(val);
				// The file holds an object array of the name and the serialised bytes, so the name
				// is later read from the contents, not the file name. For name "Warm" and type id
				// "Colour" the string "Warm.Colour" is made file-system compatible and appended to
				// dirName.
				Serialize.Save(new object[]{name, serialised}, dirName + FileUtils.MakeFileSystemCompatible(name + "." + presetable.GetPresetTypeId(), true));
			}
			public void DeletePreset(string name)
			{
				presetsHash.Remove(name);
				serialisedHash.Remove(name);
				// File.Delete does not throw for a missing file, so a preset held only in memory
				// can be deleted too.
				File.Delete(dirName + FileUtils.MakeFileSystemCompatible(name + "." + presetable.GetPresetTypeId(), true));
			}
			public void LoadPresetList()
			{
				presetsHash.Clear();
				serialisedHash.Clear();
				// Only files ending in "." plus the type id are read; a file that fails to load or
				// has the wrong shape is reported and skipped while the rest still load.
				foreach(string filename in Directory.GetFiles(dirName))
				{
					try{
						if(filename.EndsWith("." + presetable.GetPresetTypeId()))
						{
                            object[] t = Serialize.Load(filename, true) as object[];
							string name = t[0] as string;
							// A byte array is kept as-is and deserialised on request; anything
							// else is stored as a live object.
							if(t[1] is byte[])
								this.serialisedHash[name] = t[1];
							else
								this.SetPreset(name, t[1]);
						}
					}catch(Exception e)
					{
						Except.Report(e, "Preset " + filename + " could not be loaded.");
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// To be implemented by those storing presets.
		/// </summary>
		public interface IPresetable
		{
			/// <summary>
			/// Tell client to load given preset.
			/// </summary>
			void LoadPreset(object obj, string name);
			/// <summary>
			/// Get an object that represents a preset.
			/// </summary>
			object MakePreset();
			/// <summary>
			/// Returns the name that identifies the form of preset.
			/// </summary>
			string GetPresetTypeId();
		}
		/// <summary>
		/// To be implemented by those storing presets that have
		/// automatic names.
		/// </summary>
		public interface IAutoNamedPresetable
		{
			string GetCurrentName();
		}
		/// <summary>
		/// To be implemented by those storing presets that have
		/// graphical representations.
		/// </summary>
		public interface IGraphicPresetable
		{
			System.Drawing.Image GetImage(object obj);
		}
		/// <summary>
		/// The names of the stored presets.
		/// </summary>
		public ICollection PresetNames
		{
			get{ return presetStore.PresetNames; }
		}
		/// <summary>
		/// The preset stored under the given name.
		/// </summary>
		public object PresetNamed(string name)
		{
			return this.presetStore.PresetNamed(name);
		}
		private IPresetStore presetStore;
		/// <summary>
		/// Whether the user is allowed to save new presets
		/// </summary>
		public bool CanSave
		{
			// The Presetable setter re-enables every child control, so set CanSave after assigning
			// Presetable or a false value is undone.
			get{ return saveButton.Enabled; }
			set{ saveButton.Enabled = value; }
		}
		private IPresetable presetable;
		/// <summary>
		/// The object that has been asked for presets.
		/// </summary>
		public IPresetable Presetable
		{
			get{ return this.presetable; }
			set{ 
				presetable = value;
				if(value != null)
				{
					// The type id made file-system compatible, plus a separator, forms a relative
					// path resolved against the process's current directory.
					string tid = FileUtils.MakeFileSystemCompatible(presetable.GetPresetTypeId(), true) + Path.DirectorySeparatorChar;
					presetStore = new HashtablePresetStore(presetable, tid);
					Directory.CreateDirectory(tid);
					CreateWatcher(tid);
					foreach(Control c in this.Controls)
						c.Enabled = true;
					// The list is read again for the new object's store.
					loaded = false;
					LoadPresetList();
					autoName = value as IAutoNamedPresetable;
					renderer = value as IGraphicPresetable;
					// An auto-named presetable supplies its own names, so the name box is hidden;
					// a graphic one switches the combo box to variable-height owner drawing, which
					// brings MeasureItem and DrawItem into play.
					saveNameTextBox.Visible = autoName == null;
					loadComboBox.DrawMode = (renderer == null) ? DrawMode.Normal : DrawMode.OwnerDrawVariable;
				}
				else
					foreach(Control c in this.Controls)
					c.Enabled = false;
			}
		}
		#region watching preset store
		private System.IO.FileSystemWatcher fileSystemWatcher;
		private void CreateWatcher(string dirName)
		{
			this.fileSystemWatcher = new System.IO.FileSystemWatcher(dirName);
			EnableWatcher();

		}
		private void EnableWatcher()
		{
			this.fileSystemWatcher.Changed += new FileSystemEventHandler(FileSystemEvent);
			this.fileSystemWatcher.Deleted += new FileSystemEventHandler(FileSystemEvent);
			this.fileSystemWatcher.Created += new FileSystemEventHandler(FileSystemEvent);
			this.fileSystemWatcher.EnableRaisingEvents = true;
		}
		private void DisableWatcher()
		{
			this.fileSystemWatcher.Changed -= new FileSystemEventHandler(FileSystemEvent);
			this.fileSystemWatcher.Deleted -= new FileSystemEventHandler(FileSystemEvent);
			this.fileSystemWatcher.Created -= new FileSystemEventHandler(FileSystemEvent);
			this.fileSystemWatcher.EnableRaisingEvents = false;
		}
		private void FileSystemEvent(Object obj, FileSystemEventArgs e)
		{
			// Watcher events arrive off the UI thread, so the call is re-sent through Invoke and
			// rerun on the thread that owns the combo box.
			if(this.InvokeRequired)
			{
				this.Invoke(new FileSystemEventHandler(FileSystemEvent), new object[]{obj, e});
				return;
			}
			// Events during the control's own save are ignored; otherwise loaded is cleared so
			// LoadPresetList actually rereads the directory.
			if(saving) return;
			else
			{
				//If this is a change to the store, pretend it needs reloading.
				loaded = false;
				LoadPresetList();
			}
		}
		#endregion
		private bool saving = false;
		private string SelectedName{
			// The combo box holds only name strings; null when nothing is selected.
			get{ return (string)loadComboBox.SelectedItem; }
		}
		public Presets()
		{
			InitializeComponent();
			// Runs the setter's null branch, disabling all child controls until a presetable is
			// assigned.
			Presetable = null;	
		}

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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.loadComboBox = new System.Windows.Forms.ComboBox();
			this.loadButton = new ImageButton();
			this.saveNameTextBox = new System.Windows.Forms.TextBox();
			this.saveButton = new ImageButton();
			this.deleteButton = new ImageButton();
			this.SuspendLayout();
			// 
			// loadComboBox
			// 
			this.loadComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Left|System.Windows.Forms.AnchorStyles.Right;
			this.loadComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.loadComboBox.MaxDropDownItems = 20;
			this.loadComboBox.Name = "loadComboBox";
			this.loadComboBox.Size = new System.Drawing.Size(120, 21);
			this.loadComboBox.Sorted = true;
			this.loadComboBox.TabIndex = 0;
			this.loadComboBox.SelectedIndexChanged += new System.EventHandler(this.loadComboBox_SelectedIndexChanged);
			this.loadComboBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.loadComboBox_MeasureItem);
			this.loadComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.loadComboBox_DrawItem);
			// 
			// loadButton
			// 
			this.loadButton.Anchor = System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Right;
			this.loadButton.BackColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			this.loadButton.EmbeddedKey = null;
			this.loadButton.Location = new System.Drawing.Point(120, 0);
			this.loadButton.Name = "loadButton";
			this.loadButton.Size = new System.Drawing.Size(44, 25);
			this.loadButton.TabIndex = 1;
			this.loadButton.Text = "Load";
			this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
			// 
			// saveNameTextBox
			// 
			this.saveNameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Left|System.Windows.Forms.AnchorStyles.Right;
			this.saveNameTextBox.Location = new System.Drawing.Point(0, 32);
			this.saveNameTextBox.Name = "saveNameTextBox";
			this.saveNameTextBox.Size = new System.Drawing.Size(120, 20);
			this.saveNameTextBox.TabIndex = 2;
			this.saveNameTextBox.Text = "";
			// 
			// saveButton
			// 
			this.saveButton.Anchor = System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Right;
			this.saveButton.BackColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			this.saveButton.EmbeddedKey = null;
			this.saveButton.Location = new System.Drawing.Point(120, 32);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(44, 25);
			this.saveButton.TabIndex = 1;
			this.saveButton.Text = "Save";
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// deleteButton
			// 
			this.deleteButton.Anchor = System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Right;
			this.deleteButton.BackColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			this.deleteButton.EmbeddedKey = null;
			this.deleteButton.Location = new System.Drawing.Point(176, 0);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new System.Drawing.Size(57, 26);
			this.deleteButton.TabIndex = 1;
			this.deleteButton.Text = "Delete";
			this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
			// 
			// Presets
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.saveNameTextBox,
																		  this.loadButton,
																		  this.loadComboBox,
																		  this.saveButton,
																		  this.deleteButton});
			this.Name = "Presets";
			this.Size = new System.Drawing.Size(248, 56);
			this.Load += new System.EventHandler(this.Presets_Load);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region derived implementations
		private IAutoNamedPresetable autoName = null;
		private IGraphicPresetable renderer = null;
		#endregion
		#region UI events
		private void loadButton_Click(object sender, System.EventArgs e)
		{
			if(loadComboBox.SelectedItem != null)
			{
				// The copy keeps whatever LoadPreset does to the object from changing the stored
				// preset.
				presetable.LoadPreset(ObjUtils.DeepCopy(this.PresetNamed(SelectedName)), SelectedName);
			}
		}
		private void Presets_Load(object sender, System.EventArgs e)
		{
			// Does nothing if the Presetable setter already loaded the list, since loaded is then
			// true.
			LoadPresetList();
		}
		#endregion
		#region UI control event handling
		private void LoadPresetList()
		{
			// Callers that need a reread clear loaded first. The combo box is emptied even with no
			// presetable, and the first name is selected when any exist.
			if(!loaded)
			{
				loadComboBox.Items.Clear();
				if (presetable != null)
				{
					loaded = true;
					presetStore.LoadPresetList();
					foreach(string s in presetStore.PresetNames)
						loadComboBox.Items.Add(s);
					if(loadComboBox.Items.Count > 0)
						loadComboBox.SelectedIndex = 0;
				}
			}
		}

		
		private void saveButton_Click(object sender, System.EventArgs e)
		{
			// An auto-named presetable decides the name, otherwise the text box does; only an
			// empty name is refused.
			string name = (autoName == null) ? saveNameTextBox.Text : autoName.GetCurrentName();
			if(name == "")
			{
				MessageBox.Show("You must enter a name for the preset!");
				return;
			}
			try
			{
				object obj = this.presetable.MakePreset();
				//We deep copy the object incase the loading process
				//changes the object that was saved. It would be too easy
				//for the user to forget to deepcopy on loading.
				object tosave = ObjUtils.DeepCopy(obj);
				this.saving = true;
				//Bizarely enough, while the watcher is enabled, the program crashes over a file not found exception (when saving new files).
				//Just disabling and reenabling around the save call clears this.. How puzzling!
				DisableWatcher();
				presetStore.SavePreset(name, tosave);
				EnableWatcher();
				this.saving = false;
				// Removing before adding keeps an overwritten name from appearing twice and lets
				// the sorted combo box place a new one.
				loadComboBox.Items.Remove(name);
				loadComboBox.Items.Add(name);
			}catch(PresetException ue){
				Except.Report(ue, "Couldn't make preset!");
			}catch(System.UnauthorizedAccessException ue){
				Except.Report(ue, "Couldn't access file. Is it read-only?");
			}
		}

		private void loadComboBox_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
		{
			// Owner drawing is turned on only when renderer is set, so it is used unchecked; each
			// row is as tall as its image.
			if(e.Index < 0 || e.Index >= loadComboBox.Items.Count)
				return;
			object obj = PresetNamed((string)loadComboBox.Items[e.Index]);
			Image image = renderer.GetImage(obj);
			e.ItemHeight = image.Height;
			System.Console.WriteLine("Measured {2} as {0}, {1}", e.ItemWidth, e.ItemHeight, e.Index);
		}

		private void loadComboBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// Background and focus are painted before the index check, so an out-of-range call
			// still paints an empty row; the image is drawn at its natural size at the row's
			// top-left.
			e.DrawBackground();
			e.DrawFocusRectangle();
			if(e.Index < 0 || e.Index >= loadComboBox.Items.Count)
				return;
			object obj = PresetNamed((string)loadComboBox.Items[e.Index]);
			Image image = renderer.GetImage(obj);
			e.Graphics.DrawImage(image, e.Bounds.X, e.Bounds.Y, image.Width, image.Height);
			System.Console.WriteLine("Drawing {2} with dimensions {0}, {1}", image.Width, image.Height, e.Index);
			System.Console.WriteLine("Bound: {0}", e.Bounds);
		}
		#endregion

        private void deleteButton_Click(object sender, System.EventArgs e)
		{
			string name = loadComboBox.SelectedItem as string;
			if(name == null)
				return;
			// Nothing happens without a selection or if the user declines; the fixed token
			// "deletePreset" goes to ConfirmDialog with the message.
			if(ConfirmDialog.Show("This will cause the preset to be deleted permanently. Really delete preset '" + name + "'?", "deletePreset"))
			{
				presetStore.DeletePreset(name);
				LoadPresetList();
			}
		}

		private void loadComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Copying the chosen name into the save box means pressing Save without typing
			// overwrites the selected preset.
			this.saveNameTextBox.Text = loadComboBox.SelectedItem as string;
		}
	}
}
