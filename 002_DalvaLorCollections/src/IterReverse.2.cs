using System.Collections;

namespace DalvaLor.Collections {
	/// <summary>
	/// A class for iterating on the given enumerable from the last item to the 
	/// first
	/// </summary>
	public class IterReverse : IterIsolate, IEnumerable {
		public IterReverse(IEnumerable enumerable) : base(enumerable) {}

		public new IEnumerator GetEnumerator() {
			return new IterReverseEnumerator(enumerable.GetEnumerator());
		}
			
		/// <summary>
		/// Starts one past the end and moves down, so 3 items give indexes 2, 1, 0.
		/// </summary>
		class IterReverseEnumerator : IterIsolateEnumerator, IEnumerator {
			internal IterReverseEnumerator(IEnumerator enumerator) : base(enumerator) {
				// The base constructor's call resolves to the base Reset, so the start index is
				// set again here.
				Reset();
			}
				
			new public void Reset() {
				base.Reset();
				currentIndex = items.Count;
			}

			new public bool MoveNext() {
				if(currentIndex == 0) {
					return false;
				}
				currentIndex--;
				return true;
			}
		}
	}
}
