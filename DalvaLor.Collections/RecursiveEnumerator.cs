/*
 * Flattens a two-level sequence: subclasses map each outer item to an inner enumerator, and
 * MoveNext walks inner items, advancing the outer enumerator whenever an inner one runs out.
 * Finish is called with each outer item as enumeration moves past it.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	public abstract class RecursiveEnumerator : IEnumerator {
		private IEnumerator outerEnum;
		private IEnumerator innerEnum;
		private bool haveFirstOuter = false;
		public RecursiveEnumerator(IEnumerator outerEnum) {
			this.outerEnum = outerEnum;
		}

		public abstract IEnumerator GetInnerEnum(Object outerObject);

		public virtual void Finish(Object outerObject) {
		}


		public bool NextOuter() {
			// Skipped on the first call, when there is no current outer item yet.
			if (haveFirstOuter) {
				Finish(outerEnum.Current);
			}
			if (!outerEnum.MoveNext()) {
				return false;
			}
			haveFirstOuter = true;
			innerEnum = GetInnerEnum(outerEnum.Current);
			return true;
		}

		public bool MoveNext() {
			bool moved = false;
			do {
      			if (innerEnum == null) {
					if (!NextOuter()) {
						return false;
					}
				}
				moved = innerEnum.MoveNext();
				if (!moved) {
					// An empty or exhausted inner enumerator is dropped so the loop fetches the
					// next outer item.
					innerEnum = null;
				}
			}while(!moved);
			return true;
		}

		public void Reset() {
			outerEnum.Reset();
			innerEnum = null;
			haveFirstOuter = false;
		}

		public System.Object Current {
			get {
				return innerEnum.Current;
			}
		}
	}
}
