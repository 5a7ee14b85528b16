using System;
using System.Collections;

namespace DalvaLor.Collections {
	/// <summary>
	/// ...a list...which...doesn't change, and enumerates randomly
	/// <br />
	/// This class completely enumerates its underlying container, and then
	/// provides elements of the underlying container at random.
	/// </summary>
	public class IterRandom : IterIsolate, IEnumerable {
		public IterRandom(IEnumerable enumerable) : base(enumerable) { }
	
		public new IEnumerator GetEnumerator() {
			return new IterRandomEnumerator(enumerable.GetEnumerator());
		}

		/// <summary>
		/// Each read of Current picks a random remaining item and removes it, so Current must be
		/// read exactly once per MoveNext or items are skipped.
		/// </summary>
		internal class IterRandomEnumerator : IterIsolateEnumerator, IEnumerator {
			/// <summary>
			/// One Random shared across all instances, created on first use.
			/// </summary>
			static Random random;
		
			internal IterRandomEnumerator(IEnumerator enumerator) : base(enumerator) {
				if(random == null) {
					random = new Random();
				}
			}
		
			new public void Reset() {
				throw new NotImplementedException("Can't reset this enumerator");
			}
		
			/// <summary>
			/// Does not advance; the count only drops when Current is read.
			/// </summary>
			new public bool MoveNext() {
				if(items.Count == 0) {
					return false;
				}
				return true;
			}

			new public object Current {
				get {
					int index = random.Next(items.Count);
					object retVal = items[index];
					items.RemoveAt(index);
					return retVal;
				}
			}
		
		} //End class IterRandom.IterRandomEnumerator
	
	} //End class IterRandom
}
