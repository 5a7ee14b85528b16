/*
 * Writes an object as a sequence of tagged values so that a changed class can still be read back.
 * The sequence is a TypeHolder, then for each class from the runtime type up through its bases the
 * Type, followed by each instance field's name, runtime type and value, and finally a Sentinel.
 * Values whose type has VersionableAttribute are written as nested records of the same shape, and
 * other values go through Serialize's raw binary calls. Deserialise reads the same sequence and
 * sets fields that still exist. It skips values with no matching field and fills fields it never
 * saw from their DefaultValueAttribute.
 */
using System;
using System.IO;
using System.Reflection;
using DalvaLor.Misc.ReflectionUtils;
using DalvaLor.Collections;
using DalvaLor.IO.IOUtils;
using System.ComponentModel;

namespace DalvaLor.IO.SerializationUtils
{
	/// <summary>
	/// Implements a version tolerant serialiser.
	/// Currently this will only work for fields in objects (no properties)
	/// Not entirely free space restrictions (currently stores the straight class names for fields)
	/// </summary>
	public class VersionSerialiser
	{
        /// <summary>
        /// Single-value enum written in place of a null field, since a null has no type to record.
        /// </summary>
        public enum NullVal
        {
            OnlyValue
        }
        /// <summary>
        /// Single-value enum closing a record; Deserialise leaves its loop when it reads one.
        /// </summary>
        public enum Sentinel
        {
            OnlyValue
        }
        /// <summary>
        /// Serializable wrapper holding an object's bytes in this format, so it can travel inside
        /// ordinary serialization and be rebuilt with Deserialise.
        /// </summary>
        [Serializable]
        public class SerialisedObject
        {
            private byte[] data;
            public SerialisedObject(object obj)
            {
                MemoryStream  str=new MemoryStream();
                Serialise(obj,str);
                data=str.ToArray();
            }
            public object  Deserialise()
            {
                MemoryStream str=new MemoryStream(data);
                return VersionSerialiser .Deserialise(str);
                
            }
        }
		public VersionSerialiser()
		{
		}
        /// <summary>
        /// Marks the start of a record. Deserialise returns any first value that is not a
        /// TypeHolder unchanged, as a plain value.
        /// </summary>
        [Serializable]
        private class TypeHolder
        {
            private Type type;

            public Type  Type
            {
                get { return type; }
                set { type = value; }
            }
            public TypeHolder(Type type)
            {
                this.type=type;
            }
            

        }

        public static void Serialise(object obj, Stream str)
        {
            Type type = obj.GetType();
            TypeHolder th = new TypeHolder(type);

            Serialize.SerialiseBinaryRaw(th, str);
            while (type != null)
            {
                Serialize.SerialiseBinaryRaw(type, str);
                FieldInfo[] fields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                
                foreach (FieldInfo fInfo in fields)
                {
                    object val = fInfo.GetValue(obj);
                    if (val == null)
                    {
                        // The recorded field type then becomes NullVal, which tells the reader to
                        // consume the marker and set null.
                        val = NullVal.OnlyValue;
                    }
                    Serialize.SerialiseBinaryRaw(fInfo.Name, str);
                    Type fType = val.GetType();
                    Serialize.SerialiseBinaryRaw(fType, str);
                    // The attribute is checked on the value's runtime type, so a Versionable
                    // object held in a field of another declared type is still nested.
                    if (ReflectUtils.GetAttribute(fType, typeof(VersionableAttribute)) != null)
                    {
                        Serialise(val, str);
                    }
                    else
                    {
                    Serialize.SerialiseBinaryRaw(val, str);
                    }
                    
                }
                type = type.BaseType;
            }
            Serialize.SerialiseBinaryRaw(Sentinel.OnlyValue, str);
        }

        public static object Deserialise(Stream str)
        {
            object th=Serialize.DeserialiseBinaryRaw(str);
            if (!(th is TypeHolder))
                return th;
            Type type = (th as TypeHolder).Type;
            Set founds = new Set();
            
                
            // Needs a public parameterless constructor. Values it sets stay unless the stream or a
            // DefaultValueAttribute replaces them.
            object obj = Activator.CreateInstance(type);
            Type lType = null;
            while (true)
            {
                object or = Serialize.DeserialiseBinaryRaw(str);
                if (or is Sentinel)
                    break;
                

                // A Type switches lType, the class on which the following field names are looked
                // up.
                Type temp = or as Type;
                if (temp != null)
                {
                    lType = temp;
                    continue;
                }
                string fieldName = or as string;
                
                Type fType = Serialize.DeserialiseBinaryRaw(str) as Type;
                object val = null;
                if (fType == typeof(NullVal))
                {
                    val = null;
                    // Reads the NullVal marker back; Deserialise returns it unchanged because it
                    // is not a TypeHolder, and it is discarded.
                    VersionSerialiser.Deserialise(str);
                }
                else if (ReflectUtils.GetAttribute(fType, typeof(VersionableAttribute)) != null)
                {
                    val = VersionSerialiser.Deserialise(str);
                }
                else
                {
                    val = Serialize.DeserialiseBinaryRaw(str);
                }
                // The value has already been read, so a field missing from the class is skipped
                // without losing the stream position.
                FieldInfo fieldInfo = lType.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (fieldInfo != null)
                {
                    fieldInfo.SetValue(obj, val);
                    founds.Add(fieldInfo);
                }
                // Nowhere to put any excess :S Or to hold fields that are simply missing
            }
            //ensure all fields are covered
            while (type != null)
            {
                FieldInfo[] fields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                foreach (FieldInfo fieldInfo in fields)
                {
                    // Fields absent from the stream take their DefaultValueAttribute value if they
                    // have one, otherwise they keep what the constructor set.
                    if (!founds.Contains(fieldInfo))
                    {
                        DefaultValueAttribute dVal = ReflectUtils.GetAttribute(fieldInfo, typeof(DefaultValueAttribute)) as DefaultValueAttribute;
                        if (dVal != null)
                        {
                            fieldInfo.SetValue(obj, dVal.Value);
                        }
                    }
                }
                type = type.BaseType;
            }

            return obj;
        }
	}
}
