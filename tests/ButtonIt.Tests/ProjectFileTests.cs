/*
 * Tests how a project is kept and edited. A StdSettings subclass is saved to a file and loaded
 * back through StdSettings.Instance. Property diffs are computed between two objects and applied
 * to the base, and a diff-based command is undone and redone on an UndoStack. PartsSample marks
 * its parts and lists DiffRecursable, and the Part subclasses let a diff carry a change of type as
 * well as of value. Temporary folders with random names hold the written files and are deleted
 * afterwards.
 */
using System;
using System.Collections;
using System.IO;
using DalvaLor.Frameworks.ApplicationLib;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.Misc.Utilities;
using NUnit.Framework;

namespace ButtonIt.Tests {
	/// <summary>
	/// A small project as the program keeps one: StdSettings with a nested object and a list.
	/// </summary>
	[Serializable]
	[PostDeserialise("Loaded")]
	public class SampleProject : StdSettings {
		private string title = "Home";
		private int width = 100;
		private ArrayList names = new ArrayList();
		private ImageFromDisk background;
		/// <summary>
		/// Not serialised, so the flag can only be true on the loaded copy if Loaded set it there.
		/// </summary>
		[System.NonSerialized]
		public bool postDeserialiseRan;

		public string Title { get { return title; } set { title = value; } }
		public int Width { get { return width; } set { width = value; } }
		public ArrayList Names { get { return names; } }
		public ImageFromDisk Background { get { return background; } set { background = value; } }

		public void Loaded() {
			postDeserialiseRan = true;
		}
	}

	[Serializable]
	public class Part {
		private int size;
		public int Size { get { return size; } set { size = value; } }
	}

	[Serializable]
	public class RoundPart : Part {
	}

	[Serializable]
	public class SquarePart : Part {
	}

	/// <summary>
	/// A style-like object with recursable parts and lists, as variations diff them.
	/// </summary>
	[Serializable]
	public class PartsSample {
		/// <summary>
		/// Both parts default to RoundPart, so the test's switch to SquarePart is a type change
		/// that the diff must keep.
		/// </summary>
		private Part first = new RoundPart();
		private Part second = new RoundPart();
		private ArrayList numbers = new ArrayList();
		private ArrayList names = new ArrayList();
		private ArrayList parts = new ArrayList();
		/// <summary>
		/// Null in the original, so applying the diff must create the list from nothing.
		/// </summary>
		private ArrayList extra;
		/// <summary>
		/// Not DiffRecursable. The test checks that a change to null still carries over.
		/// </summary>
		private object tag;

		[DiffRecursable] public Part First { get { return first; } set { first = value; } }
		[DiffRecursable] public Part Second { get { return second; } set { second = value; } }
		[DiffRecursable] public ArrayList Numbers { get { return numbers; } set { numbers = value; } }
		[DiffRecursable] public ArrayList Names { get { return names; } set { names = value; } }
		[DiffRecursable] public ArrayList Parts { get { return parts; } set { parts = value; } }
		[DiffRecursable] public ArrayList Extra { get { return extra; } set { extra = value; } }
		public object Tag { get { return tag; } set { tag = value; } }
	}

	/// <summary>
	/// Only makes the change. The test expects the undo stack to restore the earlier title on undo
	/// and set it again on redo.
	/// </summary>
	public class RenameCommand : DiffUndoCommand {
		private string newTitle;
		public RenameCommand(string newTitle) : base("Rename") {
			this.newTitle = newTitle;
		}
		public override void ActualExecute(StdSettings settings) {
			((SampleProject)settings).Title = newTitle;
		}
	}

	[TestFixture]
	public class ProjectFileTests {
		[Test]
		public void SavedProjectOpensAgainEqualAndRunsPostDeserialise() {
			string dir = Path.Combine(Path.GetTempPath(), "buttonit-" + Guid.NewGuid());
			Directory.CreateDirectory(dir);
			string imageFile = Path.Combine(dir, "back.png");
			// A real 3x2 image on disk, so the size read back after loading shows the image was
			// reached again.
			new System.Drawing.Bitmap(3, 2).Save(imageFile);
			SampleProject project = new SampleProject();
			project.Title = "Products";
			project.Names.Add("About");
			project.Background = new ImageFromDisk(imageFile);
			string file = Path.Combine(dir, "project.btn");

			Serialize.Save(project, file);
			// Load gives nothing back, so the result is read from StdSettings.Instance.
			StdSettings.Load(file);

			SampleProject loaded = (SampleProject)StdSettings.Instance;
			Assert.AreNotSame(project, loaded);
			Assert.AreEqual("Products", loaded.Title);
			// Width was never set, so the default of 100 must survive the round trip.
			Assert.AreEqual(100, loaded.Width);
			Assert.AreEqual(new object[] { "About" }, loaded.Names.ToArray());
			Assert.AreEqual(new System.Drawing.Size(3, 2), loaded.Background.Image.Size);
			Assert.IsTrue(loaded.postDeserialiseRan);
			Directory.Delete(dir, true);
		}

		[Test]
		public void PropertyDiffAppliedToTheBaseGivesTheModifiedObject() {
			SampleProject original = new SampleProject();
			// A deep copy, so the two objects differ only by the changes made below.
			SampleProject modified = (SampleProject)ObjUtils.DeepCopy(original);
			modified.Title = "Contact";
			modified.Width = 140;

			SampleProject result = (SampleProject)Differ.ApplyDiff(Differ.PropertyDiff(original, modified), original);

			Assert.AreEqual("Contact", result.Title);
			Assert.AreEqual(140, result.Width);
			// The base keeps its title, so ApplyDiff builds a new object instead of changing its
			// argument.
			Assert.AreEqual("Home", original.Title);
		}

		[Test]
		public void PropertyDiffKeepsListValuesNullsAndEachTypeChange() {
			PartsSample original = new PartsSample();
			original.Numbers.Add(1);
			original.Numbers.Add(2);
			original.Names.Add(null);
			original.Names.Add("About");
			original.Tag = "Home";
			PartsSample modified = (PartsSample)ObjUtils.DeepCopy(original);
			modified.Numbers[1] = 3;
			modified.Names[0] = "Links";
			modified.Tag = null;
			modified.Extra = new ArrayList(new object[] { 7 });
			modified.First = new SquarePart();
			modified.First.Size = 5;
			modified.Second = new SquarePart();
			modified.Second.Size = 9;
			modified.Parts.Add(new RoundPart());

			Differ.DiffNode diff = Differ.PropertyDiff(original, modified);
			PartsSample result = (PartsSample)Differ.ApplyDiff(diff, original);
			// The same diff is applied twice to the same base. The two results must not share the
			// added part, and neither may share it with the modified object.
			PartsSample other = (PartsSample)Differ.ApplyDiff(diff, original);

			Assert.AreEqual(new object[] { 1, 3 }, result.Numbers.ToArray());
			Assert.AreEqual(new object[] { "Links", "About" }, result.Names.ToArray());
			Assert.IsNull(result.Tag);
			Assert.AreEqual(new object[] { 7 }, result.Extra.ToArray());
			Assert.IsInstanceOf(typeof(SquarePart), result.First);
			Assert.AreEqual(5, result.First.Size);
			Assert.AreEqual(9, result.Second.Size);
			Assert.AreNotSame(modified.Parts[0], result.Parts[0]);
			Assert.AreNotSame(result.Parts[0], other.Parts[0]);
		}

		[Test]
		public void CommandIsUndoneAndRedone() {
			UndoStack stack = new UndoStack(30);
			StdSettings settings = new SampleProject();
			RenameCommand rename = new RenameCommand("Links");
			// The command runs first and is then handed to the stack, so Undo has a change to
			// reverse.
			rename.Execute(settings);
			stack.Do(rename);

			stack.Undo(ref settings);
			Assert.AreEqual("Home", ((SampleProject)settings).Title);
			Assert.AreSame(rename, stack.NextRedo);

			stack.Redo(ref settings);
			Assert.AreEqual("Links", ((SampleProject)settings).Title);
			// Redo consumes the only redoable command, leaving none.
			Assert.AreEqual(0, stack.RedoCount);
		}
	}
}
