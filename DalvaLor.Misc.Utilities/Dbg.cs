/*
 * Routes debug text by level key, which can be any object, to a file, a caller-supplied TextWriter
 * or the console, with optional console echo and indentation per level. All state lives in static
 * hashtables. File writers are keyed by file name, so levels naming the same file share one
 * StreamWriter, and a file is closed only when no level still names it. Text is written only for
 * levels switched on in Levels and on threads that have not been disabled.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Threading;

//  A debug output track that supports multiple tracking
//  levels and context indentation.
namespace DalvaLor.Misc.Utilities
{
   public class Dbg
   {
      private Dbg()
      {
      }

      /// <summary>
      /// These tables are keyed by level, except writers, which is keyed by file name.
      /// </summary>
      static  Hashtable  writeFileNames       = new Hashtable();
      static  Hashtable  alsoConsole          = new Hashtable();
      static  Hashtable  writers              = new Hashtable();
      static  Hashtable  customWriters        = new Hashtable();
      static  Hashtable  indents              = new Hashtable();
      static  Hashtable  disabledThreads      = new Hashtable();

      public enum Token { Default }

      /// <summary>
      /// Token.Default names the fallback setup used by any level that has no writer or file of its
      /// own.
      /// </summary>
      public static Token Default = Token.Default;

      /// <summary>
      /// Lookup order is the level's custom writer, then its file's shared writer, then whatever
      /// Token.Default resolves to, then Console.Out. An int level such as 0 never equals the boxed
      /// enum, so it falls back to Default after one hop.
      /// </summary>
      public static TextWriter Writer(object level)
      {
         if(customWriters.ContainsKey(level))
            return (customWriters[level] as TextWriter);
         else if(writeFileNames.ContainsKey(level))
            return (writers[writeFileNames[level]] as TextWriter);
         else if(!level.Equals(Token.Default))
            return Writer(Token.Default);
         else
            return Console.Out;
      }

      public static void Indent(object level)
      {
         indents[level] = CurrentIndent(level) + 1;
      }

      public static void Outdent(object level)
      {
         indents[level] = CurrentIndent(level) - 1;
         // Clamping here means an extra Outdent is harmless.
         if((int)indents[level] < 0)
            indents[level] = 0;
      }

      public static int CurrentIndent(object level)
      {
         if(!indents.ContainsKey(level))
            return 0;
         else
            return (int)indents[level];
      }

      /// <summary>
      /// A level with its own file uses its own echo flag, and any other level, even one with a
      /// custom writer, follows Default's flag.
      /// </summary>
      public static bool AlsoToConsole(object level)
      {
         if(writeFileNames.ContainsKey(level))
            return alsoConsole.ContainsKey(level);
         else
            return alsoConsole.ContainsKey(Token.Default);
      }

      public static void WriteToFileAndConsole(object level, string name, bool append)
      {
         WriteToFile(level, name, append);
         // This must come after WriteToFile, because WriteToFile calls Unset, which clears the
         // flag.
         alsoConsole[level] = true;
      }

      /// <summary>
      /// Unset clears the echo flag and flushes the current writer, which may be Console.Out. It
      /// keeps any custom writer or file mapping.
      /// </summary>
      public static void Unset(object level)
      {
         if(alsoConsole.ContainsKey(level))
            alsoConsole.Remove(level);

         TextWriter writer = Writer(level);
         writer.Flush();
      }

      public static void WriteToFile(object level, string name, bool append)
      {
         Unset(level);

         string oldName = null;
         if(writeFileNames.ContainsKey(level))
            oldName = writeFileNames[level] as string;

         // Choosing the same file again keeps the open writer, but the echo flag has already been
         // cleared.
         if(name == oldName)
            return;

         writeFileNames[level] = name;

         // A file that another level already has open reuses its writer. The directory is created
         // first because StreamWriter will not create it.
         if(!writers.ContainsKey(name)) {
            Directory.CreateDirectory(new FileInfo(name).DirectoryName);
            writers[name] = new StreamWriter(name, append);
         }

         CheckNecessity(oldName);
      }

      public static void WriteToWriter(object level, TextWriter writer)
      {
         Unset(level);

         string oldName = null;
         if(writeFileNames.ContainsKey(level))
            oldName = writeFileNames[level] as string;

         customWriters[level] = writer;
         // The mapping must go before CheckNecessity, or ContainsValue would still see this level
         // using the old file and keep it open.
         writeFileNames.Remove(level);

         CheckNecessity(oldName);
      }

      /// <summary>
      /// A null name, meaning the level had no file, does nothing.
      /// </summary>
      public static void CheckNecessity(string oldName)
      {
         if(oldName != null && !writeFileNames.ContainsValue(oldName))    // If nothing else must use it...
         {
            TextWriter  writerToClose = writers[oldName] as TextWriter;
            writerToClose.Flush();
            writerToClose.Close();

            writers.Remove(oldName);
         }
      }

      /// <summary>
      /// Only file writers and the console are flushed, not custom writers.
      /// </summary>
      public static void Flush()
      {
         foreach(TextWriter  writer in writers.Values)
            writer.Flush();

         Console.Out.Flush();
      }


      //  Tracking, by function heirarchical level.
      static void EnsureLevels()
      {
         if(Levels == null)
         {
            Levels = new Hashtable();
            Levels[0] = true;
         }
      }

      /// <summary>
      /// It stays null until EnsureLevels creates it with the int key 0 on, which is the level Dump
      /// writes to.
      /// </summary>
      public static Hashtable Levels = null;

      public static void EnableLevel(object lev, bool val)
      {
         EnsureLevels();
         Levels[lev] = val;
      }

      public static void EnableLevel(object lev)
      {
         EnsureLevels();
         Levels[lev] = true;
      }

      public static void EnableLevel(params object[] levels) {
         EnsureLevels();

         foreach(object level in levels) {
            Levels[level] = true;
         }
      }

      public static void DisableLevel(object lev)
      {
         EnsureLevels();
         Levels[lev] = false;
      }

      public static void DisableLevel(params object[] levels) {
         EnsureLevels();

         foreach(object level in levels) {
            Levels[level] = false;
         }
      }

      /// <summary>
      /// Truncate restarts the level's file empty. For example, Truncate(lev, "old.log") while
      /// writing "run.log" deletes old.log, moves run.log to old.log and opens a fresh run.log.
      /// With null, the file is simply reopened without append. It throws if the level has no file.
      /// </summary>
      public static void Truncate(object level, string renameExisting)
      {
         string oldName = null;

         if(!writeFileNames.ContainsKey(level))
            throw new ApplicationException("Cannot truncate a log that is currently writing to the console!");

         oldName = writeFileNames[level] as string;

         if(renameExisting == oldName)              // Do nothing!
            return;

         TextWriter  writerToClose = Writer(level);
         writerToClose.Flush();
         writerToClose.Close();

         if(renameExisting != null)
         {
            File.Delete(renameExisting);
            if(File.Exists(oldName))
               File.Move(oldName, renameExisting);
         }


         // Replacing the entry by name gives every level sharing this file the new writer.
         writers[oldName] = new StreamWriter(oldName, false);
      }

      /// <summary>
      /// A level must be present and true, so levels never enabled stay silent.
      /// </summary>
      public static bool Enabled(object lev)
      {
         EnsureLevels();

         return Levels.ContainsKey(lev) && (bool)Levels[lev] && !disabledThreads.ContainsKey(Thread.CurrentThread);
      }

      public static void WriteLine(object lev, string format, params object[] parms)
      {
         if(Enabled(lev))
         {
            string indentStr = new string(' ', CurrentIndent(lev));
            // Doubling gives two spaces per step, so indent 3 gives 6 spaces.
            indentStr += indentStr;

            Writer(lev).WriteLine("{0:MM/dd/yyyy HH:mm:ss ffff}: {1}{2}", DateTime.Now, indentStr, string.Format(format, parms));
            // The console copy reads DateTime.Now again, so its timestamp can differ slightly from
            // the file's.
            if(AlsoToConsole(lev))
               Console.WriteLine("{0:MM/dd/yyyy HH:mm:ss ffff}: {1}{2}", DateTime.Now, indentStr, string.Format(format, parms));
         }
      }

      public static void Write(object lev, string format, params object[] parms)
      {
         if(Enabled(lev))
         {
            // Write adds no timestamp or indent. Passing the text through {0} stops braces in it
            // being read as format items.
            Writer(lev).Write("{0}", string.Format(format, parms));
            if(AlsoToConsole(lev))
               Console.Write("{0}", string.Format(format, parms));
         }
      }

      public static void DisableInThisThread()
      {
         // Entries are keyed by Thread object, so only the calling thread is silenced, on every
         // level.
         disabledThreads[Thread.CurrentThread] = true;
      }

      /// <summary>
      /// Dumps an object to the Dbg
      /// </summary>
      public static void Dump(object obj) {
         Dump(obj, true, true, 20);
      }

      /// <summary>
      /// maxRecurse drops by one per nesting step and at 0 prints only ToString, which bounds
      /// cycles. Output always goes to level 0.
      /// </summary>
      public static void Dump(object obj, bool recurseProperties, bool recurseFields, int maxRecurse) {
         if(maxRecurse == 0) {
            WriteLine(0, "{0}", obj);
            return;
         }

         if(obj == null) {
            WriteLine(0, "Null");
            return;
         }
         else if(obj is Hashtable) {
            Hashtable ht = (Hashtable)obj;
            WriteLine(0, "Hashtable");
            Indent(0);
            foreach(object key in ht.Keys) {
               WriteLine(0, "{0} =>", key);
               Indent(0);
               Dump(ht[key], recurseProperties, recurseFields, maxRecurse - 1);
               Outdent(0);
            }
            Outdent(0);
         }
         else if(obj is ICollection) {
            ICollection col = (ICollection)obj;
            int index = 0;
            WriteLine(0, "Collection");
            Indent(0);
            foreach(object obj2 in col) {
               WriteLine(0, "{0}:", index++);
               Indent(0);
               Dump(obj2, recurseProperties, recurseFields, maxRecurse - 1);
               Outdent(0);
            }
            Outdent(0);
         }
         else {
            WriteLine(0, "{0}", obj);
            if(recurseProperties) {
               Indent(0);
               foreach(PropertyInfo pi in obj.GetType().GetProperties(BindingFlags.Public|BindingFlags.Instance)) {
                  ParameterInfo[] pis = pi.GetIndexParameters();
                  // Indexed properties are skipped because they need arguments to read.
                  if(pis == null || pis.Length == 0) {
                     object propVal = pi.GetValue(obj, null);
                     // Only primitive types print inline. A string property, for example, gets its
                     // name and then a nested Dump of the string and its Length.
                     if(pi.PropertyType.IsPrimitive) {
                        WriteLine(0, "{0}={1}", pi.Name, propVal);
                     }
                     else {
                        WriteLine(0, "{0}", pi.Name);
                        Dump(propVal, recurseProperties, recurseFields, maxRecurse - 1);
                     }
                  }
               }
               Outdent(0);
            }
            if(recurseFields) {
               Indent(0);
               foreach(FieldInfo fi in obj.GetType().GetFields(BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.Public)) {
                  object fieldVal = fi.GetValue(obj);
                  if(fi.FieldType.IsPrimitive) {
                     WriteLine(0, "{0}={1}", fi.Name, fieldVal);
                  }
                  else {
                     WriteLine(0, "{0}", fi.Name);
                     Dump(fieldVal, recurseProperties, recurseFields, maxRecurse - 1);
                  }
               }
               Outdent(0);
            }
         }
      }

      /// <summary>
      /// Returns null when the key is absent.
      /// </summary>
      public static object Lookup(Hashtable table, object key)
      {
         return table[key];
      }

      public static object Lookup(Hashtable table, int key)
      {
         return table[key];
      }
   }
}
