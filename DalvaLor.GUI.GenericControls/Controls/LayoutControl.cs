/*
 * Abstract container that hands each added control to the subclass's SetLayoutProperties, maps
 * names to controls and remembers the most recent control. Remove and ReLayout rebuild by clearing
 * and re-adding the controls in their current order, so the subclass positions each one afresh.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	public abstract class LayoutControl : System.Windows.Forms.UserControl, DalvaLor.GUI.LayoutManager.ILayout
	{
		private int space = 4;
		public int Space {
			get { return space; }
			set { space = value; }
		}

		private bool lastExpandable = true;
		public bool LastExpandable {
			get { return lastExpandable; }
			set { lastExpandable = value; }
		}

		/// <summary>
		/// A later control with the same Name replaces the earlier entry here, while both stay in
		/// Controls.
		/// </summary>
		private Hashtable controlsByName = new Hashtable();
		protected Control last = null;
		private System.ComponentModel.Container components = null;

		protected abstract void SetLayoutProperties (Control c);

		public LayoutControl ()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.FromArgb(0, Color.Transparent);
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
			// 
			// LayoutControl
			// 
			this.Name = "LayoutControl";
			this.Size = new System.Drawing.Size(32, 24);

		}
		#endregion

		public void Add (Control c) {
			// With LastExpandable set, the previous last control is pinned to Top and Left, so
			// only the newest keeps the anchor SetLayoutProperties gave it.
			if (last != null && LastExpandable) {
				last.Anchor = (System.Windows.Forms.AnchorStyles)
					(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);

			}
			SetLayoutProperties (c);
			this.Controls.Add(c);
			controlsByName [c.Name] = c;
			last = c;
		}

		public void Remove (String name) {
			// A name with no entry leaves the list unchanged, so every control is re-added.
			System.Collections.ArrayList controls = new ArrayList (Controls);
			controls.Remove (controlsByName [name]);
			Controls.Clear();
			controlsByName.Clear();
			last = null;
			foreach (Control c in controls) {
				Add (c);
			}
		}
		
		public void ReLayout() {
			System.Collections.ArrayList controls = new ArrayList (Controls);
			Controls.Clear();
			controlsByName.Clear();
			// Pins the old last control before the rebuild, then clears last so the first re-added
			// control pins nothing.
			if (last != null) {
				if (LastExpandable) {
					last.Anchor = (System.Windows.Forms.AnchorStyles)
						(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
				}
				last = null;
			}
			foreach (Control c in controls) {
				Add (c);
			}
		}

		public void Clear () {
			Controls.Clear();
			controlsByName.Clear();
			last = null;
		}

		/// <summary>
		/// Returns null when no control has that name.
		/// </summary>
		public Control this [String name] {
			get {
				return controlsByName [name] as Control;
			}
		}

		/// <summary>
		/// Position in Controls, which follows the order of adding.
		/// </summary>
		public Control this [int n] {
			get {
				return Controls [n] as Control;
			}
		}

		public ICollection Contained {
			get {
				return controlsByName.Values;
			}
		}

	}
}
