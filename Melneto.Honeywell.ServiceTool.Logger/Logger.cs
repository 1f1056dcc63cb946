/*
 * Builds start, end, action and exception log lines and passes each to the ILog resolved from the
 * MvvmCross IoC container at call time, so an ILog must be registered before any helper runs. For
 * start and end lines the compiler fills in the caller's member name, file path and line number
 * through the caller-info attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MvvmCross;

namespace Melneto.Honeywell.ServiceTool.Logger;

public static class Logger
{
  public static void Log_FunctionStart([CallerMemberName] string memberName = "",
    [CallerFilePath] string sourceFilePath = "",
    [CallerLineNumber] int sourceLineNumber = 0)
  {
    Mvx.IoCProvider.Resolve<ILog>()
      .Log($"Start: {memberName}, Class: {ClassFromFilePath(sourceFilePath)}, Line: {sourceLineNumber}");
  }

  public static void Log_FunctionEnd([CallerMemberName] string memberName = "",
    [CallerFilePath] string sourceFilePath = "",
    [CallerLineNumber] int sourceLineNumber = 0)
  {
    Mvx.IoCProvider.Resolve<ILog>()
      .Log($"End: {memberName}, Class: {ClassFromFilePath(sourceFilePath)}, Line: {sourceLineNumber}");
  }

  /// <summary>
  /// Keeps the text after the last backslash, e.g. C:\src\MainVm.cs gives MainVm.cs; with no
  /// backslash LastIndexOf yields -1, so Substring(0) returns the whole path.
  /// </summary>
  private static string ClassFromFilePath(string filePath)
  {
    if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath))
    {
      return filePath;
    }

    var indexOf = filePath.LastIndexOf("\\", StringComparison.CurrentCulture);

    if (indexOf == 0)
    {
      return filePath;
    }

    return filePath.Substring(indexOf + 1);
  }

  /// <summary>
  /// Callable as an extension on any object, whose runtime type tags the line; non-empty extraData
  /// adds one key : value line per entry.
  /// </summary>
  public static void Log_Action(this object obj, string message, Dictionary<string, string>? extraData = null)
  {
    string fullMessage = message;
    if (extraData != null && extraData.Any())
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(fullMessage);
      stringBuilder.AppendLine();
      stringBuilder.AppendLine("ExtraData:");
      foreach (KeyValuePair<string, string> ed in extraData)
      {
        stringBuilder.AppendLine($"{ed.Key} : {ed.Value}");
      }

      fullMessage = stringBuilder.ToString();
    }

    Mvx.IoCProvider.Resolve<ILog>().Log($"Action({obj.GetType()}): {fullMessage}");
  }

  public static void Log_Exception(Exception ex, Dictionary<string, string>? extraData = null)
  {
    Mvx.IoCProvider.Resolve<ILog>().Log($"Exception: {ex.Message}");
  }
}
