/*
 * Lets one IEnumerator serve foreach; each GetEnumerator call hands back that same instance,
 * unreset.
 */
using System;
using System.Collections;
namespace DalvaLor.Collections {
	[Serializable]
	public class AutoEnumerable : IEnumerable {
		IEnumerator enumerator;
		public AutoEnumerable(IEnumerator enumerator) {
			this.enumerator = enumerator;
		}
		public IEnumerator GetEnumerator() { return enumerator; }
	}
}
