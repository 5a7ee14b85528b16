using System;
using System.Collections;
using NUnit.Framework;
using DalvaLor.Reflection;

namespace DalvaLor.Collections {
	/// <summary>
	/// Enumerates sorted
	/// </summary>
	public class IterSort : IterIsolate, IEnumerable {
		public IterSort(IEnumerable enumerable) : base(enumerable) {}

		public new IEnumerator GetEnumerator() {
			return new IterSortEnumerator(enumerable.GetEnumerator());
		}
	
		class IterSortEnumerator : IterIsolateEnumerator, IEnumerator {
			internal IterSortEnumerator(IEnumerator enumerator) : base(enumerator) {
				// Sorts with each item's IComparable, so items must be mutually comparable.
				items.Sort();
			}
		}
	}

	/// <summary>
	/// Enumerates a dictionary's keys, ordered by their values.
	/// </summary>
	public class IterSortHashValue : IterIsolate, IEnumerable {
		public IterSortHashValue(IDictionary idict) : base(idict) {}

		public new IEnumerator GetEnumerator() {
			return new IterSortHVEnumerator(((IDictionary)enumerable).GetEnumerator());
		}

		class IterSortHVEnumerator : IterIsolateEnumerator, IEnumerator {
			internal IterSortHVEnumerator(IDictionaryEnumerator enumerator) : base(enumerator) {
				// Sorting happens on the entries first; keys replace them only afterwards because
				// the comparer needs the values.
				items.Sort(new HashEntryValueComparer());
				for(int i = 0; i < items.Count; i++) {
					items[i] = ((DictionaryEntry)items[i]).Key;
				}
			}
		}
	}
}
