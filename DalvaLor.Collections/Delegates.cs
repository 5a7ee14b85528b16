/*
 * Declares shared delegate signatures for no-argument calls and for object arguments and results.
 */
using System;
using System.Runtime.Remoting;

namespace DalvaLor.Collections {
	public delegate void VoidDelegate();
	public delegate object FunctionDelegate(object obj);
	public delegate void SimpleDelegate(Object obj);
	internal delegate void RBTreeModifiedHandler();
}
