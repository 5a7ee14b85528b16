using System;
using System.Drawing;
using System.Drawing.Imaging;
using DalvaLor.Drawing.PixelUtils;

namespace DalvaLor.Drawing.ColourReduction
{
	/// <summary>
	/// Octree colour reduction of a bitmap to an 8 bit indexed bitmap.
	/// </summary>
	public class OctQuant
	{
		protected static ColorPalette colPalette = Pixels.GetColorPalette(O_NumColor);

		public Bitmap Output
		{
			get { return outputBmp; }
		}


		public OctQuant(Bitmap input)
		{
			this.input = input;

			output = new byte[input.Width * input.Height];
			outputBmp = new Bitmap(input.Width, input.Height, PixelFormat.Format8bppIndexed);

			num_leaf = 0;	// Total number of leaf nodes in the Octree
			max_color = O_NumColor;
			leaf_level = O_MaxDepth + 1;

			// Initialize nodes
			for(int i = 0; i < leaf_level; i++)
				prnl[i] = null;

			// Initialize the palette
			for(int i = 0; i < O_NumColor; i++)
				colPalette.Entries[i] = Color.FromArgb(0, 0, 0, 0);

			proot  = null;

			// The order matters. The tree must be complete before FillPalette assigns the leaf
			// indices, and MapColors reads those indices.
			BuildTree();
			InitPalette();
			MapColors();
			// Set after FillPalette so that a leaf colour written there cannot replace the
			// transparent slot.
			colPalette.Entries[O_NumColor] = Color.FromArgb(0, 0, 0, 0);
			outputBmp.Palette = colPalette;
			Pixels.SetPixData(outputBmp, output);

		}


		public bool BuildTree()
		{
			int x, y;
			bool bres = true;

			if((proot = MakeNode(0)) == null)
			{
				bres = false;
			}

			Color c;
			if(bres)
			{
				for(y = 0; y < input.Height; y++)
				{
					for(x = 0; x < input.Width; x++)
					{
						c = input.GetPixel(x, y);
						if(!InsertNode(proot, c))
						{
							DeleteNode(proot);
							bres = false;
							break;
						}

						// Reduction runs as soon as the leaf count passes max_color. This keeps
						// the palette within the slots before the reserved transparent entry.
						if(num_leaf > max_color)
						{
							ReduceTree();
						}
					}

					if(!bres)
						break;
				}
			}
			return bres;
		}


		private void InitPalette()
		{
			num_color = 0;
			FillPalette(proot, ref num_color);
		}


		private bool MapColors()
		{
			int x, y;

			for(y = 0; y < input.Height; y++)
			{
				for(x = 0; x < input.Width; x++)
				{
					Color c = input.GetPixel(x, y);
					// Transparent pixels skip the tree lookup and use the reserved entry. Note
					// that they were still added to the tree during BuildTree.
					if(c.A == 0)
					{
						// Fully transparent pixels use the reserved palette entry
						output[y * input.Width + x] = O_NumColor;
					}
					else
					{
						// Pixels are stored row by row. For example, with width 100 the pixel (3,
						// 2) goes to 2 * 100 + 3 = 203.
						output[y * input.Width + x] = (byte)QuantizeColor(proot, c);
					}
				}
			}
			return true;
		}


		protected bool InsertNode(OctNode pn, Color c)
		{
			bool bres = true;
			int nindex, nlevel;

			nlevel = pn.GetLevel();
			// Every node on the path accumulates the colour, not just the leaf. This means a node
			// turned into a leaf by ReduceTree already holds the sum and count of all its merged
			// pixels.
			pn.AddColor(c);

			if(!pn.IsLeaf() && nlevel < leaf_level)
			{
				nindex = pn.FindChild(c);

				OctNode child;

				if((child = pn.GetChild(nindex)) == null)
				{
					if((child = MakeNode(nlevel + 1)) == null)
					{
						return false;
					}

					pn.SetChild(nindex, child);
					pn.IncNumChild();
				}

				// A node becomes reducible only once it has two or more children. The mark keeps
				// it from being pushed onto its level's list twice.
				if(pn.GetNumChild() > 1 && !pn.IsMark())
				{
					MakeReducible(pn);
				}

				bres = InsertNode(child, c);
			}
			return bres;
		}

		protected OctNode MakeNode(int level)
		{
			OctNode pn;
			bool bLeaf = level >= leaf_level;

			if(bLeaf)
			{
				num_leaf++;
			}

			pn = new OctNode(level, bLeaf);
			return pn;
		}


		/// <summary>
		/// Picks from the deepest non-empty reducible list the node holding the fewest pixels.
		/// Merging there changes the least-used, closest colours first. The node is unlinked and
		/// unmarked so that MakeReducible can queue it again.
		/// </summary>
		protected OctNode GetReducible()
		{
			int level = leaf_level - 1;
			OctNode pOut = null;

			while(prnl[level] == null && level >= 0)
				level--;

			for(OctNode pn = prnl[level]; pn != null; pn = pn.GetNext())
			{
				if(pOut == null)
					pOut = pn;
				else if(pn.GetCount() < pOut.GetCount())
					pOut = pn;
			}

			OctNode pnext = pOut.GetNext();
			OctNode pprev = pOut.GetPrev();

			if(pprev == null)
			{
				prnl[level] = pnext;
				if(pnext != null)
				{
					pnext.SetPrev(null);
				}
			}
			else
			{
				pprev.SetNext(pnext);
				if(pnext != null)
				{
					pnext.SetPrev(pprev);
				}
			}

			pOut.SetNext(null);
			pOut.SetPrev(null);
			pOut.SetMark(false);

			return pOut;
		}


		protected int  QuantizeColor(OctNode pn, Color c)
		{
			// Walks down the same bit path used during insertion until it reaches a leaf or the
			// current leaf depth. Reductions only removed subtrees below nodes that are now
			// leaves.
			if(pn.IsLeaf() || pn.GetLevel() == leaf_level)
			{
				return pn.GetIndex();
			}

			int nchild = pn.FindChild(c);
			return QuantizeColor(pn.GetChild(nchild), c);
		}




		/// <summary>
		/// Only leaves change num_leaf. Inner nodes are emptied here but are not counted.
		/// </summary>
		protected void DeleteNode(OctNode pn)
		{
			if(pn ==  null)
			{
				return;
			}

			if(!pn.IsLeaf())
			{
				for(int i = 0; i < 8; i++)
				{
					OctNode pc;
					if((pc =  pn.GetChild(i)) != null)
					{
						DeleteNode(pc);
						pn.SetChild(i, null);
						pn.DecNumChild();
					}
				}
			}
			else
			{
				num_leaf--;
			}
		}


		protected void DeleteTree()
		{
			DeleteNode(proot);
		}


		/// <summary>
		/// Visits leaves in child order 0 to 7, numbering them from 0 in sequence. The resulting
		/// index is both the palette slot and the pixel value.
		/// </summary>
		protected void FillPalette(OctNode pn, ref int pindex)
		{
			if(pn !=  null)
			{
				if(pn.IsLeaf() || pn.GetLevel() == leaf_level)
				{
					// Fill palette entry with pointer node color
					colPalette.Entries[pindex] = pn.GetColor();
					pn.SetIndex(pindex);
					pindex++;
				}
				else
				{
					for(int i = 0; i < 8; i++)
						FillPalette(pn.GetChild(i), ref pindex);
				}
			}
		}



        protected void MakeReducible(OctNode pn)
        {
            // Find correct reducible list to put pn in
            int level = pn.GetLevel();

            OctNode pnext = prnl[level];
            pn.SetNext(pnext);

            if(pnext != null)
            {
                pnext.SetPrev(pn);
            }

            prnl[level] = pn;
            pn.SetMark(true);
        }


        /// <summary>
        /// Merges the children of one reducible node into that node. Every deleted leaf lowers
        /// num_leaf, and the node itself then counts as one new leaf.
        /// </summary>
        protected void ReduceTree()
        {
            int i;

            // Find a reducible node to reduce
            OctNode pnode = GetReducible();

            // Found a reducible node, so combine all its children
            for(i = 0; i < 8; i++)
            {
                OctNode pn;
                if((pn = pnode.GetChild(i)) != null)
                {
                    DeleteNode(pn);
                    pnode.SetChild(i, null);
                    pnode.DecNumChild();
                }
            }

            pnode.SetLeaf(true);
            num_leaf++;

            // Lowering leaf_level makes later insertions stop at this depth. Colours that arrive
            // later then land in existing shallow leaves instead of growing branches that would
            // soon be reduced again.
            if(pnode.GetLevel() < leaf_level - 1)
            {
                leaf_level = pnode.GetLevel() + 1;
            }
        }


        private OctNode[] prnl =  new OctNode[O_MaxDepth+1];

        private int num_color;
		private const int O_MaxDepth = 7;
		private const int O_NumColor = 255;

		private int leaf_level;			// Level of node which is considered to be leaf
		private int num_leaf;			// Total number of leaf nodes in the Octree

		protected int max_color;		// Maximum number of colors
		protected OctNode proot;		// Pointer to root node of Octree

		private Bitmap input;
		private byte[] output;
		private Bitmap outputBmp;


		public class OctNode
		{
			private struct Sum
			{
				public int red;
				public int green;
				public int blue;
			}

			private int level;				// Level of this node in tree
			private bool leaf_flag;			// Determines if this node is considered to be a leaf
			private bool mark_flag;			// Used to indicate whether the node is considered reducible
			private int count;				// Number of pixels represented in this leaf
			private int index;				// Index value of node (mapped to palette)
			private int children;			// Number of children
			private Sum sum;				// Sum of R, G, B

			// Tree Like attributes
			private OctNode[] pchild = new OctNode[8];	// Child nodes (8)
			private OctNode pnext;			// Pointer to next node at this level
			private OctNode pprev;			// Pointer to previous node at this level


			// -- Public Interface

			public OctNode(int node_level, bool leaf)
			{
				level      = node_level;
				leaf_flag  = leaf;
				mark_flag  = false;

				count      = 0;
				index      = 0;
				children   = 0;

				sum.red = sum.green = sum.blue = 0;
				for(int i = 0; i < 8; i++)
					pchild[i] = null;

				pnext = pprev = null;
			}

			public bool IsLeaf()
			{
				return leaf_flag;
			}

			public bool IsMark()
			{
				return mark_flag;
			}

			public int GetCount()
			{
				return count;
			}

			public Color GetColor()
			{
				// The leaf colour is the average of the pixels it holds, and opaque.
				return Color.FromArgb(255, sum.red / count, sum.green / count, sum.blue / count);
			}

			public int GetIndex()
			{
				return index;
			}

			public int GetLevel()
			{
				return level;
			}

			/// <summary>
			/// Each level uses one bit of R, G and B, the top bit at level 0, as a 3-bit child
			/// index. For example, at level 0 the colour (200, 10, 130) has bits 1, 0 and 1, giving
			/// child 5.
			/// </summary>
			public int FindChild(Color c)
			{
				// Compute index to the child pointer array using the bits of red, green and blue
				int index = 
					TestBit(c.R, 7 - level) << 2 |
					TestBit(c.G, 7 - level) << 1 |
					TestBit(c.B, 7 - level);
				return index;
			}

			public OctNode GetChild(int i)
			{
				return pchild[i];
			}

			public OctNode GetNext()
			{
				return pnext;
			}

			public OctNode GetPrev()
			{
				return pprev;
			}

			public int GetNumChild()
			{
				return children;
			}

			public void AddColor(Color c)
			{
				sum.red   += c.R;
				sum.green += c.G;
				sum.blue  += c.B;
				++count;
			}


			public void DecNumChild()
			{
				--children;
			}

			public void IncNumChild()
			{
				++children;
			}

			public void SetChild(int i, OctNode pc)
			{
				pchild[i] = pc;
			}

			public void SetIndex(int i)
			{
				index = i;
			}

			public void SetLeaf(bool flag)
			{
				leaf_flag = flag;
			}

			public void SetMark(bool flag)
			{
				mark_flag = flag;
			}

			public void SetNext(OctNode pn)
			{
				pnext = pn;
			}

			public void SetPrev(OctNode pn)
			{
				pprev = pn;
			}


            private int TestBit(byte val, int index)
            {
                if((val & (1 << index))>index)
                    return 1;
                return 0;
            }

		}

	}
}
