/*
 * Checks that an ArrayList of TestClass items sorts first by the class's own IComparable, which
 * orders by BuiltInComparable, and then, given a PropertyComparer for the Other property, re-sorts
 * the same list ascending by Other.
 */
using System;
using NUnit.Framework;
using System.Collections;

namespace DalvaLor.Collections {
	[TestFixture]
	public class ComparerTest {
		[Test]
		public void TestPropertyComparer() {
			ArrayList arrayList = new ArrayList();
			arrayList.Add(new TestClass(5, 9));
			arrayList.Add(new TestClass(3, 10));
			arrayList.Add(new TestClass(7, 12));
			arrayList.Add(new TestClass(14, 2));
			arrayList.Add(new TestClass(17, 5));

			arrayList.Sort();

			TestClass[] tcs = (TestClass[])arrayList.ToArray(typeof(TestClass));
			Assert.AreEqual(tcs[0].BuiltInComparable, 3);
			Assert.AreEqual(tcs[1].BuiltInComparable, 5);
			Assert.AreEqual(tcs[2].BuiltInComparable, 7);
			Assert.AreEqual(tcs[3].BuiltInComparable, 14);
			Assert.AreEqual(tcs[4].BuiltInComparable, 17);

			// After the first sort the Other values run 10, 9, 12, 2, 5, so the asserts below pass
			// only if the comparer really orders by Other.
			arrayList.Sort(new PropertyComparer(typeof(TestClass), "Other"));
			tcs = (TestClass[])arrayList.ToArray(typeof(TestClass));
			Assert.AreEqual(tcs[0].Other, 2);
			Assert.AreEqual(tcs[1].Other, 5);
			Assert.AreEqual(tcs[2].Other, 9);
			Assert.AreEqual(tcs[3].Other, 10);
			Assert.AreEqual(tcs[4].Other, 12);
		}

		private class TestClass : IComparable {
			int builtInComparable;
			int other;

			public int BuiltInComparable {
				get { 
					return builtInComparable;
				}
				set { 
					builtInComparable = value;
				}
			}

			public int Other {
				get { 
					return other;
				}
				set { 
					other = value;
				}
			}

			public TestClass(int builtInComparable, int other) {
				this.builtInComparable = builtInComparable;
				this.other = other;
			}

			/// <summary>
			/// Used by the parameterless ArrayList.Sort; compares BuiltInComparable as ints and
			/// returns -1 for null or another type.
			/// </summary>
			int IComparable.CompareTo(object that) {
				TestClass tc = that as TestClass;
				if(tc == null) {
					return -1;
				}
				return builtInComparable.CompareTo(tc.builtInComparable);
			}
		}
	}
}
