/*
 * Enumerates a snapshot of the given enumerable in sorted order: the base enumerator copies the
 * items into a list, and the constructor sorts that list once before enumeration starts.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	/// <summary>
	/// Enumerates sorted
	/// </summary>
	public class IterSort : IterIsolate, IEnumerable {
		private IComparer comparer;
		public IterSort(IEnumerable enumerable) : base(enumerable) {
		}
		public IterSort(IEnumerable enumerable, IComparer comparer) : base(enumerable) {
			this.comparer = comparer;
		}

		public new System.Collections.IEnumerator GetEnumerator() {
			return new IterSortEnumerator(enumerable.GetEnumerator(), comparer);
		}

		internal new class IterSortEnumerator : IterIsolateEnumerator, IEnumerator {
			internal IterSortEnumerator(System.Collections.IEnumerator enumerator, IComparer comparer) : base(enumerator) {
				if(comparer != null){
					items.Sort(comparer);
				}else{
					// With no comparer, ArrayList.Sort uses each item's IComparable, so items
					// lacking it make the sort throw.
					items.Sort();
				}
			}		
		}
	}
}
