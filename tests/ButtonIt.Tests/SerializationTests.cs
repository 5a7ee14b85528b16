/*
 * Round-trips objects through SMFormatter and the binary helpers and checks what survives.
 * XmlSample holds values that a text format can lose: a decimal, an empty string, a UTC DateTime,
 * a double, a list, a generic dictionary and a hashtable that contains itself. SelfWritten checks
 * that an entry a type writes under its own plain name is read back, and that a private method
 * named by PostDeserialise runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using DalvaLor.IO.SerializationUtils;
using NUnit.Framework;

namespace ButtonIt.Tests {
	[Serializable]
	public class XmlSample {
		public decimal Price = 1.25m;
		public string Empty = "";
		public DateTime When = new DateTime(2026, 12, 14, 10, 30, 15, 250, DateTimeKind.Utc);
		public double Ratio = 0.5;
		public IList Names = new ArrayList(new object[] { "Home" });
		public Dictionary<string, int> Counts = new Dictionary<string, int>();
		public Hashtable Table = new Hashtable();
	}

	/// <summary>
	/// Writes its own entry, without the type the surrogate adds to field names, and restores
	/// itself through a private method.
	/// </summary>
	[Serializable, Versionable, PostDeserialise("Restored")]
	public class SelfWritten {
		public int Count;
		[System.NonSerialized]
		public bool RestoredRan;

		/// <summary>
		/// Adds Count under its plain name. The test expects the value to come back through
		/// Serialize's binary helpers.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("Count", Count);
		}

		/// <summary>
		/// Private, so the run shows that PostDeserialise reaches methods that are not public.
		/// </summary>
		private void Restored() {
			RestoredRan = true;
		}
	}

	[TestFixture]
	public class SerializationTests {
		private static object RoundTrip(SMFormatter formatter, object obj) {
			MemoryStream stream = new MemoryStream();
			formatter.Serialize(stream, obj);
			stream.Position = 0;
			// A fresh formatter reads, so nothing kept by the writing formatter can help.
			return new SMFormatter().Deserialize(stream);
		}

		[Test]
		public void XmlFormatterRoundTripsValuesCollectionsAndCycles() {
			XmlSample sample = new XmlSample();
			sample.Counts["About"] = 2;
			// The table contains itself, and the copy must restore that cycle as the same
			// instance.
			sample.Table["self"] = sample.Table;
			SMFormatter formatter = new SMFormatter();
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// de-DE writes decimals with a comma. Writing 0.5 under it and reading under the
			// original culture checks that the text does not depend on culture.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			MemoryStream first = new MemoryStream();
			try {
				// A fresh sample is written here, so the culture check does not involve the cycle.
				formatter.Serialize(first, new XmlSample());
			} finally {
				Thread.CurrentThread.CurrentCulture = culture;
			}
			first.Position = 0;
			Assert.AreEqual(0.5, ((XmlSample)new SMFormatter().Deserialize(first)).Ratio, "written in one culture, read in another");

			XmlSample copy = (XmlSample)RoundTrip(formatter, sample);       // the same formatter again

			Assert.AreEqual(1.25m, copy.Price);
			Assert.AreEqual("", copy.Empty);
			Assert.AreEqual(sample.When, copy.When);
			Assert.AreEqual(DateTimeKind.Utc, copy.When.Kind);
			Assert.AreEqual(new object[] { "Home" }, new ArrayList(copy.Names).ToArray());
			Assert.AreEqual(2, copy.Counts["About"]);
			Assert.AreSame(copy.Table, copy.Table["self"]);
		}

		[Test]
		public void SurrogateReadsEntriesATypeWroteItselfAndRunsAPrivatePostDeserialise() {
			SelfWritten written = new SelfWritten();
			written.Count = 4;

			SelfWritten read = (SelfWritten)Serialize.DeserialiseBinary(Serialize.SerialiseBinary(written));

			Assert.AreEqual(4, read.Count);
			Assert.IsTrue(read.RestoredRan);
		}
	}
}
