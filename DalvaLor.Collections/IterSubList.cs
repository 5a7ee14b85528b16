/*
 * Enumerates a contiguous slice of another enumerable by trimming the base enumerator's items list
 * down to the range that starts at startAt and spans length items.
 */
using System;
using System.Collections;
using NUnit.Framework;

namespace DalvaLor.Collections {
	/// <summary>
	/// Iterate a sub list of the given enumerator
	/// </summary>
	public class IterSubList : IterIsolate, IEnumerable {
		private int startAt;
		private int length;
		/// <summary>
		/// Bounds are not checked here; they are checked each time GetEnumerator builds an
		/// enumerator.
		/// </summary>
		public IterSubList(IEnumerable enumerable, int startAt, int length) : base(enumerable) {
			this.startAt = startAt;
			this.length = length;
		}

		public new IEnumerator GetEnumerator() {
			return new IterSubListEnumerator(enumerable.GetEnumerator(), startAt, length);
		}
	
		internal class IterSubListEnumerator : IterIsolateEnumerator, IEnumerator {
			internal IterSubListEnumerator(IEnumerator enumerator, int startAt, int length) : base(enumerator) {
				// Example: 10 items, startAt 3, length 4 gives end 7; the tail removal drops items
				// 7 to 9, the head removal drops 0 to 2, leaving 3 to 6.
				int end = startAt + length;
				if(end > items.Count) {
					throw new IndexOutOfRangeException("Bad index used with IterSubList");
				}
				if(startAt < 0) {
					throw new IndexOutOfRangeException("Bad index used with IterSubList");
				}
				// The tail goes first so the head removal cannot shift the indexes that end was
				// computed against.
				items.RemoveRange(end, items.Count - end); //Remove from the tail
				items.RemoveRange(0, startAt); //Remove from the head
			}
		}
	}
}
