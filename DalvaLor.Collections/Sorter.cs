/*
 * Wraps a comparison delegate as an IComparer; Compare forwards both arguments and returns the
 * delegate's result.
 */
using System;
using System.Collections;

namespace DalvaLor.Collections {
	public class Sorter : IComparer {
		public delegate int ComparerMethod(Object obj1, Object obj2);
		private ComparerMethod comp;

		public Sorter(ComparerMethod comparerMethod) {
			comp = comparerMethod;
		}

   	public int Compare(Object x, Object y){
			return comp(x, y);
		}
	}
}
