/*
 * Adapts a two-argument delegate to IComparer, so a plain method can drive sorting; Compare
 * returns whatever that delegate returns.
 */
using System.Collections;

namespace DalvaLor.Collections {
	public class DelegatedComparer : IComparer {
		public delegate int ComparerMethod(object x, object y);
		private ComparerMethod comparerMethod;

		public DelegatedComparer(ComparerMethod comparerMethod) {
			this.comparerMethod = comparerMethod;
		}

		public int Compare(object x, object y) {
			return comparerMethod(x, y);
		}
	}
}
