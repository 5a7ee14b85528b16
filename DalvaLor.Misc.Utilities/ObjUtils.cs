#region Using directives

using System;
using System.IO;
using System.Text.RegularExpressions;
using DalvaLor.IO.SerializationUtils;
using System.Reflection;

#endregion

namespace DalvaLor.Misc.Utilities
{
   /// <summary>
   /// Some useful methods pertaining to objects and reflection
   /// </summary>
   public class ObjUtils
   {
      /// <summary>
      /// Captures "Type, Assembly", the first two comma-separated parts of an assembly-qualified
      /// name.
      /// </summary>
      static Regex parseTypeRe = new Regex(@"(?<typeCommaAssem>[^,]*, [^,]*)");

      /// <summary>
      /// Does a clone, with no explicit cloning involved, through serialisation.
      /// </summary>
      /// <param name="orig">The original object</param>
      /// <returns>A clone of the object</returns>
      public static object DeepCopy(object orig)
      {
         if (orig == null)
            return null;
         Stream stream = new MemoryStream();
         Serialize.SerialiseBinary(orig, stream);
         // The stream must be rewound after writing, or deserialisation would start at its end.
         stream.Seek(0, SeekOrigin.Begin);
         object copy = Serialize.DeserialiseBinary(stream);
         stream.Close();
         return copy;
      }

      /// <summary>
      /// Copies publicly visible properties from one object to another. Only
      /// copies those which can be read and written.
      /// </summary>
      public static void CopyPublicProperties(object from, object to)
      {
         Type fromType = from.GetType();
         Type toType = to.GetType();
         foreach (PropertyInfo propFrom in fromType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
         {
            if (!propFrom.CanRead) // skip if we can't read
               continue;

            // Asking for the same property type avoids type mismatches in SetValue.
            PropertyInfo propTo = toType.GetProperty(propFrom.Name, propFrom.PropertyType);
            if ((propTo == null) || !propTo.CanWrite) // check property with name exists, and is writable
               continue;

            propTo.SetValue(to, propFrom.GetValue(from, null), null); // call to the same property type, so we avoid any type mismatches
         }
      }

      /// <summary>
      /// The method used to compare to things by default.
      /// </summary>
      public static bool DefaultComparisonMethod(object a, object b)
      {
         // Throws if a is null.
         return a.Equals(b);
      }

      /// <summary>
      /// Compare two things using a particular method (class.methodname must be specified to avoid ambiguities, as there
      /// may be multiple methods of the same name taking different types).
      /// </summary>
      /// <param name="a">The first thing to compare</param>
      /// <param name="b">The second thing to compare</param>
      /// <param name="comparerMethod">The MethodInfo of the method to use to compare them</param>
      /// <returns>true if they are equal, false otherwise</returns>
      public static bool Equals(object a, object b, MethodInfo comparerMethod)
      {
         // comparerMethod must be static and take two parameters, since it is invoked with a null
         // target.
         return (bool)comparerMethod.Invoke(null, new object[] {a, b});
      }

      /// <summary>
      /// A very basic way of obtaining a hashcode. XORs the values of all the public fields in the class.
      /// As many objects use their hashcode as a method for working out equality, this can be used to quickly
      /// (at low cost) hashcode things in a fast, and cheap manner.
      /// </summary>
      public static int BasicHashCode(object a) {
         Type current = a.GetType();
         int hash = 0;
         while(current!=null) {
            foreach(FieldInfo fi in current.GetFields()) {
               object val = fi.GetValue(a);
               if(val != null)
                  hash ^= val.GetHashCode();
            }

            current = current.BaseType;
         }

         return hash;
      }

      /// <summary>
      /// A very basic way of comparing things for equality. Checks that the types of the objects are he same,
      /// and that the respective fields in the object are all equal to each other. This is a quick (but possibly
      /// ill-advised since it may miss out on things) way of comparing two objects for equality.
      /// </summary>
      public static bool BasicEquals(object a, object b) {
         Type type = a.GetType();
         if(type != b.GetType()) {
            return false;
         }
         else {
            while(type!=null) {
               foreach(FieldInfo fi in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                  object val1 = fi.GetValue(a);
                  object val2 = fi.GetValue(b);
                  if(val1==null || val2 == null) {
                     // Reference comparison: true only when both are null.
                     if(val1 != val2)
                        return false;
                  } 
                  else {
                     if(!val1.Equals(val2))
                        return false;
                  }
               }

               type = type.BaseType;
            }
         }

         return true;
      }
   }
}
