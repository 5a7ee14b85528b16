/*
 * Checks small library utilities one area per test: value-based sets and tuples, a property
 * comparer with nulls, iterator wrappers, pixel arrays for rectangles and indexed bitmaps, locks
 * on equal but distinct objects, command line errors, file spec matching and walking, and ResX
 * settings that reject a value. Labelled gives a sort key that may be null and serves as a value
 * that cannot be serialised. The tests that touch disk or a static setting restore or delete what
 * they changed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using DalvaLor.Collections;
using DalvaLor.Drawing.PixelUtils;
using DalvaLor.IO.IOUtils;
using DalvaLor.Misc.Utilities;
using DalvaLor.Threading.ThreadUtils;
using NUnit.Framework;

namespace ButtonIt.Tests {
	/// <summary>
	/// Not marked Serializable, which the ResX test relies on to make Set fail.
	/// </summary>
	public class Labelled {
		private object label;
		public Labelled(object label) {
			this.label = label;
		}
		public object Label { get { return label; } }
	}

	[TestFixture]
	public class UtilityTests {
		[Test]
		public void CollectionsHashSortAndIterateAsTheirItemsSay() {
			Hashtable bySet = new Hashtable();
			bySet[new Set(new object[] { "Home", "About" })] = 1;
			// Sets with the same items in a different order must hash and compare alike.
			Assert.IsTrue(bySet.ContainsKey(new Set(new object[] { "About", "Home" })), "equal sets hash alike");

			ArrayList items = new ArrayList(new object[] { new Labelled(null), new Labelled("b"), new Labelled(null) });
			// The nulls sort before "b", so "b" ends last.
			items.Sort(new PropertyComparer(typeof(Labelled), "Label"));
			Assert.AreEqual("b", ((Labelled)items[2]).Label);

			DalvaLor.Collections.Tuple withNull = new DalvaLor.Collections.Tuple("Home", null);
			Assert.AreEqual(withNull, new DalvaLor.Collections.Tuple("Home", null));
			// A null item prints as an empty entry.
			Assert.AreEqual("[Home, ]", withNull.ToString());

			ArrayList isolated = new ArrayList();
			foreach (object o in new IterIsolate(new IterReverse(new object[] { 1, 2, 3 }))) {
				isolated.Add(o);
			}
			Assert.AreEqual(new object[] { 3, 2, 1 }, isolated.ToArray());
		}

		[Test]
		public void PixelDataOfARectangleFollowsTheRows() {
			Bitmap argb = new Bitmap(4, 2, PixelFormat.Format32bppArgb);
			for (int x = 0; x < 4; x++) {
				argb.SetPixel(x, 0, Color.FromArgb(255, x, 0, 0));
				argb.SetPixel(x, 1, Color.FromArgb(255, x, 1, 0));
			}
			// The 2x2 rectangle comes back row by row. Index 2 is 1 * 2 + 0, the first pixel of
			// the second row, which is (0,1,0).
			int[] part = Pixels.PixData(argb, new Rectangle(0, 0, 2, 2));
			Assert.AreEqual(Color.FromArgb(255, 0, 1, 0).ToArgb(), part[2]);

			BitmapData locked;
			// Locking a 2x2 part and unlocking it unchanged must leave x 2, outside the part, as
			// it was.
			int[] data = Pixels.LockPixData(argb, new Rectangle(0, 0, 2, 2), ImageLockMode.ReadWrite, out locked);
			Pixels.UnlockPixData(argb, data, locked);
			Assert.AreEqual(Color.FromArgb(255, 2, 0, 0).ToArgb(), argb.GetPixel(2, 0).ToArgb(), "pixels outside the rectangle are kept");

			Bitmap indexed = new Bitmap(3, 2, PixelFormat.Format8bppIndexed);
			// Six bytes for a 3x2 image. Stored rows are padded to a multiple of four bytes, yet
			// the read must give back just the six packed bytes.
			Pixels.SetPixData(indexed, new byte[] { 1, 2, 3, 4, 5, 6 });
			Assert.AreEqual(new byte[] { 1, 2, 3, 4, 5, 6 }, Pixels.LockPixData8bpp(indexed, ImageLockMode.ReadOnly, out locked));
		}

		[Test]
		public void LocksOnEqualButDistinctObjectsAreSeparate() {
			// A static setting, saved and restored so other tests see it unchanged.
			bool assistance = Lock.ProvideAssistance;
			Lock.ProvideAssistance = true;
			// Two equal strings built separately, so they are distinct objects.
			string first = new string('x', 3);
			string second = new string('x', 3);
			try {
				IDisposable firstLock = Lock.Acquire(first);
				IDisposable secondLock = Lock.Acquire(second);
				// The monitor is held on the second object itself. Releasing it must leave the
				// first object's monitor still held.
				Assert.IsTrue(Monitor.IsEntered(second));
				secondLock.Dispose();
				Assert.IsFalse(Monitor.IsEntered(second));
				Assert.IsTrue(Monitor.IsEntered(first));
				firstLock.Dispose();
			} finally {
				Lock.ProvideAssistance = assistance;
			}
		}

		[Test]
		public void CommandLineReportsBadInputWithItsUsage() {
			// "-q" is never described, so asking for any argument must throw.
			CommandLine unknown = new CommandLine("buttonit", new string[] { "-q" });
			unknown.Describe('n', CommandLine.ArgType.MandatorySwitchArg, "Name", "the project name");
			Assert.Throws(typeof(ApplicationException), delegate { unknown.GetArg("Name"); });

			// No arguments are given, so the positional project argument is missing.
			CommandLine missing = new CommandLine("buttonit", new string[0]);
			missing.Positional("project", "the project to open");
			Assert.Throws(typeof(ApplicationException), delegate { missing.GetArg("project"); });
		}

		[Test]
		public void FileSpecsMatchLiterallyAndAStopEndsTheWalk() {
			// The dot in a spec matches only a literal dot.
			Assert.IsFalse(FileSpec.MatchesSpec("abtxt", "a.txt"));
			// Parentheses match literally, and the star covers the extension.
			Assert.IsTrue(FileSpec.MatchesSpec("Home (1).png", "Home (1).*"));

			string root = Path.Combine(Path.GetTempPath(), "buttonit-" + Guid.NewGuid());
			foreach (string dir in new string[] { "a", "b" }) {
				Directory.CreateDirectory(Path.Combine(root, dir));
				File.WriteAllText(Path.Combine(Path.Combine(root, dir), "page.html"), "");
			}
			ArrayList seen = new ArrayList();
			// The callback returns false after the first file, which must end the walk across both
			// folders.
			FileSpec.FindFiles(delegate(string name) { seen.Add(name); return false; }, root, true, false);
			Assert.AreEqual(1, seen.Count);
			Directory.Delete(root, true);
		}

		[Test]
		public void SettingsSurviveAValueThatCannotBeSaved() {
			string name = "buttonit-" + Guid.NewGuid() + ".resx";
			ResX settings = new ResX(name);
			settings.Set("lastSaveDirectory", "/tmp");

			// Labelled cannot be serialised, so Set throws. The value saved earlier must still
			// read back through a new ResX on the same file.
			Assert.Throws(typeof(SerializationException), delegate { settings.Set("broken", new Labelled("x")); });

			Assert.AreEqual("/tmp", new ResX(name).Get("lastSaveDirectory", null));
			ResX.DeleteFile(name);
		}
	}
}
