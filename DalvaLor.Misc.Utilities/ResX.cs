/*
 * Keeps a name-to-object dictionary in a .resx file, either in user/assembly isolated storage or
 * at a plain file path. The dictionary is read lazily on first access, and each value is
 * binary-serialised through Serialize and stored as a byte array. Each Set, Delete or Clear
 * rewrites the whole file unless SuspendWrite is on; turning it off writes once. A marker string
 * stands in for null values and for an empty dictionary, and it is turned back when the file is
 * read.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using System.IO.IsolatedStorage;
using System.Resources;
using DalvaLor.IO.SerializationUtils;

namespace DalvaLor.Misc.Utilities {
	public class ResX
	{
		private IsolatedStorageFile isoStore;
		private Hashtable conf = null;
		private string fileName = null;
		private bool useIsoStore = true;
		private IsolatedStorageScope scope = IsolatedStorageScope.User |
			IsolatedStorageScope.Assembly;
		private string dontWantEmptyString = "dontwantemptyresxcositdontwork";
		private bool suspendWrite = false;
						
		public ResX(string iFileName, bool iUseIsoStore)
		{
			fileName = iFileName;
			useIsoStore = iUseIsoStore;

			isoStore = IsolatedStorageFile.GetStore(scope, null, null);
		}
	
		public ResX(string iFileName) : this(iFileName, true)
		{}
	
		public bool SuspendWrite
		{
			get { return suspendWrite; }
			set 
			{ 
				suspendWrite = value;
				if(!suspendWrite)
					Write();
			}
		}
	
		/// <summary>
		/// These static helpers use the same user/assembly scope as instances that use isolated
		/// storage, so the names match what ResX(name) writes.
		/// </summary>
		public static string[] GetFileNames(string spec)
		{
			IsolatedStorageFile		iso = IsolatedStorageFile.GetStore(IsolatedStorageScope.User |
				IsolatedStorageScope.Assembly, null, null);
			return iso.GetFileNames(spec);
		}
	
		public static void DeleteFile(string name)
		{
			IsolatedStorageFile		iso = IsolatedStorageFile.GetStore(IsolatedStorageScope.User |
				IsolatedStorageScope.Assembly, null, null);
			iso.DeleteFile(name);
		}
	
		public object this[string name]
		{
			get 
			{
				return Get(name);
			}
			set
			{
				Set(name, value);
			}
		}
	
		public object Get(string name)
		{
			return Get(name, null);
		}

		public string GetStr(string name)
		{
			return Get(name) as string;
		}
	
		public string GetStr(string name, object defaultVal)
		{
			return Get(name, defaultVal) as string;
		}
	
		/// <summary>
		/// Throws for a missing name, since null cannot be cast to int; the overload with a default
		/// avoids that.
		/// </summary>
		public int GetInt(string name)
		{
			return (int)Get(name);
		}
	
		/// <summary>
		/// Unlike Get(name, default), this returns the default for a missing name without storing
		/// it.
		/// </summary>
		public int GetInt(string name, int defaultVal)
		{
			object val = Get(name);
			if(val != null)
				return (int)val;
			return defaultVal;
		}

		public float GetFloat(string name)
		{
			return (float)Get(name);
		}

		public bool GetBool(string name)
		{
			return (bool)Get(name);
		}

		public bool GetBool(string name, bool defaultVal)
		{
			object val = Get(name);
			if(val != null)
				return (bool)val;
			return defaultVal;
		}

		public float GetFloat(string name, float defaultVal)
		{
			object val = Get(name);
			if(val != null)
				return (float)val;
			return defaultVal;
		}

		/// <summary>
		/// IsMatch finds the pattern anywhere in the key; anchor it with ^ or $ to test the whole
		/// key.
		/// </summary>
		public ICollection GetKeys(string regx)
		{
			ArrayList keys = new ArrayList();
			Regex exp = new Regex(regx);

			foreach(string key in Keys)
			{
				if(exp.IsMatch(key))
				{
					keys.Add(key);
				}
			}

			return keys;
		}

		public Hashtable GetHashtable(string prefix)
		{
			Hashtable ht = new Hashtable();
	
			foreach(string key in Keys)
			{
				if(key.StartsWith(prefix))
				{
					// The prefix is stripped from each key, so prefix "win." and key "win.Left"
					// give the entry "Left".
					ht[key.Substring(prefix.Length)] = Get(key);
				}
			}
	
			return ht;
		}

		public ICollection Keys
		{
			get 
			{
				EnsureRead();
				return ((IDictionary)conf).Keys;
			}
		}
	
		private void EnsureRead()
		{
			if(conf == null)
			{
				// Filled aside and kept only once read, so a failed read is tried again and never
				// leaves an empty set for the next write to save.
				Hashtable readConf = new Hashtable();

				try
				{
					// FileMode.Open throws FileNotFoundException for a missing file, which is
					// caught below as an empty set; other errors propagate and leave conf null.
					FileStream fs = useIsoStore ?
						new IsolatedStorageFileStream(fileName, FileMode.Open, isoStore) :
						new FileStream(fileName, FileMode.Open, FileAccess.Read);
					StreamReader sr = new StreamReader(fs);
					ResXResourceReader reader = new ResXResourceReader(sr);
	
					IDictionaryEnumerator ide = reader.GetEnumerator();
					while(ide.MoveNext())
					{
						// Skips the marker entry that Write adds for an empty dictionary.
						if(ide.Key as string != dontWantEmptyString)
						{
							if(ide.Value is byte[])
							{
								try
								{
									object value = Serialize.DeserialiseBinary(ide.Value as byte[]);
									// A serialised marker string was a null value when it was
									// written.
									if(value is string && (string)value == dontWantEmptyString)
										readConf[ide.Key] = null;
									else
										readConf[ide.Key] = value;
								}
								catch(Exception e)
								{
									// A value that fails to deserialise is reported and left out,
									// so the next Write drops it from the file.
									Except.Report(e, "Couldn't deserialise " + ide.Key);
								}
							}
							else
								readConf[ide.Key] = ide.Value;
						}
					}
	
					fs.Close();
					reader.Close();
					conf = readConf;
				}
				catch(FileNotFoundException)
				{
					//ignore a non-existent file
					conf = readConf;
				}
			}
		}
		
		public object Get(string name, object defaultVal)
		{
			EnsureRead();
			// With a non-null default, a missing name is stored and written so later reads see it;
			// a null default stores nothing.
			if(!conf.ContainsKey(name))
			{
				if(defaultVal != null)
				{
					Set(name, defaultVal);
				}
				else
					return null;
			}

			return conf[name];
		}
			
		public void Set(string name, object val)
		{
			EnsureRead();
			conf[name] = val;
			if(!suspendWrite)
				Write();
		}
	
		public void Delete(string name)
		{
			EnsureRead();
			conf.Remove(name);
			if(!suspendWrite)
				Write();
		}
	
		public void Clear()
		{
			EnsureRead();
			conf.Clear();
			if(!suspendWrite)
				Write();
		}
	
		public void Write()
		{
			EnsureRead();
	
			string tmpFileName = fileName + ".tmpresx";


			// Both stores write a temporary file first, so a value that cannot be serialised
			// leaves the saved settings as they were.
			FileStream fs = useIsoStore ?
				new IsolatedStorageFileStream(tmpFileName, FileMode.Create, isoStore) :
				new FileStream(tmpFileName, FileMode.Create);		
	
			StreamWriter sw = new StreamWriter(fs);
	
	
			ResXResourceWriter writer = new ResXResourceWriter(sw);	
	
			try
			{
				IDictionaryEnumerator ide = conf.GetEnumerator();
				while(ide.MoveNext())
				{
					object val = ide.Value;
					
					// Null becomes the marker so every entry has a serialisable value; EnsureRead
					// maps it back to null.
					if(val == null)
						val = dontWantEmptyString;
					
					writer.AddResource(ide.Key as string, Serialize.SerialiseBinary(val));
				}

				if(conf.Count == 0)
					writer.AddResource(dontWantEmptyString, dontWantEmptyString);
//	ugly hack to store an empty hash table, because resx won't work
	
				writer.Generate();
				writer.Close();
			}
			finally
			{
				// Closed in finally so a serialisation failure still releases the temp file; the
				// exception then skips the move below.
				fs.Close();
			}

			if(!useIsoStore)
			{
				// The old file is deleted first because the move does not overwrite an existing
				// target.
				if(File.Exists(fileName))
					File.Delete(fileName);
				File.Move(tmpFileName, fileName);
			}
			else
			{
				if(isoStore.FileExists(fileName))
					isoStore.DeleteFile(fileName);
				isoStore.MoveFile(tmpFileName, fileName);
			}
		}
	}
}
