using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace DalvaLor.IO.IOUtils
{
  public class FileSpec
  {
    public delegate bool FileHandler(string fileName);

    private FileSpec() {}

    /*
     * This method is equivalent to the WinNT/2K command prompt DIR utility. 
     * Given a global driver path that contains * or ? chars, the global files 
     * for the driver spec is returned as a string array.
     */
    public static string[] FilesMatching(string fileSpec) 
    {
      // An empty spec is rejected, but a null one fails later with a null reference instead.
      if ("" == fileSpec) { throw new ApplicationException("No File Spec Provided"); }

      // A spec with no * or ? is returned as-is, without checking that the file exists.
      if (Regex.IsMatch(fileSpec, @"^[^\*\?]*$"))   { return new string[] { fileSpec }; }

      // Expand to it's absolute path
      ArrayList list = new ArrayList();
      
      // Paths without a drive letter are made absolute. For example, a current directory of
      // C:\work turns "\x\*.txt" into "C:\x\*.txt" and "*.txt" into "C:\work\*.txt".
      if (fileSpec.Length < 2 || ':' != fileSpec[1])
      {
        if ('\\' == fileSpec[0])  { fileSpec = Directory.GetCurrentDirectory().Substring(0,2) + fileSpec; }
        else                      { fileSpec = Directory.GetCurrentDirectory() + "\\" + fileSpec; }
      }
      
      // Split into components, the first being the root directory
      string[] components = Regex.Split(fileSpec, @"\\");

      // components[0] is the drive, such as "C:", and matching starts at the first folder below
      // it.
      AddFilesMatching(components[0], components, 1, list);
      string[] result = new string[list.Count];
      list.CopyTo(result);

      return result;
    }

    private static void AddFilesMatching(string startDir, string[] components, int componentNum, ArrayList list)
    {
      DirectoryInfo baseDir = new DirectoryInfo(startDir + @"\");

      // Only the last component is matched against files; every earlier one is matched against
      // directory names.
      if (componentNum == components.Length - 1)    // In this dir, add all matching
      { 
        foreach (FileInfo fi in baseDir.GetFiles())
        {
          if (FileSpec.MatchesSpec(fi.Name, components[componentNum])) 
          {
              list.Add(startDir + @"\" + fi.Name);
          }
        }

        return;
      }

      // An empty component comes from a doubled backslash and is skipped without changing the
      // directory.
      if ("" == components[componentNum])
      {
        AddFilesMatching(startDir, components, componentNum + 1, list);
        return;
      }
      
      foreach (DirectoryInfo di in baseDir.GetDirectories())
      {
        if (FileSpec.MatchesSpec(di.Name, components[componentNum])) 
        {
          AddFilesMatching(startDir + @"\" + di.Name, components, componentNum + 1, list);
        }
      }
    }

    public static bool MatchesSpec(string path, string spec)
    {
      // Every regex character in the spec is escaped, so only * and ? are wildcards. For
      // example, "a.txt" matches "a.txt" but not "abtxt".
      string rs = Regex.Escape(spec);                       // Escape every regex character
      rs        = rs.Replace(@"\*", @".*");                 // Convert * to .*
      rs        = rs.Replace(@"\?", @".");                  // Convert ? to .

      return Regex.IsMatch(path, "^" + rs + "$", RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// The handler sees baseDir itself first when directories are included, and a false result
    /// stops the whole walk.
    /// </summary>
    public static void FindFiles(FileHandler handler, string baseDir, bool includeFiles, bool includeDirectories)
    {
      if (includeDirectories)
      {
        if (!handler(baseDir))
          return;
      }

      FindFiles(handler, new DirectoryInfo(baseDir), includeFiles, includeDirectories);
    }

    /// <summary>
    /// Returns false when the handler stopped the walk, so the levels above stop too.
    /// </summary>
    public static bool FindFiles(FileHandler handler, DirectoryInfo di, bool includeFiles, bool includeDirectories)
    {
      if (includeFiles)
      {
        foreach(FileInfo fi in di.GetFiles())
        {
          // Handlers return false to skip all remaining files/directories
          if (!handler(fi.FullName))
            return false;
        }
      }

      // A false result at any depth stops the whole walk.
      foreach(DirectoryInfo child in di.GetDirectories())
      {
        if (includeDirectories)
        {
          // Return false to skip remaining directories/files
          if (!handler(child.FullName))
            return false;
        }
        
        if (!FindFiles(handler, child, includeFiles, includeDirectories))
          return false;
      }
      return true;
    }
  }
}
