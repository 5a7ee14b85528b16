/*
 * Shows a sorted ListBox of arbitrary objects with Add, Edit and Remove buttons, and leaves what
 * the items are to derived classes. Adding and editing both get an IDialogEditable from
 * CreateDialogEditable and show it in a modal EditDialog. Adding passes null and, on OK, hands the
 * editable to AddDialogResults to turn into an item. Removal asks for confirmation, calls the
 * ItemDeleted hook and keeps the deleted object in the Removed list. Mode hides buttons and
 * resizes the list to fit.
 */
using System.Windows.Forms;
using System;
using System.Collections;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.GUI.GenericControls.Interfaces;

namespace DalvaLor.GUI.GenericControls.Controls
{
    /// <summary>
    /// A list of items with buttons to add, edit and remove them.
    /// </summary>
    public class EditableList : System.Windows.Forms.UserControl, IEnumerable
    {
        /// <summary>
        /// Sorted from the start, so items appear in the order of their display text rather than
        /// the order they were added.
        /// </summary>
        private System.Windows.Forms.ListBox list;
        private ImageButton addButton;
        private ImageButton editButton;
        private ImageButton removeButton;
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        string confirmDeleteText = "Are you sure?";
        string confirmDeleteToken = null;
      
        public EditableList()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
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
        /// <summary>
        /// Chooses which buttons Mode shows: ReadOnly none, FullControl all three, EditAdd all but
        /// Remove, EditOnly only Edit.
        /// </summary>
        public enum ModeType
        {
            FullControl, ReadOnly, EditOnly, EditAdd
        }
        /// <summary>
        /// Removing and re-adding the same object makes the ListBox read its text again and, with
        /// Sorted on, put it where its edited text now belongs.
        /// </summary>
        protected void RefreshItem(object o)
        {
            list.Items.Remove(o);
            list.Items.Add(o);
        }
        /// <summary>
        /// What the message should say when deleting one of the items
        /// </summary>
        public string ConfirmDeleteText
        {
            get{return this.confirmDeleteText;}
            set{confirmDeleteText = value;}
        }
        /// <summary>
        /// The token to distinguish the confirm delete dialog.
        /// </summary>
        /// <remarks>By default, this value is null</remarks>
        public string ConfirmDeleteToken
        {
            get{return this.confirmDeleteToken;}
            set{this.confirmDeleteToken = value;}
        }
        /// <summary>
        /// Every object removed through DeleteItem is appended here and exposed by Removed; Clear
        /// does not empty it.
        /// </summary>
        ArrayList removed = new ArrayList();
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.list = new System.Windows.Forms.ListBox();
            this.addButton = new ImageButton();
            this.editButton = new ImageButton();
            this.removeButton = new ImageButton();
            this.SuspendLayout();
            // 
            // list
            // 
            this.list.Anchor = System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom|System.Windows.Forms.AnchorStyles.Left|System.Windows.Forms.AnchorStyles.Right;
            this.list.Name = "list";
            this.list.Size = new System.Drawing.Size(296, 134);
            this.list.Sorted = true;
            this.list.TabIndex = 0;
            this.list.DoubleClick += new System.EventHandler(this.list_DoubleClick);
            // 
            // addButton
            // 
            this.addButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom|System.Windows.Forms.AnchorStyles.Left;
            this.addButton.Location = new System.Drawing.Point(8, 138);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(64, 24);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "&Add";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // editButton
            // 
            this.editButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom|System.Windows.Forms.AnchorStyles.Left;
            this.editButton.Location = new System.Drawing.Point(80, 138);
            this.editButton.Name = "editButton";
            this.editButton.Size = new System.Drawing.Size(64, 24);
            this.editButton.TabIndex = 1;
            this.editButton.Text = "&Edit";
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom|System.Windows.Forms.AnchorStyles.Left;
            this.removeButton.Location = new System.Drawing.Point(152, 138);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(64, 24);
            this.removeButton.TabIndex = 1;
            this.removeButton.Text = "&Remove";
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // EditableList
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.addButton,
                                                                          this.list,
                                                                          this.editButton,
                                                                          this.removeButton});
            this.Name = "EditableList";
            this.Size = new System.Drawing.Size(296, 168);
            this.ResumeLayout(false);
        }
        #endregion

        #region UI events
        private void removeButton_Click(object sender, System.EventArgs e)
        {
            // Confirmation is asked before the selection is checked, so the dialog appears even
            // with nothing selected; a refusal or an empty selection leaves the list unchanged.
            bool ok = ConfirmDialog.Show(confirmDeleteText, confirmDeleteToken);
            if(ok && list.SelectedItem != null) 
            {
                DeleteItem(list.SelectedItem);
            }
        }
        // The next ones are handy for housekeeping (maintaining a cache, etc)
        protected virtual void ItemDeleted(object del)
        {
        }
        
        protected virtual void ItemModified(object mod)
        {
        }

        /// <summary>
        /// The ItemDeleted hook runs first, while the object is still in the list, then the object
        /// is recorded in removed and taken out of the ListBox.
        /// </summary>
        protected virtual void DeleteItem(object del)
        {
            ItemDeleted(del);
            removed.Add(del);
            list.Items.Remove(del);
        }
        /// <summary>
        /// Edits the selected object in place. The item is refreshed whether or not OK was pressed,
        /// but ItemModified runs only on OK; the returned form is already closed.
        /// </summary>
        protected virtual Form CreateEditForm()
        {
            object sel = list.SelectedItem;
            EditDialog e = new EditDialog(CreateDialogEditable(sel));
            e.ShowDialog();
            RefreshItem(sel);
            if(e.OkayPressed)
                ItemModified(sel);
            return e;
        }
        protected virtual Form CreateAddForm()
        {
            // Null tells CreateDialogEditable that a new item is wanted; on Cancel the editable is
            // dropped and nothing is added.
            IDialogEditable toAdd = CreateDialogEditable(null);
            EditDialog e = new EditDialog(toAdd);
            e.ShowDialog();
            if(e.OkayPressed)
            {
                AddDialogResults(toAdd);
            }
            return e;
        }
        /// <summary>
        /// Use the results of a dialog edit to make an item.
        /// </summary>
        /// <param name="de">The dialog editable the user interacted with</param>
        protected virtual void AddDialogResults(IDialogEditable de)
        {
            // Derived classes must override this and CreateDialogEditable; the base versions
            // throw, so adding, and for CreateDialogEditable editing too, fails otherwise.
            throw new System.ApplicationException("This should be an abstract method, but the designer doesn't seem to like derived classes when it is. In any case, a derived class failed to override AddDialogResults");
        }
        /// <summary>
        /// Create a dialog editable
        /// </summary>
        /// <param name="o">The object connected to this dialog editable. Null if this is for adding</param>
        /// <returns>A dialog editable that can edit this object.</returns>
        protected virtual IDialogEditable CreateDialogEditable(object o)
        {
            throw new System.ApplicationException("This should be an abstract method, but the designer doesn't seem to like derived classes when it is. In any case, a derived class failed to override CreateDialogEditable");
        }
        #endregion
        /// <summary>
        /// Remove all of the items in this control.
        /// </summary>
        protected virtual void Clear()
        {
            this.list.Items.Clear();
        }
        /// <summary>
        /// Add an item to the list of available ones.
        /// </summary>
        /// <param name="o">The item to add</param>
        protected virtual void Add(Object o)
        {
            this.list.Items.Add(o);
        }
        private void editButton_Click(object sender, System.EventArgs e)
        {
            // Editing needs exactly one selected item; otherwise a message is shown and no dialog
            // opens.
            if(list.SelectedItems.Count != 1)
            {
                MessageBox.Show("You must select exactly one alert to edit");
                return;
            }
            CreateEditForm();
        }
        

        private void addButton_Click(object sender, System.EventArgs e)
        {
            this.CreateAddForm();
        }

        private ModeType mode;
        /// <summary>
        /// The setter applies visibility at once and sizes the list from the control's current
        /// Height, leaving 34 pixels for the button row whenever any button shows: with the
        /// designer height of 168 the list gets 134, its designer height. The field starts at
        /// FullControl without the setter running, so the designer layout stands until Mode is set.
        /// </summary>
        public ModeType Mode
        {
            get{return mode;}
            set{
                mode = value;
                switch(mode)
                {
                    case ModeType.ReadOnly:
                        addButton.Visible = editButton.Visible = removeButton.Visible = false;
                        list.Height = this.Height;
                        break;
                    case ModeType.FullControl:
                        addButton.Visible = editButton.Visible = removeButton.Visible = true;
                        list.Height = this.Height - 34;
                        break;
                    case ModeType.EditAdd:
                        removeButton.Visible = false;
                        addButton.Visible = editButton.Visible = true;
                        list.Height = this.Height - 34;
                        break;
                    case ModeType.EditOnly:
                        addButton.Visible = removeButton.Visible = false;
                        editButton.Visible = true;
                        list.Height = this.Height - 34;
                        break;
                }
            }
        }
        public bool Sorted
        {
            get{ return list.Sorted; }
            set{ list.Sorted = value;}
        }
        /// <summary>
        /// Enumerates the ListBox items in display order, so with Sorted on the order is by text.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return list.Items.GetEnumerator();
        }
        public ArrayList Removed
        {
            get{return removed;}
        }

        /// <summary>
        /// Double-click edits only while the Edit button is visible, so ReadOnly and any
        /// hidden-Edit state block it; it needs a selection but not exactly one.
        /// </summary>
        private void list_DoubleClick(object sender, System.EventArgs e)
        {
            if(this.editButton.Visible && list.SelectedItem != null)
                this.CreateEditForm();
        }
    }
}
