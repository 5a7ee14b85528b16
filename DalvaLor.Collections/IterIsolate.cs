using System;
using System.Collections;

namespace DalvaLor.Collections {
	/// <summary>
	/// Iterates on a copy of the underlying collection, thus allowing the 
	/// underlying collection to be modified (within reason - I don't know what 
	/// happens if the underlying object gets deleted out from underneath the 
	/// enumerator).
	/// </summary>
	public class IterIsolate : IEnumerable {
		protected IEnumerable enumerable;

		public IterIsolate(IEnumerable enumerable) {
			this.enumerable = enumerable;
		}

		/// <summary>
		/// Each call takes a new snapshot, so later changes to the source do not reach an
		/// enumerator already handed out.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator() {
			return new IterIsolateEnumerator(enumerable.GetEnumerator());
		}

		internal class IterIsolateEnumerator : IEnumerator {
			protected ArrayList items;
			protected int currentItem;
			internal IterIsolateEnumerator(IEnumerator enumerator) {
				// The list of a plain isolating enumerator is copied rather than read again. One
				// that reverses, shuffles, sorts or cuts its list is read through MoveNext and
				// Current, so its order is kept.
				IterIsolateEnumerator moved = enumerator as IterIsolateEnumerator;
				if(moved != null && moved.GetType() == typeof(IterIsolateEnumerator)) {
					items = new ArrayList(moved.items);
				} else {
					this.items = new ArrayList();
					while (enumerator.MoveNext()) {
						items.Add(enumerator.Current);
					}
					// The source has been read to its end, so it can be released at once.
					IDisposable disposable = enumerator as IDisposable;
					if(disposable != null) {
						disposable.Dispose();
					}
				}
				currentItem = -1;
			}

			public void Reset() {
				currentItem = -1;
			}

			public bool MoveNext() {
				currentItem++;
				if(currentItem == items.Count) {
					return false;
				}
				return true;
			}

			/// <summary>
			/// Valid only after MoveNext has returned true.
			/// </summary>
			public object Current {
				get {
					return items[this.currentItem];
				}
			}
		}
	}
}
