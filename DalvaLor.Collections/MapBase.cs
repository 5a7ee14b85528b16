/*
 * Keeps key/value pairs in an RBTree ordered by key, each stored as an Association whose Leader is
 * the key and whose first element is the value. Lookup, removal and the indexer build a probe
 * Association with an empty value array; CompareAssociationLeaders makes the tree compare only
 * keys, so the probe matches a stored pair. Enumeration walks the tree and yields DictionaryEntry
 * values. Subclasses decide whether the tree accepts duplicate keys.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	
	[Serializable]
	public abstract class MapBase : ICollection{
		RBTree tree;
		IComparer comparer;

		protected RBTree Tree {
			get { return tree; }
			set { tree = value; }
		}

		public MapBase(bool allowDuplicates) 
		: this( Comparer.Default, allowDuplicates) {
		}
		public MapBase(IComparer comparer, bool allowDuplicates) {
			this.comparer = comparer;
			// Wrapped so the tree compares only Leaders, never the value arrays.
			tree = new RBTree(allowDuplicates,
				new CompareAssociationLeaders(comparer));
		}

		// ICollection
		public int Count {
            get { return tree.Count; }
		}
		public bool IsSynchronized {
			get { return true; }
		}
		public object SyncRoot {
			get { return this; }
		}

		public bool IsFixedSize {
			get { return false; }
		}
		public bool IsReadOnly {
			get { return false; }
		}
		public object this[object key] {
			get {
				Association found = 
					tree.Find(new Association(key, comparer, new object[0])) as Association;
				if (found!=null)
					return found[0];
				// A missing key and a stored null both give null here; Contains tells them apart.
				return null;
			}
			set {
				// Each set adds a new Association; how an equal existing key is handled rests on
				// the allowDuplicates given to RBTree.
				tree.Add(new Association(key, comparer, new object[] { value }));
			}
		}
		public bool Contains(object key) {
			Association found = 
				tree.Find(new Association(key, comparer, new object[0])) as Association;
			return (found != null);
		}
		/// <summary>
		/// Returns the stored key, which can differ from the argument when the comparer treats the
		/// two as equal.
		/// </summary>
		public object FindKey(object key) {
			Association found = 
				tree.Find(new Association(key, comparer, new object[0])) as Association;
			if (found != null)
				return found.Leader;
			return null;
		}

		public void CopyTo(Array array, int idx) {
			// The items are DictionaryEntry values, as Enumerator.Current yields them.
			foreach (object item in this) {
				array.SetValue(item, idx++);
			}
		}
		public IEnumerator GetEnumerator() {
			return new Enumerator(this);
		}

		public void Min(out object key, out object val) {
			Association assoc = tree.Min as Association;
			key = assoc.Leader;
			val = assoc[0];
		}
		public DictionaryEntry MinEntry {
			get {
				object key, val;
				Min(out key, out val);
				return new DictionaryEntry(key, val);
			}
		}

		public void Max(out object key, out object val) {
			Association assoc = tree.Max as Association;
			key = assoc.Leader;
			val = assoc[0];
		}
		public DictionaryEntry MaxEntry {
			get {
				object key, val;
				Max(out key, out val);
				return new DictionaryEntry(key, val);
			}
		}

		public void Remove(object key) {
			tree.Remove(new Association(key, comparer, new object[0]));
		}
		private class CompareAssociationLeaders : IComparer {
			private IComparer comparer;
			public CompareAssociationLeaders(IComparer comparer) {
				this.comparer = comparer;
			}
			public int Compare(object a, object b) {
				Association aa = (Association) a;
				Association ba = (Association) b;
				// The caller's comparer sees the raw keys, so it must handle every key type put in
				// the map.
				return comparer.Compare(aa.Leader, ba.Leader);
			}
		}
		protected class Enumerator : IEnumerator {
			private IEnumerator underlying;
			public Enumerator(MapBase enumerate) 
				: this (enumerate.tree.GetEnumerator()) {
			}
			public Enumerator(IEnumerator underlying) {
				this.underlying = underlying;
			}
			public bool MoveNext() { return underlying.MoveNext(); }
			public void Reset() { underlying.Reset(); }
			public Object Current {
				get {
					Association assoc = underlying.Current as Association;
					// A new DictionaryEntry is built on each read of Current.
					return new DictionaryEntry(assoc.Leader, assoc[0]);
				}
			}
		}
	}
}
