using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	public class EditableTwoColumn : System.Windows.Forms.UserControl, System.Collections.IEnumerable
	{
		private System.Windows.Forms.DataGridTableStyle nameValueDataGridTableStyle;
		private System.Windows.Forms.DataGridTextBoxColumn key;
		private System.Windows.Forms.DataGridTextBoxColumn val;
		private System.Windows.Forms.DataGrid dataGrid;
		public System.Windows.Forms.ColumnHeader lvName;
		public System.Windows.Forms.ColumnHeader lvVal;
		private System.Windows.Forms.TextBox textBox1;


		public class Enumerator : IEnumerator
		{
			EditableTwoColumn etc;
			IEnumerator rowEnum;
			public Enumerator (EditableTwoColumn etc)
			{
				this.etc = etc;
				rowEnum = etc.myDataTable.Rows.GetEnumerator();
			}
			public bool MoveNext()
			{
				bool n = rowEnum.MoveNext();
				System.Data.DataRow row = null;
				if (n)
					row = rowEnum.Current as System.Data.DataRow;

				// Rows whose name cell is not a string, such as a DBNull name, are skipped, so
				// enumeration yields only named rows. Current must only be read after MoveNext has
				// returned true.
				while (n && ! (row[etc.keyName] is string))
				{
					n = rowEnum.MoveNext();
					if (n)
						row = rowEnum.Current as System.Data.DataRow;
				}

				return n;
			}
			public void Reset()
			{
				rowEnum.Reset();
			}
			public object Current
			{
				get
				{
					System.Data.DataRow row = rowEnum.Current as System.Data.DataRow;
					return row[etc.keyName] as string;
				}
			}
		}

		private string keyName = "Name";
		public string KeyName
		{
			get{return keyName;}
			set	{keyName = value;}
		}
		private string  valueName = "Value";
		public string ValueName
		{
			get{return valueName;}
			set { valueName = value;}
		}

		private System.Data.DataSet myDataSet= new System.Data.DataSet( "myDataSet" );
		private System.Data.DataTable myDataTable = new System.Data.DataTable( "Values" );
		private System.ComponentModel.Container components = null;

		public EditableTwoColumn()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.nameValueDataGridTableStyle = new System.Windows.Forms.DataGridTableStyle();
			this.key = new System.Windows.Forms.DataGridTextBoxColumn();
			this.val = new System.Windows.Forms.DataGridTextBoxColumn();
			this.textBox1 = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGrid
			// 
			this.dataGrid.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right));
			this.dataGrid.CaptionBackColor = System.Drawing.SystemColors.Control;
			this.dataGrid.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dataGrid.CaptionForeColor = System.Drawing.SystemColors.WindowText;
			this.dataGrid.CaptionText = "Entries";
			this.dataGrid.DataMember = "";
			this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.PreferredColumnWidth = 180;
			this.dataGrid.Size = new System.Drawing.Size(296, 168);
			this.dataGrid.TabIndex = 6;
			this.dataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								 this.nameValueDataGridTableStyle});
			this.dataGrid.Resize += new System.EventHandler(this.dataGrid_Resize);
			this.dataGrid.Layout += new System.Windows.Forms.LayoutEventHandler(this.dataGrid_Layout);
			this.dataGrid.CurrentCellChanged += new System.EventHandler(this.dataGrid_CurrentCellChanged);
			this.dataGrid.Leave += new System.EventHandler(this.dataGrid_Leave);
			// 
			// nameValueDataGridTableStyle
			// 
			this.nameValueDataGridTableStyle.DataGrid = this.dataGrid;
			this.nameValueDataGridTableStyle.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																														 this.key,
																														 this.val});
			this.nameValueDataGridTableStyle.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.nameValueDataGridTableStyle.MappingName = "";
			this.nameValueDataGridTableStyle.PreferredColumnWidth = 180;
			this.nameValueDataGridTableStyle.RowHeadersVisible = false;
			// 
			// key
			// 
			this.key.Format = "";
			this.key.FormatInfo = null;
			this.key.HeaderText = "Name";
			this.key.MappingName = "";
			this.key.Width = 180;
			// 
			// val
			// 
			this.val.Format = "";
			this.val.FormatInfo = null;
			this.val.HeaderText = "Value";
			this.val.MappingName = "";
			this.val.Width = 180;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(272, 16);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(8, 20);
			this.textBox1.TabIndex = 7;
			this.textBox1.Text = "textBox1";
			// 
			// EditableTwoColumn
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		this.dataGrid,
																		this.textBox1});
			this.Name = "EditableTwoColumn";
			this.Size = new System.Drawing.Size(296, 168);
			this.Load += new System.EventHandler(this.EditableTwoColumn_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Add a name, value pair to the grid.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="val"></param>
		public void Add(string key, string val)
		{
			System.Data.DataRow newRow = myDataTable.NewRow();
			newRow[keyName] = key;
			newRow[valueName] = val;
			myDataTable.Rows.Add(newRow);
		}

		/// <summary>
		/// Search for a row with a key that matches 'key.'
		/// </summary>
		/// <param name="key">The name of the row to be searched.</param>
		/// <returns>If found, the row is returned.  If not, null is returned.</returns>
		public System.Data.DataRow Find(string key)
		{
			foreach(System.Data.DataRow row in myDataTable.Rows)
			{
				string _key = row[keyName] as string;
				// The first row with a matching name wins. Add does not reject duplicate names, so
				// later duplicates cannot be reached by name.
				if (_key != null && _key == key)
					return row;
			}
			return null;
		}

		/// <summary>
		/// Supports the IEnumerable interface, returning an IEnumerator with knowledge of how to walk the table.
		/// The IEnumerator returned is an instance of the inner class Enumerator, and implements IEnumerator
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			// The grid is rebound and pending changes are accepted before enumeration. This
			// commits every edit made so far, which affects the table's row states.
			this.dataGrid.SetDataBinding(this.myDataSet, "Values" );
			this.myDataTable.AcceptChanges();
			this.myDataSet.AcceptChanges();
				
			return new Enumerator(this);
		}

		/// <summary>
		/// When the grid resizes, adjust the widths of the columns to keep their current ratio.
		/// 
		/// Currently, this is dependent on 2 columns being present...if this becomes not the case, that needs to be addressed.
		/// The 64 is an arbitrary offset subtracted from the control width before the columns are sized.
		/// </summary>
		/// <param name="sender"></param> The object that sent this event.
		/// <param name="e"></param> The System.EventArgs associated with this event.
		private void dataGrid_Resize(object sender, System.EventArgs e)
		{
			// Keeps the name to value width ratio while fitting the columns into the control width
			// less colLeftover. For example, a width of 296 gives 232. With columns of 180 and 180
			// each becomes 116. Truncating to int can lose a pixel on each pass.
			double total = this.Width-colLeftover;
			double columnTotal = key.Width + val.Width;
			// If both widths are zero, columnTotal is zero and the ratios come out NaN.
			double keyPerc = ((double)key.Width)/columnTotal;
			double valPerc = ((double)val.Width)/columnTotal;
			key.Width = (int)(total * keyPerc);
			val.Width = (int)(total * valPerc);
		}

		/// <summary>
		/// This indexer will either get the value of a row, based on the key supplied, or set the value of a row, based on the key supplied.  Keys cannot
		/// be dereferenced numerically, the key must be a string.  Please note, if the key is not found in the case of a get it will return null.
		/// </summary>
		public string this[string key]
		{
			get
			{
				// A found row whose value is DBNull reads as an empty string. Only a missing name
				// gives null.
				System.Data.DataRow row = Find(key);
				if (row != null)
				{
					string ret = row[valueName] as string;
					if (ret != null)
						return ret;
					return "";
				}
				return null;
			}
			set
			{
				// The setter updates the first matching row, or appends a new row when the name is
				// absent.
				System.Data.DataRow row = Find(key);
				if (row != null)
					row[valueName] = value;
				else
					Add(key,value);
			}
		}

		private double colLeftover = 64;
		/// <summary>
		/// Gets or sets the caption text shown above the grid.
		/// </summary>
		public string CaptionText
		{
			get {return dataGrid.CaptionText;}
			set {dataGrid.CaptionText = value;}
		}

		/// <summary>
		/// When the grid lays out, adjust the widths of the columns to keep their current ratio.
		/// The arbitrary margin (colLeftover) is subtracted from the control width, as when resizing.
		/// </summary>
		/// <param name="sender"></param> The object that sent this event.
		/// <param name="e"></param> The System.Windows.Forms.LayoutEventArgs associated with this event.
		private void dataGrid_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)	
		{
			// Same ratio sizing as dataGrid_Resize, run again on every layout pass.
			double total = this.Width-colLeftover;
			double columnTotal = key.Width + val.Width;
			double keyPerc = ((double)key.Width)/columnTotal;
			double valPerc = ((double)val.Width)/columnTotal;
			key.Width = (int)(total * keyPerc);
			val.Width = (int)(total * valPerc);
		}

		/// <summary>
		/// If the underlying grid loses focus, have it revert to the start.
		/// </summary>
		/// <param name="sender"></param> The object that sent this event.
		/// <param name="e"></param> The System.EventArgs associated with this event.
		private void dataGrid_Leave(object sender, System.EventArgs e)
		{
			// Moves the selection back to the first row when focus leaves the grid.
			this.dataGrid.Select(0);
		}

		private void dataGrid_CurrentCellChanged(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Handles a data table column after it has been changed. 
		/// </summary>
		/// <param name="sender"></param> The object that sent this event.
		/// <param name="e"></param> The System.Data.DataColumnChangeEventArgs associated with this command.
		public void myDataTable_DataColumnChangeEventHandler(object sender, System.Data.DataColumnChangeEventArgs e)
		{
			// Fires only when the cell already held a value and the proposed value is a different
			// object. This is a reference comparison, so equal strings held in different instances
			// still count as an edit. Rows just created through Add have DBNull cells, so filling
			// them raises nothing.
			if (! (e.Row[e.Column.ColumnName] is System.DBNull) && e.ProposedValue != e.Row[e.Column.ColumnName])
				OnValEdited(new ValEditedEventArgs(e.Row[keyName] as string, e.ProposedValue as string, e.Column.ColumnName == keyName));
		}

		/// <summary>
		/// Handles a data table column while it is being changed. 
		/// </summary>
		/// <param name="sender"></param> The object that sent this event.
		/// <param name="e"></param> The System.Data.DataColumnChangeEventArgs associated with this event.
		public void myDataTable_DataColumnChangingEventHandler(object sender, System.Data.DataColumnChangeEventArgs e)
		{
			// Same test as the ColumnChanged handler. Both handlers are attached in Load, so one
			// edit raises ValEdited twice, first while changing and then after the change. At the
			// changing stage the row still holds the old value.
			if (! (e.Row[e.Column.ColumnName] is System.DBNull) && e.ProposedValue != e.Row[e.Column.ColumnName])
				OnValEdited(new ValEditedEventArgs(e.Row[keyName] as string, e.ProposedValue as string, e.Column.ColumnName == keyName));
		}

		public class ValEditedEventArgs
		{
			string key;
			string val;
			bool keyChanged;

			public ValEditedEventArgs(string key, string val, bool keyChanged)
			{
				this.key = key;
				this.val = val;
				this.keyChanged = keyChanged;
			}

			public string Key
			{
				get{return key;}
			}
			
			public string Val
			{
				get{return val;}
			}

			public bool KeyChanged
			{
				get{return keyChanged;}
			}
		}

		public delegate void ValEditedEventHandler(object sender, ValEditedEventArgs e);

		private ValEditedEventHandler l;

		public event ValEditedEventHandler ValEdited
		{
			add
			{	lock(this)
				{
					l+=value;
				}
			}
			remove
			{	lock(this)
				{
					l-=value;
				}
			}
		}

		protected void OnValEdited(ValEditedEventArgs e)
		{
			// Handlers are invoked on the thread that raised the column change.
			if (l != null)
				l(this, e);
		}

		private void EditableTwoColumn_Load(object sender, System.EventArgs e)
		{
			// Columns are built from KeyName and ValueName as they stand at Load. Renaming them
			// later breaks Add, Find and the enumerator, which index rows by the new names.
			System.Data.DataColumn keyCol = new System.Data.DataColumn(keyName);
			System.Data.DataColumn valCol = new System.Data.DataColumn(valueName);

			myDataTable.Columns.Add(keyCol);
			myDataTable.Columns.Add(valCol);

			// Add, Find and the indexer use the table's columns, so they need Load to have run
			// first. Before then the columns do not exist.
			myDataSet.Tables.Add(myDataTable);

			this.dataGrid.SetDataBinding(this.myDataSet, "Values");

			
			this.myDataTable.ColumnChanged += new System.Data.DataColumnChangeEventHandler(this.myDataTable_DataColumnChangeEventHandler);
			this.myDataTable.ColumnChanging += new System.Data.DataColumnChangeEventHandler(this.myDataTable_DataColumnChangingEventHandler);
			// Starts the two columns at equal halves of the usable width. Later resizes keep this
			// 1:1 ratio.
			double total = (this.Width-colLeftover);
			key.Width = (int)(total*0.5);
			val.Width = (int)(total*0.5);

			val.HeaderText = this.ValueName;
			key.HeaderText = this.KeyName;
		}
	}
}
