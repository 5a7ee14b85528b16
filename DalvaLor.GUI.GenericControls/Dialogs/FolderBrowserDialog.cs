/*
 * A modal dialog for picking a folder, built around a FolderBrowser control, with a
 * most-recently-used combo box, a panel of favourite folders and a button that creates a new
 * folder. On Load it fills the combo and the favourites panel from lists kept in the resx store
 * under "MRU" and "Favourites". Each time a favourite is added or removed, the whole favourites
 * list is written back. Pressing OK moves the selection to the top of the MRU list and saves that
 * list. The selected folder itself lives only in the browser control, and SelectedDirectory reads
 * and writes it there.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DalvaLor.GUI.GenericControls.Controls;
using DalvaLor.Misc.Utilities;
namespace DalvaLor.GUI.GenericControls.Dialogs {
    public class FolderBrowserDialog : System.Windows.Forms.Form {

        private ResX resx = new ResX("FolderBrowserSettings.xml");

        private FolderBrowser folderBrowser1;
        private ComboBox folderComboBox;
        private Panel panel1;
        private VerticalLayout verticalLayout;
        private ImageButton addFavouritesButton;
        private ToolTip toolTip1;
        private ContextMenu favouritesContextMenu;
        private MenuItem removeFromFavouritesMenuItem;
        private Button newFolderButton;
        private OkCancel okCancel1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Upper bound on MRU entries: once a new entry pushes the count above 20, the bottom
        /// (oldest) entry is dropped, so no more than 20 are saved.
        /// </summary>
        const int maxMru = 20;

        public FolderBrowserDialog() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Seeds the browser with startingPoint and shows the form modally. Any result other than
        /// Cancel returns the browser's current selection; Cancel returns valueOnCancel unchanged.
        /// </summary>
        public static string QueryForFolder(string startingPoint, string valueOnCancel) {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.SelectedDirectory = startingPoint;
            fbd.ShowDialog();
            if (fbd.DialogResult != DialogResult.Cancel) {
                return fbd.SelectedDirectory;
            }
            else {
                return valueOnCancel;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FolderBrowserDialog));
            this.folderBrowser1 = new DalvaLor.GUI.GenericControls.Controls.FolderBrowser();
            this.folderComboBox = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.verticalLayout = new DalvaLor.GUI.GenericControls.Controls.VerticalLayout();
            this.addFavouritesButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.favouritesContextMenu = new System.Windows.Forms.ContextMenu();
            this.removeFromFavouritesMenuItem = new System.Windows.Forms.MenuItem();
            this.newFolderButton = new System.Windows.Forms.Button();
            this.okCancel1 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // folderBrowser1
            // 
            this.folderBrowser1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.folderBrowser1.Location = new System.Drawing.Point(152, 40);
            this.folderBrowser1.Name = "folderBrowser1";
            this.folderBrowser1.SelectedDirectory = null;
            this.folderBrowser1.Size = new System.Drawing.Size(360, 224);
            this.folderBrowser1.TabIndex = 0;
            // 
            // folderComboBox
            // 
            this.folderComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.folderComboBox.Location = new System.Drawing.Point(152, 0);
            this.folderComboBox.Name = "folderComboBox";
            this.folderComboBox.Size = new System.Drawing.Size(320, 21);
            this.folderComboBox.TabIndex = 3;
            this.folderComboBox.SelectedIndexChanged += new System.EventHandler(this.  folderComboBox_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoScroll = true;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.verticalLayout});
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(144, 264);
            this.panel1.TabIndex = 4;
            // 
            // verticalLayout
            // 
            this.verticalLayout.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
            this.verticalLayout.LastExpandable = true;
            this.verticalLayout.Location = new System.Drawing.Point(8, 8);
            this.verticalLayout.Name = "verticalLayout";
            this.verticalLayout.Size = new System.Drawing.Size(24, 128);
            this.verticalLayout.Space = 4;
            this.verticalLayout.TabIndex = 0;
            // 
            // addFavouritesButton
            // 
            this.addFavouritesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.addFavouritesButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
            this.addFavouritesButton.EmbeddedKey = "AddToFavourites";
            this.addFavouritesButton.Location = new System.Drawing.Point(0, 264);
            this.addFavouritesButton.Name = "addFavouritesButton";
            this.addFavouritesButton.Size = new System.Drawing.Size(118, 23);
            this.addFavouritesButton.TabIndex = 1;
            this.addFavouritesButton.Text = "+Favourites";
            this.addFavouritesButton.Click += new System.EventHandler(this.addFavouritesButton_Click);
            // 
            // favouritesContextMenu
            // 
            this.favouritesContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                  this.removeFromFavouritesMenuItem});
            this.favouritesContextMenu.Popup += new System.EventHandler(this.favouritesContextMenu_Popup);
            // 
            // removeFromFavouritesMenuItem
            // 
            this.removeFromFavouritesMenuItem.Index = 0;
            this.removeFromFavouritesMenuItem.Text = "&Remove From Favourites";
            this.removeFromFavouritesMenuItem.Click += new System.EventHandler(this.removeFromFavouritesMenuItem_Click);
            // 
            // newFolderButton
            // 
            this.newFolderButton.Image = ((System.Drawing.Bitmap)(resources.GetObject("newFolderButton.Image")));
            this.newFolderButton.Location = new System.Drawing.Point(480, 0);
            this.newFolderButton.Name = "newFolderButton";
            this.newFolderButton.Size = new System.Drawing.Size(24, 24);
            this.newFolderButton.TabIndex = 5;
            this.newFolderButton.Click += new System.EventHandler(this.newFolderButton_Click);
            // 
            // okCancel1
            // 
            this.okCancel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okCancel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
            this.okCancel1.HasCancel = true;
            this.okCancel1.Location = new System.Drawing.Point(376, 264);
            this.okCancel1.Name = "okCancel1";
            this.okCancel1.Size = new System.Drawing.Size(160, 32);
            this.okCancel1.TabIndex = 6;
            this.okCancel1.OkPressed += new DalvaLor.GUI.GenericControls.Controls.OkCancel.OkPressedEventHandler(this.okCancel1_OkPressed);
            // 
            // FolderBrowserDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(512, 293);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.okCancel1,
                                                                          this.newFolderButton,
                                                                          this.panel1,
                                                                          this.folderComboBox,
                                                                          this.folderBrowser1,
                                                                          this.addFavouritesButton});
            this.Name = "FolderBrowserDialog";
            this.Text = "Choose folder";
            this.Load += new System.EventHandler(this.FolderBrowserDialog_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private void FolderBrowserDialog_Load(object sender, System.EventArgs e) {
            ApplicationSettings.SetIcon(this);
            // mru
            ArrayList mru = resx.Get("MRU", new ArrayList()) as ArrayList;
            // Entries keep their stored order, which is most recent first because OK inserts at
            // index 0.
            folderComboBox.Items.AddRange(mru.ToArray());
            LoadFavourites();
        }

        private void folderComboBox_SelectedIndexChanged(object sender, System.EventArgs e) {
            this.folderBrowser1.SelectDirectory(folderComboBox.SelectedItem as string);
        }

        // Favourites code
        private void addFavouritesButton_Click(object sender, System.EventArgs e) {
            // Nothing is added before a folder is selected.
            if (SelectedDirectory == null) return;
            AddFavourite(SelectedDirectory);
            SaveFavourites();
        }

        /// <summary>
        /// The label's Tag keeps the path exactly as given, and that is what clicks, removal and
        /// SaveFavourites use; the visible text is only the last folder name. For example,
        /// "C:\Data\Projects" shows "Projects" with the full path as its tooltip.
        /// </summary>
        private void AddFavourite(string where) {
            // set up link label
            LinkLabel l = new LinkLabel();
            // select it when link is labelled
            DirectoryInfo di = new DirectoryInfo(where);
            l.Tag = where;
            l.Name = di.FullName;
            l.Size = new Size( panel1.Width - 6, 14 );
            l.Text = di.Name;
            toolTip1.SetToolTip(l, di.FullName);
            l.LinkClicked += new LinkLabelLinkClickedEventHandler(favouriteLinkLabel_LinkClicked);
            // handle popup coming from link label
            l.ContextMenu = favouritesContextMenu;
            // add it
            verticalLayout.Add(l);
        }

        private void LoadFavourites() {
            ArrayList favs = resx.Get("Favourites", new ArrayList()) as ArrayList;
            foreach (string f in favs) {
                AddFavourite(f);
            }
        }

        private void SaveFavourites() {
            ArrayList arrF = new ArrayList();
            // Rebuilds the stored list from the labels now in the layout, in layout order, and
            // replaces the old list, so it must run after every add or remove.
            foreach (Control c in verticalLayout.Contained) {
                arrF.Add(c.Tag);
            }
            resx.Set("Favourites", arrF);
        }

        private void favouriteLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            LinkLabel favouriteLink = sender as LinkLabel;
            this.folderBrowser1.SelectDirectory(favouriteLink.Tag as string);
        }

        private void removeFromFavouritesMenuItem_Click(object sender, System.EventArgs e) {
            MenuItem mi = sender as MenuItem;
            // Every favourite label shares this one menu, so SourceControl is the only way to tell
            // which label was right-clicked.
            ContextMenu cm = mi.Parent as ContextMenu;
            LinkLabel ll = cm.SourceControl as LinkLabel;
            string favouritePath = ll.Tag as string;
            verticalLayout.Remove(favouritePath);
            SaveFavourites();
        }

        private void favouritesContextMenu_Popup(object sender, System.EventArgs e) {
        }
        private void newFolderButton_Click(object sender, System.EventArgs e) {
            try {
                // Whatever is typed or selected in the combo becomes the new folder's name; the
                // user is prompted only when it is empty.
                string nName = folderComboBox.Text;
                if (nName == null || nName == "") {
                    nName = StringPrompt.Show("", "Enter name", "Enter the name for the new folder");
                }
                string nFolder = null;
                if (nName == null || nName == "") {
                    throw new System.ApplicationException("You must enter a name for the new directory!");
                }
                // A name with a drive colon at index 1, or starting with two backslashes, is used
                // as an absolute path. Any other name is joined to the current selection, so
                // "Reports" under "D:\Work" becomes "D:\Work\Reports".
                if (nName.Length > 1 && (nName[1] == ':' || nName.Substring(0, 2) == "\\\\")) {
                    nFolder = nName;
                }
                else {
                    nFolder = SelectedDirectory + @"\" + nName;
                }
                Directory.CreateDirectory(nFolder);
                folderBrowser1.SelectDirectory(nFolder);
            } catch (System.Exception ex) {
                // Every failure, including the empty-name exception above, is reported here
                // instead of escaping the click handler.
                Except.Report(ex, "Couldn't create folder");
            }
        }

        private void okCancel1_OkPressed(object sender, OkCancel.OkPressedEventArgs e) {
            if (SelectedDirectory == null) {
                // OK with nothing selected is refused by throwing OkCancel's
                // PreventCloseException, before the MRU list is touched.
                throw new OkCancel.PreventCloseException("You must select a directory to browse");
            }
            // Removing an existing copy first keeps each path in the list only once; re-choosing a
            // path moves it to the top.
            if (folderComboBox.Items.Contains(SelectedDirectory)) {
                folderComboBox.Items.Remove(SelectedDirectory);
            }
            folderComboBox.Items.Insert(0, SelectedDirectory);
            // max entries for mru
            if (folderComboBox.Items.Count > maxMru) {
                // One entry is added per OK, so dropping a single entry is enough to keep the
                // count at maxMru.
                folderComboBox.Items.RemoveAt(folderComboBox.Items.Count - 1);
            }
            // save MRU
            ArrayList mru = new ArrayList(folderComboBox.Items);
            resx.Set("MRU", mru);
        }

        /// <summary>
        /// Passes straight through to the browser with no copy on the form, so setting it before
        /// ShowDialog decides where browsing starts.
        /// </summary>
        public string SelectedDirectory {
            get { return folderBrowser1.SelectedDirectory; }
            set { folderBrowser1.SelectedDirectory = value; }
        }
    }
}
