using System.Collections;
using NUnit.Framework;
using DalvaLor.Reflection;

namespace DalvaLor.Collections {
	/// <summary>
	/// Iterates on a copy of the underlying collection, thus allowing the 
	/// underlying collection to be modified (within reason - I don't know what 
	/// happens if the underlying object gets deleted out from underneath the 
	/// enumerator).
	/// </summary>
	public class IterIsolate : IEnumerable {
		internal IterIsolate(IEnumerable enumerable) {
			this.enumerable = enumerable;
		}

		internal IEnumerable enumerable;
	
		public IEnumerator GetEnumerator() {
			return new IterIsolateEnumerator(enumerable.GetEnumerator());
		}

		/// <summary>
		/// Copies every item up front, so later changes to the source do not affect this
		/// enumeration.
		/// </summary>
		internal class IterIsolateEnumerator : IEnumerator {
			internal ArrayList items;
			internal int currentIndex;

			internal IterIsolateEnumerator(IEnumerator enumerator) {
				items = new ArrayList();
				while(enumerator.MoveNext()) {
					items.Add(enumerator.Current);
				}

				Reset();
			}
		
			public void Reset() {
				currentIndex = -1;
			}

			public bool MoveNext() {
				// With 3 items, indexes 0 to 2 are produced; once at 2, further calls return
				// false.
				if(currentIndex >= items.Count-1) {
					return false;
				}
				currentIndex++;
				return true;
			}

			public object Current {
				get {
					// Reading before the first MoveNext indexes -1 and throws.
					return items[currentIndex];
				}
			}

		} //End class IterIsolateEnumerator
	} //End class IterIsolate
}
