using System;

namespace DalvaLor.Collections {
	[Serializable()]
	public class RBTreeNode {
		//Private Instance variables
		private RBTreeNode father,   //RBTreeNode father
							right,	  //RBTreeNode right child
			  				left;	  //RBTreeNode left child

		private object key;          // node key

		private bool color;          // color of RBTreeNode = (true/false) <-> (red/black)

		//Constructors
		internal RBTreeNode() {
			key   = null;
			father = null;
			left   = null;
			right  = null;
			// New nodes start red, as red-black insertion expects before rebalancing.
			color  = true;
		}

		/// <summary>
		/// Links only upward. The father's child reference must be set by the caller.
		/// </summary>
		internal RBTreeNode(object k, RBTreeNode fatherRBTreeNode) {
			key   = k;
			father = fatherRBTreeNode;
			left   = null;
			right  = null;
			color  = true;
		}

		//Getters and Setters
		public Object Key {
			get {
				return key;
  			}
			// Changing the key of a node already in a tree does not move the node, so the new key
			// must keep the tree order.
			set {
				key = value;
			}
		}

		internal RBTreeNode Father {
			get {
				return father;
			}
			set {
				father = value;
			}
		}

		internal RBTreeNode Left {
			get {
				return left;
			}
			set {
				left = value;
			}
		}

		internal RBTreeNode Right {
			get {
				return right;
			}
			set {
				right = value;
			}
		}

		internal bool Color {
			get {
				return color;
			}
			set {
				color = value;
			}
		}

	}
}
