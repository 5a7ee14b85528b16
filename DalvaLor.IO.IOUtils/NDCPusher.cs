/*
 * Pushes a log4net context label on creation and pops it on Dispose.
 */
using System;
using log4net;

namespace DalvaLor.IO.IOUtils
{
  public class NDCPusher : IDisposable
  {
    public NDCPusher(string ndc)
    {
      NDC.Push(ndc);
    }
 
    public void Dispose()
    {
      NDC.Pop();
    }
  }
}
