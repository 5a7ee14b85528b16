/*
 * A dialog that edits any ICollection whose runtime type has public Add, RemoveAt and an Item
 * indexer, found by reflection when Collection is set. Setting Collection fills a drop-down with
 * 1-based item numbers and shows the first item in a PropertyLayout. Picking a number calls
 * SetSelected, which reads that item through the indexer. The add and delete buttons call the
 * reflected methods and rebuild the numbering, raising PropertyChanging before and PropertyChanged
 * after, and edits made inside the PropertyLayout are passed on as the same two events. EditedType
 * and Collection must both be set before the form loads.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls;

namespace DalvaLor.GUI.RadControls
{
	public class CollectionEditor : Form
	{
        public event EventHandler PropertyChanged;
        public event EventHandler PropertyChanging;
        
        private System.ComponentModel.Container components = null;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton addButton;
		private GroupBox groupBox;
		private Label label1;
		private ComboBox comboBox;
		private Label itemNumberLabel;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton deleteButton;
		private PropertyLayout propertyLayout;
		private ICollection collection = null;

		//Icollection collections that have an Add method and a RemoveAt Method, and have an indexer that returns objects of type EditedType can be used 
		private MethodInfo addMethod = null;
		private MethodInfo removeAtMethod = null;
		/// <summary>
		/// Looked up by the name "Item", which is the name C# gives an indexer; GetValue is passed
		/// the index as its one argument.
		/// </summary>
		private PropertyInfo indexProperty = null;

		private PropertyGrid childOf = null;				//Link to parent property grid
		private Type editedType;
		/// <summary>
		/// The runtime type of the assigned collection, used only to look up the three members
		/// above.
		/// </summary>
		private Type collectionType;
		private DalvaLor.GUI.GenericControls.Controls.OkCancel okCancel1;
		private CollectionMaintainer collectionMaintainer;
		#region Constructor, Dispose
		public CollectionEditor()
		{
			InitializeComponent();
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
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.addButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.propertyLayout = new DalvaLor.GUI.RadControls.PropertyLayout();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox = new System.Windows.Forms.ComboBox();
            this.itemNumberLabel = new System.Windows.Forms.Label();
            this.deleteButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
            this.okCancel1 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
            this.collectionMaintainer = new DalvaLor.GUI.RadControls.CollectionMaintainer();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
            this.addButton.EmbeddedKey = null;
            this.addButton.Location = new System.Drawing.Point(8, 472);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(134, 23);
            this.addButton.TabIndex = 10;
            this.addButton.Text = "Add New Item";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // groupBox
            // 
            this.groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                   this.propertyLayout});
            this.groupBox.Location = new System.Drawing.Point(8, 328);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(408, 136);
            this.groupBox.TabIndex = 7;
            this.groupBox.TabStop = false;
            this.groupBox.Text = "Item";
            // 
            // propertyLayout
            // 
            this.propertyLayout.AllInline = false;
            this.propertyLayout.AutoSize = false;
            this.propertyLayout.Dock = System.Windows.Forms.DockStyle.Fill;         //Used to be None but was changed due to autosize bug (see PropertyLayout.cs for details)
            this.propertyLayout.Location = new System.Drawing.Point(3, 16);
            this.propertyLayout.Name = "propertyLayout";
            this.propertyLayout.SelectedObject = null;
            this.propertyLayout.Size = new System.Drawing.Size(402, 117);
            this.propertyLayout.SizePerGroup = false;
            this.propertyLayout.SuppressGroupBoxLayout = false;
            this.propertyLayout.TabIndex = 0;
            this.propertyLayout.PropertyChanged += new PropertyLayout.PropertyChangedEventHandler(this.propertyLayout_PropertyChanged);
            this.propertyLayout.PropertyChanging += new PropertyLayout.PropertyChangingEventHandler(this.propertyLayout_PropertyChanging);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 312);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(152, 16);
            this.label1.TabIndex = 6;
            this.label1.Text = "You are editing item number";
            // 
            // comboBox
            // 
            this.comboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox.Location = new System.Drawing.Point(8, 280);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new System.Drawing.Size(408, 21);
            this.comboBox.TabIndex = 4;
            this.comboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // itemNumberLabel
            // 
            this.itemNumberLabel.Location = new System.Drawing.Point(160, 312);
            this.itemNumberLabel.Name = "itemNumberLabel";
            this.itemNumberLabel.Size = new System.Drawing.Size(32, 16);
            this.itemNumberLabel.TabIndex = 5;
            this.itemNumberLabel.Text = "0";
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.deleteButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
            this.deleteButton.EmbeddedKey = null;
            this.deleteButton.Location = new System.Drawing.Point(112, 472);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(190, 23);
            this.deleteButton.TabIndex = 9;
            this.deleteButton.Text = "Delete Selected Item";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // okCancel1
            // 
            this.okCancel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okCancel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
            this.okCancel1.HasCancel = true;
            this.okCancel1.Location = new System.Drawing.Point(272, 472);
            this.okCancel1.Name = "okCancel1";
            this.okCancel1.Size = new System.Drawing.Size(144, 32);
            this.okCancel1.TabIndex = 11;
            // 
            // collectionMaintainer
            // 
            this.collectionMaintainer.AutoSize = false;
            this.collectionMaintainer.Location = new System.Drawing.Point(8, 0);
            this.collectionMaintainer.Name = "collectionMaintainer";
            this.collectionMaintainer.ObjectFactory = null;
            this.collectionMaintainer.SelectedItem = null;
            this.collectionMaintainer.Size = new System.Drawing.Size(408, 272);
            this.collectionMaintainer.TabIndex = 12;
            // 
            // CollectionEditor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(424, 501);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.collectionMaintainer,
                                                                          this.okCancel1,
                                                                          this.addButton,
                                                                          this.groupBox,
                                                                          this.label1,
                                                                          this.comboBox,
                                                                          this.itemNumberLabel,
                                                                          this.deleteButton});
            this.Name = "CollectionEditor";
            this.Text = "Edit Collection";
            this.Load += new System.EventHandler(this.CollectionEditor_Load);
            this.groupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
        #region Properties : Add, Colection, CollectionEditor,ChildOf,LogicalParent, EditedType, Items
        private void Add(object obj)
        {

        }

        #region MenuItemClicks

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor on EditedType. String
        /// has none, so an empty string is used instead. The new drop-down entry is labelled Count
        /// + 1: with three items it adds 4 and selects index 3, which fires SelectedIndexChanged
        /// and shows the newly added last item.
        /// </summary>
        private void addButton_Click(object sender, System.EventArgs e)
        {
            OnPropertyChanging(EventArgs.Empty);
            object o = editedType == typeof(string) ? "" : Activator.CreateInstance(editedType); //Creat class instance, special consideration for strings
            addMethod.Invoke(collection, new object[] { o });                               //Call Add(object) on collection
            comboBox.Items.Add(comboBox.Items.Count + 1);
            comboBox.SelectedIndex = comboBox.Items.Count - 1;                              //Enable last item in list, causing it to load into the regular PropertyGridView
            OnPropertyChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes the item at the drop-down's zero-based index, which matches the collection
        /// index. The numbering is then rebuilt from collection.Count so the labels stay
        /// consecutive: deleting item 2 of 4 leaves 1, 2 and 3, with the first one selected.
        /// </summary>
        private void deleteButton_Click(object sender, System.EventArgs e)
        {
            if (comboBox.Items.Count == 0) return;                                          //Nothing to delete!
            OnPropertyChanging(EventArgs.Empty);
            int idx = comboBox.SelectedIndex;
            removeAtMethod.Invoke(collection, new object[] { idx });                        //Call RemoveAt(index) on collection
            comboBox.Items.Clear();
            for (int h = 1; h <= collection.Count; h++)
            {
                comboBox.Items.Add(h);
            }
            if (comboBox.Items.Count != 0) comboBox.SelectedIndex = 0;                      //Enable first item in list, causing it to load into the regular PropertyGridView
            OnPropertyChanged(EventArgs.Empty);
            // With no entries left, no selection change fires to replace the shown object, so it
            // is cleared here.
            if (comboBox.Items.Count == 0) propertyLayout.SelectedObject = null;            //List empty - must disable current element
        }

        private void comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            SetSelected(comboBox.SelectedIndex);                                            //Called when user selects a new item in the Items property editor (combobox)
        }

        /// <summary>
        /// Sets the property grid used to edit the items in the collection to the selected item in the collection
        /// </summary>
        /// <param name="idx">Index of the selected item in the collection</param>
        private void SetSelected(int idx)
        {
            // idx is zero-based like the drop-down index, while the label shows idx + 1.
            object o = indexProperty.GetValue(collection, new object[] { idx });           //Item Property Get => o is the selected item in the collection
            propertyLayout.SelectedObject = o;                                             //Put in the prpoerty grid
            itemNumberLabel.Text = (idx + 1).ToString();
        }

        private void CollectionEditor_Load(object sender, System.EventArgs e)
        {
            ApplicationSettings.SetIcon(this);
            // Both values come from the public properties below; showing the dialog without them
            // stops here with an exception.
            if (collection == null || editedType == null)                                               //Not wired in correctly - something bad has happend!
                throw new ApplicationException("Must set EditedType and Collection before showing dialog!");
            // Keeps the current X position and moves the form to the top of the screen, so the
            // tall dialog fits.
            Location = new Point(Location.X, 0);
        }

        #endregion
        #region EventHandlers
        /// <summary>
        /// Passes the PropertyLayout's typed event on as a plain EventHandler event, so listeners
        /// need no PropertyLayout argument types.
        /// </summary>
        private void propertyLayout_PropertyChanged(object sender, PropertyLayout.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(EventArgs.Empty);
        }

        private void propertyLayout_PropertyChanging(object sender, PropertyLayout.PropertyChangingEventArgs e)
        {
            OnPropertyChanging(EventArgs.Empty);
        }

        #endregion
        #region Properties - Get/Sets
        public Type EditedType
        {
            get { return editedType; }
            set { editedType = value; }
        }
        public PropertyGrid ChildOf
        {
            get { return childOf; }
            set { childOf = value; }
        }
        public ICollection Collection
        {
            get { return collection; }
            set
            {
                // A null value fails at the GetType call below. The three members are checked
                // before the field is assigned, so a collection without them never becomes the
                // edited collection.
                collectionMaintainer.Collection = value;
                comboBox.Items.Clear();
                collectionType = value.GetType();
                addMethod = collectionType.GetMethod("Add");                                                    //Aborts if Add,  RemoveAt or the indexer
                removeAtMethod = collectionType.GetMethod("RemoveAt");                                          //don't behave in the expected way
                indexProperty = collectionType.GetProperty("Item");
                if (addMethod == null || removeAtMethod == null || indexProperty == null)
                    throw new ApplicationException("Collections edited by the collection editor must provide Add, RemoveAt and an indexer");
                collection = value;
                int h = 0;
                for (h = 0; h < collection.Count; h++)                    //Set items in drop down
                {
                    comboBox.Items.Add(h + 1);
                }
                // After the loop h equals Count, so this branch runs only for a non-empty
                // collection.
                if (h > 0)                                                //there are elements in the collection
                {
                    SetSelected(0);
                    // The drop-down was just cleared, so moving from no selection to 0 also fires
                    // SelectedIndexChanged and loads the same item again.
                    comboBox.SelectedIndex = 0;                           //Enable first item in list, causing it to load into the regular PropertyGridView
                }
            }
        }
        #endregion
        #endregion
        #region Event Invocators
        /// <summary>
        /// Raises nothing when there are no subscribers. The add and delete buttons call it after
        /// the collection has changed.
        /// </summary>
        protected void OnPropertyChanged(EventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        /// <summary>
        /// Called before add, delete or a forwarded property edit changes anything, so listeners
        /// can act on the state as it was before the change.
        /// </summary>
        protected void OnPropertyChanging(EventArgs e)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, e);
            }
        }
        #endregion

    }
}
