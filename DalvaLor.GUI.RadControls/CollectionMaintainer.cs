/*
 * A user control that lists objects above a PropertyLayout that edits the selected one, with
 * buttons to add, remove and reorder. The list box holds the objects themselves, and selecting one
 * hands it to the property layout. An edit in the layout removes the item and re-inserts it at the
 * same index, so the list box takes its text again. Add, remove and move raise CollectionChanged
 * with the list box's live item collection, and add, move and layout edits also raise
 * PropertyChanging before and PropertyChanged after. suspendIndexChanged is set during each
 * re-insertion so the brief selection changes don't reach the property layout.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DalvaLor.GUI.GenericControls.Controls;
using System.Collections;
using System.ComponentModel;

namespace DalvaLor.GUI.RadControls
{
	/// <summary>
	/// Manages a collection of objects--allows add/remove/order also gives property window of selected item etc.
	/// </summary>
	public class CollectionMaintainer : System.Windows.Forms.UserControl
	{
		#region UI
		private System.Windows.Forms.ListBox listBox;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private ImageButton upButton;
		private ImageButton downButton;
		private ImageButton addButton;
		private ImageButton removeButton;
		private PropertyLayout propertyLayout;
		private System.ComponentModel.Container components=null;
		#endregion
		#region memmbers
		/// <summary>
		/// Backing delegates for the PropertyChanged and PropertyChanging events, invoked through
		/// OnPropertyChanged and OnPropertyChanging.
		/// </summary>
		private EventHandler propertyChangedHandler;
		private EventHandler propertyChangingHandler;
		/// <summary>
		/// True only while an item is being removed and re-inserted, so
		/// listBox_SelectedIndexChanged ignores the momentary loss of selection instead of giving
		/// the layout a null object.
		/// </summary>
		private bool suspendIndexChanged=false;
		private bool autoSize=false;
		#endregion
		#region Events
		public event EventHandler PropertyChanged
		{
			add
			{
				propertyChangedHandler+=value;
			}
			remove
			{
				propertyChangedHandler-=value;
			}
		}

		public event EventHandler PropertyChanging
		{
			add
			{
				propertyChangingHandler+=value;
			}
			remove
			{
				propertyChangingHandler-=value;
			}
		}
		#endregion
		#region Properties
		/// <summary>
		/// If called with true allows the user to select the order in which the items occur
		/// </summary>
		public bool AllowOrdering
		{
			set
			{
				this.upButton.Visible=value;
				this.downButton.Visible=value;
			}
			get
			{
				return this.upButton.Visible;
			}
		}

		public bool AutoSize
		{
			get
			{
				return autoSize;
			}
			set
			{
				// Setting false only stops following the layout's size; the layout's AutoSize and
				// this control's Anchor stay as they were set.
				autoSize=value;
				// Unhooked first, so setting it again adds no second handler.
				propertyLayout.SizeChanged-=new EventHandler(propertyLayout_SizeChanged);
				if (value)
				{
					AutoSizeNow();
					propertyLayout.SizeChanged+=new EventHandler(propertyLayout_SizeChanged);
					propertyLayout.AutoSize=true;
				    this.Anchor=AnchorStyles.Top|AnchorStyles.Left;
				}
			}
		}

		void propertyLayout_SizeChanged(object sender, EventArgs args)
		{
			AutoSizeNow();
		}

		/// <summary>
		/// Fits the control around the property layout, 5 pixels below its bottom edge and at least
		/// 320 wide; a layout with Bottom 320 and Width 232 gives Height 325 and Width 320.
		/// </summary>
		public void AutoSizeNow()
		{
			 
			this.Height=propertyLayout.Bottom+5;
			this.Width=Math.Max(propertyLayout.Width,320); //+conversions are just to make sure the controls don't get too mushed together
		}
		/// <summary>
		/// The set of objects from which to choose
		/// </summary>
		/// <remarks>
		/// Note that the object is not clone if it's assigned more than once (eg if you use this control to change the in a 
		/// propertygrid, then on close the control will be applied to both the textbox original and the propertygrid--so clone 
		/// the objects)
		/// </remarks>
		public ICollection Collection
		{
			// Copies the references in, not clones, and selects the first item when there is one,
			// which shows it in the layout through SelectedIndexChanged; the value must not be
			// null, since foreach over null throws.
			set
			{
				listBox.Items.Clear();
				foreach(object o in value)
				{
					listBox.Items.Add(o);
				}
				if(listBox.Items.Count>0)
				{
					listBox.SelectedIndex=0;
				}
			}
			// Returns the list box's own item collection, so later adds, removes and moves show
			// through it.
			get
			{
				return listBox.Items;
			}
		}

		public ObjectFactoryDelegate ObjectFactory
		{
			set
			{
				objectFactory=value;
				// The add button exists only while there is a factory to make new items.
				this.addButton.Visible=value!=null;
			}
			get
			{
				return objectFactory;
			}
		}
		#endregion
		private ObjectFactoryDelegate objectFactory=null;
		#region constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public CollectionMaintainer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// A button is sized to its image only when it has one; otherwise it keeps its designer
			// size.
			if(addButton.NormalImage!=null)
			{
				this.addButton.AutoSize=true;
			}
			if(removeButton.NormalImage!=null)
			{
				this.removeButton.AutoSize=true;
			}
			if(upButton.NormalImage!=null)
			{
				this.upButton.AutoSize=true;
			}
			if(downButton.NormalImage!=null)
			{
				this.downButton.AutoSize=true;
			}

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components!=null)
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
			this.listBox=new System.Windows.Forms.ListBox();
			this.panel1=new System.Windows.Forms.Panel();
			this.upButton=new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.downButton=new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.addButton=new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.removeButton=new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.splitter1=new System.Windows.Forms.Splitter();
			this.propertyLayout=new DalvaLor.GUI.RadControls.PropertyLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// listBox
			// 
			this.listBox.Anchor=((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
						|System.Windows.Forms.AnchorStyles.Left)
						|System.Windows.Forms.AnchorStyles.Right)));
			this.listBox.Name="listBox";
			this.listBox.Size=new System.Drawing.Size(192,134);
			this.listBox.TabIndex=0;
			this.listBox.SelectedIndexChanged+=new System.EventHandler(this.listBox_SelectedIndexChanged);
			// 
			// panel1
			// 
			this.panel1.BackColor=System.Drawing.SystemColors.Control;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.upButton,
						this.downButton,
						this.addButton,
						this.listBox,
						this.removeButton});
			this.panel1.Dock=System.Windows.Forms.DockStyle.Top;
			this.panel1.Name="panel1";
			this.panel1.Size=new System.Drawing.Size(232,136);
			this.panel1.TabIndex=3;
			// 
			// upButton
			// 
			this.upButton.Anchor=((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Right)));
			this.upButton.AutoSize=false;
			this.upButton.BackColor=System.Drawing.Color.FromArgb(((int)(((byte)(0)))),((int)(((byte)(255)))),((int)(((byte)(255)))),((int)(((byte)(255)))));
			this.upButton.EmbeddedKey="UpArrow";
			this.upButton.Location=new System.Drawing.Point(198,72);
			this.upButton.Name="upButton";
			this.upButton.Size=new System.Drawing.Size(25,24);
			this.upButton.TabIndex=5;
			this.upButton.Text="^";
			this.upButton.Visible=false;
			this.upButton.Click+=new System.EventHandler(this.upButton_Click);
			// 
			// downButton
			// 
			this.downButton.Anchor=((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Right)));
			this.downButton.AutoSize=false;
			this.downButton.BackColor=System.Drawing.Color.FromArgb(((int)(((byte)(0)))),((int)(((byte)(255)))),((int)(((byte)(255)))),((int)(((byte)(255)))));
			this.downButton.EmbeddedKey="DownArrow";
			this.downButton.Location=new System.Drawing.Point(198,104);
			this.downButton.Name="downButton";
			this.downButton.Size=new System.Drawing.Size(25,24);
			this.downButton.TabIndex=4;
			this.downButton.Text="v";
			this.downButton.Visible=false;
			this.downButton.Click+=new System.EventHandler(this.downButton_Click);
			// 
			// addButton
			// 
			this.addButton.Anchor=((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Right)));
			this.addButton.AutoSize=false;
			this.addButton.BackColor=System.Drawing.Color.FromArgb(((int)(((byte)(0)))),((int)(((byte)(255)))),((int)(((byte)(255)))),((int)(((byte)(255)))));
			this.addButton.EmbeddedKey="Plus";
			this.addButton.Location=new System.Drawing.Point(198,8);
			this.addButton.Name="addButton";
			this.addButton.Size=new System.Drawing.Size(26,24);
			this.addButton.TabIndex=1;
			this.addButton.Text="+";
			this.addButton.Visible=false;
			this.addButton.Click+=new System.EventHandler(this.addButton_Click);
			// 
			// removeButton
			// 
			this.removeButton.Anchor=((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Right)));
			this.removeButton.AutoSize=false;
			this.removeButton.BackColor=System.Drawing.Color.FromArgb(((int)(((byte)(0)))),((int)(((byte)(255)))),((int)(((byte)(255)))),((int)(((byte)(255)))));
			this.removeButton.EmbeddedKey="Minus";
			this.removeButton.Location=new System.Drawing.Point(198,40);
			this.removeButton.Name="removeButton";
			this.removeButton.Size=new System.Drawing.Size(25,24);
			this.removeButton.TabIndex=1;
			this.removeButton.Text="-";
			this.removeButton.Click+=new System.EventHandler(this.removeButton_Click);
			// 
			// splitter1
			// 
			this.splitter1.BackColor=System.Drawing.SystemColors.Control;
			this.splitter1.Cursor=System.Windows.Forms.Cursors.HSplit;
			this.splitter1.Dock=System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location=new System.Drawing.Point(0,136);
			this.splitter1.Name="splitter1";
			this.splitter1.Size=new System.Drawing.Size(232,8);
			this.splitter1.TabIndex=4;
			this.splitter1.TabStop=false;
			// 
			// propertyLayout
			// 
			this.propertyLayout.AllInline=false;
			this.propertyLayout.AutoSize=false;
			this.propertyLayout.BackColor=System.Drawing.SystemColors.Control;
			this.propertyLayout.Dock=System.Windows.Forms.DockStyle.Fill;
			this.propertyLayout.Location=new System.Drawing.Point(0,144);
			this.propertyLayout.Name="propertyLayout";
			this.propertyLayout.ReadOnly=false;
			this.propertyLayout.SelectedObject=null;
			this.propertyLayout.Size=new System.Drawing.Size(232,176);
			this.propertyLayout.SizePerGroup=false;
			this.propertyLayout.SuppressGroupBoxLayout=false;
			this.propertyLayout.TabIndex=5;
			this.propertyLayout.PropertyChanged+=new DalvaLor.GUI.RadControls.PropertyLayout.PropertyChangedEventHandler(this.propertyLayout_PropertyChanged);
			// 
			// CollectionMaintainer
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.propertyLayout,
						this.splitter1,
						this.panel1});
			this.Name="CollectionMaintainer";
			this.Size=new System.Drawing.Size(232,320);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
		private void listBox_SelectedIndexChanged(object sender,EventArgs e)
		{
			if(!this.suspendIndexChanged)
			{
				// The comparison skips re-assigning the object the layout already shows.
				if(propertyLayout.SelectedObject != listBox.SelectedItem)
				{
					propertyLayout.SelectedObject=listBox.SelectedItem;
				}
			}
		}


		private void removeButton_Click(object sender, System.EventArgs e)
		{
			// Does nothing when nothing is selected, and raises no PropertyChanging or
			// PropertyChanged.
			if(listBox.SelectedIndex!=-1)
			{
				int curIdx=listBox.SelectedIndex;
				listBox.Items.RemoveAt(curIdx);
				// Keeps the selection at the same position: removing index 2 of 5 selects the item
				// that moved into index 2, removing index 4 of 5 selects index 3, and removing the
				// only item clears the selection.
				if(curIdx<listBox.Items.Count)
				{
					listBox.SelectedIndex=curIdx;
				}
				else if(listBox.Items.Count >0)
				{
					listBox.SelectedIndex=listBox.Items.Count-1;
				}
				else
				{
					listBox.SelectedItem=null;
				}

				OnCollectionChanged(new CollectionChangedEventArgs(listBox.Items));
			}
		}

		private void addButton_Click(object sender, System.EventArgs e)
		{
			if(objectFactory!=null)
			{
				OnPropertyChanging(EventArgs.Empty);
				// The factory gets this control and may return null to add nothing;
				// CollectionChanged and PropertyChanged are still raised then.
				object o=objectFactory(this);
				if(o!=null)
				{
					listBox.Items.Add(o);
					// Selecting the new, last item also puts it in the property layout.
					listBox.SelectedItem=o;
				}
				OnCollectionChanged(new CollectionChangedEventArgs(listBox.Items));
				OnPropertyChanged(EventArgs.Empty);
			}
		}



		private void propertyLayout_PropertyChanged(object sender, PropertyLayout.PropertyChangedEventArgs e)
		{
			OnPropertyChanging(EventArgs.Empty);
			object o=listBox.SelectedItem;
			// Assumes a selected item, the one the layout is editing.
			int idx=listBox.SelectedIndex;
			this.suspendIndexChanged=true;
			listBox.Items.RemoveAt(idx);
			listBox.Items.Insert(idx,o);
			//then make sure it's selected
			listBox.SelectedIndex=idx;
			this.suspendIndexChanged=false;
			OnPropertyChanged(EventArgs.Empty);
		}

		public object SelectedItem
		{
			get
			{
				return listBox.SelectedItem;
			}
			set
			{
				// Setting the selection also changes what the property layout shows, through
				// SelectedIndexChanged.
				listBox.SelectedItem=value;
			}
		}
		#region CollectionChangedEvent
		/// <summary>
		/// Carries the list box's item collection itself, not a copy, so handlers see later changes
		/// as well.
		/// </summary>
		public class CollectionChangedEventArgs:EventArgs
		{
			private ICollection newCollection;

			public CollectionChangedEventArgs(ICollection newCollection)
			{
				this.newCollection=newCollection;
			}

			public ICollection NewCollection
			{
				get
				{
					return newCollection;
				}
			}
		}
		public delegate void CollectionChangedEventHandler(object sender,CollectionChangedEventArgs e);

		public event CollectionChangedEventHandler CollectionChanged;

		protected void OnCollectionChanged(CollectionChangedEventArgs e)
		{
			if(CollectionChanged!=null)
			{
				CollectionChanged(this,e);
			}
		}
		#endregion
		#region interface delegates
		/// <summary>
		/// Returns the object to append, or null to add nothing.
		/// </summary>
		public delegate object ObjectFactoryDelegate(CollectionMaintainer maintainer);
		#endregion


		private void MoveSelected(int newIdx)
		{
			int curIdx=listBox.SelectedIndex;
			// Rejects a move without a selection or outside 0 to Count-1, as the up button at
			// index 0 (target -1) or the down button on the last item (target Count).
			if(curIdx==-1 || newIdx <0 || newIdx >=listBox.Items.Count)
			{
				return;
			}
			OnPropertyChanging(EventArgs.Empty);
			object o=listBox.SelectedItem;
			this.suspendIndexChanged=true;
			
			// Removing first and inserting at newIdx lands right in both directions: with 5 items,
			// moving index 1 down removes it (4 left) and inserts it at 2, after the item that was
			// at 2.
			listBox.Items.RemoveAt(curIdx);
			
			listBox.Items.Insert(newIdx,o);
			//then make sure it's selected
			listBox.SelectedIndex=newIdx;
			this.suspendIndexChanged=false;
			OnCollectionChanged(new CollectionChangedEventArgs(listBox.Items));
			OnPropertyChanged(EventArgs.Empty);
		}
		private void upButton_Click(object sender, System.EventArgs e)
		{
			MoveSelected(listBox.SelectedIndex-1);
		}

		private void downButton_Click(object sender, System.EventArgs e)
		{
			MoveSelected(listBox.SelectedIndex+1);
		}

		#region Event Invokers
		protected void OnPropertyChanged(EventArgs e)
		{
			if(propertyChangedHandler != null)
			{
				propertyChangedHandler(this,e);
			}
		}
		
		protected void OnPropertyChanging(EventArgs e)
		{
			if(propertyChangingHandler != null)
			{
				propertyChangingHandler(this,e);
			}
		}
		#endregion

	}
}
