using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DalvaLor.Collections;

namespace DalvaLor.GUI.GenericControls.Controls
{

	///<summary>
	/// A list of images. Useful where resources need to be named or renamed.
	///</summary>
	///
	///<remarks>
	/// The control allows items to be grouped (either by Selecting a range or
	/// multiple items and deleting all in one operation or simply by highlighting
	/// the adding of items as a group when calling AddItem). The first/last image 
	/// deleted events are provided for your convenience, indicating the point within
	/// the changeset at which they occur.
	/// </remarks>
	/// <example>
	/// Example (C#):
	/// <![CDATA[
	///		// Clear existing items
	///		imageList.Items.Clear(); 
	///		
	///		// Add current items in edit window
	///		for (int i = 0; i < document.Records.Count; i++)
	///		{
	///			DataSet1.DocumentRecordRow record = (DataSet1.DocumentRecordRow)document.Records[i];
	///			imageList.AddItem(
	///				"receipt" + record.Surrogate.ToString(),
	///				new DalvaLor.GUI.GenericControls.Controls.ListOfImages.FileImageObtainer(record.ImageLocation),
	///				null);
	///		}
	///		
	///		// Remove deleted after user selection
	///		imageList.ImageDeleted += new ListOfImages.ImageDeletedEventHandler(imageList_ImageDeleted);
	///	}
	///	
	///	private void imageList_ImageDeleted(object sender, ListOfImages.ImageDeletedEventArgs e)
	///	{
	///		if (e.LastOfSet)
	///		{
	///			document.RecordRows[e.Item.Token].Delete();
	///			recordsPic.DataSource = document.RecordRows; // binding source
	///			recordsPic.Refresh();
	///		}
	///	}
	///	
	/// ]]>
	/// </example>
	public class ListOfImages : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ListBox listBox;
		private System.Windows.Forms.TextBox textBox;
		private System.Windows.Forms.StatusBar statusBar;

		private bool renaming = false;

		private bool allowRename = true;
		private bool allowDelete = true;

		///<summary>
		/// Gets sets the <see cref="ContextMenu"/> to use when the right mouse button is pressed.
		///</summary>
		public ContextMenu Menu
		{
			get
			{
				return menu;
			}
			set
			{
				menu = value;
			}
		}
		private ContextMenu menu = null;

		private System.ComponentModel.Container components = null;

		///<summary>
		/// Creates an instance of the <c>ListOfImages</c> user control.
		///</summary>
		public ListOfImages()
		{
			InitializeComponent();
		}

		///<summary>
		/// Allows an image that is selected from the list to have its name changed by F2.
		///</summary>
		public bool AllowRename
		{
			get
			{
				return allowRename;
			}
			set
			{
				allowRename = value;
			}
		}

		///<summary>
		/// Allows an image that is selected from the list to be deleted by DEL key.
		///</summary>
		public bool AllowDelete
		{
			get
			{
				return allowDelete;
			}
			set
			{
				allowDelete = value;
			}
		}


		///<summary>
		/// Gets or sets the item height.
		///</summary>
		public int ItemHeight
		{
			get
			{
				return listBox.ItemHeight;
			}
			set
			{
				listBox.ItemHeight = value;
			}
		}

		///<summary>
		/// Retrieves the collection of items in the list.
		///</summary>
		public ListBox.ObjectCollection Items
		{
			get
			{
				return listBox.Items;
			}
		}

		///<summary>
		/// Adds the specified <paramref name="imageOb"/> to the list; this method
		/// is only to be used if you want to manage the images yourself. Generally
		/// you can use the <see cref="DirectImageObtainer"/> or <see cref="FileImageObtainer"/>
		/// to inform <seealso cref="AddItem(string,IImageObtainer,object)"/> how to hand
		/// an image you've loaded yourself.
		///</summary>
		///<param name="name">The name to give the image in the <c>ListOfImages</c> list.</param>
		///<param name="imageOb">An <see cref="IImageObtainer"/> with which to retrieve
		/// the image if it is disposed.</param>
		///<param name="token">An object associated with the image.</param>
		///<returns>The item that was added. This can be useful to pass to 
		/// <seealso cref="Delete(ListOfImages.Item,bool,bool)"/> to delete it without prompting the user
		/// for an image to delete.</returns>
		public Item AddItem(string name, System.Drawing.Image imageOb, object token)
		{
			return AddItem(name, new DirectImageObtainer(imageOb), token);
		}

		///<summary>
		/// Adds the specified <paramref name="imageOb"/> to the list; this method
		/// is only to be used if you want to manage the images yourself. Generally
		/// you can use the <see cref="DirectImageObtainer"/> or <see cref="FileImageObtainer"/>
		/// to inform <seealso cref="AddItem(string,IImageObtainer,object)"/> how to hand
		/// an image you've loaded yourself.
		///</summary>
		///<param name="name">The name to give the image in the <c>ListOfImages</c> list.</param>
		///<param name="imageOb">An <see cref="IImageObtainer"/> with which to retrieve
		/// the image if it is disposed.</param>
		///<param name="token">An object associated with the item.</param>
		///<remarks>When you are done with the image you have loaded, call <see cref="Item.Dispose"/>
		/// on the item</remarks>
		///<returns>The item that was added. This can be useful to pass to 
		/// <seealso cref="Delete(ListOfImages.Item,bool,bool)"/> to delete it without prompting the user
		/// for an image to delete.</returns>
		public Item AddItem(string name, IImageObtainer imageOb, object token)
		{
			// The item is added before the height is adjusted, so the first-item check below sees
			// a count of one; the listbox sorts on insert, so the item's index is not known here.
			Item i = new Item(name, imageOb, token);

			listBox.Items.Add(i);

			// The first item resets the row height instead of keeping the designer default;
			// heights are clamped to 12..255, e.g. a 400px image gives 255 and an 8px image gives
			// 12. A fixed-height ListBox rejects an ItemHeight above 255.
			if (listBox.Items.Count == 1)
			{
				ItemHeight = Math.Max(12, Math.Min(i.Height, 255));
			}
			else
			{
				// Later items can only grow the shared row height, never shrink it, so removing
				// the tallest item leaves rows tall.
				ItemHeight = Math.Max(ItemHeight, Math.Min(i.Height, 255));
			}

			AmendStatusBar();

			return i;
		}

		///<summary>
		/// Updates the status bar at the bottom of the list.
		///</summary>
		public void AmendStatusBar()
		{
			// Reading Width or Height can load the image from its obtainer, so any failure there
			// is swallowed and the status text is left as far as it got.
			try
			{
				statusBar.Text = listBox.Items.Count.ToString() + " images. ";

				if (listBox.SelectedItems.Count == 1)
				{
					Item i = listBox.SelectedItem as Item;
					statusBar.Text += string.Format("Selected is {0}x{1}", i.Width, i.Height);
				}
			}
			catch (Exception)
			{
			}
		}

		///<summary>
		/// Retrieves or set the focused <see cref="Item"/> in the <c>ListOfImages</c>.
		/// Contrast with <see cref="SelectedItems"/>.
		///</summary>
		///<exception cref="ArgumentException">
		/// If the item is not found in the list</exception>
		public Item SelectedItem
		{
			get
			{
				return listBox.SelectedItem as Item;
			}
			set
			{
				listBox.SelectedItem = value;
			}
		}

		///<summary>
		/// Gets a collection of the <see cref="Item"/>s that are selected.
		///</summary>
		public ListBox.SelectedObjectCollection SelectedItems
		{
			get
			{
				return listBox.SelectedItems;
			}
		}

		///<summary>
		/// Gets or sets the index of the focused <see cref="Item"/>.
		/// If this is less than 0, <see cref="SelectedItem"/> will be set
		/// to the null reference.
		///</summary>
		///<exception cref="ArgumentException">
		/// If the value is larger than the number of items currently in
		/// the list
		///</exception>
		public int SelectedIndex
		{
			get
			{
				return listBox.SelectedIndex;
			}
			set
			{
				listBox.SelectedIndex = value;
			}
		}

		///<summary>
		/// Gets or sets the <see cref="SelectionMode"/> the list should use.
		///</summary>
		public SelectionMode SelectionMode
		{
			get
			{
				return listBox.SelectionMode;
			}
			set
			{
				listBox.SelectionMode = value;
			}
		}

		///<summary>
		/// Disposes of all image obtainers, if they are disposable.
		/// Eg if you took images from a DirectImageObtainer, you
		///                 might now need to dispose of them.
		///</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}

				// The focused item is skipped, so its obtainer is not disposed here; every other
				// item's obtainer is, including images handed in through DirectImageObtainer.
				foreach (Item i in listBox.Items)
				{
					if (SelectedItem != i)
						i.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.listBox = new System.Windows.Forms.ListBox();
			this.textBox = new System.Windows.Forms.TextBox();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.SuspendLayout();
			// 
			// listBox
			// 
			this.listBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.listBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listBox.IntegralHeight = false;
			this.listBox.Name = "listBox";
			this.listBox.ScrollAlwaysVisible = true;
			this.listBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBox.Size = new System.Drawing.Size(144, 147);
			this.listBox.Sorted = true;
			this.listBox.TabIndex = 0;
			this.listBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox_KeyDown);
			this.listBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseDown);
			this.listBox.DoubleClick += new System.EventHandler(this.listBox_DoubleClick);
			this.listBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.listBox_MeasureItem);
			this.listBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox_DrawItem);
			this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			// 
			// textBox
			// 
			this.textBox.Location = new System.Drawing.Point(104, 120);
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(40, 20);
			this.textBox.TabIndex = 1;
			this.textBox.Text = "textBox";
			this.textBox.Visible = false;
			this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			this.textBox.Leave += new System.EventHandler(this.textBox_Leave);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 152);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(150, 16);
			this.statusBar.TabIndex = 2;
			this.statusBar.Text = "0 Images";
			// 
			// ListOfImages
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.statusBar,
																		  this.textBox,
																		  this.listBox});
			this.Name = "ListOfImages";
			this.Size = new System.Drawing.Size(150, 168);
			this.Resize += new System.EventHandler(this.ListOfImages_Resize);
			this.ResumeLayout(false);

		}

		private void listBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// Owner drawing can be asked for index -1 when the list is empty; only the background
			// and focus are painted then.
			if (e.Index < 0 || e.Index >= listBox.Items.Count)
			{
				e.DrawBackground();
				e.DrawFocusRectangle();
				return;
			}

			Brush tBrush = Brushes.Black;
			Item i = listBox.Items[e.Index] as Item;
			StringFormat f = StringFormat.GenericTypographic;

			int itemHeight = listBox.ItemHeight;

			e.DrawBackground();
			e.DrawFocusRectangle();

			Size imageSize = GetImageSize(i);

			// In fixed mode the image is centred vertically in the row; in variable mode each row
			// is measured to the image height, so it sits at the top.
			e.Graphics.DrawImage(i.GetTempImage(), 3,
				e.Bounds.Top + (VariableSize ? 0 : (itemHeight - imageSize.Height)/2),
				imageSize.Width, imageSize.Height);

			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				tBrush = Brushes.White;
			}

			f.LineAlignment = StringAlignment.Center;

			int xOffset = GetStringXOffset(i);
			// Text starts five pixels past the image's full width, not its scaled width, so images
			// taller than 255 leave a wider gap.
			e.Graphics.DrawString(i.name, listBox.Font, tBrush, xOffset,
				(float)(e.Bounds.Top + e.Bounds.Height/2),  f);
		}

		///<summary>
		/// Gets or sets whether items in the box are all different heights.
		///</summary>
		public bool VariableSize
		{
			get
			{
				return listBox.DrawMode == DrawMode.OwnerDrawVariable;
			}
			set
			{
				listBox.DrawMode = value ? DrawMode.OwnerDrawVariable : DrawMode.OwnerDrawFixed;
			}
		}

		private Size GetImageSize(Item item)
		{
			// Images are scaled to at most 255 pixels high, keeping the aspect ratio; e.g. 600x510
			// becomes 300x255. A zero-height image would divide by zero.
			int height = Math.Min(item.Height, 255);

			int width = item.Width * height / item.Height;

			return new Size(width, height);

		}

		private int GetStringXOffset (Item item)
		{
			return item.Width + 5;
		}

		private void listBox_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
		{
			// Only raised in OwnerDrawVariable mode, where each row takes its own image height.
			Item i = Items[e.Index] as Item;

			Size imageSize = GetImageSize(i);
			e.ItemHeight = imageSize.Height;

			// The Graphics created here is never disposed.
			Graphics g = Graphics.FromHwnd(this.Handle);

			int extra = (int)(g.MeasureString(i.name, this.Font).Width) + 10;

			e.ItemWidth = imageSize.Width + GetStringXOffset(i) + extra;
		}

		private void listBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F2:
					if (AllowRename)
						BeginEdit();
					break;

				case Keys.Delete:
					if (AllowDelete)
						DeleteSelected();
					break;
			}
		}

		///<summary>
		/// Deletes all selected items.
		///</summary>
		private void DeleteSelected()
		{
			// The selection is copied first because Delete removes items, which would change
			// SelectedItems during enumeration.
			ArrayList z = new ArrayList();
			foreach (Item i in listBox.SelectedItems)
			{ 
				z.Add(i);
			}

			foreach (Item i in z)
			{
				// First and last are by position in the copied list; a single item is both.
				// Comparison is by reference, so the same item twice would flag every occurrence.
				Delete(i, i == z[z.Count-1], i == z[0]);
			}
		}

		///<summary>
		/// Deletes all items with the specified <paramref name="name"/>.
		///</summary>
		public void Delete(string name)
		{
			ArrayList z = new ArrayList();
			foreach (Item i in listBox.Items)
			{
				if (i.name == name)
					z.Add(i);
			}

			foreach (Item i in z)
			{
				Delete(i, i == z[z.Count-1], i == z[0]);
			}
		}

		///<summary>
		/// Clears the list of images.
		///</summary>
		public void Clear()
		{
			listBox.Items.Clear();
			AmendStatusBar();
		}

		///<summary>
		/// Deletes an item that is in the list. <paramref name="lastOfSet"/> and <paramref name="firstOfSet"/>
		/// are for caller convenience and are just provided to the <see cref="ImageDeleted"/> event.
		///</summary>
		public void Delete(Item item, bool lastOfSet, bool firstOfSet)
		{
			// The item is removed but not disposed; handlers get it in the event and decide what
			// to do with its image.
			listBox.Items.Remove(item);

			OnImageDeleted( new ImageDeletedEventArgs(item, lastOfSet, firstOfSet) );

			AmendStatusBar();
		}

		///<summary>
		/// Starts renaming the selected list item.
		///</summary>
		private void BeginEdit()
		{
			if (!renaming)
			{
				if (listBox.SelectedItem != null)
				{
					renaming = true;

					Item i = listBox.SelectedItem as Item;

					Rectangle bounds = listBox.GetItemRectangle(listBox.SelectedIndex);
		
					// The box is placed to the right of the image and 16 pixels above the row
					// centre, leaving about 30 pixels of margin on the right.
					textBox.Left = i.Width + 7;
					textBox.Width = listBox.Width - i.Width - 30;
					textBox.Top = bounds.Top + bounds.Height/2 - 8;
					textBox.Visible = true;
					textBox.Text = i.name;
					textBox.Focus();
					textBox.SelectAll();
				}
			}
		}

		private void EndEdit(bool acceptChanges)
		{
			if (renaming)
			{
				// Cleared first so the Leave event raised when the box is hidden does not run the
				// commit a second time.
				renaming = false;

				if (acceptChanges)
				{
				
					// Every selected item gets the new name, not just the focused one. The
					// collection is isolated because remove and re-add change the selection while
					// it is iterated.
					foreach (Item i in new IterIsolate(listBox.SelectedItems))
					{
						string oldName = i.name;
						i.name = textBox.Text;
					
						// Removing and re-adding puts the item back in sorted position under its
						// new name and gives the index needed to reselect it.
						listBox.Items.Remove(i);
					
						int index = listBox.Items.Add(i);

						listBox.SetSelected(index, true);

						OnImageRenamed( new ImageRenamedEventArgs(i, oldName) );
					}
				}

				textBox.Visible = false;
			}
		}

		private void textBox_Leave(object sender, System.EventArgs e)
		{
			EndEdit(true);
		}

		private void textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Escape: // esc
					EndEdit(false);
					break;

				case Keys.Return:
					EndEdit(true);
					break;

				default:
					break;
			}
		}

		///<summary>
		/// Fires when a list items name has been changed.
		///</summary>
		public event ImageRenamedEventHandler ImageRenamed;

		protected void OnImageRenamed(ImageRenamedEventArgs e)
		{
			if (ImageRenamed != null)
			{
				ImageRenamed(this, e);
			}
		}

		///<summary>
		/// Fires when an item is deleted from the list
		///</summary>
		public event ImageDeletedEventHandler ImageDeleted;

		protected void OnImageDeleted(ImageDeletedEventArgs e)
		{
			if (ImageDeleted != null)
			{
				ImageDeleted(this, e);
			}
		}

		///<summary>
		/// Fires when an item's selection state is changed
		///</summary>
		public event SelectedIndexChangedEventHandler SelectedIndexChanged;

		protected void OnSelectedIndexChanged(SelectedIndexChangedEventArgs e)
		{
			if (SelectedIndexChanged != null)
			{
				SelectedIndexChanged(this, e);
			}
		}

		///<summary>
		/// Fires when an item is double clicked
		///</summary>
		public event ItemDoubleClickEventHandler ItemDoubleClick;

		protected void OnItemDoubleClick(ItemDoubleClickEventArgs e)
		{
			if (ItemDoubleClick != null)
			{
				ItemDoubleClick(this, e);
			}
		}


		/// <summary>
		/// Obtains an image from file, loading it only if necessary. This can be much faster
		/// and more memory efficient (esp in the case of small file collections) to use
		/// a <see cref="DirectImageObtainer"/>.
		/// </summary>
		public class FileImageObtainer : IImageObtainer, IDisposable
		{
			///<summary>
			/// Creates a <c>FileImageObtainer</c> that will obtain images from the specified <paramref name="fileName"/>.
			///</summary>
			public FileImageObtainer(string fileName)
			{
				this.fileName = fileName;

				LoadImage();
			}

			private void LoadImage()
			{
				if (image != null)
				{
					// An already loaded image is moved to the end of the list, so index 0 is
					// always the least recently used.
					inMemory.Remove(this);
					inMemory.Add(this);

					return;
				}

				// Eviction happens only when the count is already above the limit, so up to
				// maxInMemory + 1 images stay loaded at once.
				if (inMemory.Count > maxInMemory)
				{
					FileImageObtainer i = inMemory[0] as FileImageObtainer;
					i.ForgetImage();

					inMemory.RemoveAt(0);
				}

				// The obtainer is listed before the file is read; if FromFile throws, it stays in
				// the list with no image.
				inMemory.Add(this);
				image = Bitmap.FromFile(fileName);
			}

			///<summary>
			/// Gets an image, loaded lazily from file.
			///</summary>
			public Image GetImage()
			{
				if (image == null)
				{
					LoadImage();
				}

				return image;
			}

			///<summary>
			/// Forgets about the disposed version of the image
			/// until a subsequent call to GetImage.
			///</summary>
			public void ForgetImage()
			{
				if (image != null)
				{
					// The image is disposed, not just dropped, so Image references taken earlier
					// from GetImage become unusable after eviction.
					image.Dispose();
					image = null;
				}
			}


			///<summary>
			/// Disposes of the managed image.
			///</summary>
			~FileImageObtainer()
			{
				// A finalizer touching the image relies on the image not having been finalized
				// first; evicted obtainers stay referenced by the static list.
				Dispose();
			}

			///<summary>
			/// Disposes of the managed image.
			///</summary>
			public void Dispose()
			{
				ForgetImage();
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Shared across all FileImageObtainer instances in the process, not per list.
			/// </summary>
			private static int maxInMemory = 32;

			private static ArrayList inMemory = new ArrayList();

			private string fileName;
			private Image image;
		}

		///<summary>
		/// Obtains an image directly from an <see cref="Image"/>.
		///</summary>
		public class DirectImageObtainer : IImageObtainer, IDisposable
		{
			///<summary>
			/// Creates an object that reflects the specified image.
			///</summary>
			public DirectImageObtainer(Image image)
			{
				this.image = image;
			}

			///<summary>
			/// Gets the Image.
			///</summary>
			public Image GetImage()
			{
				return image;
			}

			~DirectImageObtainer()
			{
				Dispose();
			}

			public void Dispose()
			{
				if (image != null)
				{
					image.Dispose();
					image = null;
				}
				GC.SuppressFinalize(this);
			}

			private Image image;
		}

		///<summary>
		/// Represents an item in the <see cref="ListOfImages"/>.
		///</summary>
		public class Item : IDisposable
		{
			///<summary>
			/// Initialises an <c>Item</c> with the specified properties.
			///</summary>
			public Item(string name, IImageObtainer imageOb, object token)
			{
				this.name = name;
				this.imageOb = imageOb;
				this.token = token;
			}

			///<summary>
			/// Gets the name of the item.
			///</summary>
			public override string ToString()
			{
				return name;
			}

			public string name;
			public object token;
			public IImageObtainer imageOb;

			///<summary>
			/// Gets a user specified object associated with the item.
			///</summary>
			public object Token
			{
				get
				{
					return token;
				}
			}

			///<summary>
			/// Gets the image width.
			///</summary>
			public int Width
			{
				get
				{
					// A size of -1 means not yet known; reading either dimension loads the image
					// once to record both.
					if (width < 0)
					{
						GetTempImage();
					}

					return width;
				}
			}

			///<summary>
			/// Gets the image height.
			///</summary>
			public int Height
			{
				get
				{
					if (height < 0)
					{
						GetTempImage();
					}

					return height;
				}
			}

			private int width = -1;
			private int height = -1;

			///<summary>
			/// Gets the image from the obtainer and records its size.
			///</summary>
			public Image GetTempImage()
			{
				// The returned image belongs to the obtainer and can be disposed on eviction; use
				// CopyImage to keep one.
				Image r = imageOb.GetImage();

				width = r.Width;
				height = r.Height;

				return r;
			}

			///<summary>
			/// Obtains a non-temporary copy of the image.
			///</summary>
			public Image CopyImage()
			{
				return GetTempImage().Clone() as Image;
			}

			~Item()
			{
				Dispose();
			}

			public void Dispose()
			{
				IDisposable z = imageOb as IDisposable;
				if (z != null)
				{
					z.Dispose();
				}
				GC.SuppressFinalize(this);
			}
		}

		///<summary>
		/// A delegate for the <see cref="ImageRenamedEventHandler"/> event.
		///</summary>
		public delegate void ImageRenamedEventHandler(object sender, ImageRenamedEventArgs e);
		///<summary>
		/// Information about the event <see cref="ImageRenamed"/>.
		///</summary>
		public class ImageRenamedEventArgs : System.EventArgs
		{
			///<summary>
			/// Creates an <c>ImageRenamedEventArgs</c>.
			///</summary>
			public ImageRenamedEventArgs(Item iItem, string iOldName)
			{
				item = iItem;
				oldName = iOldName;
			}

			///<summary>
			///  Gets the item that was renamed.
			///</summary>
			public Item Item
			{
				get
				{
					return item;
				}
			}

			///<summary>
			/// Gets the old name of the item.
			///</summary>
			public string OldName
			{
				get
				{
					return oldName;
				}
			}

			private Item item;
			private string oldName;
		}
		///<summary>
		/// A delegate for the <see cref="ImageDeletedEventHandler"/> event.
		///</summary>
		public delegate void ImageDeletedEventHandler(object sender, ImageDeletedEventArgs e);

		///<summary>
		/// Information about an image deleted event.
		///</summary>
		public class ImageDeletedEventArgs : System.EventArgs
		{
			///<summary>
			/// Creates an <c>ImageDeletedEventArgs</c>.
			///</summary>
			public ImageDeletedEventArgs(Item iItem, bool iLastOfSet, bool iFirstOfSet)
			{
				item = iItem;
				lastOfSet = iLastOfSet;
				firstOfSet = iFirstOfSet;
			}

			///<summary>
			/// Gets the item that was deleted.
			///</summary>
			public Item Item
			{
				get
				{
					return item;
				}
			}

			///<summary>
			/// Gets whether this item is the last to be deleted in a
			/// set of deleted items. This is only guarenteed when
			/// SelectionMode is not MultiSimple (ie anything but MultiSimple).
			///</summary>
			public bool LastOfSet
			{
				get
				{
					return lastOfSet;
				}
			}

			///<summary>
			///  Gets whether the item is first to be deleted in a set of deleted items.
			///  This is only guaranteed when SelectionMode is not MultiSimple.
			///</summary>
			public bool FirstOfSet
			{
				get
				{
					return firstOfSet;
				}
			}
		
			private Item item;
			private bool lastOfSet;
			private bool firstOfSet;
		}

		///<summary>
		/// An interface for obtaining images. Using DirectImageObtainer or FileImageObtainer
		/// will often be what you want.
		///</summary>
		///<seealso cref="DirectImageObtainer"/>
		///<seealso cref="FileImageObtainer"/>
		public interface IImageObtainer
		{
			///<summary>
			/// Obtains an image, whether by getting it from memory or by making it up.
			///</summary>
			Image GetImage();
		}
		///<summary>
		/// A delegate for the <see cref="SelectedIndexChangedEventHandler"/> event.
		///</summary>
		public delegate void SelectedIndexChangedEventHandler(object sender, SelectedIndexChangedEventArgs e);
		///<summary>
		/// Information about a selection changed code="ListOfImages" event.
		///</summary>
		public class SelectedIndexChangedEventArgs : EventArgs
		{
			///<summary>
			/// Creates <c>SelectedIndexChangedEventArgs</c> with the specified item and index.
			///</summary>
			public SelectedIndexChangedEventArgs(Item item, int index)
			{
				this.item = item;
				this.index = index;
			}

			///<summary>
			/// Gets the item that has selection changed.
			///</summary>
			public Item Item
			{
				get
				{
					return item;
				}
			}

			///<summary>
			/// Gets the index of the item that has selection changed.
			///</summary>
			public int Index
			{
				get
				{
					return index;
				}
			}

			private Item		item;
			private int				index;
		}
		///<summary>
		/// A delegate for the <see cref="ItemDoubleClickEventHandler"/> event.
		///</summary>
		public delegate void ItemDoubleClickEventHandler(object sender, ItemDoubleClickEventArgs e);
		///<summary>
		/// Information about an item double clicked code="ListOfImages" event.
		///</summary>
		public class ItemDoubleClickEventArgs : EventArgs
		{
			///<summary>
			/// Creates <c>ItemDoubleClickEventArgs</c> with the specified item.
			///</summary>
			public ItemDoubleClickEventArgs(Item iItem)
			{
				item = iItem;
			}

			///<summary>
			/// Gets the item that has been double clicked.
			///</summary>
			public Item Item
			{
				get
				{
					return item;
				}

			}
			private Item item;
		}

		private void listBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && menu != null)
			{
				Point pos = listBox.PointToClient(System.Windows.Forms.Cursor.Position);
				int index = listBox.IndexFromPoint(pos);

				// A right click on an unselected row selects only that row; a click inside the
				// selection keeps it so the menu acts on all selected items.
				if (index >= 0 && !listBox.SelectedIndices.Contains(index))
				{
					// select item clicked on
					listBox.ClearSelected();
					listBox.SelectedIndex = index;
					listBox.Update();
					listBox.Invalidate();
					listBox.Refresh();
				}

				// The position is taken relative to this control but the menu is shown relative to
				// the listbox; both start at the same origin in the designer layout.
				menu.Show(listBox, PointToClient(System.Windows.Forms.Cursor.Position));
			}
		}

		private void listBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			AmendStatusBar();
			OnSelectedIndexChanged(new SelectedIndexChangedEventArgs(SelectedItem, SelectedIndex));
		}

		private void listBox_DoubleClick(object sender, System.EventArgs e)
		{
			Point pos = listBox.PointToClient(System.Windows.Forms.Cursor.Position);
			int index = listBox.IndexFromPoint(pos);
			// IndexFromPoint gives -1 over empty space below the last row, so no event is raised
			// there.
			if (index >= 0)
				OnItemDoubleClick(new ItemDoubleClickEventArgs(listBox.Items[index] as Item));
		}

		private void ListOfImages_Resize(object sender, System.EventArgs e)
		{
		}

		///<summary>
		/// Gets and sets the automatic sorting of objects in the list.
		///</summary>
		///<value>
		///  True if the <c>ListOfImages</c> is to be automatically sorted, otherwise false.
		///</value>
		public bool Sorted
		{
			get
			{
				return listBox.Sorted;
			}

			set
			{
				listBox.Sorted = value;
			}
		}
	}


}
