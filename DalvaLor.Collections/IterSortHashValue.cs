using System;
using System.Collections;

namespace DalvaLor.Collections {
  /// <summary>
  /// An adaptor to traverse a Hashtable in the order of sorted values
  /// </summary>
  public class IterSortHashValue : IEnumerable {
    /// <summary>
    /// The table is held by reference and values are looked up again on every comparison, so
    /// changing it between construction and the end of Sort changes the order.
    /// </summary>
    private Hashtable hashtable;
    /// <summary>
    /// When null, values are compared through their own IComparable, so every value must implement
    /// it.
    /// </summary>
    private IComparer comparer;

    /// <summary>
    /// Construct an iterator which sorts, using the default
    /// comparer, over the values in the given Hashtable.
    /// </summary>
    /// <param name="hashtable">the Hashtable to enumerate</param>
    public IterSortHashValue (Hashtable hashtable) {
      this.hashtable = hashtable;
    }

    /// <summary>
    /// Construct an iterator which sorts, using the given comparer,
    /// over the values in the given Hashtable.
    /// </summary>
    /// <param name="hashtable">the Hashtable to enumerate</param>
    /// <param name="comparer">the comparer to use for sorting</param>
    public IterSortHashValue (Hashtable hashtable, IComparer comparer) {
      this.hashtable = hashtable;
      this.comparer = comparer;
    }

    /// <summary>
    /// Return an enumerator
    /// </summary>
    public IEnumerator GetEnumerator () {
      // Each call builds a new enumerator that sorts the current contents, so the work is repeated
      // for every enumeration.
      return new IterSortHashValueEnumerator(hashtable, comparer);
    }

    /// <summary>
    /// A sorted enumerator
    /// </summary>
    internal class IterSortHashValueEnumerator : IEnumerator {
      private int currentItem;
      private ArrayList items = new ArrayList();

      /// <summary>
      /// Construct an Enumerator over the given comparer/hashtable
      /// </summary>
      internal IterSortHashValueEnumerator (Hashtable hashtable, IComparer comparer) {
        // The keys are captured at construction; keys added to the table later are not seen by
        // this enumerator.
        foreach (object key in hashtable.Keys) {
          // Create a sortable hashvalue item
          SortHashValueItem toAdd = new SortHashValueItem(hashtable, key, comparer);
          // Add to list
          items.Add(toAdd);
        }
        // Initialize Enumerator
        currentItem = -1;
        // Sort calls SortHashValueItem.CompareTo, which reads the values, so it must run after
        // every item has been added.
        items.Sort();
      }

      /// <summary>
      /// Reset the enumerator
      /// </summary>
      public void Reset () {
        currentItem = -1;
      }

      /// <summary>
      /// Move to the next item
      /// </summary>
      public bool MoveNext () {
        currentItem++;

        if (currentItem == items.Count) {
          return false;
        }
        else {
          return true;
        }
      }

      /// <summary>
      /// Get the current item
      /// </summary>
      public object Current {
        get {
          // This yields the key, not the value: enumeration visits the keys in the order of their
          // values.
          SortHashValueItem item = (SortHashValueItem) items[currentItem];
          return item.Key;
        }
      }
    }

    /// <summary>
    /// A key into the hashtable which is comparable in terms of the values
    /// </summary>
    internal class SortHashValueItem : IComparable {
      private Hashtable hashtable;
      private object key;
      private IComparer comparer;

      /// <summary>
      /// Construct a shvi
      /// </summary>
      public SortHashValueItem (Hashtable hashtable, object key, IComparer comparer) {
        this.hashtable = hashtable;
        this.key = key;
        this.comparer = comparer;
      }

      /// <summary>
      /// Return the key of this shvi
      /// </summary>
      public object Key {
        get {
          return key;
        }
      }

      /// <summary>
      /// Compare shvi's according to their values
      /// </summary>
      public int CompareTo (object object2) {
        // Both items are expected to be SortHashValueItems; another type makes the cast throw
        // InvalidCastException.
        SortHashValueItem shvi2 = (SortHashValueItem) object2;
        // Values are fetched by key at compare time, not stored in the item.
        object value1 = hashtable[key];
        object value2 = shvi2.hashtable[shvi2.key];

        if (comparer != null) { return comparer.Compare(value1, value2); }
        else {
          // A null value1, or a value that is not IComparable, throws here when no comparer was
          // given.
          IComparable value1IC = (IComparable) value1;
          return value1IC.CompareTo(value2);
        }
      }
    }
  }
}
