/*
 * A Windows Forms control for editing button states, with one tab per state and four drop-downs.
 * Each tab holds an Includer whose variations are checked according to that state's included list,
 * and the drop-downs choose which state is bound to the selected, unselected and two mouse-over
 * GUI states. RefreshStates rebuilds every tab from AllSettings.Instance.ButtonStates, loads each
 * includer, then repopulates the drop-downs. Edits in an includer or a drop-down do not change
 * settings here; they become ChangeStateCommand or BindCommand objects run through
 * Form1.Instance.App.ExecuteCommand. Adding or removing a state calls AllSettings directly and
 * then rebuilds everything.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls.Controls;
using DalvaLor.Misc.Utilities;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using ButtonState = DalvaLor.Apps.ButtonIt.ProjectClasses.ButtonState;

namespace DalvaLor.Apps.ButtonIt.Controls
{
	/// <summary>
	/// Summary description for ArbitraryBindingsControl.
	/// </summary>
	public class ArbitraryBindingsControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Joined to a state's name to name that state's includer; a state named "Hover" gets an
		/// includer named "includerHover".
		/// </summary>
		private const string includerPrefix = "includer";

		/// <summary>
		/// Holds one page per state, and each page's Tag is that state's object.
		/// </summary>
		private System.Windows.Forms.TabControl tabControl;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton newStateButton;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton removeStateButton;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// These four drop-downs hold ButtonState objects themselves and sort them by their
		/// displayed text.
		/// </summary>
		private System.Windows.Forms.ComboBox unselectedComboBox;
		private System.Windows.Forms.ComboBox selectedComboBox;
		private System.Windows.Forms.ComboBox unselectedMouseOverComboBox;
		private System.Windows.Forms.ComboBox selectedMouseOverComboBox;
		/// <summary>
		/// True only inside RefreshCombo, so the combo handlers can tell a user's choice from a
		/// repopulation.
		/// </summary>
		private bool inRefresh = false;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only the designer controls are built here; there are no tabs until RefreshStates is
		/// called.
		/// </summary>
		public ArbitraryBindingsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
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
			this.tabControl = new System.Windows.Forms.TabControl();
			this.newStateButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.removeStateButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.unselectedComboBox = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.selectedComboBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.unselectedMouseOverComboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.selectedMouseOverComboBox = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
																| System.Windows.Forms.AnchorStyles.Left) 
																| System.Windows.Forms.AnchorStyles.Right);
			this.tabControl.Location = new System.Drawing.Point(8, 0);
			this.tabControl.Multiline = true;
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(344, 328);
			this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
			this.tabControl.TabIndex = 0;
			// 
			// newStateButton
			// 
			this.newStateButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.newStateButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.newStateButton.EmbeddedKey = null;
			this.newStateButton.Location = new System.Drawing.Point(16, 336);
			this.newStateButton.Name = "newStateButton";
			this.newStateButton.Size = new System.Drawing.Size(121, 25);
			this.newStateButton.TabIndex = 18;
			this.newStateButton.Text = "New State...";
			this.newStateButton.Click += new System.EventHandler(this.newStateButton_Click);
			// 
			// removeStateButton
			// 
			this.removeStateButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.removeStateButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.removeStateButton.EmbeddedKey = null;
			this.removeStateButton.Location = new System.Drawing.Point(152, 336);
			this.removeStateButton.Name = "removeStateButton";
			this.removeStateButton.Size = new System.Drawing.Size(136, 25);
			this.removeStateButton.TabIndex = 17;
			this.removeStateButton.Text = "Remove State";
			this.removeStateButton.Click += new System.EventHandler(this.removeStateButton_Click);
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = "C:\\Projects\\xCSharp\\ButtonIt\\ButtonIt.chm";
			// 
			// unselectedComboBox
			// 
			this.unselectedComboBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.unselectedComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.unselectedComboBox.Location = new System.Drawing.Point(488, 8);
			this.unselectedComboBox.Name = "unselectedComboBox";
			this.unselectedComboBox.Size = new System.Drawing.Size(120, 21);
			this.unselectedComboBox.Sorted = true;
			this.unselectedComboBox.TabIndex = 19;
			this.unselectedComboBox.SelectedIndexChanged += new System.EventHandler(this.unselectedComboBox_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Location = new System.Drawing.Point(360, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 16);
			this.label1.TabIndex = 20;
			this.label1.Text = "Unselected:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// selectedComboBox
			// 
			this.selectedComboBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.selectedComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selectedComboBox.Location = new System.Drawing.Point(488, 32);
			this.selectedComboBox.Name = "selectedComboBox";
			this.selectedComboBox.Size = new System.Drawing.Size(120, 21);
			this.selectedComboBox.Sorted = true;
			this.selectedComboBox.TabIndex = 19;
			this.selectedComboBox.SelectedIndexChanged += new System.EventHandler(this.selectedComboBox_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.Location = new System.Drawing.Point(360, 34);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 16);
			this.label2.TabIndex = 20;
			this.label2.Text = "Selected:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// unselectedMouseOverComboBox
			// 
			this.unselectedMouseOverComboBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.unselectedMouseOverComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.unselectedMouseOverComboBox.Location = new System.Drawing.Point(488, 56);
			this.unselectedMouseOverComboBox.Name = "unselectedMouseOverComboBox";
			this.unselectedMouseOverComboBox.Size = new System.Drawing.Size(120, 21);
			this.unselectedMouseOverComboBox.Sorted = true;
			this.unselectedMouseOverComboBox.TabIndex = 19;
			this.unselectedMouseOverComboBox.SelectedIndexChanged += new System.EventHandler(this.unselectedMouseOverComboBox_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(360, 58);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 16);
			this.label3.TabIndex = 20;
			this.label3.Text = "Unselected/Mouse over:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// selectedMouseOverComboBox
			// 
			this.selectedMouseOverComboBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.selectedMouseOverComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selectedMouseOverComboBox.Location = new System.Drawing.Point(488, 80);
			this.selectedMouseOverComboBox.Name = "selectedMouseOverComboBox";
			this.selectedMouseOverComboBox.Size = new System.Drawing.Size(120, 21);
			this.selectedMouseOverComboBox.Sorted = true;
			this.selectedMouseOverComboBox.TabIndex = 19;
			this.selectedMouseOverComboBox.SelectedIndexChanged += new System.EventHandler(this.selectedMouseOverComboBox_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label4.Location = new System.Drawing.Point(360, 82);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 16);
			this.label4.TabIndex = 20;
			this.label4.Text = "Selected/Mouse over:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ArbitraryBindingsControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	this.label1,
																																	this.unselectedComboBox,
																																	this.newStateButton,
																																	this.removeStateButton,
																																	this.tabControl,
																																	this.selectedComboBox,
																																	this.label2,
																																	this.unselectedMouseOverComboBox,
																																	this.label3,
																																	this.selectedMouseOverComboBox,
																																	this.label4});
			this.Name = "ArbitraryBindingsControl";
			this.Size = new System.Drawing.Size(616, 368);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Prompts for a name, adds a blank state to the settings, rebuilds all tabs and selects
		/// the new state's tab.
		/// </summary>
		private void newStateButton_Click(object sender, System.EventArgs e)
		{
			string newName = DalvaLor.GUI.GenericControls.Dialogs.StringPrompt.Show("", "Enter name", "Enter the name for the new state");
			// Cancelling or entering an empty name creates nothing.
			if (newName == null || newName == "")
			{
				return;
			}

			// Names must be unique, since the includer lookup and the commands address states by
			// name.
			if (AllSettings.Instance.GetButtonState(newName) != null)
			{
				MessageBox.Show("The selected name is already used for a state; no new state created");
				return;
			}

			ButtonState newState = new ButtonState(newName);
			AllSettings.Instance.AddState(newState);

			RefreshStates();
			// The tab for the new state exists only after RefreshStates, so it cannot be selected
			// earlier. The command put its own copy of the state into the settings.
			CurrentState = AllSettings.Instance.GetButtonState(newName);
		}

		/// <summary>
		/// The TabCount check keeps CurrentState from being read when no tab is selected; after
		/// removal every tab and drop-down is rebuilt from the settings.
		/// </summary>
		private void removeStateButton_Click(object sender, System.EventArgs e)
		{
			if (this.tabControl.TabCount > 0 && ConfirmDialog.Show("Are you sure you want to remove this state?", "removeState"))
			{
				AllSettings.Instance.RemoveState(CurrentState);
				RefreshStates();
			}
		}

		/// <summary>
		/// The state's tab must already exist, since the includer is found on it. With known
		/// variations A, B and C and an included list of [B], A and C are excluded and B is
		/// included.
		/// </summary>
		public void RefreshState(ButtonState state)
		{
			Includer includer = StateIncluder(state);

			ArrayList included = state.IncludedVariations;

			// Sets every known variation explicitly, so stale choices on the includer are
			// overwritten.
			foreach (string variation in AllSettings.Instance.Variations.Keys)
			{
				// A null list means every variation is shown as excluded.
				if (included != null && included.Contains(variation))
				{
					includer.Include(variation);
				}
				else
				{
					includer.Exclude(variation);
				}
			}
		}


		public void RefreshCurrentState()
		{
			RefreshState(CurrentState);
		}

		/// <summary>
		/// Reads the name from the state behind the selected tab, so it has the same no-tab limit
		/// as CurrentState.
		/// </summary>
		public string CurrentStateName
		{
			get
			{
				return CurrentState.Name;
			}
		}

		public ButtonState CurrentState
		{
			get
			{
				// Assumes a tab is selected; with no tabs SelectedTab is null.
				return this.tabControl.SelectedTab.Tag as ButtonState;
			}
			// Selects the page whose Tag is the given state.
			set
			{
				foreach (TabPage page in this.tabControl.TabPages)
				{
					// Compares references; a state with no tab leaves the selection unchanged.
					if (value == page.Tag)
					{
						this.tabControl.SelectedTab = page;
					}
				}
			}
		}

		/// <summary>
		/// Finds the includer on the selected tab by its prefixed name.
		/// </summary>
		public Includer CurrentStateIncluder
		{
			get
			{
				return StateIncluder(CurrentState);
			}
		}


		public Includer StateIncluder(ButtonState state)
		{
			return StateControl(state, includerPrefix) as Includer;
		}

		public Control CurrentStateControl(string ctrlNamePrefix)
		{
			return StateControl(CurrentState, ctrlNamePrefix);
		}

		/// <summary>
		/// Searches only each page's direct children, so a control nested inside another control is
		/// not found. Returns null when no page carries this state or no child has the expected
		/// name.
		/// </summary>
		public Control StateControl(ButtonState state, string ctrlNamePrefix)
		{
			foreach (TabPage page in this.tabControl.TabPages)
			{
				if (page.Tag == state)
				{
					// Depends on the state's name being unchanged since its tab was built;
					// otherwise no control matches and null is returned.
					string controlName = ctrlNamePrefix + state.Name;

					foreach (Control control in page.Controls)
					{
						if (control.Name == controlName)
						{
							return control;
						}
					}

					return null;
				}
			}

			return null;
		}

		

		/// <summary>
		/// Existing pages and their includers are discarded, and new ones are built for every
		/// state.
		/// </summary>
		public void RefreshStates()
		{
			// Every tab is rebuilt in the order of AllSettings.Instance.ButtonStates. The focus
			// leaves the pages first: on Mono, clearing a page that holds it paints a stale tab.
			this.tabControl.Focus();
			this.tabControl.TabPages.Clear();

			foreach (ButtonState state in AllSettings.Instance.ButtonStates)
			{
				AddStateControls(state);
				RefreshState(state);
			}

			// Run after the tabs are rebuilt so the combos list the same states.
			RefreshCombos();
		}

		/// <summary>
		/// Each drop-down is paired with the GUI state whose binding it shows.
		/// </summary>
		public void RefreshCombos()
		{
			RefreshCombo(this.selectedComboBox, GuiState.Selected);
			RefreshCombo(this.unselectedComboBox, GuiState.Unselected);
			RefreshCombo(this.selectedMouseOverComboBox, GuiState.SelectedMouseOver);
			RefreshCombo(this.unselectedMouseOverComboBox, GuiState.UnselectedMouseOver);
		}

		/// <summary>
		/// The drop-down lists every state in the settings, then shows the state currently bound to
		/// guiState.
		/// </summary>
		public void RefreshCombo(ComboBox combo, GuiState guiState)
		{
			// Set before Items.Clear because clearing and reassigning SelectedItem both raise
			// SelectedIndexChanged, and the handlers must not send a BindCommand for a plain
			// redisplay.
			inRefresh = true;

			combo.Items.Clear();

			foreach (ButtonState state in AllSettings.Instance.ButtonStates)
			{
				combo.Items.Add(state);
			}

			ButtonState selectedState = AllSettings.Instance.GetState(guiState);
			combo.SelectedItem = selectedState;
			inRefresh = false;
		}

		/// <summary>
		/// Adds a page at the end of the tab control holding a single includer that fills the page.
		/// </summary>
		public void AddStateControls(ButtonState state)
		{
			// Drops any tab already showing this state, so adding it again replaces it instead of
			// duplicating it.
			for (int i = 0; i < this.tabControl.TabPages.Count; i++)
			{
				ButtonState existing = this.tabControl.TabPages[i].Tag as ButtonState;

				if (existing == state)
				{
					this.tabControl.TabPages.RemoveAt(i);
					// Only the first page showing this state is removed.
					break;
				}
			}
			

			DalvaLor.GUI.GenericControls.Controls.Includer newIncluder;
			newIncluder = new DalvaLor.GUI.GenericControls.Controls.Includer();
			this.helpProvider1.SetHelpKeyword(newIncluder, "Bindings.htm");
			this.helpProvider1.SetHelpNavigator(newIncluder, System.Windows.Forms.HelpNavigator.KeywordIndex);
			newIncluder.Location = new System.Drawing.Point(24, 24);
			// Must stay includerPrefix + state.Name, because StateControl finds the includer by
			// rebuilding exactly this name.
			newIncluder.Name = includerPrefix + state.Name;
			this.helpProvider1.SetShowHelp(newIncluder, true);
			newIncluder.Size = new System.Drawing.Size(360, 360);
			newIncluder.TabIndex = 9;
			newIncluder.Dock = System.Windows.Forms.DockStyle.Fill;
			// Lets includer_IncludedChanged recover which state the includer edits.
			newIncluder.Tag = state;
			newIncluder.IncludedChanged += new DalvaLor.GUI.GenericControls.Controls.Includer.IncludedChangedEventHandler(includer_IncludedChanged);

			System.Windows.Forms.TabPage newTab = new System.Windows.Forms.TabPage();
			// Layout of the new page is suspended while its includer and properties are set, then
			// applied once by ResumeLayout.
			newTab.SuspendLayout();
			// Adding the page to the tab control's Controls appends it as the last tab.
			this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																																							newTab});
			newTab.BackColor = System.Drawing.SystemColors.Control;
			newTab.Controls.AddRange(new System.Windows.Forms.Control[] {
																																			newIncluder});
			newTab.Location = new System.Drawing.Point(4, 22);
			newTab.Name = state.Name + "TabPage";
			newTab.Size = new System.Drawing.Size(856, 462);
			newTab.TabIndex = 0;
			newTab.Text = state.Name;

			newTab.ResumeLayout(true);

			// Pages are identified by this Tag reference in CurrentState and StateControl, not by
			// name or text.
			newTab.Tag = state;
		}

		/// <summary>
		/// The four drop-down handlers differ only in the GUI state they bind. Each passes the
		/// chosen state to SetState unless RefreshCombo is repopulating the list.
		/// </summary>
		private void unselectedComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!inRefresh)
			{
				SetState(GuiState.Unselected, this.unselectedComboBox.SelectedItem as ButtonState);
			}
		}

		private void selectedMouseOverComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!inRefresh)
			{
				SetState(GuiState.SelectedMouseOver, this.selectedMouseOverComboBox.SelectedItem as ButtonState);
			}
		}

		private void unselectedMouseOverComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!inRefresh)
			{
				SetState(GuiState.UnselectedMouseOver, this.unselectedMouseOverComboBox.SelectedItem as ButtonState);
			}
		}

		private void selectedComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!inRefresh)
			{
				SetState(GuiState.Selected, this.selectedComboBox.SelectedItem as ButtonState);
			}
		}

		/// <summary>
		/// Binds by the state's name through a BindCommand run by the application. The drop-downs
		/// are not refreshed here.
		/// </summary>
		private void SetState(GuiState bt, ButtonState state)
		{
			Form1.Instance.App.ExecuteCommand(new DalvaLor.Apps.ButtonIt.Commands.BindCommand(bt, state.Name));
		}

		/// <summary>
		/// Recovers the edited state from the Tag that AddStateControls set on the includer. The
		/// state's list is not changed here; the command carries the change.
		/// </summary>
		private void includer_IncludedChanged(object sender, DalvaLor.GUI.GenericControls.Controls.Includer.IncludedChangedEventArgs e)
		{
			Includer includer = sender as Includer;
			ButtonState state = includer.Tag as ButtonState;

			Commands.ChangeStateCommand command;
			// Passes the state's current list and the includer's new items, so the command carries
			// both the old and the new value.
			command = new DalvaLor.Apps.ButtonIt.Commands.ChangeStateCommand(state.Name, state.IncludedVariations, includer.IncludedItems);
			Form1.Instance.App.ExecuteCommand(command);
		}



	}
}
