/*
 * Keeps objects sorted by an IComparer in a red-black tree, where a node's Color true means red.
 * Add walks down to an empty slot and FixAfterAdd recolours and rotates upward. Remove finds a
 * node with FindNode, and RemoveNode unlinks it, calling FixAfterRemove only when a black node
 * leaves. Rotations relink through Replace, which keeps root current. Enumeration starts at
 * MinNode and follows Successor, so CopyTo, Equals, GetHashCode and CompareTo all see the items in
 * comparer order.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	/// <summary>
	/// A red-black tree of objects, kept in the order of its comparer. With duplicates off an add
	/// that collates equal to a stored item replaces it.
	/// </summary>
	[Serializable()]
	public class RBTree : ICollection, IComparable {
		private RBTreeNode root;
		/// <summary>
		/// Counts nodes, so each duplicate counts. An add that replaces an equal key leaves it
		/// unchanged.
		/// </summary>
		private int count;
		private bool allowDuplicates;
		private IComparer comparer;

		public RBTree(bool allowDuplicates) : this(allowDuplicates, Comparer.Default) {}

		public RBTree(bool allowDuplicates, IComparer comparer) {
			this.allowDuplicates = allowDuplicates;
			// A null comparer falls back to Comparer.Default, so comparer is never null
			// afterwards.
			this.comparer = comparer == null ? Comparer.Default : comparer;
		}

		/// <summary>
		/// Walks from the root to an empty slot, keeping the last node and comparison to choose the
		/// side for the new node. With duplicates off, an equal key overwrites the stored item in
		/// place and returns without touching count or colours.
		/// </summary>
		public void Add(object item) {
			RBTreeNode father = null;
			RBTreeNode node = root;
			int cmp = 0;
			while(node != null) {
				father = node;
				cmp = comparer.Compare(item, node.Key);
				if(cmp == 0 && !allowDuplicates) {
					node.Key = item;
					return;
				}
				// Equal items go to the left, before those already stored.
				node = cmp <= 0 ? node.Left : node.Right;
			}
			RBTreeNode added = new RBTreeNode(item, father);
			// An empty tree takes the new node as root; FixAfterAdd ends by painting root black.
			if(father == null) {
				root = added;
			} else if(cmp <= 0) {
				father.Left = added;
			} else {
				father.Right = added;
			}
			count++;
			// Rebalancing must follow linking, because it reads the new node's father, grandfather
			// and uncle.
			FixAfterAdd(added);
		}

		public void AddRange(IEnumerable items) {
			foreach(object o in items) {
				Add(o);
			}
		}

		public bool Remove(object item) {
			RBTreeNode node = FindNode(item);
			if(node == null) {
				return false;
			}
			RemoveNode(node);
			return true;
		}

		public object Find(object item) {
			RBTreeNode node = FindNode(item);
			return node == null ? null : node.Key;
		}

		public bool Contains(object item) {
			return FindNode(item) != null;
		}

		public void Clear() {
			root = null;
			count = 0;
		}

		public object Min {
			get { RBTreeNode node = MinNode; return node == null ? null : node.Key; }
		}

		public object Max {
			get { RBTreeNode node = MaxNode; return node == null ? null : node.Key; }
		}

		public RBTreeNode MinNode {
			get { return root == null ? null : Leftmost(root); }
		}

		public RBTreeNode MaxNode {
			get {
				RBTreeNode node = root;
				while(node != null && node.Right != null) {
					node = node.Right;
				}
				return node;
			}
		}

		/// <summary>
		/// Enumerates, in order, every stored item that collates equal to the value.
		/// </summary>
		public IEnumerator GetEnumeratorOverValue(object value) {
			// Scans from the smallest item, collecting equal ones into a snapshot list, and stops
			// at the first item that sorts after value.
			ArrayList found = new ArrayList();
			foreach(object o in this) {
				int cmp = comparer.Compare(o, value);
				if(cmp == 0) {
					found.Add(o);
				} else if(cmp > 0) {
					break;
				}
			}
			return found.GetEnumerator();
		}

		public int Count {
			get { return count; }
		}

		public bool IsSynchronized {
			get { return false; }
		}

		public object SyncRoot {
			get { return this; }
		}

		public void CopyTo(Array array, int index) {
			foreach(object o in this) {
				array.SetValue(o, index++);
			}
		}

		public IEnumerator GetEnumerator() {
			return new RBTreeEnumerator(this);
		}

		/// <summary>
		/// Lexicographic over the items in order; a tree that is a prefix of the other sorts first.
		/// </summary>
		public int CompareTo(object obj) {
			RBTree that = (RBTree)obj;
			IEnumerator a = GetEnumerator();
			IEnumerator b = that.GetEnumerator();
			while(true) {
				bool moreA = a.MoveNext();
				bool moreB = b.MoveNext();
				if(!moreA || !moreB) {
					// When either side runs out: with equal prefixes, a tree of 2 items against
					// one of 3 gives 0 - 1 = -1, and equal lengths give 0.
					return (moreA ? 1 : 0) - (moreB ? 1 : 0);
				}
				int cmp = comparer.Compare(a.Current, b.Current);
				if(cmp != 0) {
					return cmp;
				}
			}
		}

		/// <summary>
		/// Items are matched with Object.Equals, not the comparer, so trees the comparer calls
		/// equal can still differ here.
		/// </summary>
		public override bool Equals(object obj) {
			RBTree that = obj as RBTree;
			if(that == null || that.Count != Count) {
				return false;
			}
			IEnumerator b = that.GetEnumerator();
			foreach(object o in this) {
				b.MoveNext();
				if(!Object.Equals(o, b.Current)) {
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode() {
			// Seeded with count and folded by 31 in order: items hashing 5 then 7 give 2*31+5 =
			// 67, then 67*31+7 = 2084.
			int hash = count;
			foreach(object o in this) {
				hash = hash * 31 + (o == null ? 0 : o.GetHashCode());
			}
			return hash;
		}

		/// <summary>
		/// With duplicates, stops at the first equal node met going down, so Find and Remove act on
		/// one of the equal items, not necessarily the first in order.
		/// </summary>
		private RBTreeNode FindNode(object item) {
			RBTreeNode node = root;
			while(node != null) {
				int cmp = comparer.Compare(item, node.Key);
				if(cmp == 0) {
					return node;
				}
				node = cmp < 0 ? node.Left : node.Right;
			}
			return null;
		}

		private static RBTreeNode Leftmost(RBTreeNode node) {
			while(node.Left != null) {
				node = node.Left;
			}
			return node;
		}

		/// <summary>
		/// Without a right subtree, climbs while the node is a right child. The first ancestor
		/// reached from its left side comes next, and null follows the maximum.
		/// </summary>
		private static RBTreeNode Successor(RBTreeNode node) {
			if(node.Right != null) {
				return Leftmost(node.Right);
			}
			RBTreeNode father = node.Father;
			while(father != null && node == father.Right) {
				node = father;
				father = father.Father;
			}
			return father;
		}

		private static bool IsRed(RBTreeNode node) {
			return node != null && node.Color;
		}

		/// <summary>
		/// Needs a non-null Right. That child takes the node's place and the node becomes its left
		/// child, adopting the child's old left subtree, so in-order sequence is unchanged.
		/// </summary>
		private void RotateLeft(RBTreeNode node) {
			RBTreeNode right = node.Right;
			node.Right = right.Left;
			if(right.Left != null) {
				right.Left.Father = node;
			}
			Replace(node, right);
			right.Left = node;
			node.Father = right;
		}

		private void RotateRight(RBTreeNode node) {
			RBTreeNode left = node.Left;
			node.Left = left.Right;
			if(left.Right != null) {
				left.Right.Father = node;
			}
			Replace(node, left);
			left.Right = node;
			node.Father = left;
		}

		/// <summary>
		/// Puts the replacement where the node hangs from its father.
		/// </summary>
		private void Replace(RBTreeNode node, RBTreeNode replacement) {
			// A null replacement simply detaches the node. The node's own Father is left for the
			// caller to reset.
			RBTreeNode father = node.Father;
			if(replacement != null) {
				replacement.Father = father;
			}
			if(father == null) {
				root = replacement;
			} else if(node == father.Left) {
				father.Left = replacement;
			} else {
				father.Right = replacement;
			}
		}

		private void FixAfterAdd(RBTreeNode node) {
			// A red father cannot be the root, which is kept black, so grand is never null here.
			while(IsRed(node.Father)) {
				RBTreeNode father = node.Father;
				RBTreeNode grand = father.Father;
				bool fatherIsLeft = father == grand.Left;
				RBTreeNode uncle = fatherIsLeft ? grand.Right : grand.Left;
				// A red uncle is fixed by recolouring alone, moving the problem two levels up.
				if(IsRed(uncle)) {
					father.Color = false;
					uncle.Color = false;
					grand.Color = true;
					node = grand;
					continue;
				}
				// An inner grandchild is first rotated to the outside, so the single rotation of
				// grand below straightens the line.
				if(fatherIsLeft && node == father.Right) {
					RotateLeft(father);
					node = father;
				} else if(!fatherIsLeft && node == father.Left) {
					RotateRight(father);
					node = father;
				}
				node.Father.Color = false;
				grand.Color = true;
				if(fatherIsLeft) {
					RotateRight(grand);
				} else {
					RotateLeft(grand);
				}
			}
			root.Color = false;
		}

		public void RemoveNode(RBTreeNode node) {
			// With two children, the successor's key moves into this node and the successor's
			// node, which has no left child, is removed instead.
			if(node.Left != null && node.Right != null) {
				// Swap places with the successor by keys, then remove the successor's node.
				RBTreeNode next = Leftmost(node.Right);
				node.Key = next.Key;
				node = next;
			}
			RBTreeNode child = node.Left != null ? node.Left : node.Right;
			RBTreeNode father = node.Father;
			Replace(node, child);
			count--;
			// Removing a red node keeps every black height, so only a black one needs repair.
			if(!node.Color) {
				FixAfterRemove(child, father);
			}
		}

		/// <summary>
		/// node may be null when the removed node had no child, so father is passed separately and
		/// carried upward with node.
		/// </summary>
		private void FixAfterRemove(RBTreeNode node, RBTreeNode father) {
			while(node != root && !IsRed(node)) {
				if(node == father.Left) {
					RBTreeNode sibling = father.Right;
					if(IsRed(sibling)) {
						sibling.Color = false;
						father.Color = true;
						RotateLeft(father);
						sibling = father.Right;
					}
					// A black sibling with two black children is turned red, pushing the missing
					// black up to father.
					if(!IsRed(sibling.Left) && !IsRed(sibling.Right)) {
						sibling.Color = true;
						node = father;
						father = node.Father;
					} else {
						if(!IsRed(sibling.Right)) {
							sibling.Left.Color = false;
							sibling.Color = true;
							RotateRight(sibling);
							sibling = father.Right;
						}
						sibling.Color = father.Color;
						father.Color = false;
						sibling.Right.Color = false;
						RotateLeft(father);
						// Setting node to root ends the loop once a rotation has restored the
						// black height.
						node = root;
					}
				} else {
					RBTreeNode sibling = father.Left;
					if(IsRed(sibling)) {
						sibling.Color = false;
						father.Color = true;
						RotateRight(father);
						sibling = father.Left;
					}
					if(!IsRed(sibling.Left) && !IsRed(sibling.Right)) {
						sibling.Color = true;
						node = father;
						father = node.Father;
					} else {
						if(!IsRed(sibling.Left)) {
							sibling.Right.Color = false;
							sibling.Color = true;
							RotateLeft(sibling);
							sibling = father.Left;
						}
						sibling.Color = father.Color;
						father.Color = false;
						sibling.Left.Color = false;
						RotateRight(father);
						node = root;
					}
				}
			}
			if(node != null) {
				node.Color = false;
			}
		}

		[Serializable()]
		private class RBTreeEnumerator : IEnumerator {
			private RBTree tree;
			private RBTreeNode current;
			private bool started;

			internal RBTreeEnumerator(RBTree tree) {
				this.tree = tree;
			}

			public bool MoveNext() {
				// The first call starts at MinNode; past the end, current stays null and every
				// later call returns false.
				current = started ? (current == null ? null : Successor(current)) : tree.MinNode;
				started = true;
				return current != null;
			}

			public void Reset() {
				started = false;
				current = null;
			}

			public object Current {
				get { return current.Key; }
			}
		}
	}
}
