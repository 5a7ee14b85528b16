using System;
using System.Collections;
using System.Reflection;

using DalvaLor.Misc.Utilities;
using DalvaLor.Misc.ReflectionUtils;
using DalvaLor.Collections;

namespace DalvaLor.Frameworks.ApplicationLib
{
	/// <summary>
	/// Collection of all things diffing. Is mostly a collection
	/// of interfaces and a factory method that should be used
	/// to create the diff tree
	/// </summary>
	public class Differ
	{
		/// <summary>
		/// Basic interface for all classes that may be returned
		/// from Differ.PropertyDiff()
		/// </summary>
		public interface DiffNode
		{
			/// <summary>
			/// Applies differences to all non-null properties
			/// </summary>
			/// <param name="target">The object to apply the diff to</param>
			void ApplyTo ( object target );
			/// <summary>
			/// Reports whether the diff found differences. The only
			/// use is if you retrieve a DiffNode object and need to check
			/// whether it holds differences yourself
			/// </summary>
			bool HasDifferences { get; }
		}

		/// <summary>
		/// In diffing two objects are recursed if possible.
		/// But if an object becomes null it cannot be recursed
		/// and diffed. It also cannot be represented by null in
		/// the diff object hash table. Therefore we have a secret
		/// value, which can be used if the value to be represented
		/// is null
		/// </summary>
		public enum MakeNull { OnlyValue };
		
		/// <summary>
		/// The ObjectDiff node reports differences in a class object
		/// and can be applied to the properties of a class instance
		/// of the same type
		/// </summary>
		[Serializable]
			public class ObjectDiff : DiffNode
		{
			Hashtable table = new Hashtable();

			/// <summary>
			/// The HasDifferences implementation for ObjectDiff
			/// </summary>
			public bool HasDifferences
			{
				get
				{
					// This reflects only recorded entries. A stored postDiffs entry alone does not count.
					return Keys.Count > 0;
				}
			}

			/// <summary>
			/// Per property name, the diff replayed over a replacement whose runtime type
			/// changed. Missing from diffs saved before it existed.
			/// </summary>
			[System.Runtime.Serialization.OptionalField]
			Hashtable postDiffs = new Hashtable();
			
			/// <summary>
			/// X[name] returns the difference object that describes
			/// the recorded difference between two properties
			/// </summary>
			/// <param name="key">The name of the property</param>
			/// <returns>The difference object</returns>
			public object this [ object key ]
			{
				get
				{
					return table[key];
				}
				
				set
				{
					table[key] = value;
				}
			}

			/// <summary>
			/// The list of properties that have recorded differences
			/// </summary>
			public ICollection Keys { get { return table.Keys; } }

			/// <summary>
			/// Diff two object instances. All properties in orig
			/// will have diffs with properties of the same name/type
			/// in modified.
			/// </summary>
			/// <param name="orig">The first object</param>
			/// <param name="modified">The modified object</param>
			public ObjectDiff ( object orig, object modified )
			{
				Type collectionType = typeof(ICollection);
				Type origType   = orig.GetType();
				Type modType    = modified.GetType();
				
				/* check that both objects are the same */
				if (origType != modType)
					throw new ApplicationException("You probably don't want to run "+
												   "this method on objects of different" +
												   " types. Rewrite this method if you are"+
												   " really sure you do want to!");

				foreach ( PropertyInfo property in origType.GetProperties 
											(BindingFlags.Instance
										   | BindingFlags.Public) )
				{
					// Read-only or write-only properties are ignored, because ApplyTo needs to
					// both read and set each recorded name.
					if (property.CanRead && property.CanWrite)
					{
						Type propertyType = property.PropertyType;
						object origPropVal = property.GetValue(orig,null);
						object modPropVal  = property.GetValue(modified,null);

						DiffRecursableAttribute recursableAttribute = 
							ReflectUtils.GetAttribute 
							( property, typeof(DiffRecursableAttribute)) as DiffRecursableAttribute;
						Object[] comparerMethodAttributes = 
							property.GetCustomAttributes(
							typeof(EqualityComparerAttribute),true);
						MethodInfo comparerMethod = null;

						// Only the first EqualityComparer attribute is used. Without one,
						// ObjUtils.DefaultComparisonMethod is used.
						if (comparerMethodAttributes.Length > 0)
							comparerMethod = 
								((EqualityComparerAttribute)comparerMethodAttributes[0]).Method;
						else
							comparerMethod = typeof(ObjUtils).GetMethod
								("DefaultComparisonMethod",BindingFlags.Static
							   | BindingFlags.Public);

						// Non-primitive properties are descended into only when they carry a
						// DiffRecursable attribute. All others are compared and copied whole.
						bool doRecurse = ( recursableAttribute != null );
					

						/* process it */
						
						/* if it's a primitive type then just test and
						 * save if it's changed. */
						if (propertyType.IsPrimitive)
						{
							if (!ObjUtils.Equals(origPropVal,
											   modPropVal,
											   comparerMethod))
								this[property.Name] = 
									modPropVal;
						}
						/* if it's not recursable then note the diff
						 * if it's changed. This includes
						 * strings. They could be recursed
						 * but it's not worth it - the point of
						 * diff is to compare their values and save memory, which
						 * should both be totally met by the
						 * default comparer. */
						else if (!doRecurse)
						{
							AddUnrecursableDiff(origPropVal,
								modPropVal,
								property.Name,comparerMethod);
						}
						/* is a collection */
						else if (collectionType.IsAssignableFrom(propertyType)
							&& origPropVal != null && modPropVal != null)
						{
							CollectionDiff collectDiff =
								new CollectionDiff( origPropVal as ICollection,
								modPropVal  as ICollection);
							
							// A collection diff is kept only if it found something, mirroring the
							// sub-object case.
							if (collectDiff != null && collectDiff.HasDifferences)
								this[property.Name] = collectDiff;
						}
						/* otherwise it's not primitive or a collection (or it is a
						 * collection that is or becomes null), so recurse */
						else
						{
							AddRecursableDiff(origPropVal,
								modPropVal,property.Name,comparerMethod);
						}
					}
				}	
			}

			/// <summary>
			/// Record unrecursable differences
			/// </summary>
			/// <param name="origVal">The old value</param>
			/// <param name="modifiedVal">The modified value</param>
			/// <param name="name">The name of the property</param>
			/// <param name="comparerMethod">The method used to compare the values</param>
			public void AddUnrecursableDiff ( object origVal, object modifiedVal, 
											  string name, MethodInfo comparerMethod )
			{
				if (modifiedVal == null)
				{
					// A MakeNull marker is stored instead of null, because a null entry would read
					// the same as an unchanged property.
					if (origVal != null)
						this[name] = MakeNull.OnlyValue;
				}
				else if (origVal == null)
					this[name] = 
						ObjUtils.DeepCopy
						(modifiedVal);
				else if (false == ObjUtils.Equals
					( origVal,
					modifiedVal,comparerMethod ) && origVal != modifiedVal)
					this[name] = ObjUtils.DeepCopy
						(modifiedVal);
			}
			/// <summary>
			/// The method that performs differencing of two recursable
			/// Object derived types
			/// </summary>
			/// <param name="origVal">The original value</param>
			/// <param name="modifiedVal">The modified value</param>
			/// <param name="name">The name of the property being diffed</param>
			/// <param name="comparerMethod">The method used to compare the values</param>
			public void AddRecursableDiff ( object origVal, object modifiedVal,
											string name, MethodInfo comparerMethod)
			{
				/* if one is null but not the other then record...
				 * if one is null then the other may be too*/
				if (origVal == null || modifiedVal == null)
				{
					// The case where both values are null is skipped, so nothing is recorded for
					// it.
					if (origVal != modifiedVal)
					{
						if (origVal == null)
							this[name] = ObjUtils.DeepCopy(modifiedVal);
						else
							this[name] = MakeNull.OnlyValue;
					}
				}
				/* is a type difference, so no need to recurse */
				else if (origVal.GetType() != modifiedVal.GetType())
				{
					// When the runtime type changed, a sub-diff is impossible because PropertyDiff
					// throws on differing types. The whole new value is stored instead.
					this[name] = ObjUtils.DeepCopy(modifiedVal);

					/* copy accessible members from orig object so that they can
					 * be used for privates */
					ObjUtils.CopyPublicProperties(origVal,this[name]);
					// The replacement is already a deep copy of modifiedVal, so it is diffed
					// against modifiedVal after the public properties of the old value have been
					// pushed into it. The resulting diff is kept under the property's name and replayed
					// in ApplyTo to restore the modified values over those copied properties.
					postDiffs[name] = Differ.PropertyDiff(this[name],modifiedVal);
				}
				/* is a diff recursable type, but not the same and they aren't a primitive */
				else if (!ObjUtils.Equals(origVal,modifiedVal,comparerMethod))
				{
					DiffNode diff = Differ.PropertyDiff(origVal,modifiedVal);
					
					// Empty sub-diffs are dropped, so Keys holds only properties that actually
					// changed.
					if (diff.HasDifferences)
						this[name] = diff;
				}
			}
			
			/// <summary>
			/// Apply the differences only to the public, writable properties
			/// of target. Recorded sub-diffs are applied to the current
			/// property values; all other recorded values are copied over.
			/// </summary>
			public void ApplyTo ( object target )
			{
				Type targetType = target.GetType();
				
				/* go through each property name, get the
				 * type and try to set it */
				foreach ( string name in Keys )
				{
					object changeVal = this[name];
					// Names missing on the target are skipped silently, so a diff can be applied
					// to a type that lacks some properties.
					PropertyInfo property = targetType.GetProperty(name);
					
					/* don't worry if it doesn't have this property -
					 * MakeNull, for instance, never throws errors on
					 * type */
					if (property != null)
					{
						Type propertyType = property.PropertyType;
						
						/* if it's a diff node then recurse and do a full-blown
						 * apply on that object (not necessarily a true ObjectDiff
						 * either). */
						if (changeVal is DiffNode)
						{
							// The sub-diff mutates the object currently held by the target's
							// property in place. A null property value would reach ApplyTo as a
							// null target.
							object subObject = property.GetValue(target,null);

							DiffNode diff = changeVal as DiffNode;
							
							diff.ApplyTo(subObject);
						}
						else if (!(changeVal is MakeNull) && property.PropertyType.IsAssignableFrom(changeVal.GetType()))
						{
							object propertyVal = property.GetValue(target,null);
							object clonedObj = ObjUtils.DeepCopy(changeVal);

							/* copy accessible members from orig object so that they can
							 * be used for privates */
							if (propertyVal != null)
								ObjUtils.CopyPublicProperties(propertyVal,clonedObj);
					
							/*  If it's a null diff then we might have some difs in this
							 * instead */
							if (null != postDiffs)
								ApplyDiffInPlace(postDiffs[name] as DiffNode,clonedObj);
							property.SetValue(target,clonedObj,null);
						}
						else if (changeVal is MakeNull)
						{
							property.SetValue(target,null,null);
						}
					}
				}
			}
		}

		/// <summary>
		/// The CollectionDiff type records differences in a generic collection
		/// </summary>
		[Serializable]
			public class CollectionDiff : DiffNode
		{
			//changes holds, per shared item, null if it did not
			//change, otherwise a diff node or a copy of the
			//new item
			ArrayList changes = new ArrayList();

			//the number items to remove
			int remove;
			//the additions
			ArrayList additions = new ArrayList();

			//whether or not there are any changes
			bool hasDifferences = false;
			/// <summary>
			/// The implementation of Has differences that this object uses
			/// </summary>
			public bool HasDifferences { get { return hasDifferences; } }
			/// <summary>
			/// Diff two collections. Only works for .NET generic collections,
			/// such as ArrayList and SortedList. But works nicely then!
			/// </summary>
			/// <param name="origCol">The first collection to diff</param>
			/// <param name="modifiedCol">The modified collection</param>
			public CollectionDiff ( ICollection origCol, ICollection modifiedCol )
			{
				Type origType = origCol.GetType();
				Type modType = modifiedCol.GetType();
				
				if (origType != modType)
					throw new ApplicationException("Cannot diff different collection types");

				MethodInfo addMethod = origType.GetMethod("Add");
				MethodInfo clearMethod = origType.GetMethod("Clear");
				
				// Add and Clear are invoked by reflection in ApplyTo, so their absence is rejected
				// at diff time too.
				if (addMethod == null || clearMethod == null)
					throw new ApplicationException("Collection didn't have expected methods");
				
				/* push differences into 1 collection, then record
				 * a remove count and an addition list for the rest.
				 * 
				 * First: if the original is bigger, we record all the changes
				 * we can, and note how many we have to remove */
				if (origCol.Count > modifiedCol.Count)
				{
					hasDifferences = true;
					// Trailing items are dropped from the end, never by matching content. For
					// example, 7 original against 4 modified gives remove 3 and four position-wise
					// changes.
					remove = origCol.Count - modifiedCol.Count;
					AddChanges(origCol,modifiedCol,modifiedCol.Count);
				}
				/* if it's not longer then it's shorter,
				 * so we can record all the changes for
				 * the first few and record the rest
				 * as additions*/
				else
				{
					//diff all we can
					AddChanges(origCol,modifiedCol,origCol.Count);
					//and then add whatever is left over
					AddAdditions(modifiedCol,origCol.Count);
				}
			}

			private void AddChanges ( ICollection origCol, ICollection modifiedCol,
									  int numChanges )
			{
				/* enumerate everything and record changed
				 * items in 'changes' */
				IEnumerator et1 = origCol.GetEnumerator();
				IEnumerator et2 = modifiedCol.GetEnumerator();
				
				/* we want to record exactly 'numChanges'
				 * changes */
				for (int i = 0; i < numChanges; i++)
				{
					et1.MoveNext();
					et2.MoveNext();
				
					/* a null item can't be diffed: record a MakeNull or
					 * a copy of the new item */
					if (et1.Current == null || et2.Current == null)
					{
						if (et1.Current == et2.Current)
							changes.Add(null);
						else
						{
							changes.Add(et2.Current == null ? (object)MakeNull.OnlyValue : ObjUtils.DeepCopy(et2.Current));
							hasDifferences = true;
						}
						continue;
					}

					/* if they're not the same type, or are numbers, enums or
					 * strings (no properties to diff) that differ, then
					 * record a copy of the modified item */
					Type itemType = et1.Current.GetType();
					if (itemType != et2.Current.GetType()
						|| ((itemType.IsPrimitive || itemType.IsEnum || itemType == typeof(string))
							&& !et1.Current.Equals(et2.Current)))
					{
						changes.Add(ObjUtils.DeepCopy(et2.Current));
						hasDifferences = true;
						continue;
					}
				
					DiffNode difCur = PropertyDiff(et1.Current,et2.Current);
					
					if (difCur.HasDifferences)
					{
						changes.Add(difCur as DiffNode);
						hasDifferences = true;
					}
					else
						changes.Add(null);
				}
			}

			private void AddAdditions ( ICollection modifiedCol, 
										int startIndex )
			{
				int i = 0;
				
				foreach ( object o in modifiedCol )
				{
					if (i >= startIndex)
					{
						additions.Add(ObjUtils.DeepCopy(o));
						hasDifferences = true;
					}
					
					++i;
				}
			}

			/// <summary>
			/// Apply this list of differences to the target.
			/// </summary>
			/// <param name="target">The object to apply to</param>
			public void ApplyTo ( object target )
			{
				ICollection collection = target as ICollection;
				Type collType = collection.GetType();
				MethodInfo addMethod = collType.GetMethod("Add");
				MethodInfo clearMethod = collType.GetMethod("Clear");
				
				if (addMethod == null || clearMethod == null)
					throw new ApplicationException("Collection didn't have expected methods");
				
				//clone so that adding and removing doesn't screw us up
				object[] clonedObjs = new object[collection.Count];
				
				collection.CopyTo(clonedObjs,0);
				
				// Items past the shorter of the live count and the recorded changes are not
				// replayed here. The loop after this skips `remove` of them and copies the rest.
				// For example, 5 original items diffed against 3 give changes.Count 3 and remove
				// 2. Applied to a 5-item target, indexes 0..2 are replayed, indexes 3 and 4 are
				// skipped, and no originals are carried over.
				int index = Math.Min(collection.Count,changes.Count);
				
				// The snapshot in clonedObjs is taken before clearing, so the collection can be
				// rebuilt from scratch in order.
				clearMethod.Invoke(collection,new object[0]);
			
				for (int i = 0; i < index; i++)
				{
					//if not changed then add new object
					if (changes[i] == null)
						addMethod.Invoke(collection,new object[] { clonedObjs[i] } );
					else if (changes[i] is MakeNull)
						addMethod.Invoke(collection,new object[] { null } );
					else if (changes[i] is DiffNode)
					{
						DiffNode diff = changes[i] as DiffNode;
						
						diff.ApplyTo(clonedObjs[i]);
						
						addMethod.Invoke(collection,new object[] { clonedObjs[i] } );
					}
					//otherwise use deep copy, since this is it
					else
						addMethod.Invoke(collection,new object[] 
							             {
							             	ObjUtils.DeepCopy(changes[i])
							             } );
						
				}
				
				//add the originals that weren't subject to change
				//if there are originals to add
				for (int i = index + remove; 
					 i < clonedObjs.Length; i++)
					addMethod.Invoke( collection, new object[] 
					       { ObjUtils.DeepCopy(clonedObjs[i] )});
						
						
				//and add on the rest
				foreach ( object o in additions)
					addMethod.Invoke( collection, new object[] {ObjUtils.DeepCopy(o)});
			}
		}
		
		/// <summary>
		/// Diff two objects
		/// </summary>
		/// <param name="orig">The original object</param>
		/// <param name="modified">The object to diff it against</param>
		/// <returns>The diff node describing the differences</returns>
		public static DiffNode PropertyDiff ( object orig, object modified )
		{
			Type origType = orig.GetType();
			Type modifiedType = modified.GetType();
			Type collType = typeof (ICollection);

			/* check that both objects are the same */
			if (origType != modifiedType)
				throw new ApplicationException("You probably don't want to run "+
					                           "this method on objects of different" +
					                           " types. Rewrite this method if you are"+
					                           " really sure you do want to!");
			
			/* if it's a collection then just run a CollectionDiff */
			if (collType.IsAssignableFrom(origType))
			{
				CollectionDiff cDiff = new CollectionDiff
					(orig as ICollection,modified as ICollection);
					
				return cDiff;
			}
			
			return new ObjectDiff(orig,modified);
		}

		/// <summary>
		/// Apply diff differences to a deep copy of target (target itself
		/// is left unchanged)
		/// </summary>
		/// <param name="diff">The difference object to apply</param>
		/// <param name="target">The object to apply to</param>
		/// <returns>The modified copy of target</returns>
		public static object ApplyDiff ( DiffNode diff, object target )
		{
			// The diff is applied to a deep copy, so the caller's target is left unchanged.
			object cloned = ObjUtils.DeepCopy(target);
			
			ApplyDiffInPlace(diff,cloned);
			
			return cloned;
		}
		
		/// <summary>
		/// A null-safe application. Applies diff to target, modifying
		/// target; does nothing if diff is null.
		/// </summary>
		/// <param name="diff">The difference object to apply</param>
		/// <param name="target">The object to apply to</param>
		public static void ApplyDiffInPlace ( DiffNode diff, object target )
		{
			if (diff != null)
				diff.ApplyTo(target);
		}
	}
}
