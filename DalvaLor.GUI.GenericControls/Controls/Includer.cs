/*
 * Dual-list picker in which items move between an "excluded" and an "included" list box, through
 * the >> and << buttons or by double-clicking. Optional up and down buttons reorder the included
 * list. Each list box is mirrored by an ArrayList that Include and Exclude keep in step with the
 * box. The list setters refill both through those same methods. Each button action raises
 * IncludedChanged afterwards. The constructor records the designer's spacing, so that DoLayout can
 * split the width evenly between the two lists on every Layout event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	/// <summary>
	/// Summary description for Includer.
	/// </summary>
	public class Includer : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The width taken by neither list at design size: 384 - 168 - 168 = 48.
		/// </summary>
		int leftoverWidth;
		/// <summary>
		/// The gap between the excluded list and the buttons: 176 - 168 = 8.
		/// </summary>
		int buttonOffset;
		private System.Windows.Forms.ListBox excluded;
		private ImageButton include;
		private ImageButton exclude;
		private System.Windows.Forms.Label excludedLabel;
		private System.Windows.Forms.Label includedLabel;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.ListBox included;

		/// <summary>
		/// The getter reads only upButton. The setter shows or hides both ordering buttons.
		/// </summary>
		public bool AllowOrdering
		{
			get { return upButton.Visible; }
			set { upButton.Visible = downButton.Visible = value; }
		}
		private ImageButton upButton;
		private ImageButton downButton;
		private ArrayList excludedItems = new ArrayList();
		private ArrayList includedItems = new ArrayList();

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Includer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// This must run after InitializeComponent, because it reads the designer sizes.
			leftoverWidth = this.Width - included.Width - excluded.Width;

			buttonOffset = include.Left - excluded.Width;
			this.Layout+=new LayoutEventHandler(DoLayout);
		}


		private void DoLayout(object sender, LayoutEventArgs e)
		{
			// At a width of 484, each list is (484 - 48) / 2 = 218 wide.
			included.Width = excluded.Width = (this.Width - leftoverWidth) / 2;
			// All four buttons share one column, 218 + 8 = 226 from the left.
			include.Left = exclude.Left = upButton.Left = downButton.Left = excluded.Width + buttonOffset;
			// The gap from the buttons to the included list equals the gap from the excluded list
			// to the buttons. With the values above, the list starts at 252 + 226 - 218 = 260.
			included.Left = includedLabel.Left = include.Right + include.Left - excluded.Right;
			// Both lists lose 45 pixels of height for the labels and title, so 280 gives 235.
			excluded.Height = included.Height = this.Height - 45;
			// The include button sits 20 pixels above the middle of the lists. The exclude, up and
			// down buttons stack 5 pixels apart around it.
			include.Top = included.Top + included.Height / 2 - 20;
			exclude.Top = include.Bottom + 5;

			upButton.Top = include.Top - upButton.Height - 5;
			downButton.Top = exclude.Bottom + 5;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.excluded = new System.Windows.Forms.ListBox();
			this.included = new System.Windows.Forms.ListBox();
			this.include = new ImageButton();
			this.exclude = new ImageButton();
			this.excludedLabel = new System.Windows.Forms.Label();
			this.includedLabel = new System.Windows.Forms.Label();
			this.titleLabel = new System.Windows.Forms.Label();
			this.upButton = new ImageButton();
			this.downButton = new ImageButton();
			this.SuspendLayout();
			// 
			// excluded
			// 
			this.excluded.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.excluded.Location = new System.Drawing.Point(0, 48);
			this.excluded.Name = "excluded";
			this.excluded.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.excluded.Size = new System.Drawing.Size(168, 225);
			this.excluded.TabIndex = 0;
			this.excluded.DoubleClick+=new EventHandler(excluded_DoubleClick);
			// 
			// included
			// 
			this.included.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.included.Location = new System.Drawing.Point(216, 48);
			this.included.Name = "included";
			this.included.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.included.Size = new System.Drawing.Size(168, 225);
			this.included.TabIndex = 1;
			this.included.DoubleClick+=new EventHandler(included_DoubleClick);
			// 
			// include
			// 
			this.include.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.include.EmbeddedKey = "RightArrow";
			this.include.Location = new System.Drawing.Point(176, 83);
			this.include.Name = "include";
			this.include.Size = new System.Drawing.Size(26, 29);
			this.include.TabIndex = 2;
			this.include.Text=">>";
			this.include.Click += new System.EventHandler(this.include_Click);
			// 
			// exclude
			// 
			this.exclude.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.exclude.EmbeddedKey = "LeftArrow";
			this.exclude.Location = new System.Drawing.Point(176, 112);
			this.exclude.Name = "exclude";
			this.exclude.Size = new System.Drawing.Size(26, 29);
			this.exclude.TabIndex = 3;
			this.exclude.Text="<<";
			this.exclude.Click += new System.EventHandler(this.exclude_Click);
			// 
			// excludedLabel
			// 
			this.excludedLabel.Location = new System.Drawing.Point(0, 24);
			this.excludedLabel.Name = "excludedLabel";
			this.excludedLabel.Size = new System.Drawing.Size(100, 16);
			this.excludedLabel.TabIndex = 2;
			this.excludedLabel.Text = "Available";
			// 
			// includedLabel
			// 
			this.includedLabel.Location = new System.Drawing.Point(216, 24);
			this.includedLabel.Name = "includedLabel";
			this.includedLabel.Size = new System.Drawing.Size(100, 16);
			this.includedLabel.TabIndex = 2;
			this.includedLabel.Text = "Included";
			// 
			// titleLabel
			// 
			this.titleLabel.Location = new System.Drawing.Point(104, 0);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(152, 16);
			this.titleLabel.TabIndex = 3;
			this.titleLabel.Text = "Title:";
			// 
			// upButton
			// 
			this.upButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.upButton.EmbeddedKey = "UpArrow";
			this.upButton.Location = new System.Drawing.Point(176, 152);
			this.upButton.Name = "upButton";
			this.upButton.Size = new System.Drawing.Size(26, 29);
			this.upButton.TabIndex = 3;
			this.upButton.Text="^";
			this.upButton.Visible = false;
			this.upButton.Click+=new EventHandler(upButton_Click);
			// 
			// downButton
			// 
			this.downButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.downButton.EmbeddedKey = "DownArrow";
			this.downButton.Location = new System.Drawing.Point(176, 184);
			this.downButton.Name = "downButton";
			this.downButton.Size = new System.Drawing.Size(26, 29);
			this.downButton.TabIndex = 3;
			this.downButton.Text="v";
			this.downButton.Visible = false;
			this.downButton.Click+=new EventHandler(downButton_Click);

			// 
			// Includer
			// 
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.excludedLabel);
			this.Controls.Add(this.include);
			this.Controls.Add(this.excluded);
			this.Controls.Add(this.included);
			this.Controls.Add(this.exclude);
			this.Controls.Add(this.includedLabel);
			this.Controls.Add(this.upButton);
			this.Controls.Add(this.downButton);
			this.Name = "Includer";
			this.Size = new System.Drawing.Size(384, 280);
			this.ResumeLayout(false);

		}
		#endregion

		public string Title
		{
			get { return titleLabel.Text; }
			set { titleLabel.Text = value; }
		}

		public string ExcludedLabel
		{
			get { return excludedLabel.Text; }
			set { excludedLabel.Text = value; }
		}

		public string IncludedLabel
		{
			get { return includedLabel.Text; }
			set { includedLabel.Text = value; }
		}

		public void Clear()
		{
			ClearIncluded();
			ClearExcluded();
		}

		public void ClearIncluded()
		{
			includedItems.Clear();
			included.Items.Clear();
		}

		public void ClearExcluded()
		{
			excludedItems.Clear();
			excluded.Items.Clear();
		}

		/// <summary>
		/// The live list is returned, so changing it alters only the mirror and not the list box.
		/// </summary>
		public ArrayList IncludedItems
		{
			get { return includedItems; }
			// Only the included side is cleared. Each Include call also removes that item from the
			// excluded side.
			set { ClearIncluded();
				foreach (object o in value) Include(o); }
		}

		public ArrayList ExcludedItems
		{
			get { return excludedItems; }
			set { 
				ClearExcluded();
				foreach (object o in value) Exclude(o);}
		}

		private void include_Click(object sender, System.EventArgs e)
		{
			// The selection is copied before anything moves, because Include removes items from
			// the excluded box, which changes SelectedItems during enumeration. The event is
			// raised even when nothing was selected.
			ArrayList l = new ArrayList();
			foreach (object s in excluded.SelectedItems)
				l.Add(s);
			foreach (object o in l)
				Include(o);

			OnIncludedChanged(new IncludedChangedEventArgs());
		}

		private void exclude_Click(object sender, System.EventArgs e)
		{
			ArrayList l = new ArrayList();
			foreach (object s in included.SelectedItems)
				l.Add(s);
			foreach (object o in l)
				Exclude(o);

			OnIncludedChanged(new IncludedChangedEventArgs());
		}

		/// <summary>
		/// Removing an item that is absent does nothing. Including an item that is already included
		/// adds a second entry.
		/// </summary>
		public virtual void Include(object o)
		{
			included.Items.Add(o); includedItems.Add(o);
			excluded.Items.Remove(o); excludedItems.Remove(o);
		}

		public virtual void Exclude(object o)
		{
			excluded.Items.Add(o); excludedItems.Add(o);
			included.Items.Remove(o); includedItems.Remove(o);
		}

		private void upButton_Click(object sender, System.EventArgs e)
		{
			// If any selected item is already first, nothing happens.
			foreach (object o in included.SelectedItems)
				if (includedItems[0] == o) return;

			ArrayList l = new ArrayList();
			ArrayList h = new ArrayList();

			// The new order starts as all nulls. Each selected item takes the slot one earlier,
			// and unselected items then fill the empty slots in their old order. For example,
			// [A,B,C,D] with C selected gives [_,C,_,_], and then [A,C,B,D].
			for (int i=0; i<includedItems.Count; i++)
				l.Add(null);

			foreach (object o in included.SelectedItems)
			{
				int ind = includedItems.IndexOf(o);
				l[ind-1] = o;
				h.Add(o);
			}

			int li = -1;
			foreach (object o in includedItems)
				if (!l.Contains(o))
				{
					while (l[++li] != null);
					l[li] = o;
				}

			// The list is rebuilt through Include, so both the box and the mirror get the new
			// order. The moved items are then selected again at their new indexes.
			ClearIncluded();
			foreach (object o in l)
				Include(o);

			foreach (object o in h)
				included.SetSelected(includedItems.IndexOf(o), true);

			OnIncludedChanged(new IncludedChangedEventArgs());
		}

		private void downButton_Click(object sender, System.EventArgs e)
		{
			// Mirrors the up move. For example, [A,B,C,D] with B selected gives [_,_,B,_], and
			// then [A,C,B,D]. Nothing happens if any selected item is last.
			foreach (object o in included.SelectedItems)
				if (includedItems[includedItems.Count - 1] == o) return;

			ArrayList l = new ArrayList();
			ArrayList h = new ArrayList();

			for (int i=0; i<includedItems.Count; i++)
				l.Add(null);

			foreach (object o in included.SelectedItems)
			{
				int ind = includedItems.IndexOf(o);
				l[ind+1] = o;
				h.Add(o);
			}

			int li = -1;
			foreach (object o in includedItems)
				if (!l.Contains(o))
				{
					while (l[++li] != null);
					l[li] = o;
				}

			ClearIncluded();
			foreach (object o in l)
				Include(o);

			foreach (object o in h)
				included.SetSelected(includedItems.IndexOf(o), true);
			
			OnIncludedChanged(new IncludedChangedEventArgs());
		}

		private void excluded_DoubleClick(object sender, System.EventArgs e)
		{
			// A double-click moves the whole current selection, not only the clicked item.
			include_Click(sender,e);
		}

		private void included_DoubleClick(object sender, System.EventArgs e)
		{
			exclude_Click(sender,e);
		}

		#region IncludedChanged
		/// <summary>
		/// Carries no data, so subscribers read IncludedItems for the new state.
		/// </summary>
		public class IncludedChangedEventArgs
		{
			public IncludedChangedEventArgs(){}
		}

		public delegate void IncludedChangedEventHandler(object sender, IncludedChangedEventArgs e);
		public event IncludedChangedEventHandler IncludedChanged;

		protected void OnIncludedChanged(IncludedChangedEventArgs e)
		{
			if (IncludedChanged != null) // Check for event subscribers.
				IncludedChanged(this, e);
		}
		#endregion
	}
}
