/*
 * Pairs a leader object with an array of associated values; equality, hash code, string form and
 * ordering all come from the leader alone, so associations can be sorted or matched by leader
 * while carrying extra data reachable by index.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	/// <summary>
	/// Summary description for Xsociation.
	/// </summary>
	[Serializable]
	public class Association : IComparable {
		object[] associated;
		IComparer comparer;
		object leader;

		public virtual object Leader {
			get {
				return leader;
			}
			set {
				leader = value;
			}
		}

		public Association(object leader, IComparer comparer, params object[] parms) {
			this.leader = leader;
			associated = parms;
			this.comparer = comparer;
		}

		public Association(object leader, params object[] parms) 
			: this(leader, Comparer.Default, parms) {

		}

		public override int GetHashCode() {
			return leader.GetHashCode();
		}

		public override string ToString() {
			return leader.ToString();
		}

		public override bool Equals(object that){
			Association a = that as Association;
			if(a == null) {
				return false;
			}
			if(!leader.Equals(a.leader)) {
				return false;
			}
			return true;	
		}
		
		/// <summary>
		/// Reads and writes the array given at construction, so valid indexes run from 0 to the
		/// number of values passed, minus one.
		/// </summary>
		public object this[int index] {
			get {
				return associated[index];
			}
			set {
				associated[index] = value;
			}
		}
		
		/// <summary>
		/// Returns -1 for null or a non-Association; otherwise the leaders are compared with the
		/// given comparer, or Comparer.Default.
		/// </summary>
		public int CompareTo(Object that) {
			Association a = that as Association;
			if(a == null) {
				return -1;
			}
			return comparer.Compare(leader, a.leader);
		}
	}
}
