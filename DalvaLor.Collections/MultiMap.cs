using System;
using System.Collections;

namespace DalvaLor.Collections {
  /// <summary>
  /// A Map of sets of values to keys
  /// </summary>
  [Serializable]
  public class MultiMap : MapBase {

    /// <summary>
    /// Construct a Multimap using the Default Comparer
    /// </summary>
    public MultiMap () : base(true) {}

    /// <summary>
    /// Construct a Multimap using the given Comparer
    /// </summary>
    public MultiMap (IComparer comparer) : base (comparer, true) {}

    /// <summary>
    /// Get a list of all the values relating to the given key.
    /// </summary>
    public IEnumerator GetEnumeratorOverKey (object key) {
      // The key is wrapped in an Association so that the tree compares it the same way it compares
      // stored entries, and only entries that collate with the key are visited.
      return new Enumerator(Tree.GetEnumeratorOverValue(new Association(key)));
    }

    /// <summary>
    /// Get an enumerable for performing "foreach" over the values relating
    /// to the given key.
    /// </summary>

    public IEnumerable EntriesForKey (object key) {
      // This wraps the enumerator so that foreach can be used over the entries for a single key.
      return new AutoEnumerable(GetEnumeratorOverKey(key));
    }
  }
}
