using System;
using System.Collections;

namespace DalvaLor.Collections
{
	/// <summary>
	///    A Map associates each key with a single value
	/// </summary>
	[Serializable]
	public class Map : MapBase {
		/// <summary>
		/// Both pass false for allowDuplicates. This one orders keys by Comparer.Default.
		/// </summary>
		public Map()    : base(false) {}
		public Map(IComparer comparer) : base(comparer, false) {}
	}
}
