/*
 * Static helpers for whole-file text and binary reads and writes, file-name sanitising, embedded
 * resource loading, clearing the read-only flag, recursive directory copying, a folder-picker
 * dialog, directory size and date-ordered listings. Each method opens and closes its own streams
 * or dialogs, so calls share no state and can be made in any order.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;

namespace DalvaLor.IO.IOUtils
{
  public class FileUtils
  {
    private FileUtils() { }

    /// <summary>
    /// Opens the file with the given mode and writes the whole string through a StreamWriter. The
    /// writer is flushed before the underlying stream is closed, so the buffered text reaches the
    /// file.
    /// </summary>
    public static void Write(string write, string filename, FileMode mode)
    {
      Stream outStream = new FileStream(filename, mode);
      
      StreamWriter writer = new StreamWriter(outStream);
      
      writer.Write(write);
      writer.Flush();

      outStream.Close();
    }
    
    public static void Write(string write, string filename)
    {
      // Defaults to FileMode.Append, which creates the file if it is missing and otherwise adds to
      // its end.
      Write(write, filename, FileMode.Append);
    }

    public static string ReadContents(string filename)
    {
      StreamReader reader = new StreamReader(filename);
      string contents = reader.ReadToEnd();
      reader.Close();
      return contents;
    }
    public static string ReadContents(string filename, string noFileString)
    {
      // A missing file yields the caller's fallback instead of an exception; other read errors
      // still throw.
      if (!File.Exists(filename))
      {
        return noFileString;
      }
      StreamReader reader = new StreamReader(filename);
      string contents = reader.ReadToEnd();
      reader.Close();
      return contents;
    }

    public static byte[] ReadBinary(string filename)
    {
      FileInfo fi = new FileInfo(filename);
      // The array is sized from the length on disk before the file is opened, and that length is
      // cast to int for the read.
      long sz = fi.Length;

      Stream outStream = new FileStream(filename, FileMode.Open);
      
      BinaryReader reader = new BinaryReader(outStream);

      byte[] contents = new byte[sz];
      reader.Read(contents, 0, (int)sz);
      reader.Close();
      outStream.Close();

      return contents;
    }

    public static void Write(byte[] data, string filename, FileMode mode)
    {
      Stream outStream = new FileStream(filename, mode);
      
      BinaryWriter writer = new BinaryWriter(outStream);
      
      writer.Write(data, 0, data.Length);
      writer.Flush();

      outStream.Close();
    }

    // Makes the name into one that is compatible with the file system. 
    // If allowSpace is false, spaces will be converted to _
    public static string MakeFileSystemCompatible(string name)
    {
      return MakeFileSystemCompatible(name, true);
    }

    public static string MakeFileSystemCompatible(string name, bool allowSpace)
    {
      // Path.InvalidPathChars does not include characters that are legal in paths but not in
      // single names, so the explicit replacements follow; for example "a/b:c?.txt" becomes
      // "a_b_c_.txt".
      foreach(char ch in Path.InvalidPathChars)
      {
        name = name.Replace(ch, '_');
      }

      name = name.Replace('*', '_');
      name = name.Replace('?', '_');
      name = name.Replace('/', '_');
      name = name.Replace('\\', '_');
      name = name.Replace(':', '_');
      name = name.Replace('\r', '_');
      name = name.Replace('\n', '_');
      
      if (!allowSpace)
      {
        name = name.Replace(' ', '_');
      }
      return name;
    }

    // Create a name that is:
    //  - File System Compatible
    //  - Is Web Compatible without encoding (no spaces)
    public static string MakeWebCompatible(string name)
    {
      return MakeFileSystemCompatible(name, false);
    }

    public static string GetEmbeddedTextResource(string name)
    {
      // GetCallingAssembly here resolves to the assembly that called this wrapper, so resources
      // are looked up in the caller's assembly rather than this library's.
      return GetEmbeddedTextResource(name, Assembly.GetCallingAssembly());
    }

    public static Image GetEmbeddedImageResource(string name)
    {
      return GetEmbeddedImageResource(name, Assembly.GetCallingAssembly());
    }

    public static string GetEmbeddedTextResource(string name, Assembly asm)
    {
      // Manifest names are prefixed with the assembly's simple name, so name "img.png" in assembly
      // "App" looks up "App.img.png"; a missing resource returns null.
      Stream stream = asm.GetManifestResourceStream(asm.GetName().Name + "." + name);
      if (null == stream) return null;
      StreamReader sr = new StreamReader(stream);
      return sr.ReadToEnd();
    }

    public static Image GetEmbeddedImageResource(string name, Assembly asm)
    {
      Stream stream = asm.GetManifestResourceStream(asm.GetName().Name + "." + name);
      if (null == stream) return null;

      return Image.FromStream(stream);
    }

    public static void MakeWritable(string fileName)
    {
      MakeWritable(new FileInfo(fileName));
    }

    public static void MakeWritable(FileInfo file)
    {
      // XOR toggles the bit, which clears it only because the test above ensures it is set; other
      // attributes are kept.
      if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
      {
        file.Attributes = file.Attributes ^ FileAttributes.ReadOnly;
      }
    }

    public static void CopyDirectory(string src, string dest)
    {
      // Refusing an existing destination at every level means a copy never merges into or
      // overwrites existing content; each subdirectory is created by its own recursive call.
      if (File.Exists(dest)) { throw new ApplicationException(dest + " already exists"); }
      if (Directory.Exists(dest)) { throw new ApplicationException(dest + " already exists"); }
      Directory.CreateDirectory(dest);
      DirectoryInfo di = new DirectoryInfo(src);
      foreach(FileSystemInfo info in di.GetFileSystemInfos())
      {
        string destName = Path.Combine(dest, info.Name);
        if (info is FileInfo)
        {
          File.Copy(info.FullName, destName);
        }
        else
        {
          CopyDirectory(info.FullName, destName);
        }
      }
    }

    public static string QueryForFolder(string startingPoint, string valueOnCancel)
    {
      System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
      folderBrowser.SelectedPath = startingPoint;
      // Only Cancel returns the fallback; any other dialog result returns the selected path.
      if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
      {
        return valueOnCancel;
      }
      return folderBrowser.SelectedPath;
    }

    public static long SizeOfFilesInDirectory(string dir)
    {
      long size = 0;
      // Only files directly in the directory are counted; subdirectories are not descended into.
      foreach(FileInfo info in new DirectoryInfo(dir).GetFiles())
      {
        size += info.Length;
      }
      return size;
    }

    #region Iterating of files

    public static System.Collections.ICollection FilesOrderedByDate(string dir)
    {
      System.Collections.ArrayList list = new System.Collections.ArrayList();
      list.AddRange(new DirectoryInfo(dir).GetFiles());
      // Sorts oldest to newest by last write time; entries with equal times may end in any order
      // because ArrayList.Sort is not stable.
      list.Sort(new FilesDateComparer());
      return list;
    }

    class FilesDateComparer : System.Collections.IComparer
    {
      #region IComparer Members
      public int Compare(object x, object y)
      {
        int rc;
        FileInfo f1 = (FileInfo)x;
        FileInfo f2 = (FileInfo)y;
        // Returns 1 when x was written later, so an ascending sort places earlier-written files
        // first.
        if (f1.LastWriteTime == f2.LastWriteTime)
        {
          rc = 0;
        }
        else if (f1.LastWriteTime > f2.LastWriteTime)
        {
          rc = 1;
        }
        else
        {
          rc = -1;
        }
        return rc;
      }
      #endregion
    }

    #endregion
  }
}
