/*
 * Replaces the formatter's default field handling with a reflection-based one that tolerates
 * renamed types and changed fields. When a formatter asks GetSurrogate about a type, this object
 * offers itself for eligible classes. GetObjectData then writes fields keyed by their declaring
 * type, and SetObjectData resolves each key back to a current type, sets the field and runs any
 * method named by a PostDeserialiseAttribute. Three static hashtables, shared by every instance,
 * cache attribute lookups per type.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;

using DalvaLor.Misc.ReflectionUtils;

namespace DalvaLor.IO.SerializationUtils {
  public class GenericSerializationSurrogate : ISerializationSurrogate, ISurrogateSelector {
    /// <summary>
    /// Maps each type to its PostDeserialiseAttribute or to null, so the reflection lookup runs
    /// once per type.
    /// </summary>
    static Hashtable postDeserialisers = new Hashtable ();
    /// <summary>
    /// Both tables hold a bool per type and are filled by HasAttribute.
    /// </summary>
    static Hashtable versionable = new Hashtable ();
    static Hashtable serializable = new Hashtable ();
    ISurrogateSelector chainedSelector = null;

    public void GetObjectData (object obj, SerializationInfo info, StreamingContext context) {
      Type objType = obj.GetType ();
      // A type with its own GetObjectData writes its entries itself under plain names, which
      // SetObjectData later matches against the type's own fields.
      MethodInfo getMethod = objType.GetMethod ("GetObjectData",
                                                BindingFlags.NonPublic |
                                                BindingFlags.Public |
                                                BindingFlags.Instance);
      if (getMethod != null) {
        getMethod.Invoke (obj, new object[] { info, context});
        return;
      }
      // Walks from the runtime type up to object, so private fields declared in base classes are
      // captured at their own level.
      while (objType != null) {
        FieldInfo[] fields = objType.GetFields (BindingFlags.NonPublic |
                                                BindingFlags.Public |
                                                BindingFlags.Instance);

        foreach (FieldInfo field in fields) {
          if (Attribute.IsDefined (field, typeof (NonSerializedAttribute)) ||
             Attribute.IsDefined (field, typeof (System.NonSerializedAttribute))) continue;
          field.GetValue (obj);
          // A field desc declared in A is stored under A's assembly-qualified name, a semicolon,
          // then desc, so same-named fields at different levels get distinct keys.
          info.AddValue (objType.AssemblyQualifiedName + ";" + field.Name, field.GetValue (obj));
        }
        // go through each class in the class chain and store info for it
        objType = objType.BaseType;
      }
    }

    public object SetObjectData (object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) {
      Type startingType = obj.GetType ();

      // iterate through list of the values' description
      for (SerializationInfoEnumerator enumerator = info.GetEnumerator (); enumerator.MoveNext (); ) {
        object value = enumerator.Value;

        // One piece means a plain name; two pieces give the declaring type name and the field
        // name.
        string[] typeFieldNames = enumerator.Name.Split (';');

        if (typeFieldNames.Length > 2) break; // SOAP formatter barfs on simple type names
        if (typeFieldNames.Length < 2) {
          // a name without a type was written by the type's own GetObjectData: a field of the type
          FieldInfo ownField = startingType.GetField (enumerator.Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
          if (ownField != null) ownField.SetValue (obj, value);
          continue;
        }

        string typeName = typeFieldNames[0];
        string fieldName = typeFieldNames[1];
        // Mappings registered through Serialize.AddBinderMapping take precedence over normal type
        // resolution.
        Type type = Serialize.GetBindingMapping (typeName);
        if (type == null) {
          // type is null if bound by using custom binding
          type = Type.GetType (typeName);
        }
        if (type == null) {
          Type searchType = startingType;
          // Last resort: the first class in obj's own chain whose short name followed by a comma
          // appears in the stored name, so "Ns.Serialize+B, Lib" resolves to a current class named
          // B.
          while (searchType != null && typeName.IndexOf (searchType.Name + ",") < 0) {
            searchType = searchType.BaseType;
          }

          type = searchType;
          if (type == null)
            throw new ApplicationException ("Could not find type " + typeName);
        }

        FieldInfo field = type.GetField (fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        // Entries whose field no longer exists are skipped without error.
        if (field != null) field.SetValue (obj, value);

      }

      // check if PostDeserialiseAttribute is defined on type
      PostDeserialiseAttribute postDeserialise = null;
      // ContainsKey is checked rather than the value, so a cached null still counts as looked up.
      if (postDeserialisers.ContainsKey (startingType)) {
        postDeserialise = postDeserialisers[startingType] as PostDeserialiseAttribute;
      } else {
        postDeserialisers[startingType] = postDeserialise = ReflectUtils.GetAttribute (startingType, typeof (PostDeserialiseAttribute)) as PostDeserialiseAttribute;
      }
      if (postDeserialise != null) {
        // The named method is found on the runtime type with any visibility and called with no
        // arguments once every entry is applied.
        MethodInfo method = startingType.GetMethod (postDeserialise.MethodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        method.Invoke (obj, new object[0]);
      }
      return null;
    }
    #region ISurrogateSelector Members

    public void ChainSelector (ISurrogateSelector selector) {
      chainedSelector = selector;
    }

    public ISurrogateSelector GetNextSelector () {
      return chainedSelector;
    }

    public bool HasAttribute (Type type, Type attrType, Hashtable cacheTable) {
      if (cacheTable.ContainsKey (type)) return (bool)cacheTable[type];

      // Stores whether the attribute was found and returns that stored bool.
      return (cacheTable[type] = ReflectUtils.GetAttribute (type, attrType) != null) as bool? ?? false;
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, a type qualifies if it has VersionableAttribute,
    /// or if it is [Serializable] without implementing ISerializable; for example a [Serializable]
    /// ISerializable class lacking VersionableAttribute gets null and is left to the formatter.
    /// </summary>
    public ISerializationSurrogate GetSurrogate (Type type, StreamingContext context, out ISurrogateSelector selector) {
      // Arrays, primitives and strings are written and read by the formatter itself; through the
      // surrogate Mono hands them back empty.
      if (!type.IsArray && !type.IsPrimitive && type != typeof (string) && (HasAttribute (
            type,
            typeof (VersionableAttribute),
            versionable) ||
          type.GetInterface ("ISerializable") == null &&
          HasAttribute (type, typeof (System.SerializableAttribute),
                        serializable))) {
        selector = this;
        return this;
      }

      selector = null;
      return null;
    }
    #endregion
  }
}
