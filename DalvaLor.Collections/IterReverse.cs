using System.Collections;

namespace DalvaLor.Collections {
	/// <summary>
	/// A class for iterating on the given enumerable from the last item to the 
	/// first
	/// </summary>
	public class IterReverse : IterIsolate, IEnumerable {
		public IterReverse(IEnumerable enumerable) : base(enumerable) {
		}

		public new System.Collections.IEnumerator GetEnumerator() {
			return new IterReverseEnumerator(enumerable.GetEnumerator());
		}

		internal new class IterReverseEnumerator : IterIsolateEnumerator, IEnumerator {
			internal IterReverseEnumerator(IEnumerator enumerator) : base(enumerator) {
				// Starts past the end so the first MoveNext lands on the last item. An empty
				// snapshot ends at once.
				currentItem = items.Count;
			}

			public new void Reset() {
				currentItem = items.Count;
			}

			/// <summary>
			/// Because IEnumerator is listed again on this class, interface calls reach these
			/// members rather than the hidden base ones.
			/// </summary>
			public new bool MoveNext() {
				currentItem--;
				if(currentItem < 0) {
					return false;
				}
				return true;
			}
		}
	}
}
