/*
 * Hosts one caller-supplied control inside a scrolling panel, either as a titled OK/Cancel dialog
 * or as a borderless popup near the mouse cursor. The static Show, ShowDialog, Popup and
 * QueryString helpers build a form, place the control in the panel with the Control setter, set
 * title, focus control and size mode, then show it modally or not. On load and on each activation,
 * focus goes to FocusControl, or to the hosted control when none was given. When OK is pressed,
 * the hosted control or the focus control is validated through IValidatable before the dialog may
 * close.
 */
namespace DalvaLor.GUI.GenericControls.Dialogs
{
	#region Using Directives
	
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DalvaLor.GUI.GenericControls.Controls;
	using DalvaLor.GUI.LayoutManager;

	#endregion Using Directives 
	
	public class ControlDisplayer : System.Windows.Forms.Form
	{
		// this panel holds the controls to display, so that all controls added are wrapped
		// within the client area.
		private System.Windows.Forms.Panel panel1;
		private DalvaLor.GUI.GenericControls.Controls.OkCancel okCancel1;
		/// <summary>
		/// Null until set; Load and Activated then fall back to the hosted control.
		/// </summary>
		private System.Windows.Forms.Control focusControl = null;
		public Control FocusControl
		{
			get
			{
				return focusControl;
			}
			set
			{
				focusControl = value;
			}
		}

		public bool IsPopup
		{
			get
			{
				return popup;
			}
			set
			{
				popup = value;
				// Setting false changes only the flag; the popup styling below is not undone.
				if (popup)
				{
					this.Text = null;
					this.ControlBox = false;
					okCancel1.Visible = false;
					// The OK/Cancel bar sits at Y 240 with height 32, so the panel grows to 272
					// and covers the space of the hidden buttons.
					this.panel1.Height = okCancel1.Bottom;
					this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
					this.ShowInTaskbar = false;
					// This goes through the property, so AutoSizeNow runs at once; with no control
					// hosted yet it does nothing.
					AutoSize = true;
				}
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
				autoSize = value;
				AutoSizeNow();
			}
		}
		private bool autoSize = false;
        private bool popup = false;


		private System.ComponentModel.Container components = null;

		public ControlDisplayer()
		{
			InitializeComponent();
		}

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


		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.okCancel1 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.panel1.AutoScroll = true;
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(520, 236);
			this.panel1.TabIndex = 5;
			// 
			// okCancel1
			// 
			this.okCancel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okCancel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.okCancel1.HasCancel = true;
			this.okCancel1.Location = new System.Drawing.Point(392, 240);
			this.okCancel1.Name = "okCancel1";
			this.okCancel1.Size = new System.Drawing.Size(128, 32);
			this.okCancel1.TabIndex = 6;
			this.okCancel1.OkPressed += new DalvaLor.GUI.GenericControls.Controls.OkCancel.OkPressedEventHandler(this.okCancel1_OkPressed);
			// 
			// ControlDisplayer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(520, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.okCancel1,
																		  this.panel1});
			this.Name = "ControlDisplayer";
			this.Text = "ControlDisplayer";
			this.Load += new System.EventHandler(ControlDisplayer_Load);
			this.Leave += new System.EventHandler(ControlDisplayer_Leave);
			this.Deactivate += new System.EventHandler(ControlDisplayer_Deactivate);
			this.Activated += new System.EventHandler(ControlDisplayer_Activated);
			this.ResumeLayout(false);

		}
		#endregion

		private void ControlDisplayer_Load(object sender, System.EventArgs e)
		{
			ApplicationSettings.SetIcon(this);
			if (popup)
			{
				// The popup opens 10 pixels up and left of the cursor and is pushed back inside
				// the primary screen. Example: cursor X 1000, width 300, screen 1024 wide: X
				// becomes 990, and 990 + 300 > 1024, so X becomes 724.
				Point pt = Cursor.Position;
				pt.X -= 10;
				pt.Y -= 10;
				if (pt.X + Width > Screen.PrimaryScreen.Bounds.Width)
				{
					pt.X = Screen.PrimaryScreen.Bounds.Width - Width;
				}
				if (pt.Y + Height > Screen.PrimaryScreen.Bounds.Height)
				{
					pt.Y = Screen.PrimaryScreen.Bounds.Height - Height;
				}
				Location = pt;
			}
			if (focusControl == null)
			{
				focusControl = Control;
			}
			// A text box gets its text selected, so typing replaces the initial value.
			if (focusControl is System.Windows.Forms.TextBox)
			{
				TextBox tb = focusControl as TextBox;
				tb.SelectAll();
			}
			else
			{
				focusControl.Focus();
			}
		}


		public Control Control
		{
			get
			{
				// Only the first child of the panel counts as the hosted control.
				if (panel1.Controls.Count > 0)
				{
					return panel1.Controls[0];
				}
				else
				{
					return null;
				}
			}
			set
			{
				Control control = value;
				// remove all controls.
				panel1.Controls.Clear();

				// add the new control, and make sure it retains its position.
				panel1.Controls.Add(control);

				if (autoSize)
				{
					AutoSizeNow();
				}
				// Later size changes of the control resize the form again while auto-size is on.
				control.SizeChanged += new EventHandler(control_SizeChanged);
			}
		}

		private void control_SizeChanged(object sender, System.EventArgs args)
		{
			if (autoSize)
			{
				AutoSizeNow();
			}
		}

		public void AutoSizeNow()
		{
			if (panel1.Controls.Count > 0)
			{
				Control control = panel1.Controls[0];
				// A popup gets a 4-pixel margin around the control. A dialog gets 18 pixels more
				// width and 65 more height for the frame and the OK/Cancel bar, capped at the
				// primary screen size. The width is then raised to at least the bar width plus 20.
				// Example: a 50-pixel-wide control gives 68, raised to 128 + 20 = 148.
				if (popup)
				{
					Width = control.Width + 4;
					Height = control.Height + 4;
				}
				else
				{
					Width = Math.Min(control.Width + 18, Screen.PrimaryScreen.Bounds.Width);
					Height = Math.Min(control.Height + 65, Screen.PrimaryScreen.Bounds.Height);
					Width = Math.Max(Width, okCancel1.Width + 20);
				}
			}
		}

		public static DialogResult ShowDialog(Control c, string title, bool autoSize)
		{
			ControlDisplayer display = new ControlDisplayer();
			// The control is placed before AutoSize is set, so the form is sized to it right away.
			display.Control = c;
			display.Text = title;
			display.AutoSize = autoSize;
			return display.ShowDialog();
		}

		public static void Popup(Control c)
		{
			ControlDisplayer display = new ControlDisplayer();
			// The popup flag is set before the control is added, so the Control setter sizes the
			// form to the control.
			display.IsPopup = true;
			display.Control = c;
			display.Show();
		}

		public static DialogResult Show(Control c, string title, Control focus, bool modal)
		{
			// create a form to hold the panel.

			ControlDisplayer display = new ControlDisplayer();
			display.Control = c;
			display.Text = title;
			display.FocusControl = focus;
			if (modal)
			{
				return display.ShowDialog();
			}
			else
			{
				display.Show();
				// A modeless window has no result yet, so None is returned at once.
				return DialogResult.None;
			}
		}

		public static DialogResult Show(Control c, string title, Control focus)
		{
			return Show(c, title, focus, true);
		}

		public static DialogResult Show(Control c, string title, bool modal)
		{
			return Show(c, title, (Control)null, modal);
		}

		public static DialogResult Show(Control c, string title)
		{
			return Show(c, title, true);
		}

		public static DialogResult Show(Control c, string title, string labelText, bool modal)
		{
			// The label goes above the control. The control is passed as focus control, so it gets
			// focus on load and OK can still find it for validation, because Control then returns
			// the layout panel.
			LayoutPanel layoutPanel = new LayoutPanel(new VerticalLayout(true));
			Label label = ControlUtils.MeasuredLabel(labelText, labelText, ContentAlignment.MiddleCenter, BorderStyle.None);
			layoutPanel.Controls.Add(label);
			layoutPanel.Controls.Add(c);
			// The control gets the first tab stop, ahead of the label.
			c.TabIndex = 0;
			label.TabIndex = 1;

			return ControlDisplayer.Show(layoutPanel, title, c, modal);
		}

		public static DialogResult Show(Control c, string title, string labelText)
		{
			return Show(c, title, labelText, true);
		}



		public static string QueryString(string title, string labelText, string initial)
		{
			TextBox box = new TextBox();
			box.Size = new Size(150, 16);
			box.Text = initial;
			// Any result other than Cancel returns the edited text; Cancel returns null.
			if (DialogResult.Cancel == Show(box, title, labelText))
			{
				return null;
			}
			return box.Text;
		}

		private void ControlDisplayer_Deactivate(object sender, System.EventArgs e)
		{
			// A popup closes once it loses activation, for example when the user clicks another
			// window.
			if (popup)
			{
				this.Close();
			}
		}

		private void ControlDisplayer_Leave(object sender, System.EventArgs e)
		{
			if (popup)
			{
				this.Close();
			}
		}

		private void ControlDisplayer_Activated(object sender, System.EventArgs e)
		{
			// Focus is restored each time the form is activated.
			if (focusControl == null)
			{
				focusControl = Control;
			}
			focusControl.Focus();
		}

		private void okCancel1_OkPressed(object sender, DalvaLor.GUI.GenericControls.Controls.OkCancel.OkPressedEventArgs e)
		{
			// if the control implements IValidatable, then
			// validate and update here.
			IValidatable iv = Control as IValidatable;
			// Shown with a label, the control sits in a layout panel and is the focus control.
			if (iv == null)
				iv = focusControl as IValidatable;
			if (iv != null)
			{
				try
				{
					iv.ValidateAndUpdate();
				}
				catch (Exception ex)
				{
					// throw an exception that will cause the dialog not to close.
					throw new OkCancel.PreventCloseException(ex.Message);
				}
			}
		}

		// classes which may validate on demand should implement this interface
		public interface IValidatable
		{
			// throw an exception if validation fails.
			void ValidateAndUpdate();
		}
	}
}
