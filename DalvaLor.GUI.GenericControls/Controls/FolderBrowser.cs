/*
 * Shows the machine's folders as a tree under a "My Computer" root, with one child per logical
 * drive, and tracks the chosen path. Each TreeNode's Tag holds a BrowserNode that supplies its
 * text, path and icon. Nodes that may have children get a placeholder child so the expand marker
 * appears. Expanding a node replaces that placeholder with the real subfolders through Populate.
 * SelectDirectory walks down from the root, filling and expanding each ancestor, and the
 * populating and loaded flags stop AfterSelect from overwriting the stored path while code
 * rebuilds or selects nodes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using DalvaLor.Misc.Utilities;

namespace DalvaLor.GUI.GenericControls.Controls
{
	/// <summary>
	/// This is a folder browsing control that autopopulates with the directory hierarchy on your machine, starting with "My Computer"
	/// </summary>
	public class FolderBrowser : System.Windows.Forms.UserControl
	{
		private string selectedDirectory;
		private System.Windows.Forms.TreeView treeView;
		internal System.Windows.Forms.PictureBox closedFolder;
		internal System.Windows.Forms.PictureBox openFolder;
		internal System.Windows.Forms.PictureBox drive;
		internal System.Windows.Forms.PictureBox myComputer;
        /// <summary>
        /// True only inside Populate(BrowserNode); BeforeExpand and AfterSelect ignore events while
        /// it is set.
        /// </summary>
        private bool populating = false;
        /// <summary>
        /// AfterSelect records the selected path only while this is true; it is cleared during
        /// SelectDirectory and Load and while the control is hidden.
        /// </summary>
        private bool loaded = false;
        private DynamicImageList imageList = new DynamicImageList();

		private System.ComponentModel.Container components = null;
		
		public FolderBrowser() {            
			InitializeComponent();
			
			// Node icons are indices into this shared list, which GetImageIndex fills from the
			// hidden picture boxes as nodes ask for them.
			this.treeView.ImageList = imageList.ImageList;

			// The root adds itself to treeView.Nodes inside its constructor, so the instance need
			// not be kept; its drives are read only when it is first expanded.
			new MyComputerNode(this, treeView.Nodes);
		}


        /// <summary>
        /// Selects the specified directory on the UI tree
        /// </summary>
        /// <param name="dir">The directory to select</param>
		public void  SelectDirectory(string dir) {
            // Selection changes caused by the expansion below must not store a path;
            // selectedDirectory is set explicitly once the node is found.
            loaded = false;
            // A null or nonexistent path leaves both the tree and selectedDirectory unchanged.
            if (Directory.Exists(dir))
            {
                DirectoryInfo di = new DirectoryInfo(dir);
                BrowserNode node = this.ExpandToShow(di);
                // Null when a folder on the way could not be listed.
                if (node != null)
                {
                    this.treeView.SelectedNode = node.TreeViewNode;
                    this.treeView.Refresh();
                    this.selectedDirectory = dir;
                }
            }

            loaded = true;
		}
        /// <summary>
        /// Returns the selected directory path
        /// </summary>
        public string SelectedDirectory
        {
            get
            {
                return selectedDirectory;
            }
            set
            {
                selectedDirectory = value;
            }
        }

		/// <summary>
		/// Recurses up to the root, then works back down. For C:\Temp it populates "My Computer"
		/// and matches "C:\" (both trimmed to "C:"). It then populates that drive and matches
		/// C:\Temp.
		/// </summary>
		private BrowserNode ExpandToShow(DirectoryInfo di) {
			DirectoryInfo pdi = di.Parent;
			BrowserNode parent = null;
			if (pdi != null)
				parent = ExpandToShow(pdi);
			else {
				parent = (BrowserNode)treeView.Nodes[0].Tag;
			}
			if (parent == null)
				return null;

            // Clears and rereads the parent's children each time, so any subtree expanded earlier
            // under it is discarded.
            Populate(parent);
			parent.TreeViewNode.Expand();

			// A trailing separator is ignored, so "C:\Temp\" matches "C:\Temp".
			string wanted = di.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			// Matching is ordinal and ignores case.
			foreach (TreeNode child in parent.TreeViewNode.Nodes) {
				BrowserNode bn = (BrowserNode)child.Tag;
				DirectoryInfo bndi = new DirectoryInfo(bn.GetPath());
				if (string.Equals(bndi.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
					wanted, StringComparison.OrdinalIgnoreCase)) {
					return bn;
				}
			}

			// Null when the folder was not listed, for example when reading its parent failed.
			return null;
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region GUI Code
		/// <summary>
		/// The four hidden picture boxes exist only to carry the icon bitmaps used by the nodes.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FolderBrowser));
			this.treeView = new System.Windows.Forms.TreeView();
			this.closedFolder = new System.Windows.Forms.PictureBox();
			this.openFolder = new System.Windows.Forms.PictureBox();
			this.drive = new System.Windows.Forms.PictureBox();
			this.myComputer = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// treeView
			// 
			this.treeView.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.treeView.HideSelection = false;
			this.treeView.ImageIndex = -1;
			this.treeView.Name = "treeView";
			this.treeView.SelectedImageIndex = -1;
			this.treeView.Size = new System.Drawing.Size(432, 296);
			this.treeView.Sorted = true;
			this.treeView.TabIndex = 0;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeExpand);
			// 
			// closedFolder
			// 
			this.closedFolder.Image = ((System.Drawing.Bitmap)(resources.GetObject("closedFolder.Image")));
			this.closedFolder.Location = new System.Drawing.Point(8, 224);
			this.closedFolder.Name = "closedFolder";
			this.closedFolder.Size = new System.Drawing.Size(18, 18);
			this.closedFolder.TabIndex = 70;
			this.closedFolder.TabStop = false;
			this.closedFolder.Visible = false;
			// 
			// openFolder
			// 
			this.openFolder.Image = ((System.Drawing.Bitmap)(resources.GetObject("openFolder.Image")));
			this.openFolder.Location = new System.Drawing.Point(48, 224);
			this.openFolder.Name = "openFolder";
			this.openFolder.Size = new System.Drawing.Size(18, 18);
			this.openFolder.TabIndex = 70;
			this.openFolder.TabStop = false;
			this.openFolder.Visible = false;
			// 
			// drive
			// 
			this.drive.Image = ((System.Drawing.Bitmap)(resources.GetObject("drive.Image")));
			this.drive.Location = new System.Drawing.Point(8, 256);
			this.drive.Name = "drive";
			this.drive.Size = new System.Drawing.Size(18, 18);
			this.drive.TabIndex = 70;
			this.drive.TabStop = false;
			this.drive.Visible = false;
			// 
			// myComputer
			// 
			this.myComputer.Image = ((System.Drawing.Bitmap)(resources.GetObject("myComputer.Image")));
			this.myComputer.Location = new System.Drawing.Point(48, 256);
			this.myComputer.Name = "myComputer";
			this.myComputer.Size = new System.Drawing.Size(18, 18);
			this.myComputer.TabIndex = 70;
			this.myComputer.TabStop = false;
			this.myComputer.Visible = false;
			// 
			// FolderBrowser
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.closedFolder,
																		  this.openFolder,
																		  this.drive,
																		  this.myComputer,
																		  this.treeView});
			this.Name = "FolderBrowser";
			this.Size = new System.Drawing.Size(432, 296);
			this.VisibleChanged += new EventHandler(FolderBrowser_VisibleChanged);
			this.Load += new EventHandler(FolderBrowser_Load);
			this.ResumeLayout(false);

		}
		#endregion
		
		#region TreeView Stuff
		/// <summary>
		/// The listing is reread on every expand, so folders created since the last expand appear.
		/// </summary>
		private void treeView_BeforeExpand ( object sender, TreeViewCancelEventArgs e ) {
			if (!populating) {
				Populate(e.Node);
			}
		}
		private void Populate ( TreeNode node ) {
			BrowserNode bn = (BrowserNode)node.Tag;
			Populate(bn);
		}

        /// <summary>
        /// Hiding the control stops path recording; showing it again turns recording back on.
        /// </summary>
        private void FolderBrowser_VisibleChanged(object sender, EventArgs e)
        {
            this.loaded = this.Visible;
        }
		/// <summary>
		/// Selecting the "My Computer" root stores null, because its GetPath returns null.
		/// </summary>
		private void treeView_AfterSelect ( object sender, TreeViewEventArgs e ) {
			if (treeView.SelectedNode != null && !populating && this.loaded) {
				BrowserNode bn = (BrowserNode)treeView.SelectedNode.Tag;
				this.selectedDirectory = bn.GetPath();
			}
		}

        /// <summary>
        /// Applies any SelectedDirectory assigned before the control was loaded.
        /// </summary>
        private void FolderBrowser_Load(object sender, EventArgs e)
        {
            this.loaded = false;
            this.SelectDirectory(selectedDirectory);
            this.loaded = true;
        }
		
		/// <summary>
		/// The finally block clears the flag even if reading the children throws, so later events
		/// are not silently ignored.
		/// </summary>
		private void Populate ( BrowserNode node ) {
			populating = true;
			try {
				node.TreeViewNode.Nodes.Clear();
				node.PopulateChildren();
			}
			finally {
				populating = false;
			}
		}
		/// <summary>
		/// Represents nodes in our tree
		/// </summary>
		abstract class BrowserNode {
			TreeNode treeNode;
			public FolderBrowser browser;
			/// <summary>
			/// Fills the node with child nodes
			/// </summary>
			public abstract void PopulateChildren();

            public BrowserNode()
            {
            }

			/// <summary>
			/// Subclass constructors call this after setting their own fields, because GetText and
			/// GetImageIndex are virtual and read them (FolderNode sets di first). The "Dummy"
			/// child is only a placeholder and is cleared on the first Populate.
			/// </summary>
			protected void Init ( FolderBrowser browser, TreeNodeCollection parentNodes ) {
				this.browser = browser;
				treeNode = new TreeNode(this.GetText(), this.GetImageIndex(false), this.GetImageIndex(false));
				treeNode.Tag = this;
				parentNodes.Add(treeNode);
				if (this.HasChildren) {
					TreeNode tn = new TreeNode("Dummy", this.GetImageIndex(false), this.GetImageIndex(false));
					treeNode.Nodes.Add(tn);
				}
			}

			public virtual bool HasChildren {
				get {
					return true;
				}
			}
			
			public virtual bool Selectable {
				get {
					return true;
				}
			}

			public virtual PictureBox GetImageControl ( bool open) {
				if (!open)
					return browser.closedFolder;
				else 
					return browser.openFolder;
			}

			public virtual string GetPath() {
				return null;
			}

			public virtual TreeNode TreeViewNode {
				get {
					return treeNode;
				}
			}

			public virtual string GetText() {
				return "???";
			}
						
			/// <summary>
			/// Images are looked up by the picture box's Name. If an override returns null, the
			/// default folder picture box is used instead.
			/// </summary>
			public virtual int GetImageIndex ( bool open ) {				
				PictureBox pb = GetImageControl(open);
				if (pb == null) {
					pb = open ? browser.openFolder : browser.closedFolder;
				}
				return browser.imageList.GetImageIndex ( pb.Image, pb.Name );				
			}
            
		}
		class FolderNode : BrowserNode {
			public DirectoryInfo di;
			public FolderNode (FolderBrowser browser, TreeNodeCollection parentNodes,  string path) {
				di = new DirectoryInfo(path);
				this.Init(browser, parentNodes);
			}
			/// <summary>
			/// This always returns true, so every folder shows an expand marker even when it is
			/// empty; expanding an empty folder just leaves it childless.
			/// </summary>
			public override bool HasChildren {
				get {
					try { 
						return true;
					}
					catch (System.IO.IOException) {
						return false;
					}
				}
			}

			public override string GetText() {
				return di.Name;
			}
			public override string GetPath() {
				return di.FullName;
			}

			/// <summary>
			/// GetDirectories throws before any child is added, so a failed read leaves the node
			/// with no children.
			/// </summary>
			public override void PopulateChildren() {
				try {
					// IOException and a denied access are caught here; any other exception from
					// reading the folder propagates to the caller.
					DirectoryInfo [] dis = di.GetDirectories();
					foreach (DirectoryInfo tdi in dis) {
						new FolderNode(browser, this.TreeViewNode.Nodes, tdi.FullName);
					}
				}
				catch (System.IO.IOException e) {
					Except.Report(e, "Couldn't open folder: ");
				}
				catch (System.UnauthorizedAccessException e) {
					Except.Report(e, "Couldn't open folder: ");
				}
			}
		}
		/// <summary>
		/// This differs from FolderNode only in its icon; its text is di.Name, which for a drive
		/// root such as "C:\" is the full root string.
		/// </summary>
		class DriveNode : FolderNode {
			public DriveNode ( FolderBrowser browser, TreeNodeCollection parentNodes, string path) : base (browser, parentNodes, path) {
			}
			public override PictureBox GetImageControl(bool open) {
				return browser.drive;
			}
		}
		class MyComputerNode : BrowserNode {
			public MyComputerNode ( FolderBrowser browser, TreeNodeCollection parentNodes  ) {
				base.Init(browser, parentNodes);
			}
			public override bool Selectable {
				get {
					return false;
				}
			}

			public override PictureBox GetImageControl ( bool open) {
				return browser.myComputer;
			}
			
			public override string GetText() {
				return "My Computer";
			}

			/// <summary>
			/// Creates one DriveNode per root string returned, such as "C:\", each with its own
			/// placeholder child.
			/// </summary>
			public override void PopulateChildren() {
				string [] drives = Directory.GetLogicalDrives();
				foreach (string drive in drives) {
					new DriveNode(browser, this.TreeViewNode.Nodes, drive);
				}
			}
		}
		#endregion
	}
}
