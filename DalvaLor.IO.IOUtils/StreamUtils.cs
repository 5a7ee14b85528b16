/*
 * Rewinds a seekable stream and reads its whole length into a new byte array.
 */
using System.IO;

namespace DalvaLor.IO.IOUtils
{
  public class StreamUtils
  {
    public static byte[] ContentsOf(Stream stream)
    {
      stream.Position = 0;
      byte[] stuff = new byte[stream.Length];
      stream.Read(stuff, 0, (int)stream.Length);
      return stuff;
    }
  }
}
