using System;
using System.Text;
using System.Collections;

namespace DalvaLor.Collections
{
	[Serializable]
	public class Tuple: IEnumerable
	{
		/// <summary>
		/// Cached by RecalculateHash, which the constructor and the indexer setter call, so
		/// GetHashCode returns it without recomputing.
		/// </summary>
		private int hash;

		private object[] objects;

		public Tuple(params object[] parms)
		{
			objects = parms;
			RecalculateHash();
		}

		public static Tuple From(ICollection parms)
		{
			// Copies into a fresh array, which keeps the collection's enumeration order.
			object[] tempParms = new object[parms.Count];
			parms.CopyTo( tempParms, 0 );
			return new Tuple( tempParms );
		}

		public static Tuple Extend(Tuple orig, params object[] parms)
		{
			// The original elements fill the first orig.Count slots and the extra parms follow, so
			// [a, b] extended with c gives [a, b, c].
			object[] tempParms = new object[orig.Count + parms.Length];
			orig.CopyTo(tempParms, 0);
			parms.CopyTo( tempParms, orig.Count );
			return new Tuple( tempParms );
		}

		public override string ToString()
		{
			StringBuilder strbld = new StringBuilder("[");
			bool first = true;
			foreach ( object obj in objects )
			{
				if (!first)
					// seperator
				{
					strbld.Append(", ");
				}
				else
				{
					first = false;
				}
				// A null element appends nothing.
				strbld.Append(obj);
			}
			strbld.Append("]");
			return strbld.ToString();
		}

		public int Count { get { return objects.Length; } }

		/// <summary>
		/// Writes the elements in order from startIdx on, so the target needs Count free slots from
		/// there.
		/// </summary>
		public void CopyTo(Array array, int startIdx)
		{
			foreach (object obj in this)
			{
				array.SetValue(obj, startIdx++);
			}
		}

		private void RecalculateHash()
		{
			// Folds in each element as hash = hash * h + h, with null counting as 0; element
			// hashes 2 then 3 give 1*2+2=4, then 4*3+3=15.
			hash = 1;
			foreach(object obj in objects)
			{
				int objHash = obj == null ? 0 : obj.GetHashCode();
				hash *= objHash;
				hash += objHash;
			}
		}

		public override int GetHashCode()
		{
			return hash;
		}

		public override bool Equals(object that)
		{
			Tuple thatTuple = that as Tuple;
			if (null == thatTuple)
				// not the same type
			{
				return false;
			}
			if (objects.Length != thatTuple.objects.Length)
				// different sizes
			{
				return false;
			}
			for(int i = 0; i < objects.Length; i++)
			{
				// object.Equals treats two nulls as equal and calls Equals on non-null pairs.
				if (! object.Equals(objects[i], thatTuple.objects[i]))
					// not equal
				{
					return false;
				}
			}
			// yep, its equal!
			return true;
		}

		public object this[int index]
		{
			get
			{
				return objects[index];
			}
			set
			{
				objects[index] = value;
				// Keeps the cached hash in step with the changed element.
				RecalculateHash();
			}
		}

		public IEnumerator GetEnumerator()
		{
			return objects.GetEnumerator();
		}
	}
}
