/*
 * Drives the button editor end to end through its own controls and commands. TheProgram.Form
 * starts one shared Form1 on first use, and every test reaches controls by name, raises mouse, key
 * and handler calls by reflection, then checks AllSettings.Instance or the files written. All
 * tests share that form and the settings it edits, so buttons, groups and instances from one test
 * stay for the next; tests compare counts against a value read first, or look up the items they
 * placed themselves. Dialog answers are given to DialogAnswerer before the call that raises the
 * dialog.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.Magic.Docking;
using DalvaLor.Apps.ButtonIt;
using DalvaLor.Apps.ButtonIt.Controls;
using DalvaLor.Apps.ButtonIt.Dialogs;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using DalvaLor.Apps.ButtonIt.Styles;
using ListOfImages = DalvaLor.GUI.GenericControls.Controls.ListOfImages;
using ImageButton = DalvaLor.GUI.GenericControls.Controls.ImageButton;
using Presets = DalvaLor.GUI.GenericControls.Controls.Presets;
using DalvaLor.Frameworks.ApplicationLib;
using DalvaLor.GUI.RadControls;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.Misc.Utilities;
using NUnit.Framework;

namespace ButtonIt.Tests {
	/// <summary>
	/// The program started as Main starts it, once for all the tests here, in a folder of its own.
	/// </summary>
	public class TheProgram {
		/// <summary>
		/// Null until Form is first read; after that, every test gets this same instance.
		/// </summary>
		private static Form1 form;
		/// <summary>
		/// Set only inside the first Form read, so tests that use it (NewFolder, the save tests)
		/// must read Form first.
		/// </summary>
		public static string WorkDir;

		public static Form1 Form {
			get {
				if (form == null) {
					// The program opens the project named by its first command-line argument. Under
					// the test agent that argument is the agent's id, so a blank project is saved
					// under that name first.
					string projectArg = Path.Combine(Directory.GetCurrentDirectory(), Environment.GetCommandLineArgs()[1]);
					Serialize.Save(new AllSettings(), projectArg);
					// Registered before Form1 is constructed, because the project file written on
					// the line above is read during construction.
					Serialize.AddBinderMapping("ButtonIt.GlobalSettings+EnclosedStringCollection", "ButtonIt", typeof(EnclosedStringCollection));
					Serialize.AddBinderMapping("ButtonIt.GlobalSettings+EnclosedString", "ButtonIt", typeof(EnclosedString));
					form = new Form1();
					// Deleted right after construction, so the file only has to exist while Form1
					// is built.
					File.Delete(projectArg);
					// A fresh GUID folder, made the current directory, so relative paths the
					// program uses resolve there and not in the agent's folder.
					WorkDir = Path.Combine(Path.GetTempPath(), "buttonit-" + Guid.NewGuid());
					Directory.CreateDirectory(WorkDir);
					Directory.SetCurrentDirectory(WorkDir);
					// Runs after the directory switch so its relative paths land in WorkDir.
					form.InitialiseDuringSplash();
					DialogAnswerer.Answer("OK");        // "Please Register!"
					form.Show();
					// Lets the shown form handle pending messages before tests read its controls.
					Application.DoEvents();
				}
				return form;
			}
		}

		public static Control Find(Control parent, string name) {
			// Searches all descendants and takes the first match; with no match the indexer
			// throws, so a renamed control fails at lookup.
			return parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Works the text box and Add button as a user would, then returns the last button of group
		/// "Default"; that is the new button only while Default is the group being added to.
		/// </summary>
		public static ButtonSpec AddButton(string text) {
			((TextBox) Find(Form, "buttonTextTextBox")).Text = text;
			((Button) Find(Form, "addButton")).PerformClick();
			Application.DoEvents();
			ButtonGroup group = AllSettings.Instance.GetButtonGroup("Default");
			return (ButtonSpec) group.Buttons[group.Buttons.Count - 1];
		}

		/// <summary>
		/// Looks one level under each top menu, strips ampersands so "&amp;Undo" matches "Undo",
		/// and returns the first item whose text starts with start, or null.
		/// </summary>
		public static MenuItem Menu(string start) {
			foreach (MenuItem top in Form.Menu.MenuItems) {
				foreach (MenuItem item in top.MenuItems) {
					if (item.Text.Replace("&", "").StartsWith(start)) {
						return item;
					}
				}
			}
			return null;
		}

		public static void Undo() {
			// Asserting first makes an empty history fail here rather than pass as a click that
			// did nothing.
			Assert.IsTrue(Menu("Undo").Enabled, "nothing to undo");
			Menu("Undo").PerformClick();
			Application.DoEvents();
		}

		public static void Mouse(Control c, string what, MouseEventArgs e) {
			// what names the handler without its prefix, so "MouseDown" calls OnMouseDown;
			// invoking the virtual base method through reflection still runs any override in c's
			// class.
			typeof(Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
		}

		/// <summary>
		/// Calls an event handler of o, or of one of its base classes, as its event would.
		/// </summary>
		public static void Handler(object o, string method, object sender, EventArgs e) {
			Type type = o.GetType();
			// Walks up the base types until one yields the named non-public method, since private
			// methods declared on a base class are not found through a derived type. If no type
			// has it, BaseType becomes null and the loop throws.
			while (type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance) == null) {
				type = type.BaseType;
			}
			type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { sender, e });
		}

		/// <summary>
		/// Returns the first non-label control in any of the layout's group boxes whose label reads
		/// label, or null; only direct children of each box are searched.
		/// </summary>
		public static Control Row(PropertyLayout layout, string label) {
			foreach (GroupBox box in layout.GroupBoxes.Values) {
				foreach (Control c in box.Controls) {
					if (!(c is Label) && layout.Label(c).Text == label) {
						return c;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Gives the tests the style editor's docking manager.
	/// </summary>
	public class StyleEditorUnderTest : DockingStyleEditor {
		/// <summary>
		/// Exposes the inherited _manager field to tests.
		/// </summary>
		public DockingManager Manager {
			get { return _manager; }
		}
	}

	/// <summary>
	/// Windows Forms controls and dialogs need a single-threaded apartment.
	/// </summary>
	[TestFixture, Apartment(System.Threading.ApartmentState.STA)]
	public class ButtonItTests {
		[Test]
		public void AddingAButtonPutsItsImageInTheGroupList() {
			Form1 form = TheProgram.Form;
			// Read first because earlier tests may already have added items to the shared list.
			int before = form.CurrentGroupLoi.Items.Count;

			ButtonSpec spec = TheProgram.AddButton("Home");

			Assert.AreEqual(before + 1, form.CurrentGroupLoi.Items.Count);
			// The appended item sits at index before, the old count.
			ListOfImages.Item item = (ListOfImages.Item) form.CurrentGroupLoi.Items[before];
			Assert.AreSame(spec, item.Token);
			// Checks a rendered image of real width is attached, not just an entry.
			Assert.Greater(item.imageOb.GetImage().Width, 10);
			Assert.AreEqual("Home", spec.Text);
		}

		[Test]
		public void SavedProjectOpensAgainWithItsButtonsAndNewAndOpenStartAFreshHistory() {
			Form1 form = TheProgram.Form;
			TheProgram.AddButton("Links");
			// Places Default's first button so the saved project holds at least one instance.
			form.LayoutControl.AddInstance(AllSettings.Instance.GetButtonGroup("Default").Buttons[0] as ButtonSpec, new Point(5, 60));
			string file = Path.Combine(TheProgram.WorkDir, "saved.btn");
			int buttons = AllSettings.Instance.GetButtonGroup("Default").Buttons.Count;
			int instances = AllSettings.Instance.ButtonInstances.Count;
			Type styleType = AllSettings.Instance.Style.GetType();

			Serialize.Save(AllSettings.Instance, file);
			DialogAnswerer.Answer("Yes");        // "You have unsaved changes…"
			// OpenFile is non-public, so it is called by reflection on the form's application
			// object.
			MethodInfo openFile = typeof(StdApplication).GetMethod("OpenFile", BindingFlags.NonPublic | BindingFlags.Instance);
			openFile.Invoke(form.App, new object[] { file });
			// Read after OpenFile; the assertions below treat this as the project just loaded.
			AllSettings loaded = AllSettings.Instance;

			Assert.AreEqual(buttons, loaded.GetButtonGroup("Default").Buttons.Count);
			Assert.AreEqual(instances, loaded.ButtonInstances.Count);
			// buttons - 1 picks the last button, which is "Links" since it was added last before
			// saving.
			Assert.AreEqual("Links", ((ButtonSpec) loaded.GetButtonGroup("Default").Buttons[buttons - 1]).Text);
			Assert.AreEqual(styleType, loaded.Style.GetType());
			Assert.AreEqual("Button It! - " + file, form.Text);
			// Opening a file leaves nothing to undo or redo.
			Assert.IsFalse(TheProgram.Menu("Undo").Enabled);
			Assert.IsFalse(TheProgram.Menu("Redo").Enabled);

			string broken = Path.Combine(TheProgram.WorkDir, "broken.btn");
			File.WriteAllText(broken, "not a project");
			// Reflection wraps whatever OpenFile throws in TargetInvocationException.
			Assert.Throws(typeof(TargetInvocationException), delegate {
				openFile.Invoke(form.App, new object[] { broken });
			});
			// A failed open must leave the stored file name at the last good file.
			Assert.AreEqual(file, typeof(StdApplication).GetField("fileName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form.App), "Save still writes the open document's own file");

			// The added button makes the project unsaved, so New asks the question answered next,
			// and afterwards the title drops the file name.
			TheProgram.AddButton("Contact");
			DialogAnswerer.Answer("Yes");        // "You have unsaved changes…"
			TheProgram.Menu("New").PerformClick();
			Assert.AreEqual("Button It!", form.Text);
			Assert.IsFalse(TheProgram.Menu("Undo").Enabled);
		}

		[Test]
		public void MainPanelChangeIsOneUndoableCommand() {
			Form1 form = TheProgram.Form;
			PropertyLayout panel = (PropertyLayout) TheProgram.Find(form, "propertyLayout");
			// The test flips whatever value is current, so it holds whatever earlier tests left.
			bool tiled = AllSettings.Instance.TileBackground;

			((CheckBox) TheProgram.Row(panel, "Tile Background")).Checked = !tiled;
			Assert.AreEqual(!tiled, AllSettings.Instance.TileBackground);

			TheProgram.Undo();
			Assert.AreEqual(tiled, AllSettings.Instance.TileBackground);
			Assert.AreEqual(tiled, ((CheckBox) TheProgram.Row(panel, "Tile Background")).Checked, "the panel is rebuilt after undo");
		}

		[Test]
		public void GroupPanelChangesTheGroup() {
			Form1 form = TheProgram.Form;
			// Found by name as a plain Windows Forms TabControl.
			TabControl groups = (TabControl) TheProgram.Find(form, "groupsTabControl");
			// Searched only in the selected tab, taken to be the Default group's page.
			PropertyLayout panel = (PropertyLayout) TheProgram.Find(groups.SelectedTab, "groupPropertyLayout");
			bool centred = AllSettings.Instance.GetButtonGroup("Default").Centred;

			((CheckBox) TheProgram.Row(panel, "Centred")).Checked = !centred;
			Assert.AreEqual(!centred, AllSettings.Instance.GetButtonGroup("Default").Centred);

			TheProgram.Undo();
			Assert.AreEqual(centred, AllSettings.Instance.GetButtonGroup("Default").Centred);
		}

		[Test]
		public void RemovingAGroupRemovesItsOwnPlacedButtons() {
			Form1 form = TheProgram.Form;
			ButtonGroup home = AllSettings.Instance.GetButtonGroup("Default");
			// Kept by Id so it can be looked up after the removal.
			ButtonInstance kept = form.LayoutControl.AddInstance(TheProgram.AddButton("Home"), new Point(5, 5));
			form.App.ExecuteCommand(new DalvaLor.Apps.ButtonIt.Commands.AddGroupCommand("Shop"));
			TheProgram.AddButton("Cart");
			ButtonGroup shop = AllSettings.Instance.GetButtonGroup("Shop");
			form.LayoutControl.AddInstance((ButtonSpec) shop.Buttons[0], new Point(5, 50));
			// Switching back to Default keeps Shop from being the current group when it is
			// removed.
			form.CurrentGroup = AllSettings.Instance.GetButtonGroup("Default");

			form.App.ExecuteCommand(new DalvaLor.Apps.ButtonIt.Commands.RemoveGroupCommand("Shop"));

			Assert.IsNull(AllSettings.Instance.GetButtonGroup("Shop"));
			Assert.IsNotNull(AllSettings.Instance.GetButtonInstance(kept.Id));
			// The old shop reference still lists its buttons after removal, so every remaining
			// instance can be checked against them.
			foreach (ButtonInstance instance in AllSettings.Instance.ButtonInstances) {
				Assert.IsFalse(shop.Buttons.Contains(instance.Spec), "no button of the removed group is left placed");
			}
			// An empty collection reports a null Spec.
			Assert.IsNull(new ButtonInstanceCollection().Spec);
		}

		[Test]
		public void StatesAndLayoutBearUseBeforeTheyHoldAnything() {
			// Both controls are new and hold no project data; the handler and the mouse move must
			// not throw on that empty state.
			ArbitraryBindingsControl states = new ArbitraryBindingsControl();
			DialogAnswerer.Answer("Yes");        // "Are you sure you want to remove this state?", if asked
			try {
				TheProgram.Handler(states, "removeStateButton_Click", null, EventArgs.Empty);
			} finally {
				// In finally so it runs even when the handler throws or asks nothing.
				DialogAnswerer.Forget();
			}

			TheProgram.Mouse(new LayoutControl(), "MouseMove", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 0));
		}

		[Test]
		public void StylePiecesRenderFromTheirPlainSettings() {
			// A unique temp name keeps parallel or repeated runs from sharing the texture file.
			string texture = Path.Combine(Path.GetTempPath(), "buttonit-" + Guid.NewGuid() + ".png");
			new Bitmap(8, 8).Save(texture);
			BrushFactory fill = new BrushFactory();
			fill.Texture = new ImageFromDisk(texture);
			// An 8x8 texture asked for a 20x10 brush.
			Assert.IsNotNull(fill.GetBrush(new Size(20, 10)), "a new factory draws its texture at full size");
			// A zero-size rectangle must still give a brush.
			Assert.IsNotNull(fill.GetBrush(Rectangle.Empty));
			File.Delete(texture);

			Bitmap canvas = new Bitmap(30, 30);
			System.Drawing.Drawing2D.GraphicsPath content = new System.Drawing.Drawing2D.GraphicsPath();
			content.AddRectangle(new Rectangle(10, 10, 10, 10));
			// Canvas starts fully transparent, so any alpha above zero comes from the shadow.
			new DropShadowRenderer().PreRender(Graphics.FromImage(canvas), content);
			// (11,11) lies inside the 10..20 content square; (21,21) is just past its lower right
			// corner.
			Assert.AreEqual(0, canvas.GetPixel(11, 11).A, "no shadow under the content itself");
			Assert.Greater(canvas.GetPixel(21, 21).A, 0);

			ShapeStyle shape = new ShapeStyle();
			shape.ScaleBevel = true;
			// A bevel of 100 on a 10x10 image, far wider than the image itself.
			shape.BevelWidth = 100;
			Assert.IsNotNull(shape.MakeBumpMap(new Bitmap(10, 10)));
		}

		/// <summary>
		/// One spec placed twice, 90 pixels apart vertically; ModelChanged tells the drag assistant
		/// about the new instances before any mouse call.
		/// </summary>
		private static ButtonInstance[] PlaceTwo(LayoutControl layout) {
			ButtonSpec spec = TheProgram.AddButton("Products");
			ButtonInstance first = layout.AddInstance(spec, new Point(10, 10));
			ButtonInstance second = layout.AddInstance(spec, new Point(10, 100));
			layout.DragDropAssistant.ModelChanged();
			return new ButtonInstance[] { first, second };
		}

		[Test]
		public void LayoutClickSelectsAndEmptySpaceClears() {
			LayoutControl layout = TheProgram.Form.LayoutControl;
			ButtonInstance[] placed = PlaceTwo(layout);
			DragDropAssistant dda = layout.DragDropAssistant;
			// Clears whatever earlier tests left selected.
			dda.ClearSelection();

			// (12,102) falls inside the second instance, placed at (10,100).
			TheProgram.Mouse(layout, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 12, 102, 0));
			TheProgram.Mouse(layout, "MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 12, 102, 0));
			Assert.AreSame(placed[1], dda.PrimarySelected);
			Assert.AreEqual(new object[] { placed[1] }, new ArrayList(dda.Selected).ToArray());

			// Adding makes the added instance primary while both stay selected.
			dda.AddToSelection(placed[0]);
			Assert.AreSame(placed[0], dda.PrimarySelected);
			Assert.AreEqual(2, dda.Selected.Count);

			// (600,340) is taken as empty space; a press there alone clears the selection.
			TheProgram.Mouse(layout, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 600, 340, 0));
			Assert.AreEqual(0, dda.Selected.Count);
			Assert.IsNull(dda.PrimarySelected);
		}

		[Test]
		public void LayoutDragIsOneUndoableMove() {
			LayoutControl layout = TheProgram.Form.LayoutControl;
			ButtonInstance[] placed = PlaceTwo(layout);
			layout.DragDropAssistant.Select(placed[0]);
			layout.DragDropAssistant.AddToSelection(placed[1]);

			// Press at (12,12) and release at (42,32) give an offset of (30,20): (10,10) becomes
			// (40,30) and (10,100) becomes (40,120). The middle move at (20,15) adds no step of
			// its own, so one Undo restores both.
			TheProgram.Mouse(layout, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 12, 12, 0));
			TheProgram.Mouse(layout, "MouseMove", new MouseEventArgs(MouseButtons.Left, 0, 20, 15, 0));
			TheProgram.Mouse(layout, "MouseMove", new MouseEventArgs(MouseButtons.Left, 0, 42, 32, 0));
			TheProgram.Mouse(layout, "MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 42, 32, 0));

			Assert.AreEqual(new Point(40, 30), AllSettings.Instance.GetButtonInstance(placed[0].Id).Where);
			Assert.AreEqual(new Point(40, 120), AllSettings.Instance.GetButtonInstance(placed[1].Id).Where);

			TheProgram.Undo();
			Assert.AreEqual(new Point(10, 10), AllSettings.Instance.GetButtonInstance(placed[0].Id).Where);
			Assert.AreEqual(new Point(10, 100), AllSettings.Instance.GetButtonInstance(placed[1].Id).Where);
			Size parent = layout.Parent.ClientSize;
			Assert.IsTrue(layout.Width >= parent.Width && layout.Height >= parent.Height, "the canvas covers its panel");

			TheProgram.Mouse(layout, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 12, 12, 0));
			// Moving by parent.Width pushes the first button past the panel's right edge.
			TheProgram.Mouse(layout, "MouseMove", new MouseEventArgs(MouseButtons.Left, 0, parent.Width + 12, 12, 0));
			TheProgram.Mouse(layout, "MouseUp", new MouseEventArgs(MouseButtons.Left, 1, parent.Width + 12, 12, 0));
			Rectangle moved = layout.NormalRectangle(AllSettings.Instance.GetButtonInstance(placed[0].Id));
			Assert.Greater(moved.Right, parent.Width);
			Assert.GreaterOrEqual(layout.Width, moved.Right, "the canvas grows to hold a button dragged past its edge");
		}

		[Test]
		public void LayoutDeleteKeyRemovesOnlyTheSelection() {
			LayoutControl layout = TheProgram.Form.LayoutControl;
			ButtonInstance[] placed = PlaceTwo(layout);
			int before = AllSettings.Instance.ButtonInstances.Count;
			layout.DragDropAssistant.Select(placed[1]);

			// Raises the key through Control's protected OnKeyDown with Delete, as a key press on
			// the layout would.
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(layout, new object[] { new KeyEventArgs(Keys.Delete) });

			Assert.AreEqual(before - 1, AllSettings.Instance.ButtonInstances.Count);
			Assert.IsNull(AllSettings.Instance.GetButtonInstance(placed[1].Id));
			Assert.IsNotNull(AllSettings.Instance.GetButtonInstance(placed[0].Id));
			Assert.AreEqual(0, layout.DragDropAssistant.Selected.Count);
		}

		[Test]
		public void StyleEditorDocksGroupsAsTabsAndRestoresASavedLayout() {
			// Read only for its side effect of starting the shared program.
			TheProgram.Form.ToString();
			StyleEditorUnderTest editor = new StyleEditorUnderTest();
			editor.Style = AllSettings.Instance.Style;
			editor.Show();
			Application.DoEvents();
			DockingManager manager = editor.Manager;
			Content misc = manager.Contents["Misc"];
			Content preview = manager.Contents["Preview"];
			// Misc docks right, and Preview joins its window.
			Assert.AreEqual(State.DockRight, misc.ParentWindowContent.State);
			Assert.AreSame(misc.ParentWindowContent, preview.ParentWindowContent, "added to the window of the last content");
			// Every content is either a tab page of that window or counted hidden.
			Assert.AreEqual(manager.Contents.Count, ((WindowContentTabbed) misc.ParentWindowContent).TabControl.TabPages.Count
				+ HiddenCount(manager));

			ArrayList hiding = new ArrayList();
			// Records each content whose hiding is announced, in order.
			manager.ContentHiding += delegate(Content c, CancelEventArgs cea) { hiding.Add(c); };
			string file = Path.Combine(TheProgram.WorkDir, "layout.txt");
			// Saved while Misc is shown, so loading it back must show Misc again.
			manager.SaveConfigToFile(file);
			manager.HideContent(misc);
			Assert.AreEqual(new object[] { misc }, hiding.ToArray());
			Assert.IsFalse(misc.IsFront);

			manager.LoadConfigFromFile(file);
			// Misc's control is back on a tab page of its window's tab strip.
			Assert.IsTrue(((WindowContentTabbed) misc.ParentWindowContent).TabControl.TabPages.Contains(misc.Control.Parent as TabPage));
			editor.Close();
		}

		/// <summary>
		/// Counts contents whose control is not on a tab page of its parent window; each parent
		/// window is cast to WindowContentTabbed, which throws for any other kind.
		/// </summary>
		private static int HiddenCount(DockingManager manager) {
			int hidden = 0;
			foreach (Content c in manager.Contents) {
				if (!((WindowContentTabbed) c.ParentWindowContent).TabControl.TabPages.Contains(c.Control.Parent as TabPage)) {
					hidden++;
				}
			}
			return hidden;
		}

		private static string NewFolder() {
			// A new GUID folder under WorkDir, so each export test sees only its own files.
			string dir = Path.Combine(TheProgram.WorkDir, Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			return dir;
		}

		[Test]
		public void GenerateButtonsWritesEveryStateInsideTheChosenFolder() {
			Form1 form = TheProgram.Form;
			ButtonSpec spec = TheProgram.AddButton("Contact");
			string dir = NewFolder();

			// Answers are given in the order the dialogs appear.
			DialogAnswerer.Answer("OK", "Yes");        // "Please Register!", the transparency warning
			form.SaveImages(dir, false);

			// Each state is written as BaseFileName-StateName.png.
			foreach (DalvaLor.Apps.ButtonIt.ProjectClasses.ButtonState state in AllSettings.Instance.ButtonStates) {
				Assert.IsTrue(File.Exists(Path.Combine(dir, spec.BaseFileName + "-" + state.Name + ".png")), state.Name);
			}
			// No PNG may land in the chosen folder's parent, WorkDir.
			Assert.AreEqual(0, Directory.GetFiles(Path.GetDirectoryName(dir), "*.png").Length);
		}

		[Test]
		public void SaveHtmlWritesPagesScriptAndStateImagesInsideTheChosenFolder() {
			Form1 form = TheProgram.Form;
			LayoutControl layout = form.LayoutControl;
			PlaceTwo(layout);
			string dir = NewFolder();

			DialogAnswerer.Answer("OK", "Yes");        // "Please Register!", the transparency warning
			new HTMLWriter(layout).SaveHtml(form, dir, true);

			// SM.js sits at the folder root; each page at its RelativeUrl refers to it and to its
			// Unselected image under Images.
			Assert.IsTrue(File.Exists(Path.Combine(dir, "SM.js")));
			foreach (ButtonInstance bi in AllSettings.Instance.ButtonInstances) {
				string page = File.ReadAllText(Path.Combine(dir, bi.RelativeUrl));
				StringAssert.Contains("src=\"Images/" + bi.BaseFileName + "-Unselected.png\"", page);
				StringAssert.Contains("SM.js", page);
				// All four GuiState images of every instance must exist in Images.
				foreach (GuiState gs in new GuiState[] { GuiState.Unselected, GuiState.UnselectedMouseOver, GuiState.Selected, GuiState.SelectedMouseOver }) {
					Assert.IsTrue(File.Exists(Path.Combine(Path.Combine(dir, "Images"), bi.BaseFileName + "-" + gs + ".png")), bi.BaseFileName + gs);
				}
			}
			// The script's {extension} placeholder must have been replaced.
			StringAssert.DoesNotContain("{extension}", File.ReadAllText(Path.Combine(dir, "SM.js")));
		}

		[Test]
		public void StylePresetsListIsOwnerDrawnWithTheSampleImages() {
			Form1 form = TheProgram.Form;
			Control presets = TheProgram.Find(form, "stylePresets");
			((TextBox) TheProgram.Find(presets, "saveNameTextBox")).Text = "Plain";
			((Button) TheProgram.Find(presets, "saveButton")).PerformClick();
			ComboBox list = (ComboBox) TheProgram.Find(presets, "loadComboBox");
			// Variable owner-draw routes item measuring and drawing to the control's own handlers.
			Assert.AreEqual(DrawMode.OwnerDrawVariable, list.DrawMode);

			// Item height starts at 1; the handler must set it to the sample's height.
			MeasureItemEventArgs e = new MeasureItemEventArgs(list.CreateGraphics(), list.Items.IndexOf("Plain"), 1);
			typeof(ComboBox).GetMethod("OnMeasureItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { e });

			// The saved preset holds the current style, so its sample should match this one.
			Bitmap sample = AllSettings.Instance.Style.MakeSampleImage(false, Color.Transparent);
			Assert.AreEqual(sample.Height, e.ItemHeight);

			// Two rows tall and transparent; the item is drawn into the second row only.
			Bitmap dropDown = new Bitmap(sample.Width, 2 * sample.Height);
			Rectangle secondRow = new Rectangle(0, sample.Height, sample.Width, sample.Height);
			DrawItemEventArgs draw = new DrawItemEventArgs(Graphics.FromImage(dropDown), list.Font, secondRow, list.Items.IndexOf("Plain"), DrawItemState.None);
			typeof(ComboBox).GetMethod("OnDrawItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { draw });
			Point middle = new Point(sample.Width / 2, sample.Height / 2);
			Assert.AreEqual(sample.GetPixel(middle.X, middle.Y), dropDown.GetPixel(middle.X, sample.Height + middle.Y), "drawn in its own row");
			// The first row's middle pixel keeps the new bitmap's zero alpha.
			Assert.AreEqual(0, dropDown.GetPixel(middle.X, middle.Y).A, "the row above stays as it was");

			// The program started again finds the preset on disk; Delete removes it from the list.
			Presets restarted = new Presets();
			// Assigned twice, first another presets' object, so switching objects makes the list
			// be read again from disk.
			restarted.Presetable = ((Presets) TheProgram.Find(form, "buttonSetPresets")).Presetable;
			restarted.Presetable = ((Presets) presets).Presetable;
			ComboBox restartedList = (ComboBox) TheProgram.Find(restarted, "loadComboBox");
			CollectionAssert.Contains(restartedList.Items, "Plain", "the list is read again for another object");
			restartedList.SelectedItem = "Plain";
			DialogAnswerer.Answer("Yes");        // "Really delete preset 'Plain'?"
			((Button) TheProgram.Find(restarted, "deleteButton")).PerformClick();
			CollectionAssert.DoesNotContain(restarted.PresetNames, "Plain");
		}

		[Test]
		public void ImageButtonsWithoutTheirArtAreSizedToTheirCaptions() {
			Control presets = TheProgram.Find(TheProgram.Form, "stylePresets");
			ImageButton load = (ImageButton) TheProgram.Find(presets, "loadButton");
			// This button has no image of its own, so its size must come from its caption.
			Assert.IsNull(load.NormalImage);

			Size text = load.CreateGraphics().MeasureString("Load", load.Font).ToSize();
			// Caption size plus 25 in width and 10 in height.
			Assert.AreEqual(new Size(text.Width + 25, text.Height + 10), load.Size);
		}
	}
}
