/*
 * These NUnit tests each fill a small ArrayList or Hashtable, drain one iterator wrapper with
 * foreach into a fresh list, and assert on the count and order of what came out. They cover six
 * wrappers: isolation, random order, reverse, sort, sort by hash value, and sub list. Each test
 * builds its own data, so the tests share no state and can run in any order.
 */
using System;
using NUnit.Framework;
using System.Collections;

namespace DalvaLor.Collections {
	[TestFixture]
	public class IteratorsNUnit {
		[Test]
		public void TestIterIsolate() {
			Hashtable h = new Hashtable();
			h.Add("A", 1);
			h.Add("B", 0);
			h.Add("C", 1);

			// Removing from the Hashtable inside the loop works only because the keys were copied
			// first.
			foreach(string str in new IterIsolate(h.Keys)) {
				// Only "B" maps to 0, so one key is removed and the two keys mapped to 1 stay.
				if((int)h[str] == 0) {
					h.Remove(str);
				}
			}

			Assert.AreEqual(2, h.Count);
			Assert.IsFalse(h.ContainsKey("B"));
			Assert.IsTrue(h.ContainsKey("C"));
			Assert.IsTrue(h.ContainsKey("A"));
		
			ArrayList list = new ArrayList();
			// Nested isolation must still yield every item once.
			foreach(string str in new IterIsolate(new IterIsolate(h.Keys))) {
				list.Add(str);
			}

			Assert.AreEqual(2, list.Count);
		}

		[Test]
		public void TestIterRandom() {
			ArrayList a = new ArrayList();
			// The values are 0 to 9, each distinct, so the ten Contains checks together with the
			// count leave no room for a duplicate.
			for(int i = 0; i < 10; i++) {
				a.Add(i);
			}

			ArrayList r = new ArrayList();
			foreach(int i in new IterRandom(a)) {
				r.Add(i);
			}

			// Checks every value comes out exactly once, in any order.
			Assert.AreEqual(10, r.Count);
			Assert.IsTrue(r.Contains(0));
			Assert.IsTrue(r.Contains(1));
			Assert.IsTrue(r.Contains(2));
			Assert.IsTrue(r.Contains(3));
			Assert.IsTrue(r.Contains(4));
			Assert.IsTrue(r.Contains(5));
			Assert.IsTrue(r.Contains(6));
			Assert.IsTrue(r.Contains(7));
			Assert.IsTrue(r.Contains(8));
			Assert.IsTrue(r.Contains(9));
		}

		[Test]
		public void TestIterReverse() {
			ArrayList a = new ArrayList();
			a.Add("A");
			a.Add("B");
			a.Add("C");

			ArrayList reverse = new ArrayList();
			// The items were added as A, B, C, so reverse must start with the last one added.
			foreach(string str in new IterReverse(a)) {
				reverse.Add(str);
			}

			Assert.AreEqual(3, reverse.Count);
			Assert.AreEqual("C", reverse[0]);
			Assert.AreEqual("B", reverse[1]);
			Assert.AreEqual("A", reverse[2]);
		}

		[Test]
		public void TestIterSort() {
			ArrayList alc = new ArrayList();
			alc.Add("Daiquiri");
			alc.Add("Absinthe");
			alc.Add("Cointreau");
			alc.Add("Bacardi");

			ArrayList sorted = new ArrayList();
			// The items were added as D, A, C, B, so the wrapper must reorder them to produce the
			// expected alphabetical result.
			foreach(string str in new IterSort(alc)) {
				sorted.Add(str);
			}

			Assert.AreEqual(4, sorted.Count);
			Assert.AreEqual("Absinthe", sorted[0]);
			Assert.AreEqual("Bacardi", sorted[1]);
			Assert.AreEqual("Cointreau", sorted[2]);
			Assert.AreEqual("Daiquiri", sorted[3]);
		}

		[Test]
		public void TestIterSortHashValue() {
			Hashtable h = new Hashtable();
			h.Add("Dog", 45);
			h.Add("Cat", 46);
			h.Add("Aardvark", 3);
			h.Add("Whale", 0);

			ArrayList sorted = new ArrayList();
			// The loop variable is a string, so the wrapper yields the Hashtable keys, ordered by
			// their int values.
			foreach(string str in new IterSortHashValue(h)) {
				sorted.Add(str);
			}

			Assert.AreEqual(4, sorted.Count);
			Assert.AreEqual("Whale", sorted[0]);
			Assert.AreEqual("Aardvark", sorted[1]);
			Assert.AreEqual("Dog", sorted[2]);
			// Order follows the values 0, 3, 45, 46, not the keys.
			Assert.AreEqual("Cat", sorted[3]);
		}

		[Test]
		public void TestIterSubList() {
			ArrayList a = new ArrayList();
			a.Add("A");
			a.Add("B");
			a.Add("C");
			a.Add("D");

			ArrayList valid = new ArrayList();
			// Here end is 1 + 2 = 3: the tail removal drops index 3 (D), then the head removal
			// drops index 0 (A), leaving B and C.
			foreach(string str in new IterSubList(a, 1, 2)) {
				valid.Add(str);
			}
			Assert.AreEqual(2, valid.Count);
			Assert.AreEqual("B", valid[0]);
			Assert.AreEqual("C", valid[1]);
			valid.Clear();

			// Here end is 0 + 4 = 4, which equals the count, so both removals are empty and all
			// four items pass through.
			foreach(string str in new IterSubList(a, 0, 4)) {
				valid.Add(str);
			}
			Assert.AreEqual(4, valid.Count);
			Assert.AreEqual("A", valid[0]);
			Assert.AreEqual("B", valid[1]);
			Assert.AreEqual("C", valid[2]);
			Assert.AreEqual("D", valid[3]);
			valid.Clear();

			// Zero length at the last index is allowed and yields nothing.
			foreach(string str in new IterSubList(a, 3, 0)) {
				valid.Add(str);
			}
			Assert.AreEqual(0, valid.Count);
			valid.Clear();

			// Here end is 3 + 1 = 4, so the tail removal is empty and the head removal drops the
			// first three items, leaving D.
			foreach(string str in new IterSubList(a, 3, 1)) {
				valid.Add(str);
			}
			Assert.AreEqual(1, valid.Count);
			Assert.AreEqual("D", valid[0]);
		}

		/// <summary>
		/// startAt 3 with length 3 ends at 6, past the 4 items, so the constructor throws before
		/// any item is read; the asserts below are never reached.
		/// </summary>
		[Test]
		public void IndexOutOfRange() {
			ArrayList a = new ArrayList();
			a.Add("A");
			a.Add("B");
			a.Add("C");
			a.Add("D");

			// The throw comes from the sub list enumerator's constructor, which runs when foreach
			// calls GetEnumerator, not from the IterSubList constructor.
			Assert.Throws<IndexOutOfRangeException>(delegate {
			ArrayList valid = new ArrayList();
			foreach(string str in new IterSubList(a, 3, 3)) {
				valid.Add(str);
			}
			Assert.AreEqual(1, valid.Count);
			Assert.AreEqual("D", valid[0]);
			});
		}
	}
}
