/*
 * Shows one labelled drop-down button for each button group in AllSettings that has buttons,
 * beside an orientation toggle. The group strip is rebuilt each time the control becomes visible.
 * Clicking a group button pops up a vertical list of that group's rendered button images. A click
 * on an image adds that button through Form1, and dragging out of an image starts a copy drag-drop
 * carrying its ButtonSpec and closes the popup. The toggle flips the shared HorizontalOrientation
 * setting, which LayoutControl.AddInstance reads when placing a new button next to the selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.GenericControls.Controls;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.Misc.Utilities;
using DalvaLor.Apps.ButtonIt.Commands;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.Frameworks.ApplicationLib;

namespace DalvaLor.Apps.ButtonIt.Controls
{
	public class ButtonSelector : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox orientationGroupBox;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupsGroupBox;
		private System.Windows.Forms.Panel menuPanel;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton orientationButton;
		private DalvaLor.GUI.GenericControls.Controls.HorizontalLayout horzLayout;

		private System.ComponentModel.Container components = null;

		public ButtonSelector()
		{
			// This call is required by the Windows.Forms Designer.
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.orientationGroupBox = new System.Windows.Forms.GroupBox();
            this.orientationButton = new DalvaLor.GUI.GenericControls.Controls.ImageButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupsGroupBox = new System.Windows.Forms.GroupBox();
            this.menuPanel = new System.Windows.Forms.Panel();
            this.orientationGroupBox.SuspendLayout();
            this.groupsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // orientationGroupBox
            // 
            this.orientationGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left)));
            this.orientationGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                              this.orientationButton});
            this.orientationGroupBox.Name = "orientationGroupBox";
            this.orientationGroupBox.Size = new System.Drawing.Size(112, 88);
            this.orientationGroupBox.TabIndex = 1;
            this.orientationGroupBox.TabStop = false;
            this.orientationGroupBox.Text = "Orientation";
            // 
            // orientationButton
            // 
            this.orientationButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte) (0)), ((System.Byte) (255)), ((System.Byte) (255)), ((System.Byte) (255)));
            this.orientationButton.EmbeddedKey = "DownArrow2";
            this.orientationButton.Location = new System.Drawing.Point(40, 16);
            this.orientationButton.Name = "orientationButton";
            this.orientationButton.Size = new System.Drawing.Size(27, 29);
            this.orientationButton.TabIndex = 4;
            this.orientationButton.Text = "v";
            this.orientationButton.Click += new System.EventHandler(this.orientationButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(136, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(408, 80);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // groupsGroupBox
            // 
            this.groupsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupsGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                          this.menuPanel});
            this.groupsGroupBox.Location = new System.Drawing.Point(120, 0);
            this.groupsGroupBox.Name = "groupsGroupBox";
            this.groupsGroupBox.Size = new System.Drawing.Size(424, 88);
            this.groupsGroupBox.TabIndex = 2;
            this.groupsGroupBox.TabStop = false;
            this.groupsGroupBox.Text = "Button Groups";
            // 
            // menuPanel
            // 
            this.menuPanel.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.menuPanel.AutoScroll = true;
            this.menuPanel.Location = new System.Drawing.Point(8, 16);
            this.menuPanel.Name = "menuPanel";
            this.menuPanel.Size = new System.Drawing.Size(408, 68);
            this.menuPanel.TabIndex = 0;
            // 
            // ButtonSelector
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.groupsGroupBox,
                                                                           this.orientationGroupBox});
            this.Name = "ButtonSelector";
            this.Size = new System.Drawing.Size(552, 88);
            this.VisibleChanged += new System.EventHandler(this.ButtonSelector_VisibleChanged);
            this.Load += new System.EventHandler(this.ButtonSelector_Load);
            this.orientationGroupBox.ResumeLayout(false);
            this.groupsGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private void ButtonSelector_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The sender's Tag holds the ButtonGroup assigned in ButtonSelector_VisibleChanged. Each
		/// button is rendered in the Unselected state with the current style, and each panel's Tag
		/// carries its ButtonSpec so the mouse and click handlers can recover it.
		/// </summary>
		private void groupButton_Click(object sender, System.EventArgs e)
		{
			ImageButton ib = sender as ImageButton;
			ButtonGroup group = ib.Tag as ButtonGroup;
			VerticalLayout vert = new VerticalLayout();
			
			// write the whole group in
			foreach (ButtonSpec buttonSpec in group.Buttons)
			{
				Bitmap content		= AllSettings.Instance.GetContentBitmap(GuiState.Unselected, buttonSpec, AllSettings.Instance.Style);
				Bitmap bitmap		= buttonSpec.GenerateImage(AllSettings.Instance.Style, group.ButtonContext, content);
				Panel panel = new Panel();
				
				panel.BackgroundImage		= bitmap;
				panel.Size					= bitmap.Size;
				panel.MouseDown				+= new MouseEventHandler(buttonPanel_MouseDown);
				panel.MouseMove				+= new MouseEventHandler(buttonPanel_MouseMove);
				panel.MouseUp				+= new MouseEventHandler(buttonPanel_MouseUp);
				panel.Click					+= new EventHandler(buttonPanel_Click);
				panel.Tag					= buttonSpec;

				vert.Add(panel);
			}
			
			ControlDisplayer.Popup(vert);
		}

		/// <summary>
		/// Holds the popup panel under a pressed mouse button. It is set on MouseDown and cleared
		/// on MouseUp or once a drag has started, so MouseMove only starts a drag while a press is
		/// active.
		/// </summary>
		private Panel mouseDownPanel = null;

		private void buttonPanel_MouseDown(object sender, MouseEventArgs e)
		{
			Panel panel = sender as Panel;
			mouseDownPanel = panel;
		}

		private void buttonPanel_MouseMove(object sender, MouseEventArgs e)
		{
			if (mouseDownPanel != null)
			{
				// Mouse coordinates are relative to the panel, so a drag starts only when the
				// pointer leaves the image while the button is held. For example, on a 40x20 panel
				// a move to (45, 10) starts the drag.
				if ( ! mouseDownPanel.ClientRectangle.Contains(new Point(e.X,e.Y)))
				{
					ButtonSpec spec = mouseDownPanel.Tag as ButtonSpec;
					// The ButtonSpec is the drag payload that LayoutControl_DragDrop reads back
					// with GetData(typeof(ButtonSpec)).
					mouseDownPanel.DoDragDrop(spec, DragDropEffects.Copy);
					// must close menu when drag starts?
					Form menuForm = mouseDownPanel.FindForm();
					if (menuForm != null)
					{
						menuForm.Close();
					}
					// Clearing the field stops later moves from starting a second drag off the
					// same press.
					mouseDownPanel = null;
				}
			}
		}

		private void buttonPanel_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDownPanel = null;
		}

		private void buttonPanel_Click(object sender, EventArgs e)
		{
			Panel panel = sender as Panel;
			ButtonSpec spec = panel.Tag as ButtonSpec;
			Form1.Instance.AddInstance(spec);
		}

		private const string allHorizontal = "All, Horizontal";
		private const string allVertical = "All, Vertical";
		/// <summary>
		/// Rebuilding on every show keeps the strip in step with the current groups. Groups with no
		/// buttons get neither a label nor a button, and the arrow glyph uses the same orientation
		/// mapping as orientationButton_Click.
		/// </summary>
		private void ButtonSelector_VisibleChanged(object sender, System.EventArgs e)
		{
			if (this.Visible)
			{
				orientationButton.Text		= AllSettings.Instance.HorizontalOrientation ? ">" : "v";
				orientationButton.EmbeddedKey	= AllSettings.Instance.HorizontalOrientation ? "RightArrow2" : "DownArrow2";

				menuPanel.Controls.Clear();
				horzLayout = new HorizontalLayout();

				foreach (ButtonGroup buttonGroup in AllSettings.Instance.ButtonGroups)
				{
					if (buttonGroup.Buttons.Count > 0)
					{
						Label label					= ControlUtils.MeasuredLabel(buttonGroup.Name);
						horzLayout.Add(label);
						ImageButton ib	= new ImageButton();
						ib.BackColor				= Color.FromArgb(0, 255, 255, 255);
						ib.EmbeddedKey				= "DownArrow";
						ib.Name						= "downButton";
						ib.Text						= "v";
						ib.Click					+= new EventHandler(groupButton_Click);
						ib.Tag						= buttonGroup;
						horzLayout.Add(ib);
					}
				}
				menuPanel.Controls.Add(horzLayout);
			}
		}

		/// <summary>
		/// Flips the shared setting and updates the arrow text and image to match it.
		/// </summary>
		private void orientationButton_Click(object sender, System.EventArgs e)
		{
			AllSettings.Instance.HorizontalOrientation = !AllSettings.Instance.HorizontalOrientation;
			orientationButton.Text		= AllSettings.Instance.HorizontalOrientation ? ">" : "v";
			orientationButton.EmbeddedKey	= AllSettings.Instance.HorizontalOrientation ? "RightArrow2" : "DownArrow2";
		}
	}
}
