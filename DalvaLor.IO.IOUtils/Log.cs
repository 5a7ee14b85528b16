/*
 * Wraps a log4net logger for one type and prefixes every message with a per-thread indent. The
 * first Log constructed configures log4net from "log4net.config" and watches that file for
 * changes. AutoBlockLog objects from LogBlock or LogNamedBlock log entry and raise the thread's
 * indent, then on Dispose lower it and log exit, so they are meant for using blocks that nest in
 * call order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Core;
using log4net.Config;

namespace DalvaLor.IO.IOUtils
{
  public class Log 
  {
    #region Statics

    private static bool loggingSystemInitialised = false;
    /// <summary>
    /// Thread-static, so each thread nests its own blocks; the initializers run once, so on other
    /// threads indent starts at 0 and indentStr at null, which string concatenation treats as
    /// empty.
    /// </summary>
    [ThreadStatic]
    private static int indent = 0;
    [ThreadStatic]
    private static string indentStr = "";

    #endregion

    #region Private / Protected

    private ILog log;
    private Type type;

    private string typeNameDot;

    #endregion

    #region Construction / Destruction

    /// <summary>
    /// StackFrame(1) is the method that ran new Log(), so the logger is named after that method's
    /// declaring type.
    /// </summary>
    public Log() : this(new StackFrame(1).GetMethod().DeclaringType)
    {
    }

    public Log(Type type) 
    {
      InitialiseLoggingSystemIfRequired();
      this.type = type;
      typeNameDot = type.Name+".";
      log = LogManager.GetLogger(type.Assembly, type);
    }
    #endregion

    #region Logging "One Shot"

    private static void InitialiseLoggingSystemIfRequired()
    {
      if (!loggingSystemInitialised)
      {
        // The path is relative, so it resolves against the process's current directory at the time
        // the first Log is built.
        DOMConfigurator.ConfigureAndWatch(new FileInfo("log4net.config"));

        loggingSystemInitialised = true;
      }
    }
    #endregion

    #region Nested Logging Blocks

    public class AutoBlockLog : IDisposable
    {
      private string functionName;
      private Log log;
      public AutoBlockLog(Log log, string functionName)
      {
        if (null!=log)
        {
          this.log = log;
          this.functionName = functionName;
          log.Debug("Entry to {0}", functionName);
          // The entry line is written before indenting, and Dispose unindents before writing the
          // exit line, so both appear at the outer level while messages inside the block get one
          // more space.
          indent++;
          indentStr = new String(' ', indent);
        }
      }

      public AutoBlockLog(Log log, string functionName, string message, object[] parms)
      {
        if (null!=log)
        {
          this.log = log;
          this.functionName = functionName;
          log.Debug("Entry to {0}; {1}", functionName, Format(message, parms));
          indent++;
          indentStr = new String(' ', indent);
        }
      }

      public void Dispose()
      {
        if (null!=log)
        {
          indent--;
          indentStr = new string(' ', indent);
          log.Debug("Exit from {0}", functionName);
        }
      }
    }
    #endregion

    public AutoBlockLog LogBlock()
    {
      // When debug logging is off no block is made and null is returned; a using statement accepts
      // null, so callers need no check.
      if (!log.IsDebugEnabled)
      {
        return null;
      }
      else
        return LogNamedBlock(typeNameDot + new StackFrame(1).GetMethod().Name);
    }

    public AutoBlockLog LogBlock(string message, params object[] parms)
    {
      if (!log.IsDebugEnabled)
      {
        return null;
      }
      else
        return LogNamedBlock(typeNameDot + new StackFrame(1).GetMethod().Name, message, parms);
    }


    public AutoBlockLog LogNamedBlock(string functionName)
    {
      if (log.IsDebugEnabled)
      {
        return new AutoBlockLog(this, functionName);
      }
      else
        return null;
    }

    public AutoBlockLog LogNamedBlock(string functionName, string message, params object[] parms)
    {
      if (log.IsDebugEnabled)
      {
        return new AutoBlockLog(this, functionName, message, parms);
      }
      else
        return null;
    }
    #region Logging Methods

    private static string Format(string e, params object[] parms)
    {
      return indentStr + string.Format(e, parms);
    }

    public void Debug(string e, params object[] parms)
    {
      log.Debug(Format(e,parms));
    }

    public void Info(string e, params object[] parms)
    {
      log.Info(Format(e,parms));
    }

    public void Error(string e, params object[] parms)
    {
      log.Error(Format(e,parms));
    }

    public void Fatal(string e, params object[] parms)
    {
      log.Fatal(Format(e,parms));
    }

    public void LogEntry(string method)
    {
      LogEntry(method, "");
    }

    public void LogEntry(string method, string data, params object[] parms)
    {
      // The data is formatted here and passed as an argument to Debug, so braces left in the
      // result are not parsed again.
      LogEntry(method, Format(data, parms));
    }

    private void LogEntry(string method, string data)
    {
      Debug("Enter {0}: {1}", method, data);
    }

    public void LogExit(string method)
    {
      Debug("Exit {0}", method);
    }

    public void LogExit(string method, string data, params object[] parms)
    {
      LogExit(method, Format(data, parms));
    }

    private void LogExit(string method, string data)
    {
      Debug("Exit {0}: {1}", method, data);
    }

    #endregion

    #region NDCs

    public static IDisposable EnterNDC(string ndc)
    {
      return new NDCPusher(ndc);
    }

    #endregion
  }
}
