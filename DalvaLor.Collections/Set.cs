using System;
using System.Collections;

namespace DalvaLor.Collections {
    [Serializable]
    public class Set : ICollection, ICloneable {
        /// <summary>
        /// Keys are the members. The set never stores a null and never holds one item twice.
        /// </summary>
        Hashtable hash = new Hashtable();

        /// <summary>
        /// Constructs an enpty Set;
        /// </summary>
        public Set() {}

        /// <summary>
        /// Constructs a Set
        /// </summary>
        /// <param name="things">Items for the Set to be filled with</param>
        public Set(IEnumerable things) {
            foreach(object o in things) {
                this.Add(o);
            }
        }
        public void CopyTo(Array array, int index) {
            // Items are copied in hashtable order, not in the order they were added.
            hash.Keys.CopyTo(array,index);
        }
        public bool IsSynchronized { get { return hash.IsSynchronized; } }
        public int Count { get { return hash.Count; } }
        public object SyncRoot {
            get { return hash.SyncRoot; }
        }
        /// <summary>
        /// Changing the set while enumerating makes the enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator() { return ((IEnumerable)hash.Keys).GetEnumerator(); }

        /// <summary>
        /// Intersets this set with another collection
        /// </summary>
        public virtual Set Intersect(IEnumerable other) {
            Set val = new Set();
            foreach(object o in other) {
                // The result takes its items from other, so duplicates in other are kept only
                // once.
                if (this.Contains(o)) {
                    val.Add(o);
                }
            }
            return val;
        }
        /// <summary>
        /// Unions two Sets (so that any elements in either are contained in the resultant Set)
        /// </summary>
        public virtual Set Union(IEnumerable other) {
            Set val = new Set();
            // Neither input is modified; the union is built in a new set.
            val.AddRange(this);
            val.AddRange(other);
            return val;
        }
        /// <summary>
        /// Unions two IEnumerables
        /// </summary>
        public static Set Union(IEnumerable one, IEnumerable other) {
            Set val = new Set(one);
            val.AddRange(other);
            return val;
        }
        /// <summary>
        /// Returns the intersection of two IEnumerables
        /// </summary>
        public static Set Intersect(IEnumerable one, IEnumerable other) {
            Set val = new Set(one);
            return val.Intersect(other);
        }
        /// <summary>
        /// Returns the intersection of two Enumerables (one of type Set)
        /// </summary>
        public static Set Intersect(Set one, IEnumerable other) {
            return one.Intersect(other);
        }
        /// <summary>
        /// Returns the intersection of two Enumerables (one of type Set)
        /// </summary>
        public static Set Intersect(IEnumerable one, Set other) {
            return other.Intersect(one);
        }

        /// <summary>
        /// Adds all the elements of a collection to the Set
        /// </summary>
        /// <param name="col">The collection</param>
        public virtual void AddRange(IEnumerable col) {
            foreach(object o in col) {
                // The indexer overwrites an existing key instead of throwing as Hashtable.Add
                // would, so duplicates in the collection are simply ignored.
                hash[o] = Dummy.instance;
            }
        }

        /// <summary>
        /// Adds an item to the Set (as an object).
        /// </summary>
        /// <param name="o">Item to add</param>
        public virtual void Add(object o) {
            // Only the keys form the set; every value is the one shared Dummy instance. Hashtable
            // rejects a null key, so a null item throws here.
            hash[o] = Dummy.instance;
        }

        /// <summary>
        /// Removes an object from the Set (as an object).
        /// </summary>
        /// <param name="o">Item to remove</param>
        public virtual void Remove(object o) {
            hash.Remove(o);
        }

        /// <summary>
        /// Creates a duplicate of this Set.
        /// </summary>
        /// <returns>A duplicate Set containing all the original Set's items</returns>
        public object Clone() {
            Set set = new Set();
            // Hashtable.Clone is shallow, so both sets share the same item objects while keeping
            // separate membership.
            set.hash = hash.Clone() as Hashtable;
            return set;
        }

        /// <summary>
        /// Returns a bool indictaing whether or not the set contains the specified object.
        /// </summary>
        /// <param name="o">the object to test</param>
        /// <returns>True if the set contains the object</returns>
        public virtual bool Contains(object o) {
            return hash.ContainsKey(o);
        }
      
        /// <summary>
        /// Removes all members from the Set
        /// </summary>
        public virtual void Clear() {
            hash.Clear();
        }

        /// <summary>
        /// Determines whether two objects are conceptually equal (according to the custom implementation)
        /// </summary>
        /// <param name="other">The other object to which the objec is being compared</param>
        /// <returns>A bool indicating whether or not the objects are equal</returns>
        public override bool Equals(object other) {
            return Equals(other as Set);
        }
        /// <summary>
        /// Determines whether two Sets are conceptually equal (according to the custom implementation)
        /// </summary>
        /// <param name="other">The other Set to which the Set is being compared</param>
        /// <returns>A bool indicating whether or not the sets are equal</returns>
        public virtual bool Equals(Set other) { 
            if (other == null) { return false; }
            if (other == this) { return true; }
            if (other.Count != this.Count) { return false; }

            // The counts already match and neither side holds duplicates, so finding every item of
            // other in this set proves both hold the same items.
            foreach(object o in other) {
                if (!Contains(o)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>the hash code</returns>
        public override int GetHashCode() {
            // Built from the items, in any order, so equal sets get equal hash codes.
            int itemsHash = 0;
            foreach(object o in hash.Keys) {
                itemsHash ^= o.GetHashCode();
            }
            return itemsHash;
        }

        /// <summary>
        /// Set is serializable, so the shared value stored in the hashtable must be serializable
        /// too.
        /// </summary>
        [Serializable]
        private class Dummy {
            private Dummy() {}
            public static Dummy instance = new Dummy();
        }
    }
}
