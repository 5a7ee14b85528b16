/*
 * Adds set operations to RBTree: subset and superset tests through Contains, and union,
 * intersection and difference that each build a new TreeSet from the items of both operands.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	[Serializable()]
	public class TreeSet : RBTree {
		public TreeSet() : base(false) {}
		public TreeSet(IEnumerable collection) : base(false) {
			AddRange(collection);
		}
		public TreeSet(IComparer comparer) : base(false, comparer) {}
		public TreeSet(ICollection collection, IComparer comparer) : base(false, comparer) {
			this.AddRange(collection);
		}

		/// <summary>
		/// An empty argument gives true.
		/// </summary>
		public bool IsSuperset(IEnumerable that) {
				foreach (object o in that) {
						if (!this.Contains(o)) {
							return false;
						}
				}
				return true;
		}

		public bool IsSubset(TreeSet that) {
			return that.IsSuperset(this);
		}

		public TreeSet Union(IEnumerable that) {
			// Built with the default constructor, so a comparer given to this set is not carried
			// over to the result.
			TreeSet newTreeSet = new TreeSet();
			foreach (object o in this) {
					newTreeSet.Add(o);
			}
			foreach (object o in that) {
					newTreeSet.Add(o);
			}
			return newTreeSet;
		}

		public TreeSet Intersection(IEnumerable that) {
			TreeSet newTreeSet = new TreeSet();
			// Walks that and keeps only items this set contains, so that can be any enumerable.
			foreach (object o in that) {
					if (this.Contains(o)) {
						newTreeSet.Add(o);
					}
			}
			return newTreeSet;
		}

		public TreeSet Difference(TreeSet that) {
			TreeSet newTreeSet = new TreeSet();
			// Walks this set and keeps items absent from that; with this {1, 2, 3} and that {2},
			// the result is {1, 3}.
			foreach (object o in this) {
					if (!that.Contains(o)) {
							newTreeSet.Add(o);
					}
			}
			return newTreeSet;
		}
		public static TreeSet Union(TreeSet one, TreeSet other){
			return one.Union(other);
		}

		public static TreeSet Intersection(TreeSet one, TreeSet other){
			return one.Intersection(other);
		}

		public static TreeSet Difference(TreeSet one, TreeSet other){
			return one.Difference(other);
		}

	}
}
