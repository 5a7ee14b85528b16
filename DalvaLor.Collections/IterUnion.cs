/*
 * Chains several sequences into one by treating each outer item, an enumerable or an enumerator,
 * as an inner sequence.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	public class IterUnion : RecursiveEnumerator {
		public IterUnion(IEnumerable enumerables)
			: base(enumerables.GetEnumerator()) {}
		public override IEnumerator GetInnerEnum(Object outerObject) {
			IEnumerable asEnumerable = outerObject as IEnumerable;
			if (asEnumerable != null) {
				return asEnumerable.GetEnumerator();
			}
			IEnumerator asEnumerator = outerObject as IEnumerator;
			if (asEnumerator != null) {
				// An enumerator item is used as is, so it continues from its current position.
				return asEnumerator;
			}
			throw new ApplicationException("Got non-enumerable/enumerator");
		}

	}

}
