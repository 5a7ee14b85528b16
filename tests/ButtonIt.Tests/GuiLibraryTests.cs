using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DalvaLor.GUI.ColourControls;
using DalvaLor.GUI.FontControls;
using DalvaLor.GUI.GenericControls.Dialogs;
using NUnit.Framework;

namespace ButtonIt.Tests {
	[TestFixture, Apartment(System.Threading.ApartmentState.STA)]
	public class GuiLibraryTests {
		[Test]
		public void ConfirmDialogAnswerReachesTheCaller() {
			DialogAnswerer.Answer("Yes");
			Assert.IsTrue(ConfirmDialog.Show("Remove this group?", "removeGroup"));
			DialogAnswerer.Answer("No");
			Assert.IsFalse(ConfirmDialog.Show("Remove this group?", "removeGroup"));
		}

		[Test]
		public void QueryStringLaysOutItsLabelAndBoxAndReturnsTheText() {
			DialogAnswerer.Answer("OK");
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

			int gridTop = picker.Controls[0].Bottom + 4;
			Click(picker, 5, gridTop + 5);        // '!', the first character
			Click(picker, 45, gridTop + 5);       // '"'
			Click(picker, 45, gridTop + 5);       // '"' again: put back
			Click(picker, 5, gridTop + 45);       // the first of the second row: 33 + 10 columns = '+'

			ArrayList picked = new ArrayList(picker.SelectedSymbols);
			Assert.AreEqual(2, picked.Count);
			Assert.AreEqual("!", ((SymbolPicker.Symbol) picked[0]).Str);
			Assert.AreEqual("+", ((SymbolPicker.Symbol) picked[1]).Str);
			Assert.AreEqual("DejaVu Sans", ((SymbolPicker.Symbol) picked[1]).Font.Name);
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
			typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(circle, new object[] { new PaintEventArgs(Graphics.FromImage(bmp), new Rectangle(0, 0, 200, 200)) });

			Color right = bmp.GetPixel(190, 104);     // just past angle 0: hue near 0, red
			Color below = bmp.GetPixel(100, 190);     // a quarter turn: hue 1.25, yellow-green
			Assert.Greater(right.R, 200);
			Assert.Less(right.G, 60);
			Assert.Greater(below.G, 200);
			form.Close();
		}

		private static void Click(Control c, int x, int y) {
			typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}
	}
}
