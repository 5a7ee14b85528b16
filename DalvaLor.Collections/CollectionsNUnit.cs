using System;
using System.Collections;
using NUnit.Framework;

namespace DalvaLor.Collections {
  /// <summary>
  /// An NUnit test-fixture for the DalvaLor.Collections
  /// namespace
  /// </summary>
  [TestFixture]
  public class CollectionsNUnit {
    /// <summary>
    /// Test the Association class
    /// </summary>
    [Test]
    public void TestAssociation () {
      // The seed is fixed, so every run draws the same sequence.
      Random random = new Random(0);

      for (int i = 0; i < 1000; ++i) {
        int leader = random.Next();
        Association assoc1 = new Association
          (leader, random.Next(), random.Next());
        // Half the time leader2 is a fresh draw and half the time it reuses leader, so both the
        // equal and unequal branches below are exercised.
        int leader2 = random.Next() % 2 == 0 ?
          random.Next() : leader;
        Association assoc2 = new Association
          (leader2, random.Next(), random.Next());
        // Only the leader feeds the hash code and ToString; the two trailing values do not.
        Assert.IsTrue(assoc1.GetHashCode() == leader.GetHashCode());
        Assert.IsTrue(assoc1.ToString() == leader.ToString());
        // Equality depends only on the leaders, so associations whose other values differ still
        // compare equal.
        if (leader.Equals(leader2)) {
          Assert.IsTrue(assoc1.Equals(assoc2));
        } else {
          Assert.IsFalse(assoc1.Equals(assoc2));
        }
      }
      // The first constructor argument becomes Leader, and the remaining arguments are reached by
      // index from 0.
      Association sampleAssoc = new Association(1, 2, 3);
      Assert.AreEqual(1, sampleAssoc.Leader);
      Assert.AreEqual(2, sampleAssoc[0]);
      Assert.AreEqual(3, sampleAssoc[1]);
      sampleAssoc[0] = 4;
      sampleAssoc[1] = 5;
      sampleAssoc.Leader = 6;
      Assert.AreEqual(6, sampleAssoc.Leader);
      Assert.AreEqual(4, sampleAssoc[0]);
      Assert.AreEqual(5, sampleAssoc[1]);
    }

    /// <summary>
    /// Test the Map class
    /// </summary>
    [Test]
    public void TestMap () {
      // Create a tuple of names to test with
      Tuple names = new Tuple
        ("Albert", "Colin", "James", "Melanie", "Michael", "Mingos", "Zak");
      Map map = new Map();
      int index = 0;
      int mingosIndex = -1;
      // Iterate through the tuple randomly, setting each element into a map
      // by name against the current index count
      IEnumerator wordEnumerator = new IterRandom(names).GetEnumerator();
      using (wordEnumerator as IDisposable) {
        while (wordEnumerator.MoveNext()) {
          string theWord = (string) wordEnumerator.Current;
          if (theWord == "Mingos") {
            mingosIndex = index;
          }
          // Insertion order is random, so the key-order check below does not depend on the order
          // of the adds.
          map[theWord] = index++;
        }
      }
      // Now go through each element in the resultant tuple, re-ordering it
      // by key order.
      Tuple tuple = new Tuple();
      // Loop around the map and extend the tuple with each key (word)
      // encountered.  Will leave the tuple in lexical order
      IEnumerator entryEnumerator = map.GetEnumerator();
      using (entryEnumerator as IDisposable) {
        while (entryEnumerator.MoveNext()) {
          DictionaryEntry entry = (DictionaryEntry) entryEnumerator.Current;
          tuple = Tuple.Extend(tuple, entry.Key);
        }
      }
      // Check that we've just reconstructed the original tuple exactly
      Assert.AreEqual(tuple, names);
      // Check that the "Mingos" entry is the same as the index whilst
      // we were populating the map
      Assert.AreEqual(mingosIndex, map["Mingos"]);

      // Now test some other methods while we're at it - a new map where
      // clashes only occur across the 'mod-5' collation formed from the
      // key space
      map = new Map(new Mod5Comparer());
      map[0] = "Fred";
      map[1] = "Jim";
      map[2] = "Harry";
      map[3] = "Joe";
      map[4] = "Albert";
      // Under mod 5, key 5 collates with 0, so this assignment replaces that entry instead of
      // adding a sixth.
      map[5] = "Mingos";
      // Check that the count is just 5 and that values are correct
      Assert.AreEqual(5, map.Count);
      Assert.AreEqual("Mingos", map[0]);
      // Keys 0 and 5 reach the same entry, which now holds "Mingos".
      Assert.AreEqual("Mingos", map[5]);
      Assert.AreEqual("Jim", map[1]);
      // Copy this into an array and check the array's values
      DictionaryEntry[] mapArray = new DictionaryEntry[5];
      map.CopyTo(mapArray, 0);
      // The stored key became 5 after the overwrite. It sorts first because 5 % 5 = 0.
      Assert.AreEqual(5, mapArray[0].Key);
      Assert.AreEqual(1, mapArray[1].Key);
      Assert.AreEqual(2, mapArray[2].Key);
      Assert.AreEqual(3, mapArray[3].Key);
      Assert.AreEqual(4, mapArray[4].Key);
      Assert.AreEqual("Mingos", mapArray[0].Value);
      Assert.AreEqual("Jim", mapArray[1].Value);
      Assert.AreEqual("Harry", mapArray[2].Value);
      Assert.AreEqual("Joe", mapArray[3].Value);
      Assert.AreEqual("Albert", mapArray[4].Value);
      object mini;
      object minv;
      map.Min(out mini, out minv);
      // The minimum is the entry with remainder 0, and its key is 5.
      Assert.AreEqual(5, (int) mini);
      Assert.AreEqual("Mingos", (string) minv);
      object maxi;
      object maxv;
      map.Max(out maxi, out maxv);
      // Key 4 has remainder 4, the largest possible remainder, so it is the maximum.
      Assert.AreEqual(4, (int) maxi);
      Assert.AreEqual("Albert", (string) maxv);
      // Remove a key that collates with 0 and 5 under mod-5
      map.Remove(10);
      Assert.AreEqual(4, map.Count);
      // Check that the old values aren't there and give back "null"
      Assert.AreEqual(null, map[5]);
      Assert.AreEqual(null, map[0]);
    }

    /// <summary>
    /// Test the MruList class
    /// </summary>
    [Test]
    public void TestMruList () {
      // The capacity is 4. A fifth distinct add evicts the entry at the front, which was used
      // least recently.
      MruList mruList = new MruList(4);
      // Check initial state (it will always be list(0))
      mruList.Add("Fred");
      Check(mruList, "Fred");
      // Add the same thing twice and check it's still only *one* entry in the
      // List
      mruList.Add("Fred");
      Check(mruList, "Fred");
      // Now add another set of things.
      mruList.Add("Jim");
      Check(mruList, "Fred", "Jim");
      // Add something else and check the order has updated
      mruList.Add("Harry");
      Check(mruList, "Fred", "Jim", "Harry");
      // Now we "use" something already in the list - index 1 - and
      // check that it has moved to the back of the queue (mru-list)
      mruList.MarkUsed("Jim");
      // MarkUsed moves the item to the end. The list order runs from least to most recently used.
      Check(mruList, "Fred", "Harry", "Jim");
      // Add something new
      mruList.Add("Mary");
      Check(mruList, "Fred", "Harry", "Jim", "Mary");
      // Promote "Fred" to last item in order
      mruList.MarkUsed("Fred");
      Check(mruList, "Harry", "Jim", "Mary", "Fred");
      // Now add a new item "Mingos", which will replace the
      // first element currently in the list "Harry"
      mruList.Add("Mingos");
      // The list was full, so the front item ("Harry") is dropped to make room.
      Check(mruList, "Jim", "Mary", "Fred", "Mingos");
      // Now add an element that already exists, which moves it
      // to the end of the list
      mruList.Add("Fred");
      // Re-adding an existing item moves it to the end and does not evict anything.
      Check(mruList, "Jim", "Mary", "Mingos", "Fred");
      // Now remove an item explicitly ('Mary') and check all is well again.
      mruList.Remove("Mary");
      Check(mruList, "Jim", "Mingos", "Fred");
      // Now add another element and check it goes to
      // the end of the queue
      mruList.Add("Albert");
      // After the removal there is free capacity, so this add evicts nothing.
      Check(mruList, "Jim", "Mingos", "Fred", "Albert");
    }

    /// <summary>
    /// A function which checks whether an MruList is equal to a list
    /// of values
    /// </summary>
    public void Check
        (MruList list, params string[] expected) {
      // First check via the foreach construct that each element
      // is in fact what's expected
      int i = 0;
      // The counts are compared first, so a list that is too long fails here instead of reading
      // past the end of expected.
      Assert.AreEqual(list.Count, expected.Length);
      // Enumeration and CopyTo are both checked because they are separate code paths that must
      // agree on the order.
      foreach (string item in list) {
        Assert.AreEqual(expected[i++], item);
      }
      {
        // Then check via the CopyTo function that all is well
        string[] copyList = new string[list.Count];
        list.CopyTo(copyList, 0);
        i = 0;
        foreach (string item in copyList) {
          Assert.AreEqual(expected[i++], item);
        }
      }
    }

    /// <summary>
    /// Test the MultiMap class
    /// </summary>
    [Test]
    public void TestMultiMap () {
      // Create a tuple of names to test with
      Tuple names = new Tuple
        ("Albert", "Colin", "James", "Melanie", "Michael", "Mingos", "Zak");
      MultiMap map = new MultiMap();
      int index = 0;
      int mingosIndex = -1;
      // Iterate through the tuple randomly, setting each element into a map
      // by name against the current index count
      IEnumerator wordEnumerator = new IterRandom(names).GetEnumerator();
      using (wordEnumerator as IDisposable) {
        while (wordEnumerator.MoveNext()) {
          string theWord = (string) wordEnumerator.Current;
          if (theWord == "Mingos") {
            mingosIndex = index;
          }
          // In a MultiMap each key here is distinct under the default comparer, so each assignment
          // still adds one entry.
          map[theWord] = index++;
        }
      }
      // Now go through each element in the resultant tuple, re-ordering it
      // by key order.
      Tuple tuple = new Tuple();
      // Loop around the map and extend the tuple with each key (word)
      // encountered.  Will leave the tuple in lexical order
      IEnumerator entryEnumerator = map.GetEnumerator();
      using (entryEnumerator as IDisposable) {
        while (entryEnumerator.MoveNext()) {
          DictionaryEntry entry = (DictionaryEntry) entryEnumerator.Current;
          tuple = Tuple.Extend(tuple, entry.Key);
        }
      }
      // Check that we've just reconstructed the original tuple exactly
      Assert.AreEqual(tuple, names);
      // Check that the "Mingos" entry is the same as the index whilst
      // we were populating the map
      Assert.AreEqual(mingosIndex, map["Mingos"]);

      // Now test some other methods while we're at it - a new map where
      // clashes only occur across the 'mod-5' collation formed from the
      // key space
      map = new MultiMap(new Mod5Comparer());
      map[0] = "Fred";
      map[1] = "Jim";
      map[2] = "Harry";
      map[3] = "Joe";
      map[4] = "Albert";
      // Key 6 has remainder 1, the same as key 1. The MultiMap keeps both, so Count is 6 and not
      // 5.
      map[6] = "Mingos";
      // Check that the count is just 6 and that values are correct
      Assert.AreEqual(6, map.Count);
      // This time, we will get the full list of values under specific key
      Set set = new Set();
      Set expected = new Set(new string[] {"Mingos", "Jim"});
      // EntriesForKey(6) also yields the entry stored under key 1, because the two keys collate
      // together.
      foreach (DictionaryEntry pair in map.EntriesForKey(6)) {
        set.Add(pair.Value);
      }
      // The values are compared as a set because the test does not fix the order among entries
      // that collate together.
      Assert.AreEqual(set, expected);
      // Copy this into an array and check the array's values
      DictionaryEntry[] mapArray = new DictionaryEntry[6];
      map.CopyTo(mapArray, 0);
      // Indexes 1 and 2 hold the two remainder-1 entries, and their relative order is not
      // asserted.
      Assert.AreEqual(0, mapArray[0].Key);
      Assert.AreEqual(2, mapArray[3].Key);
      Assert.AreEqual(3, mapArray[4].Key);
      Assert.AreEqual(4, mapArray[5].Key);
      Assert.AreEqual("Fred", mapArray[0].Value);
      Assert.AreEqual("Harry", mapArray[3].Value);
      Assert.AreEqual("Joe", mapArray[4].Value);
      Assert.AreEqual("Albert", mapArray[5].Value);
      object mini;
      object minv;
      map.Min(out mini, out minv);
      // Only key 0 has remainder 0, so it is the minimum.
      Assert.AreEqual(0, (int) mini);
      Assert.AreEqual("Fred", (string) minv);
      object maxi;
      object maxv;
      map.Max(out maxi, out maxv);
      Assert.AreEqual(4, (int) maxi);
      Assert.AreEqual("Albert", (string) maxv);
      // Remove a key that collates with 0 under mod-5
      map.Remove(10);
      Assert.AreEqual(5, map.Count);
      // Check that the old values aren't there and give back "null"
      Assert.AreEqual(null, map[5]);
      Assert.AreEqual(null, map[0]);
    }

    /// <summary>
    /// Test the NavigableList class
    /// </summary>
    [Test]
    public void TestNavigableList () {
      // The capacity is 5. At most 5 entries are kept behind the cursor.
      NavigableList navList = new NavigableList(5);
      // Check "NoSuchElement" thing
      Assert.AreEqual(navList.PeekLast(), null);
      Assert.AreEqual(navList.PeekNext(), null);
      // Start adding things
      navList.Add("Obj1");
      Assert.AreEqual(navList.PeekLast(), "Obj1");
      Assert.AreEqual(navList.PeekNext(), null);
      navList.Add("Obj2");
      Assert.AreEqual(navList.PeekLast(), "Obj2");
      Assert.AreEqual(navList.PeekNext(), null);
      Assert.AreEqual(navList.BeforeCursor.Count, 2);
      Assert.AreEqual(navList.AfterCursor.Count, 0);
      // Now go back one and check cursor back/forw pos
      navList.Back();
      Assert.AreEqual(navList.BeforeCursor.Count, 1);
      Assert.AreEqual(navList.AfterCursor.Count, 1);
      Assert.AreEqual(navList.PeekLast(), "Obj1");
      Assert.AreEqual(navList.PeekNext(), "Obj2");
      // now go back another
      navList.Back();
      Assert.AreEqual(navList.BeforeCursor.Count, 0);
      Assert.AreEqual(navList.AfterCursor.Count, 2);
      Assert.AreEqual(navList.PeekLast(), null);
      Assert.AreEqual(navList.PeekNext(), "Obj1");
      // now go forward
      navList.Forward();
      Assert.AreEqual(navList.BeforeCursor.Count, 1);
      Assert.AreEqual(navList.AfterCursor.Count, 1);
      Assert.AreEqual(navList.PeekLast(), "Obj1");
      Assert.AreEqual(navList.PeekNext(), "Obj2");
      // now add another object - will forget all entries in
      // forward direction
      navList.Add("Obj3");
      Assert.AreEqual(navList.PeekLast(), "Obj3");
      Assert.AreEqual(navList.PeekNext(), null);
      Assert.AreEqual(navList.BeforeCursor.Count, 2);
      Assert.AreEqual(navList.AfterCursor.Count, 0);
      // now add three more objects - chewing all items up
      // to the *very* start
      navList.Add("Obj4");
      navList.Add("Obj5");
      navList.Add("Obj6");
      // we can go back five items now
      Assert.AreEqual(navList.BeforeCursor.Count, 5);
      Assert.AreEqual(navList.AfterCursor.Count, 0);
      // but let's add one more object - will knock Obj1! off the front
      navList.Add("Obj7");
      Assert.AreEqual(navList.BeforeCursor.Count, 5);
      Assert.AreEqual(navList.AfterCursor.Count, 0);
      Assert.AreEqual(navList.PeekLast(), "Obj7");
      // continue to back until Obj1 -> i.e. check which objects
      // come back
      navList.Back();
      Assert.AreEqual(navList.PeekLast(), "Obj6");
      navList.Back();
      Assert.AreEqual(navList.PeekLast(), "Obj5");
      navList.Back();
      Assert.AreEqual(navList.PeekLast(), "Obj4");
      navList.Back();
      Assert.AreEqual(navList.PeekLast(), "Obj3");
      navList.Back();
      // check that we can't go back any further and we have five items
      // we can step forward
      Assert.AreEqual(navList.PeekLast(), null);
      Assert.AreEqual(navList.BeforeCursor.Count, 0);
      Assert.AreEqual(navList.AfterCursor.Count, 5);
    }

    /// <summary>
    /// Test the RBTree class
    /// </summary>
    [Test]
    public void TestRBTree () {
      // Start off with a non-duplicate tree
      RBTree tree = new RBTree(false);
      // RBTree(false) rejects duplicates: 8 adds leave 6 distinct values.
      tree.Add(10);
      tree.Add(10);      // duplicate - ignored
      tree.Add(20);
      tree.Add(15);
      tree.Add(45);
      tree.Add(15);      // duplicate - ignored
      tree.Add(21);
      tree.Add(24);

      // Check count
      Assert.AreEqual(6, tree.Count);

      // Check contains
      Assert.IsTrue(tree.Contains(15));
      Assert.IsTrue(tree.Contains(24));
      Assert.IsFalse(tree.Contains(25));

      // Clear tree
      tree.Clear();
      Assert.AreEqual(0, tree.Count);

      // Add backwards sequential 0-4
      for (int i = 0; i < 5; i++) {
        // The values are added in descending order to exercise rebalancing. Enumeration must still
        // yield 0 to 4 in ascending order.
        tree.Add(4 - i);
      }

      // Now test array output
      int[] output = new int[tree.Count];
      tree.CopyTo(output, 0);

      // Check find method
      ArrayList outputList = new ArrayList();
      foreach (int treeItem in output) {
        outputList.Add(treeItem);
      }
      for (int i = 0; i < 5; i++) {
        Assert.IsTrue(i == (int) tree.Find(i));
        Assert.IsTrue(outputList.Contains(i));
      }
      // A missing value makes Find return null.
      Assert.IsNull(tree.Find(5));

      // Check enumerator
      {
        int i = 0;
        foreach (int treeItem in tree) {
          Assert.IsTrue(treeItem == i++);
        }
      }

      // Check Max and Min
      Assert.AreEqual(4, tree.Max);
      Assert.AreEqual(0, tree.Min);

      // Create a duplicating tree
      tree = new RBTree(true);
      // Add 0-4 twice to check the duplication,
      // then add 0-3 again for good measure
      for (int i = 0; i < 5; i++) {
        // With RBTree(true), two passes over 0 to 4 plus one pass over 0 to 3 give 10 + 4 = 14
        // items.
        tree.Add(i);
        tree.Add(i);
      }
      for (int i = 0; i < 4; i++) {
        tree.Add(i);
      }
      // Check count
      Assert.AreEqual(14, tree.Count);

      // Check min and max nodes
      RBTreeNode node = tree.MaxNode;
      Assert.AreEqual(4, node.Key);
      Assert.AreEqual(4, tree.Max);
      node = tree.MinNode;
      Assert.AreEqual(0, node.Key);
      Assert.AreEqual(0, tree.Min);

      // Remove the minimum node several times
      tree.RemoveNode(tree.MinNode);
      Assert.AreEqual(13, tree.Count);
      Assert.AreEqual(0, tree.Min);   // There are two 0s at the bottom
      tree.RemoveNode(tree.MinNode);
      Assert.AreEqual(12, tree.Count);
      Assert.AreEqual(0, tree.Min);   // And now only one
      tree.RemoveNode(tree.MinNode);
      Assert.AreEqual(11, tree.Count);
      Assert.AreEqual(1, tree.Min);
      // Remove the maximum node
      tree.RemoveNode(tree.MaxNode);
      Assert.AreEqual(10, tree.Count);
      Assert.AreEqual(4, tree.Max);
      // Remove by value deletes a single node, and here that is the last 4.
      tree.Remove(4);
      Assert.AreEqual(9, tree.Count);
      Assert.AreEqual(3, tree.Max);

      // Check that a non-duplicating tree ignores repeated values
      tree = new RBTree(false);
      tree.Add(5);
      tree.Add(2);
      tree.Add(5);  // Shouldn't be a problem as no duplicates
      tree.Add(6);
      tree.Add(1);
      tree.Add(2);
      Assert.AreEqual(4, tree.Count);
    }

    /// <summary>
    /// Test the TreeSet class
    /// </summary>
    [Test]
    public void TestSet() {
      // Create a tuple of names to test with
      Tuple names = new Tuple
        ("Albert", "Colin", "James", "Melanie", "Michael", "Mingos", "Zak");
      TreeSet set = new TreeSet();
      // Iterate through the tuple randomly, adding each element into the set
      IEnumerator wordEnumerator = new IterRandom(names).GetEnumerator();
      using (wordEnumerator as IDisposable) {
        while (wordEnumerator.MoveNext()) {
          string theWord = (string) wordEnumerator.Current;
          set.Add(theWord);
        }
      }
      // Now go through each element in the resultant tuple, re-ordering it
      // by key order.
      Tuple tuple = new Tuple();

      // Loop around the set and extend the tuple with each key (word)
      // encountered.  Will leave the tuple in lexical order
      IEnumerator entryEnumerator = set.GetEnumerator();
      using (entryEnumerator as IDisposable) {
        while (entryEnumerator.MoveNext()) {
          object theWord = entryEnumerator.Current;
          tuple = Tuple.Extend(tuple, theWord);
          // double check membership
          Assert.IsTrue(set.Contains(theWord));
        }
      }
      // Check that we've just reconstructed the original tuple exactly
      Assert.AreEqual(tuple, names);

      // Now test some other methods while we're at it - a new set where
      // clashes only occur across the 'mod-5' collation formed from the
      // key space
      set = new TreeSet(new Mod5Comparer());
      set.Add(0);
      set.Add(4);
      set.Add(1);
      set.Add(3);
      // 5 collates with 0. CopyTo below shows 5 stored in place of 0, so a colliding add replaces
      // the stored element.
      set.Add(5);
      // An exact duplicate adds nothing, so Count stays 5.
      set.Add(3);
      set.Add(2);

      // Check that the count is just 5 and that values are correct
      Assert.AreEqual(5, set.Count);

      // Copy this into an array and check the array's values
      int[] setResult = new int[5];
      set.CopyTo(setResult, 0);
      Assert.AreEqual(5, setResult[0]);
      Assert.AreEqual(1, setResult[1]);
      Assert.AreEqual(2, setResult[2]);
      Assert.AreEqual(3, setResult[3]);
      Assert.AreEqual(4, setResult[4]);

      Assert.AreEqual (5, set.Min);
      Assert.AreEqual (4, set.Max);

      // Find a value which collates with 5 under mod-5
      object result = set.Find (10);
      Assert.AreEqual (5, result);
      
      // Remove a value that collates with 0 and 5 under mod-5
      set.Remove(10);
      Assert.AreEqual(4, set.Count);
      // Check that the old values aren't there and give back "null"
      Assert.AreEqual(null, set.Find(10));
      Assert.AreEqual(null, set.Find(5));
      Assert.AreEqual(null, set.Find(0));

      // Test Equality of default set
      TreeSet one = new TreeSet (new int[] {1, 2, 5, 6});
      // Duplicates in the source array collapse, so the two sets are equal.
      TreeSet two = new TreeSet (new int[] {5, 2, 5, 6, 1, 2});
      Assert.AreEqual (one, two);
      two = new TreeSet (new int[] {5, 2, 5, 6});
      Assert.IsFalse (one.Equals (two));
      Assert.IsTrue (one.IsSuperset (two));
      Assert.IsTrue (two.IsSubset (one));
      two = new TreeSet (new int[] {5, 2, 5, 6, 1, 9});
      Assert.IsFalse (one.Equals (two));
      Assert.IsTrue (two.IsSuperset (one));
      Assert.IsTrue (one.IsSubset (two));
      // Test Direct Equality
      one = new TreeSet (new int[] {1, 5, 7, 9, 5});
      // The result of a union is equal to a set built directly, and its hash code matches.
      two = TreeSet.Union (new TreeSet(new int[] {1, 9}), new TreeSet(new int[] {7, 5}));
      Assert.AreEqual (one, two);
      Assert.AreEqual (one.GetHashCode(), two.GetHashCode());
      two = TreeSet.Intersection (new TreeSet(new int[] {1, 5, 7, 9, 12, 16}), new TreeSet(new int[] {1, 3, 4, 5, 7, 9, 10}));
      Assert.AreEqual (one, two);
      // Remove returns false when nothing collates with the value.
      Assert.IsFalse (one.Remove(57));
      Assert.IsTrue (one.Remove(1));
      one = new TreeSet (new int[] {1, 2, 3, 4, 5});
      two = new TreeSet (new int[] {1, 2, 3, 4, 5, 6});
      // CompareTo orders by the first differing element. When one set is a prefix of the other,
      // the shorter one is smaller.
      Assert.IsTrue (one.CompareTo(two) < 0);
      Assert.IsTrue (two.CompareTo(one) > 0);
      one = new TreeSet (new int[] {1, 2, 3, 4, 5});
      two = new TreeSet (new int[] {1, 2, 3, 6});
      // The first difference is 4 against 6, so the longer set is still the smaller one.
      Assert.IsTrue (one.CompareTo(two) < 0);
      Assert.IsTrue (two.CompareTo(one) > 0);
      one = new TreeSet (new int[] {1, 2, 3, 4, 5});
      two = new TreeSet (new int[] {2, 3, 4, 5, 6});
      Assert.IsTrue (one.CompareTo(two) < 0);
      Assert.IsTrue (two.CompareTo(one) > 0);
      one = new TreeSet (new int[] {1, 2, 3, 4, 5});
      two = new TreeSet (new int[] {2, 3, 4, 5});
      // The first elements are 1 against 2, so the set with more elements sorts first.
      Assert.IsTrue (one.CompareTo(two) < 0);
      Assert.IsTrue (two.CompareTo(one) > 0);
      one = new TreeSet (new int[] {1, 2, 3, 4, 5});
      two = new TreeSet (new int[] {1, 2, 3, 4, 5});
      Assert.IsTrue (one.CompareTo(two) == 0);
      Assert.IsTrue (two.CompareTo(one) == 0);
    }

    /// <summary>
    /// Test the Tuple class
    /// </summary>
    [Test]
    public void TestTuple () {
      // Create two tuples and test that extension works
      Tuple at1 = new Tuple("a", 'b');
      Tuple at2 = Tuple.Extend(at1, 'c', "d");
      Tuple at3 = new Tuple("a", 'b', 'c', "d");
      // Check that extended output and created tuple output are the same
      Assert.AreEqual(at3, at2);
      // ToString format
      Assert.AreEqual(at1.ToString(), "[a, b]");
      // Count -> actual Tuple
      Assert.AreEqual(2, at1.Count);
      Assert.AreEqual(4, at2.Count);
      // Check "Equals" method
      Assert.IsTrue(at2.Equals(at3));
      Assert.IsFalse(at2.Equals(at1));
      Assert.IsFalse(at3.Equals(at1));
      // Check hashcodes are the same
      Assert.IsTrue(at2.GetHashCode() == at3.GetHashCode());
      // Check copy method
      object[] copyArray = new object[4];
      at3.CopyTo(copyArray, 0);
      Assert.AreEqual(copyArray[0], "a");
      Assert.AreEqual(copyArray[1], 'b');
      Assert.AreEqual(copyArray[2], 'c');
      Assert.AreEqual(copyArray[3], "d");
      // Check foreach functionality
      int index = 0;
      foreach (object item in at2) {
        copyArray[index++] = item;
      }
      Assert.AreEqual(copyArray[0], "a");
      Assert.AreEqual(copyArray[1], 'b');
      Assert.AreEqual(copyArray[2], 'c');
      Assert.AreEqual(copyArray[3], "d");
      // Check indexer functionality
      for (int i = 0; i < at2.Count; i++) {
        Assert.AreEqual(copyArray[i], at2[i]);
      }
      // Check From functionality
      Tuple fromTuple = Tuple.From (new int[] {5, 6, 7});
      Assert.AreEqual (5, fromTuple[0]);
      Assert.AreEqual (6, fromTuple[1]);
      Assert.AreEqual (7, fromTuple[2]);
    }

    /// <summary>
    /// An inner class defining a sample Comparer
    /// </summary>
    public class Mod5Comparer : IComparer {
      /// <summary>
      /// Both arguments must be boxed ints, or the casts throw InvalidCastException.
      /// </summary>
      public int Compare (object a, object b) {
        int aLeaderInt = (int) a;
        int bLeaderInt = (int) b;
        // Only the remainder is compared, so values with equal remainders (such as 0, 5 and 10)
        // count as equal. For a negative value the C# remainder is not positive (-1 % 5 = -1), so
        // it sorts before 0.
        return (aLeaderInt % 5).CompareTo(bLeaderInt % 5);
      }
    }
  }
}
