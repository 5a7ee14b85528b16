/*
 * Tests PropertyLayout, which builds one row per property of its selected object inside group
 * boxes keyed by category, along with the CollectionEditor and edit dialog built on it. Sheet
 * offers one property of each kind the rows cover: a bool, an enum, a string, and a list with a
 * factory and ordering. Its log receives entries from both the Tiled setter and the event
 * handlers, so a test can check the order of events against the write. Rows are found by the text
 * of their label, and input is simulated by setting the control's value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DalvaLor.GUI.RadControls;
using NUnit.Framework;

namespace ButtonIt.Tests {
	public enum Shade { Light, Dark }

	[Serializable]
	public class Sheet {
		private bool tiled;
		private Shade shade;
		private string title = "Home";
		private ArrayList names = new ArrayList();
		/// <summary>
		/// Shared by the Tiled setter and the tests' handlers, so one list shows their relative
		/// order.
		/// </summary>
		public ArrayList log = new ArrayList();

		[System.ComponentModel.Category("Layout")]
		public bool Tiled { get { return tiled; } set { log.Add("set Tiled"); tiled = value; } }
		[System.ComponentModel.Category("Layout")]
		public Shade Shade { get { return shade; } set { shade = value; } }
		public string Title { get { return title; } set { title = value; } }
		/// <summary>
		/// Names NewName as the factory for new items. The test expects the row's maintainer to
		/// call it and get "page".
		/// </summary>
		[ObjectFactory("NewName"), AllowOrdering]
		public ArrayList Names { get { return names; } set { names = value; } }

		public object NewName(CollectionMaintainer maintainer) {
			return "page";
		}
	}

	[TestFixture, Apartment(System.Threading.ApartmentState.STA)]
	public class PropertyLayoutTests {
		/// <summary>
		/// Searches every group box for a non-label control whose paired label has the given text.
		/// Returns null if none matches.
		/// </summary>
		private static Control Row(PropertyLayout layout, string label) {
			foreach (GroupBox box in layout.GroupBoxes.Values) {
				foreach (Control c in box.Controls) {
					if (!(c is Label) && layout.Label(c).Text == label) {
						return c;
					}
				}
			}
			return null;
		}

		[Test]
		public void CheckBoxRowRaisesChangingThenWritesThenChanged() {
			Sheet sheet = new Sheet();
			PropertyLayout layout = new PropertyLayout();
			layout.SelectedObject = sheet;
			layout.PropertyChanging += delegate(object s, PropertyLayout.PropertyChangingEventArgs e) {
				// Records the property name, the new value, and whether the instance is the sheet
				// itself rather than a copy.
				sheet.log.Add("changing " + e.Property.pi.Name + " " + e.NewVal + " on " + (e.Property.instance == sheet));
			};
			layout.PropertyChanged += delegate(object s, PropertyLayout.PropertyChangedEventArgs e) {
				sheet.log.Add("changed");
			};
			// Filling the panel when SelectedObject is set must raise no events.
			Assert.AreEqual(0, sheet.log.Count, "no events while the panel is filled");

			((CheckBox) Row(layout, "Tiled")).Checked = true;

			// Changing must come before the setter runs, and changed after it.
			Assert.AreEqual(new object[] { "changing Tiled True on True", "set Tiled", "changed" }, sheet.log.ToArray());
			Assert.IsTrue(sheet.Tiled);
			// The test expects the Layout group first and then Misc, which holds the properties
			// without a category.
			Assert.AreEqual(new string[] { "Layout", "Misc" }, new ArrayList(layout.GroupBoxes.Keys).ToArray(typeof(string)));
		}

		[Test]
		public void EnumRowWritesTheChosenValue() {
			Sheet sheet = new Sheet();
			PropertyLayout layout = new PropertyLayout();
			layout.SelectedObject = sheet;
			ComboBox combo = (ComboBox) Row(layout, "Shade");
			Assert.AreEqual(Shade.Light, combo.SelectedItem);

			combo.SelectedItem = Shade.Dark;

			Assert.AreEqual(Shade.Dark, sheet.Shade);
		}

		[Test]
		public void ReassigningTheSameObjectRebuildsThePanel() {
			Sheet sheet = new Sheet();
			PropertyLayout layout = new PropertyLayout();
			layout.SelectedObject = sheet;
			sheet.Title = "Contact";

			// Assigning the same object again must rebuild the rows, so the title changed directly
			// on the sheet shows up.
			layout.SelectedObject = sheet;

			Assert.AreEqual("Contact", Row(layout, "Title").Text);
		}

		[Test]
		public void CollectionRowGetsAMaintainerWithItsFactory() {
			Sheet sheet = new Sheet();
			sheet.Names.Add("home");
			PropertyLayout layout = new PropertyLayout();
			layout.SelectedObject = sheet;

			CollectionMaintainer maintainer = (CollectionMaintainer) Row(layout, "Names");

			Assert.AreEqual("page", maintainer.ObjectFactory(maintainer));
			Assert.IsTrue(maintainer.AllowOrdering);
			Assert.AreEqual(new object[] { "home" }, new ArrayList(maintainer.Collection).ToArray());
		}

		[Test]
		public void CollectionEditorRaisesChangingBeforeAnItemEdit() {
			CollectionEditor editor = new CollectionEditor();
			editor.EditedType = typeof(Sheet);
			Sheet sheet = new Sheet();
			editor.Collection = new ArrayList(new object[] { sheet });
			ArrayList events = new ArrayList();
			// The handlers read Tiled when they fire, which shows changing arrives before the
			// write and changed after it.
			editor.PropertyChanging += delegate { events.Add("changing, tiled " + sheet.Tiled); };
			editor.PropertyChanged += delegate { events.Add("changed, tiled " + sheet.Tiled); };
			editor.Show();
			PropertyLayout layout = (PropertyLayout) typeof(CollectionEditor).GetField("propertyLayout", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(editor);

			((CheckBox) Row(layout, "Tiled")).Checked = true;

			Assert.AreEqual(new object[] { "changing, tiled False", "changed, tiled True" }, events.ToArray());
			editor.Close();
		}

		[Test]
		public void EditUsingDialogCancelGivesBackTheUnchangedOriginal() {
			Sheet sheet = new Sheet();
			DialogAnswerer.Answer("Cancel");

			// Cancel must hand back the very instance passed in.
			object result = PropertyLayout.EditUsingDialog(sheet, "Edit");

			Assert.AreSame(sheet, result);
		}

		[Test]
		public void EditUsingDialogOkGivesBackTheEditedCopy() {
			Sheet sheet = new Sheet();
			DialogAnswerer.Answer("OK");

			Sheet result = (Sheet) PropertyLayout.EditUsingDialog(sheet, "Edit");

			// OK hands back a different object even when nothing was edited, so the dialog edits a
			// copy.
			Assert.AreNotSame(sheet, result);
			Assert.AreEqual("Home", result.Title);
		}
	}
}
