/*
 * Holds small helpers: building a NameValueCollection from alternating name/value arguments,
 * ordering objects by a named property through reflection, and enumerating ordered selections by
 * backtracking. Permuter moves items from an unknown array into a known prefix, calls a handler on
 * each full (or, optionally, partial) prefix, then restores both arrays. PermuterExample drives it
 * to find top rows whose repeated absolute differences fill a triangle with distinct values.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Specialized;

namespace DalvaLor.Collections {

	[Serializable]
	public class CollectionUtils {
	
		/// <summary>
		/// Accepts parameters of format 
		///   name0, val0, name1, val1, ..
		/// Returns NameValues with name0=val0, etc.  An odd number of parameters
		///  causes an exception.
		/// </summary>
		public static NameValueCollection NameValues(params string[] namesAndVals) {
			NameValueCollection ret = new NameValueCollection();
			if (namesAndVals.Length%2 != 0) 
				throw new ApplicationException("Parameters() called with odd number of parameters");
			for (int i=0; i<namesAndVals.Length; i+=2) {
				// A repeated name overwrites its earlier value, since the indexer sets rather than
				// adds.
				ret[namesAndVals[i]] = namesAndVals[i+1];
			}
			return ret;
		}
	}

	public class PropertyComparer : IComparer {
		private PropertyInfo propertyInfo;
		private Type type;
		public PropertyComparer(Type type,string propertyName) {
			this.type = type;
			// Resolved once here so that each Compare only calls GetValue.
			propertyInfo = type.GetProperty(propertyName);
		}
	
		int IComparer.Compare(object x,object y) {
			object xvalue = propertyInfo.GetValue(x,null);
			object yvalue = propertyInfo.GetValue(y,null);
			IComparable xcompare = xvalue as IComparable;
			IComparable ycompare = yvalue as IComparable;
			// y's value goes in even if it is not IComparable, in which case ycompare is null.
			if (xcompare!=null) 
				return xcompare.CompareTo(ycompare);
			// Negated so the result keeps x-relative sign, matching the branch above.
			if (ycompare!=null) 
				return -ycompare.CompareTo(xcompare);
			// A null value sorts first, as CompareTo puts it; two nulls are equal.
			if (xvalue==null || yvalue==null)
				return (xvalue==null ? 0 : 1) - (yvalue==null ? 0 : 1);
			// Neither value is IComparable, so their ToString forms are compared instead.
			return xvalue.ToString().CompareTo(yvalue.ToString());
		}
	}
	
	public class Permuter {
		
		public delegate void PermutationHandler(Object[] list);
		public Permuter() {}
		
		public static void Permute(Object[] list, PermutationHandler handler) {
			NTakingM(new Object[list.Length], 0, list, false, handler);
		}
		
		public static void NTakingM(Object[] known, 
			int numKnown, Object[] unknown, bool passPartial,                                 
			PermutationHandler handler) {
		
		    // The handler always gets the same known array, with null in the unfilled slots, so it
		    // must copy the array to keep it.
		    if(passPartial || numKnown==known.Length)
		    	handler(known);
		    if(numKnown != known.Length)
			    for (int i=0;i<unknown.Length;i++){
				    // Null marks a slot already taken, so null items in the input are never
				    // chosen; Permute of [a,b,c] yields 6 orderings.
				    if (unknown[i] != null) {
					    Object temp = unknown[i];
					    known[numKnown] = temp;
				        unknown[i] = null;
					    NTakingM(known, numKnown+1, unknown, 
						    passPartial, handler);
					    // Both arrays are put back so the next loop pass and the caller see them
					    // unchanged.
					    known[numKnown] = null;
					    unknown[i] = temp;
				    }
		        }
		}

		public static void NTakingM(Object[] list, int numToTake,
			bool passPartial, 
			PermutationHandler handler) {
			// known is sized to numToTake, so selections stop at that length.
			NTakingM(new Object[numToTake], 0, list, passPartial, handler);
		}
		
		public class PermuterExample {
			const int size = 4;
			/// <summary>
			/// With size 4 this is 10: the triangle has rows of 4, 3, 2 and 1 cells.
			/// </summary>
			const int countItems = size*(size+1)/2;
			int[][] rows = new int[size][];
			long id = 1;
			/// <summary>
			/// Indexed directly by value 1..countItems and stamped with id, so it never needs
			/// clearing.
			/// </summary>
			long[] used = new long[countItems+1];

			public PermuterExample() {
				Object[] list = new Object[countItems];
				int k = 1;
				for (int i=0;i<size;i++) 
				{
					rows[i] = new int[size-i];
					for (int j=0;j<=i;j++) 
						list[k-1] = k++;
				}

				Permuter.NTakingM(list, 4, true, 
					new Permuter.PermutationHandler(HandleTopRow));
			}

			public bool ValidTopRow(Object[] known) {
				int value;
				// A fresh id makes stamps left by earlier calls no longer count as used.
				id++;
				int nonNull;
				for (nonNull=0;nonNull<known.Length;nonNull++) 
					if (known[nonNull]==null) {
						break;
					}
				// A prefix of length k is laid out as the row of length k; prefix [3,1] fills
				// rows[2], then rows[3][0] = |3-1| = 2.
				int count = size-nonNull;
				for (int i=0;i<nonNull;i++) {
					value = (int) known[i];
					rows[count][i] = value;
					used[value] = id;
				}
				for (int i=count+1;i<size;i++)  {
					for (int j=0;j<(size-i);j++) {
						value = Math.Abs(rows[i-1][j] - rows[i-1][j+1]);
						// A difference already seen in this call breaks distinctness.
						if (used[value]==id) {
							return false;
						}
						rows[i][j] = value;
						used[value] = id;
					}
				}
				return true;
			}
			public void HandleTopRow(Object[] list) {
				// Only complete top rows, with the last slot filled, are printed.
				if (ValidTopRow(list) && (list[list.Length-1]!=null)) {
					for (int i=0;i<size;i++) {
						foreach(int val in rows[i]) 
							System.Console.Write("{0} ", val);
						System.Console.WriteLine("");
					}
				}
			}

		}
	}
}
