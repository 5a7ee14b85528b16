/*
 * Writes an object graph to XML and reads it back as a Formatter. Serialize works through a queue.
 * Each queued object becomes an object element under root, carrying a numeric ref id, and its
 * fields or ISerializable entries become child elements. Each reference it holds is written as a
 * ref and queued in turn. Structs are written inline, and arrays hold item children. Type and
 * assembly attributes appear only where a value's runtime type differs from its declared type.
 * Deserialize starts from ref 0 and builds objects on demand by ref id, caching them in the same
 * table that writing uses, then runs deserialization callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace DalvaLor.IO.SerializationUtils
{
	public class SMFormatter : Formatter
	{
		private XmlDocument doc;
		private XmlElement root;
		/// <summary>
		/// Next ref id to hand out. The root is dequeued first and so receives 0, which Deserialize
		/// looks for.
		/// </summary>
		private int nextId=0;
		/// <summary>
		/// While writing, maps each object to its int ref id. While reading, maps the ref id string
		/// to the object built for it.
		/// </summary>
		private Hashtable table=new Hashtable();
		/// <summary>
		/// Hashtables rebuilt through their ISerializable constructor, mapped to the Version entry
		/// read for them, so Deserialize can put it back after OnDeserialization.
		/// </summary>
		private Hashtable versions=new Hashtable();
		/// <summary>
		/// Element that the write methods append children to. WriteValueType swaps in a nested
		/// element and restores this one afterwards.
		/// </summary>
		private XmlElement serializingElement;
		/// <summary>
		/// Declared types of the members being written, innermost on top. A null entry means there
		/// is no declared type, so type attributes are always written.
		/// </summary>
		private Stack refTypeStack=new Stack();
		
		/// <summary>
		/// Declared type of the member being written, compared with the value's runtime type to
		/// decide whether type attributes are needed.
		/// </summary>
		private Type WritingRefType
		{
			get{return refTypeStack.Peek() as Type;}
		}
		/// <summary>
		/// Hands out ids in order of first sight: the first object gets 0, the next new one gets 1,
		/// and an object met again gets its earlier id.
		/// </summary>
		private int GetRefId(object obj)
		{
			int retVal;
			if (!table.ContainsKey(obj))
			{
			 	table[obj]=retVal=nextId++;   // Assigns a unique reference id if not yet assigned
			}
			else
			{
				retVal=(int) table[obj];
			}
			return retVal;
		}
		
		
		/// <summary>
		/// Serializes to a stream
		/// </summary>
		public override void Serialize(Stream stream, object obj)
		{
			table.Clear();
			// Each call starts afresh, so its root is 0 and every object it reaches is written.
			nextId=0;
			// The base Formatter's Schedule and GetNext use this generator and queue. Schedule
			// queues an object only the first time the generator sees it, so shared and cyclic
			// references are written once.
			m_idGenerator=new ObjectIDGenerator();
			m_objectQueue=new Queue();
			lock (this)
			{
				doc=new XmlDocument();
				XmlDeclaration dec=doc.CreateXmlDeclaration("1.0","","");
				doc.PrependChild(dec);
				Schedule(obj);
			
				// Every object element is a sibling under this root; nesting occurs only for
				// structs and array items.
				root=doc.CreateElement("root");
				root.SetAttribute("xmlns:xsd","http://www.w3.org/2001/XMLSchema");
				root.SetAttribute("xmlns:xsi","http://www.w3.org/2001/XMLSchema-instance");
				doc.AppendChild(root);
				long objID;
				// GetNext returns null once the queue is empty. Objects queued while this one is
				// written are handled in later passes.
				while((obj=GetNext(out objID))!=null)
				{
					serializingElement=doc.CreateElement("object");
					root.AppendChild(serializingElement);
					// The root gets 0 here. Other objects got their id in WriteObjectRef when
					// first referenced, so this returns the same id.
					int id=GetRefId(obj);
					serializingElement.SetAttribute("ref",id.ToString());
					serializingElement.SetAttribute("type",obj.GetType().FullName);
					// Only the short assembly name is stored, without a version, and GetBoundType
					// resolves it on read.
					serializingElement.SetAttribute("assembly",obj.GetType().Assembly.GetName().Name);
					WriteAndSchedule(obj);
					
				}
				doc.Save(stream);
			}
			
		}
		//writes the actual objects, scheduling the referenced objects
		private void WriteAndSchedule(object obj)
		{
			ISerializable serializable=obj as ISerializable;
			if (obj==null)
			{
				serializingElement.SetAttribute("null","true");
				return;
			}
			//objects are either ISerializable or are fields
			if (serializable!=null)
			{
				// Entries have no declared type, so WriteMember gets null and every entry value
				// carries type and assembly attributes, which CreateObject needs to rebuild the
				// SerializationInfo.
				SerializationInfo info=new SerializationInfo(obj.GetType(),new FormatterConverter());
				serializable.GetObjectData(info,Context);
				SerializationInfoEnumerator entries=info.GetEnumerator();
				while (entries.MoveNext())
				{
					SerializationEntry entry=entries.Current;
					WriteMember(entry.Name,entry.Value,null);
					// The value's own type decides, since the entry may be declared as an interface.
					if (entry.Value!=null && !entry.Value.GetType().IsValueType && entry.Value.GetType()!= typeof(string))
					{
						if (!entry.Value.GetType().IsClass)
						{
							throw new ApplicationException("Only expected classes as reference types... sorry...");
						}
						// WriteObjectRef has already queued this value, and Schedule ignores an
						// object it has seen, so this call adds nothing new.
						Schedule(entry.Value);
					}
					
				}
			}
			else if (obj.GetType().IsArray)
			{
				Array array=obj as Array;
				ICollection coll=obj as ICollection;
				// Only one-dimensional, zero-based arrays are written. The lengths attribute then
				// holds a single count, e.g. "3" for a three-element array, which CreateArray
				// reads back.
				if (array.Rank>1)
					throw new ApplicationException("Multi-dim arrays not yet supported");
				string arrayBounds="";
				for(int i=0;i<array.Rank;i++)
				{
					if (array.GetLowerBound(i)!=0)
						throw new ApplicationException("Non-zero based array dimensions not yet supported");
					if (arrayBounds!="")
						arrayBounds+=",";
					arrayBounds+=array.GetLength(i);
				}
				serializingElement.SetAttribute("lengths",arrayBounds);
					
				// this ugly bit is required to group everything under <item
				XmlElement saveParent=serializingElement;
				// Items are written in index order, and PopulateArray relies on that order. Items
				// whose type is exactly the element type carry no type attributes.
				foreach(object item in coll)
				{
					if (item==null)
					{
						WriteNull("item");
					}
					else
					{
						WriteMember("item",item,array.GetType().GetElementType());
					}
				}
				serializingElement=saveParent;
			}
			else
			{
				// GetSerializableMembers accepts only types marked Serializable and leaves out
				// fields whose IsNotSerialized flag is set. Each field's declared type becomes the
				// reference for the type-attribute check.
				MemberInfo[] members = FormatterServices.GetSerializableMembers(obj.GetType(),Context);
				foreach (MemberInfo memberInfo in members)
				{
					FieldInfo field = memberInfo as FieldInfo;
					if (field==null)
						throw new ApplicationException("Expected fields only... sorry...");
					object val=field.GetValue(obj);
					WriteMember(field.Name,val,field.FieldType);
					// The value's own type decides, since the field may be declared as an interface.
					if (val!=null && !val.GetType().IsValueType && val.GetType()!=typeof(string))
					{
						if (!val.GetType().IsClass)
						{
							throw new ApplicationException("Only expected classes as reference types... sorry...");
						}
						Schedule(val);
					}
				}
			}
		}
		#region WriteMember
		/// <summary>
		/// Keeps the declared type on the stack for the whole base dispatch. Nested writes, such as
		/// a struct's own fields, see their own declared type, and the outer one is restored
		/// afterwards.
		/// </summary>
		private void WriteMember(string name,object obj,Type refType)
		{
			refTypeStack.Push(refType);
			this.WriteMember(name,obj);
			refTypeStack.Pop();
		}
		
		#endregion
		#region WriteXXXXXX functions
		/// <summary>
		/// Arrays are never written inline. They become a ref to their own object element, whose
		/// type name ends in [] so that CreateObject recognises them.
		/// </summary>
		protected override void WriteArray(object val, string name, Type type) 
		{
			WriteObjectRef(val,name,val.GetType());
		}
		 
				
		protected override void WriteBoolean(bool val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		protected override void WriteByte(byte val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		protected override void WriteChar(char val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		protected override void WriteDateTime(DateTime val, string name) 
		{
			// The round-trip form keeps fractions of a second and the Kind.
			WriteParsableFromToString(val,name,"o");
		}
		 
				
		protected override void WriteDecimal(decimal val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		protected override void WriteDouble(double val, string name) 
		{
			// The R format gives a string that parses back to exactly the same double.
			WriteParsableFromToString(val,name,"R");
		}
		 
				
		protected override void WriteSingle(float val, string name) 
		{
			WriteParsableFromToString(val,name,"R");
		}
		 
				
		protected override void WriteInt16(short val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		protected override void WriteInt32(int val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		protected override void WriteInt64(long val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		/// <summary>
		/// A reference becomes an empty element with ref, type and assembly attributes. The
		/// referenced object is queued and written later as its own object element.
		/// </summary>
		protected override void WriteObjectRef(object val, string name, Type type) 
		{
			//give null objects a special treatment
			if (val==null)
			{
				WriteNull(name);
				return;
			}
			//give strings a special treatment
			if (val.GetType()==typeof(string))
			{
				// The base dispatch routes strings here as references; they are written as text
				// instead and never queued.
				WriteString(val as string, name);
				return;
			}
			WriteAttr(name,"ref",GetRefId(val).ToString(),"type",val.GetType().FullName,"assembly",val.GetType().Assembly.GetName().Name);
			
			Schedule(val);
		}
		 
		/// <summary>
		/// Strings are not IFormattable, so their ToString text is written. A string held in a
		/// member declared as object also gets a System.String type attribute.
		/// </summary>
		protected void WriteString(string val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		protected override void WriteSByte(sbyte val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		protected override void WriteTimeSpan(TimeSpan val, string name) 
		{
			// Written in the invariant constant form, e.g. one day, 2 h, 3 min and 4 s gives
			// 1.02:03:04, which TimeSpan.Parse reads back.
			WriteParsableFromToString(val,name);
		}
		 
				
		protected override void WriteUInt16(ushort val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		protected override void WriteUInt32(uint val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 

		protected override void WriteUInt64(ulong val, string name) 
		{
			WriteParsableFromToString(val,name);
		}
		 
				
		/// <summary>
		/// TimeSpan values and enums are written as text. Other structs become a nested element
		/// holding their fields rather than a ref, so a value reached twice is stored twice.
		/// </summary>
		protected override void WriteValueType(object val, string name, Type type) 
		{
			if (type==typeof(TimeSpan))
			{
				WriteTimeSpan((TimeSpan) val,name);
				return;
			}
			if (type.IsEnum)
			{
				// Enums are written by name, e.g. Red, which Enum.Parse reads back.
				WriteParsableFromToString(val,name);
				return;
			}
			XmlElement save=serializingElement;
			
			serializingElement=doc.CreateElement(name);
			// Type attributes are skipped when the runtime type equals the declared type. A struct
			// held in an object field or an ISerializable entry always gets them.
			if (WritingRefType!=val.GetType())
			{
				serializingElement.SetAttribute("type",val.GetType().FullName);
				serializingElement.SetAttribute("assembly",val.GetType().Assembly.GetName().Name);
			}
			save.AppendChild(serializingElement);
			
			// Writes the struct's fields into the new element; any references among them are
			// queued as usual.
			WriteAndSchedule(val);
			serializingElement=save;
			
		
		}
		
		#endregion
		private void WriteParsableFromToString(object val,string name)
		{
			WriteParsableFromToString(val,name,null);
		}
		private void WriteParsableFromToString(object val,string name,string format)
		{
			// Numbers and dates are written in the invariant culture, in which they are read back.
			IFormattable formattable=val as IFormattable;
			string text=formattable!=null?formattable.ToString(format,System.Globalization.CultureInfo.InvariantCulture):val.ToString();
			// For example, an int field count holding 5 becomes a count element with text 5. In a
			// field declared as object, the same 5 also gets type System.Int32 and its assembly.
			WriteVal(text,name,WritingRefType==val.GetType()?null:val.GetType());
		}
		private void WriteVal(string val,string name,Type type)
		{
			XmlElement valueNode=doc.CreateElement(name);
			XmlText txtNode=doc.CreateTextNode(val);
			valueNode.AppendChild(txtNode);
			if (type!=null)
			{
				valueNode.SetAttribute("type",type.FullName);
				valueNode.SetAttribute("assembly",type.Assembly.GetName().Name);
			}
			serializingElement.AppendChild(valueNode);
		}	
		/// <summary>
		/// A null member becomes an empty element with null="true", which GetValue checks before
		/// anything else.
		/// </summary>
		private void WriteNull(string name)
		{
			WriteAttr(name,"null","true");
		}
		/// <summary>
		/// Creates an xml element with attribs of name value pairs
		/// </summary>
		/// <param name="name">name of element</param>
		/// <param name="attrNameVals">attributes of form name,value,... </param>
		private void WriteAttr(string name,params string[] attrNameVals)
		{
			XmlElement elem=doc.CreateElement(name);
			// Arguments come in name and value pairs, so an even count is expected. For example,
			// ("x","null","true") gives an x element with null="true".
			for (int i=0;i<attrNameVals.Length;i+=2)
			{
				string attrName=attrNameVals[i];
				string attrValue=attrNameVals[i+1];
				elem.SetAttribute(attrName,attrValue);
			}
			serializingElement.AppendChild(elem);
		}
		#region Deserialization
		public override object Deserialize(Stream stream)
		{
			table.Clear();
			object retVal=null;
			doc=new XmlDocument();
			// With no resolver, loading fetches no external DTDs or entities.
			doc.XmlResolver=null;
			doc.Load(stream);
			retVal=GetDeserialized("0");//root is always 0
			// Callbacks run only after the whole graph is built, in the Hashtable's own
			// enumeration order rather than document order.
			foreach(Object obj in table.Values)
			{
				IDeserializationCallback cb=obj as IDeserializationCallback;
				if (cb!=null)
				{
					cb.OnDeserialization(this);
					//fix for hashtable bug
					Hashtable hashtable=obj as Hashtable;
					// Only Hashtables rebuilt through their ISerializable constructor have a
					// recorded version, which is written back into the private field after
					// OnDeserialization.
					if (hashtable!=null && versions.ContainsKey(obj))
					{
						
						FieldInfo fInfo=typeof(Hashtable).GetField("version",BindingFlags.NonPublic | BindingFlags.Instance);
						int objVersion=(int)versions[obj];
						// A runtime that names the field otherwise (Mono) restores the version itself.
						if (fInfo!=null)
							fInfo.SetValue(obj,objVersion);
					}
				}
			}
			return retVal;
		}
		/// <summary>
		/// Returns the cached object for a ref id. Otherwise it scans root's children for the
		/// matching object element, then creates and fills that object. CreateObject registers the
		/// object before DeserializeObject fills it, so a cycle back to this id gets the same
		/// partly filled instance. Each miss rescans from the first child, and an id with no
		/// element throws.
		/// </summary>
		private object GetDeserialized(string refId)
		{
			if (table.ContainsKey(refId))
				return table[refId];
			foreach(XmlNode node in doc["root"].ChildNodes)
			{
				XmlElement elem=node as XmlElement;
				if (elem!=null)
					if (elem.Name=="object")
					{
						string iRefId=elem.GetAttribute("ref");
						if (iRefId==refId)
						{
							CreateObject(elem);
							DeserializeObject(elem);
							return table[refId];
						}
					}

			}
			throw new ApplicationException("Element not found");
		}
		/// <summary>
		/// gets the type of the element of the array
		/// note this expects TYPE[] at the moment not TYPE[]...[]
		/// </summary>
		private Type GetArrayElementType(string assemblyName,string typeName)
		{
			// Drops the trailing two characters, e.g. System.Int32[] becomes System.Int32.
			string elementTypeName=typeName.Substring(0,typeName.Length-2);
			return GetBoundType(assemblyName,elementTypeName);
		}
		/// <summary>
		/// With a binder, the stored short name is swapped for the full name of a loaded assembly
		/// with that name, the last match winning, and the binder alone decides the type. Without
		/// one, the assembly is loaded by partial name, and GetType throws if the type is missing.
		/// </summary>
		private Type GetBoundType(string assemblyName,string typeName)
		{
			Type retVal=null;
			if (binder!=null)
			{
				//the binder expects full assembly names, so we'll go hunt one out for the types
				foreach(Assembly assem in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (assem.GetName().Name==assemblyName)
						assemblyName=assem.FullName;
				}
				retVal=binder.BindToType(assemblyName,typeName);
			}
			else
			{
				Assembly assembly=Assembly.LoadWithPartialName(assemblyName);
				retVal=assembly.GetType(typeName,true);
				// Only types that can have been serialized are made, never any type the input names.
				if (!retVal.IsSerializable)
					throw new SerializationException("Type "+typeName+" is not serializable");
			}
			return retVal;
		}	
		/// <summary>
		/// Creates the (possibly only partially deserialised) objects
		/// </summary>
		/// <param name="element"></param>
		private void CreateObject(XmlElement element)
		{
			// Creates the instance for an object element and registers it under its ref id. Plain
			// fields are left for DeserializeObject to fill.
			string id=element.GetAttribute("ref");
			
			if (element.HasAttribute("null"))
			{
				table[id]=null;
				return;
			}
			string typeName=element.GetAttribute("type");
			string assemblyName=element.GetAttribute("assembly");
			string arrayBounds=element.GetAttribute("lengths");
			
			
			
			object o=null;
			if (typeName.EndsWith("[]"))
			{
				Type elementType=GetArrayElementType(assemblyName,typeName); //type name doesn't include empty []s
				// The array is sized from the lengths attribute, and PopulateArray fills its items
				// later.
				Array array=CreateArray(elementType,arrayBounds);
				o=array;
			}
			else
			{
				Type type=GetBoundType(assemblyName,typeName);
				// ISerializable objects are completed here. Each child element becomes a
				// SerializationInfo entry named after the element and typed by its own type
				// attribute. Then the (SerializationInfo, StreamingContext) constructor is invoked
				// on the uninitialized instance.
				if (typeof(ISerializable).IsAssignableFrom(type))
				{
                    //create the object with its constructor
                    ConstructorInfo ci = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public,null,
						new Type[]{typeof(SerializationInfo),typeof(StreamingContext)},null);
                    // Registered before its members are read, so a member referring back gets
                    // this object; the constructor then runs on it.
                    o = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
                    table[id] = o;
					IFormatterConverter cv=new FormatterConverter();
					SerializationInfo info=new SerializationInfo(type,cv);
                    int hashtableVersion=0;
                    foreach (XmlNode cnode in element.ChildNodes)
                    {
                        XmlElement child;
                        if ((child = cnode as XmlElement) != null)
                        {
                            // A ref child is built first through GetDeserialized, so referenced
                            // objects exist, partly filled in a cycle, before this constructor
                            // runs. A null child has no type attribute and yields null.
                            object value = GetValue(info, child, ElementType(child));
                            if (type == typeof(Hashtable) && child.Name == "Version")
                            {
                                hashtableVersion = (int)value;//fix hashtable bug
                            }
                            info.AddValue(child.Name, value);
                        }
                    }
                    // Invoking a ConstructorInfo with a target runs the constructor body on that
                    // existing instance instead of allocating a new one.
                    ci.Invoke(o, new object[] { info, Context });
                    if (type == typeof(Hashtable))
                    {
                        // Kept for Deserialize, which restores it after the Hashtable's
                        // OnDeserialization.
                        versions[o] = hashtableVersion;
                    }
				}
				else
				{
					// No constructor or field initializer runs, so fields the document lacks stay
					// zero or null.
					o=System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
				}
				
			}
			table[id]=o;
			
		}
		/// <summary>
		/// The element's own type attribute wins, and the declared type is only the fallback.
		/// </summary>
		private Type ElementType(XmlElement element,Type deflt) 
		{
			Type retVal=ElementType(element);
			if (retVal!=null)
				return retVal;
			return deflt;
				
		}
		/// <summary>
		/// GetAttribute gives an empty string for a missing attribute, so an element with no type
		/// attribute yields null here.
		/// </summary>
		private Type ElementType(XmlElement element)
		{
			string type=element.GetAttribute("type");
			if (type!=null && type!="")
			{
				string assembly=element.GetAttribute("assembly");
				return GetBoundType(assembly,type);
			}
			return null;
		}
		
		/// <summary>
		/// Items fill the array in document order from index 0. Any other child name throws, and
		/// more items than the length makes SetValue throw.
		/// </summary>
		private void PopulateArray(Array array,XmlElement element)
		{
			
			int i=0;
			foreach(XmlNode node in element.ChildNodes)
			{
				XmlElement child=node as XmlElement;
				if (child!=null)
				{
					if (child.Name!="item")
					{
						throw new ApplicationException("Unexpected element in array");
					}
					object val=GetValue(array,child,array.GetType().GetElementType());
					array.SetValue(val,i);
					i++;
				}
				
			}
		}
		/// <summary>
		/// Parses the comma-separated lengths, e.g. "3" gives a three-element array. A missing
		/// lengths attribute yields an empty string, which int.Parse rejects.
		/// </summary>
		private Array CreateArray(Type elementType,string lengths)
		{
			string[] lengthsStr=lengths.Split(',');
			int[] lengthInts=new int[lengthsStr.Length];
			for (int i=0;i<lengthsStr.Length;i++)
			{
				lengthInts[i]=int.Parse(lengthsStr[i]);
			}
			return Array.CreateInstance(elementType,lengthInts);
		}	
		/// <summary>
		/// Fills plain objects from their child elements. Arrays go to PopulateArray, and
		/// ISerializable objects were already filled in CreateObject.
		/// </summary>
		private void DeserializeObject(XmlElement element)
		{
			string id=element.GetAttribute("ref");
			object obj=table[id];
			Type objType=obj.GetType();
			if (objType.IsArray)
			{
				Array array=obj as Array;
				PopulateArray(array,element);
				return;
			}
			
			if (!(obj is ISerializable))
			{
				foreach(XmlNode node in element.ChildNodes)
				{
					XmlElement memberElem=node as XmlElement;
					if (memberElem!=null)
					{
						// Fields are looked up by element name on the object's runtime type,
						// public or not. Names with no matching field go to UnknownField with the
						// element's inner XML.
						FieldInfo field=objType.GetField(memberElem.Name,BindingFlags.NonPublic|BindingFlags.Public|BindingFlags.Instance);
						if (field==null)
						{
							UnknownField(obj,memberElem.Name,memberElem.InnerXml);
						}
						else
						{
							object newVal=GetValue(obj,memberElem,field.FieldType);
							field.SetValue(obj,newVal);
						}
					}
				}
			}
		}
		/// <summary>
		/// Hook for elements that match no field. The default ignores them, so such values are
		/// dropped on read.
		/// </summary>
		protected virtual void UnknownField(object obj, string name,string valueString)
		{
		}
		/// <summary>
		/// Hook for a null element where a value type is expected; the default returns null.
		/// </summary>
		protected virtual object UnexpectedNullForValueType(object fieldOf,string name,Type expectedType)
		{
			return null;
		}

		/// <summary>
		/// Hook for a ref whose object can't be assigned to the expected type. The default returns
		/// null, so null is used instead.
		/// </summary>
		protected virtual object UnexpectedType(object fieldOf,string name,Type expectedType,Type foundType)
		{
			return null;
		}
		/// <summary>
		/// Turns one member element into a value, trying in order: null marker, ref, string, enum,
		/// primitive or decimal, DateTime, TimeSpan, then an inline struct. The type comes from the
		/// element's type attribute, else from the type passed in.
		/// </summary>
		private object GetValue(object obj,XmlElement element,Type type)
		{
			type=ElementType(element,type);
			if (element.HasAttribute("null"))
			{
				if (type!=null && type.IsValueType)
				{
					return UnexpectedNullForValueType(obj,element.Name,type);
				}
				return null;
			}
			string id=element.GetAttribute("ref");
			if (id!=null && id!="")
			{
				object retVal=GetDeserialized(id);
				if (!type.IsAssignableFrom(retVal.GetType()))
				{
					return UnexpectedType(obj,element.Name,type,retVal.GetType());
				}
				return retVal;
			}
			if (type==typeof(string))
			{
				// An empty string leaves the element without a child.
				return element.InnerText;
			}
			if (type.IsEnum)
			{
				// Enums and numbers read FirstChild, so these elements need a text child.
				string name=element.FirstChild.InnerText;
				return Enum.Parse(type,name);
			}
			if (type.IsPrimitive || type==typeof(decimal))
			{
				string s=element.FirstChild.InnerText;
				// Numbers are read in the invariant culture they were written in.
				MethodInfo cultureParse=type.GetMethod("Parse",BindingFlags.Public | BindingFlags.Static,null,new Type[]{typeof(string),typeof(IFormatProvider)},null);
				if (cultureParse!=null)
					return cultureParse.Invoke(null,new object[]{s,System.Globalization.CultureInfo.InvariantCulture});
				// Types without a Parse(string, IFormatProvider) overload fall back to
				// Parse(string).
				MethodInfo methodInfo=type.GetMethod("Parse",BindingFlags.Public | BindingFlags.Static,null,new Type[]{typeof(string)},null);
				return methodInfo.Invoke(null,new object[]{s});
			}
			if (type==typeof(string))
			{
				// An empty string leaves the element without a child.
				return element.InnerText;
			}
			if (type==typeof(DateTime))
			{
				return DateTime.Parse(element.FirstChild.InnerText,System.Globalization.CultureInfo.InvariantCulture,System.Globalization.DateTimeStyles.RoundtripKind);
			}
			if (type==typeof(TimeSpan))
			{
				// Reads the invariant constant form that WriteTimeSpan produces.
				return TimeSpan.Parse(element.FirstChild.InnerText);
			}
			// Remaining types are inline structs. SetValue on this boxed instance changes the box
			// itself, so the filled fields stay in the returned object.
			object retVal2=FormatterServices.GetUninitializedObject(type);
			foreach(XmlNode node in element.ChildNodes)
			{
				XmlElement memberElem=node as XmlElement;
				if (memberElem!=null)
				{
					FieldInfo field=type.GetField(memberElem.Name,BindingFlags.NonPublic|BindingFlags.Public|BindingFlags.Instance);
					if (field==null)
					{
						UnknownField(retVal2,memberElem.Name,memberElem.InnerXml);
					}
					else
					{
						object newVal=GetValue(retVal2,memberElem,field.FieldType);
						field.SetValue(retVal2,newVal);
					}
				}
			}
			return retVal2;
		}
		#endregion
		#region Properties
		/// <summary>
		/// Override to specify new assemblies to load
		/// </summary>
		public override  SerializationBinder Binder
		{
			get 
			{
				return binder;
			}
			set 
			{
				binder=value;
			}
		}
		/// <summary>
		/// Null by default, which makes GetBoundType load assemblies by partial name and require
		/// serializable types.
		/// </summary>
		private SerializationBinder binder=null;
		/// <summary>
		/// The streaming context
		/// </summary>
		public override StreamingContext Context
		{
			get 
			{
				return context;
			}
			set 
			{
				context=value;
			}
		}
		/// <summary>
		/// Passed to GetObjectData, GetSerializableMembers and the deserialization constructors.
		/// </summary>
		private StreamingContext context=new StreamingContext();
		/// <summary>
		/// Allows user-defined surrogates to be used for serialization
		/// </summary>
		public override ISurrogateSelector SurrogateSelector
		{
			get 
			{
				return surrogateSelector;
			}
			set 
			{
				surrogateSelector=value;
			}
		}
		private ISurrogateSelector surrogateSelector=new SurrogateSelector();
		#endregion
	}
}
