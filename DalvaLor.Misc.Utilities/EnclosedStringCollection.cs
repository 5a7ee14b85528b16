/*
 * A typed list of EnclosedString items kept in the inner List of CollectionBase, where AddRange
 * also takes plain strings by wrapping each one.
 */
namespace DalvaLor.Misc.Utilities
{
	using System;
	using System.Windows.Forms;
	using System.Collections;
	
	using DalvaLor.IO.SerializationUtils;

	
	[Serializable]
	[Versionable]
	public class EnclosedStringCollection : CollectionBase
	{
		#region access functions
		
		public void Add ( EnclosedString c )
		{
			List.Add( c );
		}
		
		public void AddRange (ICollection c)
		{
			foreach ( object o in c )
			{
				// Items that are neither EnclosedString nor string are skipped without error, so a
				// mixed collection adds only those two kinds.
				if ( o is EnclosedString ) 
				{
					List.Add(o as EnclosedString);
				}
				else if ( o is string )
				{
					// For example, a plain string "x" is stored as new EnclosedString("x").
					List.Add(new EnclosedString(o as string));
				}
			}
		}
		
		public bool Contains ( EnclosedString c )
		{
			return List.Contains( c );
		}
		
		public EnclosedString this[int index]
		{
			get
			{
				return (EnclosedString)List[index];
			}
		}
		
		public void Remove ( EnclosedString c )
		{
			List.Remove( c );
		}
		#endregion
	} // EnclosedStringCollection
} // namespace DalvaLor.Misc.Utilities
