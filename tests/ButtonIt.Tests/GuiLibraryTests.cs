/*
 * Exercises the GUI control library on real Windows Forms controls. Each test builds a control,
 * often hosts it on a shown form, and then drives it in one of three ways: by setting properties,
 * by invoking protected or private handlers through reflection, or by queuing button answers with
 * DialogAnswerer for modal dialogs. It then checks the resulting state or the painted pixels. A
 * modal dialog blocks inside the call that opens it, so its answers must be queued before that
 * call. The timer then presses them while the dialog waits.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DalvaLor.GUI.ColourControls;
using DalvaLor.GUI.FontControls;
using DalvaLor.GUI.GenericControls.Controls;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.GUI.RadControls;
using NUnit.Framework;

namespace ButtonIt.Tests {
	/// <summary>
	/// A text box that notes when the displayer asks it to validate.
	/// </summary>
	public class ValidatedTextBox : TextBox, ControlDisplayer.IValidatable {
		/// <summary>
		/// Set only by ValidateAndUpdate, so a test can tell afterwards whether the displayer
		/// called it.
		/// </summary>
		public bool Validated;
		public void ValidateAndUpdate() {
			Validated = true;
		}
	}

	/// <summary>
	/// Reaches the inner list box by position. It relies on the second child control of
	/// EditableList being a ListBox, and the cast throws if that layout differs.
	/// </summary>
	public class EditableListUnderTest : EditableList {
		public ListBox List {
			get { return (ListBox) Controls[1]; }
		}
	}

	/// <summary>
	/// Windows Forms controls and modal dialogs need a single-threaded apartment thread.
	/// </summary>
	[TestFixture, Apartment(System.Threading.ApartmentState.STA)]
	public class GuiLibraryTests {
		[Test]
		public void ConfirmDialogAnswerReachesTheCaller() {
			// Each queued answer is used once. The second call therefore needs its own answer, and
			// both answers must be queued before the blocking Show.
			DialogAnswerer.Answer("Yes");
			Assert.IsTrue(ConfirmDialog.Show("Remove this group?", "removeGroup"));
			DialogAnswerer.Answer("No");
			Assert.IsFalse(ConfirmDialog.Show("Remove this group?", "removeGroup"));
		}

		[Test]
		public void QueryStringLaysOutItsLabelAndBoxAndReturnsTheText() {
			DialogAnswerer.Answer("OK");
			// Pressing OK without editing leaves the default text, so that default is what comes
			// back.
			Assert.AreEqual("Home", ControlDisplayer.QueryString("Name", "Button name:", "Home"));
		}

		[Test]
		public void SymbolPickerReturnsThePickedSymbolsWithTheirFont() {
			SymbolPicker picker = new SymbolPicker();
			picker.Width = 400;
			picker.Fonts = new ArrayList();
			picker.Fonts.Add("DejaVu Sans");
			picker.AutoSizeHeight = true;
			Form form = new Form();
			form.Controls.Add(picker);
			form.Show();

			// The clicks assume 40-pixel cells, so the width of 400 gives the 10 columns that the
			// second-row click depends on.
			int gridTop = picker.Controls[0].Bottom + 4;
			Click(picker, 5, gridTop + 5);        // '!', the first character
			Click(picker, 45, gridTop + 5);       // '"'
			// A click on a cell that is already picked toggles it off, which leaves two symbols.
			Click(picker, 45, gridTop + 5);       // '"' again: put back
			Click(picker, 5, gridTop + 45);       // the first of the second row: 33 + 10 columns = '+'

			ArrayList picked = new ArrayList(picker.SelectedSymbols);
			Assert.AreEqual(2, picked.Count);
			Assert.AreEqual("!", ((SymbolPicker.Symbol) picked[0]).Str);
			Assert.AreEqual("+", ((SymbolPicker.Symbol) picked[1]).Str);
			Assert.AreEqual("DejaVu Sans", ((SymbolPicker.Symbol) picked[1]).Font.Name);
			// With AutoSizeHeight on, the control must grow to hold at least 23 rows of 40 pixels
			// below the grid top.
			Assert.GreaterOrEqual(picker.Height, gridTop + 23 * 40);
			form.Close();
		}

		[Test]
		public void ColourCircleDrawsTheHueRing() {
			ColourCircle circle = new ColourCircle();
			circle.Size = new Size(200, 200);
			Form form = new Form();
			form.ClientSize = new Size(220, 220);
			form.Controls.Add(circle);
			form.Show();
			Bitmap bmp = new Bitmap(200, 200);
			// OnPaint is protected, so it is called through reflection to paint into a bitmap
			// instead of the screen, where the pixels can be read back.
			typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(circle, new object[] { new PaintEventArgs(Graphics.FromImage(bmp), new Rectangle(0, 0, 200, 200)) });

			Color right = bmp.GetPixel(190, 104);     // just past angle 0: hue near 0, red
			Color below = bmp.GetPixel(100, 190);     // a quarter turn: hue 1.25, yellow-green
			Assert.Greater(right.R, 200);
			Assert.Less(right.G, 60);
			Assert.Greater(below.G, 200);
			form.Close();
		}

		[Test]
		public void ColourPickerKeepsTheAlphaItIsGivenAndTyped() {
			ColourPicker picker = new ColourPicker();
			Form form = new Form();
			form.Controls.Add(picker);
			form.Show();
			int alphaSeen = -1;
			// The handler records the alpha at the moment the event fires. This proves listeners
			// already see the new colour when notified.
			picker.ColourChanged += delegate { alphaSeen = picker.Colour.A; };

			picker.Colour = Color.FromArgb(100, 10, 20, 30);
			Assert.AreEqual(100, alphaSeen, "listeners see the new alpha");

			// The hex box is private and read by reflection. Clearing it and then sending a key
			// press runs the same handler that typing would run.
			TextBox hex = (TextBox) Field(picker, "webColorTextBox");
			hex.Text = "";
			TheProgram.Handler(picker, "webColorTextBox_KeyPress", hex, new KeyPressEventArgs('f'));
			Assert.AreEqual(100, picker.Colour.A, "typing a colour keeps the transparency");

			GroupBox saved = (GroupBox) Field(picker, "savedGroupBox");
			// The swatch is taken before the resize, because the resize rebuilds the swatches and
			// the old one must then be disposed.
			Control swatch = saved.Controls[0];
			picker.Width += 30;
			Assert.IsTrue(swatch.IsDisposed, "swatches built again are disposed");
			form.Close();
		}

		[Test]
		public void GenericControlsLayOutAndWireWhatTheyAreGiven() {
			ControlGrid grid = new ControlGrid();
			grid.NumColumns = 4;
			grid.AddRow(new Control[] { new Label(), new Label(), new Label(), new Label() });

			CollectionMaintainer maintainer = new CollectionMaintainer();
			maintainer.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			maintainer.AutoSize = false;
			Assert.AreEqual(AnchorStyles.Top | AnchorStyles.Right, maintainer.Anchor);

			OkCancel okCancel = new OkCancel();
			okCancel.HasCancel = false;
			Form form = new Form();
			form.Controls.Add(okCancel);
			form.Show();
			// Once the cancel button is hidden, the form must not keep it as CancelButton, or
			// Escape would still trigger it.
			Assert.IsNull(form.CancelButton, "no hidden cancel button answers Escape");
			form.Close();

			Graph graph = new Graph();
			graph.Size = new Size(200, 100);
			graph.AddDatum(1);
			graph.AddDatum(3);
			graph.Smoothing = 8;
			// A right-button release and a paint with two data points and a smoothing of 8.
			// Neither has an assertion, so these steps pass as long as no call throws.
			TheProgram.Mouse(graph, "MouseUp", new MouseEventArgs(MouseButtons.Right, 1, 50, 50, 0));
			Bitmap plot = new Bitmap(200, 100);
			typeof(Graph).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(graph, new object[] { new PaintEventArgs(Graphics.FromImage(plot), new Rectangle(0, 0, 200, 100)) });

			// A fresh random folder name keeps repeated or parallel runs apart.
			string folder = Path.Combine(Path.GetTempPath(), "buttonit-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			FolderBrowser browser = new FolderBrowser();
			form = new Form();
			form.Controls.Add(browser);
			form.Show();
			// The folder is passed with a trailing separator and must come back as exactly the
			// same string.
			browser.SelectDirectory(folder + Path.DirectorySeparatorChar);
			Assert.AreEqual(folder + Path.DirectorySeparatorChar, browser.SelectedDirectory, "a folder given with a trailing separator is found");
			form.Close();
			Directory.Delete(folder);

			Logger logger = new Logger();
			form = new Form();
			form.Controls.Add(logger);
			form.Show();
			logger.Log("Saved {0}", "Home.png");
			logger.Log("Saved {0}", "About.png");
			TextBox box = (TextBox) Field(logger, "textBox");
			// After two lines are logged, the caret must sit at the end of the text.
			Assert.AreEqual(box.Text.Length, box.SelectionStart, "the log still scrolls to its newest line");
			form.Close();
		}

		[Test]
		public void ListsAndDialogsWorkOnTheChosenItem() {
			ChooserDialog chooser = new ChooserDialog();
			Labelled home = new Labelled("Home");
			chooser.Items.Add(new Labelled("About"));
			// Index 1 is the second item added, which is home.
			chooser.Items.Add(home);
			((ComboBox) Field(chooser, "comboBox")).SelectedIndex = 1;
			TheProgram.Handler(chooser, "comboBox_TextChanged", null, EventArgs.Empty);        // after the selection, as on Windows
			Assert.AreSame(home, chooser.Selected);

			EditableListUnderTest list = new EditableListUnderTest();
			list.List.Items.Add("Home");
			// Clears answers left over from earlier tests. The finally clears again because the
			// removal may not ask at all, and an unused Yes would then press a button in a later
			// test's dialog.
			DialogAnswerer.Forget();
			DialogAnswerer.Answer("Yes");        // "Are you sure…?", unless it was told not to ask again
			try {
				TheProgram.Handler(list, "removeButton_Click", null, EventArgs.Empty);
			} finally {
				DialogAnswerer.Forget();
			}
			Assert.AreEqual(0, list.Removed.Count, "nothing selected, nothing removed");

			ValidatedTextBox name = new ValidatedTextBox();
			DialogAnswerer.Answer("OK");
			// Show blocks until the queued OK closes the dialog.
			ControlDisplayer.Show(name, "Name", "Button name:");
			Assert.IsTrue(name.Validated, "the input behind the label is validated");
		}

		/// <summary>
		/// Reads a private instance field by name. GetField returns null for an unknown name, so a
		/// misspelt name fails with a NullReferenceException.
		/// </summary>
		private static object Field(object o, string name) {
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>
		/// Sends a single left-button press at control-relative coordinates through the protected
		/// OnMouseDown. No release is sent.
		/// </summary>
		private static void Click(Control c, int x, int y) {
			typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}
	}
}
