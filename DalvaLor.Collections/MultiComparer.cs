/*
 * Compares objects key by key and returns the first nonzero result; SetFirstOrder makes a getter
 * the most significant key.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	public class MultiComparer : IComparer {
		public delegate object FieldGetter(object obj);

		private ArrayList sortBy = new ArrayList();

		public void SetFirstOrder(FieldGetter getter) {
			sortBy.Remove(getter); // remove later occurrences
			sortBy.Insert(0,getter); // add at front
		}

		public int Compare(object a, object b) {
			foreach (FieldGetter field in sortBy) {
				Object av = field(a);
				Object bv = field(b);
				// The value taken from a must implement IComparable.
				IComparable ai = av as IComparable;
				int comp = ai.CompareTo(bv);
				if (comp != 0) {
					return comp;
				}
			}
			// Equal on every key, or no keys set, gives 0.
			return 0;
		}

	}

}
