/*
 * Wraps one shared BinaryFormatter and one shared SoapFormatter behind static helpers that
 * serialise to bytes, streams, strings or files. The static constructor gives both the same
 * GenericSerializationBinder and the GenericSerializationSurrogate as selector, so every call goes
 * through generic field handling. Type mappings added with AddBinderMapping are read back by the
 * surrogate through GetBindingMapping when a stored type name must be redirected to a current
 * type.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;

using DalvaLor.IO.IOUtils;

namespace DalvaLor.IO.SerializationUtils {
  /// <summary>
  /// This class uses the standard binary formatter and mapps types to the current assembly
  /// if a type is not defined in the assembly that it says it is
  /// </summary>
  public class Serialize {
    /// <summary>
    /// Captures text up to the second comma: "Ns.A, Lib, Culture=neutral" yields "Ns.A, Lib"; a
    /// name without ", " does not match.
    /// </summary>
    static Regex parseTypeRe = new Regex ("(?<typeCommaAssem>[^,]*, [^,]*)");
    #region data members
    static SerializationBinder binder;
    // used to store binder mappings from type name/assembly name to type
    static Hashtable binderLookup = new Hashtable ();
    static BinaryFormatter binaryFormatter = new BinaryFormatter ();
    static SoapFormatter soapFormatter = new SoapFormatter ();
    #endregion

    #region Properties
    /// <summary>
    /// Exposes the configured formatter so callers can pass it to the Save and Load overloads that
    /// take an IFormatter.
    /// </summary>
    public static IFormatter BinaryFormatter {
      get {
        return binaryFormatter;
      }
    }

    public static IFormatter SoapFormatter {
      get {
        return soapFormatter;
      }
    }
    #endregion

    static Serialize () {

      // set the default binder - basically a GenericSerializationBinder
      binder = new GenericSerializationBinder (binaryFormatter.Binder);
      binaryFormatter.Binder = binder;
      soapFormatter.Binder = binder;

      StreamingContext context = new StreamingContext (
        StreamingContextStates.Clone | StreamingContextStates.CrossAppDomain |
        StreamingContextStates.CrossMachine | StreamingContextStates.CrossProcess |
        StreamingContextStates.File | StreamingContextStates.Other |
        StreamingContextStates.Persistence | StreamingContextStates.Remoting);
      // create a surrogate that overrides GetObjectData and SetObjectData for all classes serialised
      // only way to get generic serialisation NOTE: in .net 1.1 this picks up all types including value!!!
      GenericSerializationSurrogate surrogate = new GenericSerializationSurrogate ();
      ISurrogateSelector selector = surrogate;
      // Both formatters share one surrogate instance and therefore its static caches.
      binaryFormatter.SurrogateSelector = selector;
      soapFormatter.SurrogateSelector = selector;
    }

    public static void AddBinderMapping (string typeName, string assemblyName, Type type) {
      // A later call with the same type and assembly names replaces the earlier mapping.
      binderLookup[typeName + ", " + assemblyName] = type;
    }

    public static Type GetBindingMapping (string typeRepn) {
      Match match = parseTypeRe.Match (typeRepn);
      if (!match.Success) return null;

      string typeCommaAssem = match.Groups["typeCommaAssem"].Value;

      // Returns null for unmapped names, which makes the surrogate fall back to Type.GetType.
      if (!binderLookup.ContainsKey (typeCommaAssem)) return null;

      return binderLookup[typeCommaAssem] as Type;
    }

    #region Serialising functions
    /// <summary>
    /// The non-Raw overloads simply delegate to their Raw counterparts.
    /// </summary>
    public static byte[] SerialiseBinary (object obj) {
      return SerialiseBinaryRaw (obj);
    }

    public static void SerialiseBinary (object obj, Stream stream) {
      SerialiseBinaryRaw (obj, stream);
    }

    public static byte[] SerialiseBinaryRaw (object obj) {
      Stream stream = new MemoryStream ();
      binaryFormatter.Serialize (stream, obj);
      return StreamUtils.ContentsOf (stream);
    }

    public static void SerialiseBinaryRaw (object obj, Stream stream) {
      binaryFormatter.Serialize (stream, obj);
    }

    public static string SerialiseXml (object obj) {
      Stream stream = new MemoryStream ();
      soapFormatter.Serialize (stream, obj);
      // Rewinding is needed because the reader starts at the current position, which is the end
      // after serialising.
      stream.Position = 0;
      StreamReader reader = new StreamReader (stream);
      return reader.ReadToEnd ();
    }
    #endregion

    #region Deserialising functions
    public static object DeserialiseBinary (Stream stream) {
      return DeserialiseBinaryRaw (stream);
    }

    public static object DeserialiseBinary (byte[] serialised) {
      return DeserialiseBinaryRaw (serialised);
    }

    public static object DeserialiseBinaryRaw (Stream stream) {
      return binaryFormatter.Deserialize (stream);
    }

    public static object DeserialiseBinaryRaw (byte[] serialised) {
      Stream stream = new MemoryStream (serialised);
      return binaryFormatter.Deserialize (stream);
    }

    public static object DeserialiseXml (string serialized) {
      Stream stream = new MemoryStream ();
      // The text is written through a StreamWriter, flushed so the bytes reach the MemoryStream,
      // then rewound before the formatter reads.
      StreamWriter writer = new StreamWriter (stream);
      writer.Write (serialized);
      writer.Flush ();
      stream.Position = 0;
      return soapFormatter.Deserialize (stream);
    }
    #endregion

    #region Saving and Loading serialisable objects
    public static void Save (object obj, string fn) {
      // Without an explicit choice, saving uses the binary formatter.
      Save (obj, fn, true);
    }

    public static void Save (object obj, string fn, bool binary) {
      Save (obj, fn, binary ? binaryFormatter : (IFormatter)soapFormatter);
    }

    public static void Save (object obj, string fn, IFormatter formatter) {
      // FileMode.Create replaces any existing file; the finally block closes it even when
      // serialising throws.
      Stream stream = new FileStream (fn, FileMode.Create);
      try {
        formatter.Serialize (stream, obj);
      } finally {
        stream.Close ();
      }
    }

    public static object Load (string fn) {
      // Loading defaults to binary, matching Save.
      return Load (fn, true);
    }

    public static object Load (string fn, bool binary) {
      return Load (fn, binary ? binaryFormatter : (IFormatter)soapFormatter);
    }

    public static object Load (string fn, IFormatter formatter) {
      Stream stream = new FileStream (fn, FileMode.Open, FileAccess.Read);
      object obj;
      obj = formatter.Deserialize (stream);
      stream.Close ();
      return obj;
    }
    #endregion

    #region Test Classes
    // these cant be private to the class as then the binder cant find it to deserialise it
    [Versionable]
    public class A {
      public B b;
      public A a;

      #region Serialised Types
      [DefaultValue ("myval")]
      public string addedValue = "a new value";
      public string desc = "An A object";
      #endregion

      public A () {
        // The self-reference gives the graph a cycle that the formatter must resolve.
        a = this;
      }
    }


    [Versionable]
    public class B {
      public A a;
      public string desc = "A B object";

      public B (string desc) {
        // Building A sets A's own self-reference, and the back link from a.b to this makes a B-A-B
        // cycle.
        a = new A ();
        a.b = this;

        this.desc = desc;
      }
    }
    #endregion
  }
}
