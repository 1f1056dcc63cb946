/*
 * Static logging helpers that resolve ILog from the MvvmCross IoC container on every call, so ILog
 * must be registered before any of them runs. The start and end helpers get the calling member,
 * file and line from caller-info attributes. Action logs append optional key-value data, and
 * exception logs write only the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using MvvmCross;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Public
{
    public static class Logger
    {
        public static void Log_FunctionStart([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            Mvx.IoCProvider.Resolve<ILog>().Log($"Start: {memberName}, Class: {ClassFromFilePath(sourceFilePath)}, Line: {sourceLineNumber}");
        }

        public static void Log_FunctionEnd([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            Mvx.IoCProvider.Resolve<ILog>().Log($"End: {memberName}, Class: {ClassFromFilePath(sourceFilePath)}, Line: {sourceLineNumber}");
        }

        private static string ClassFromFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath))
            {
                return filePath;
            }
            // Only backslashes count as separators: "C:\src\Pump.cs" gives "Pump.cs". A path with
            // only forward slashes finds no match and returns -1, so Substring(0) keeps the whole
            // path.
            var lastPathSeparator = filePath.LastIndexOf("\\", StringComparison.CurrentCulture);

            if (lastPathSeparator == 0)
            {
                return filePath;
            }

            return filePath.Substring(lastPathSeparator + 1);
        }

        /// <summary>
        /// Extension on any object. The runtime type of obj appears in the line, and each extra
        /// entry is written as "key : value" on its own line under "ExtraData:".
        /// </summary>
        public static void Log_Action(this object obj, string message, Dictionary<string, string> extraData = null)
        {
            var completedMsg = message;
            if (extraData != null && extraData.Any())
            {
                var msg = new StringBuilder(completedMsg);

                msg.AppendLine();
                msg.AppendLine("ExtraData:");
                foreach (var data in extraData)
                {
                    msg.AppendLine($"{data.Key} : {data.Value}");
                }

                completedMsg = msg.ToString();
            }

            Mvx.IoCProvider.Resolve<ILog>().Log($"Action({obj.GetType()}): {completedMsg}");
        }

        public static void Log_Exception(Exception ex, Dictionary<string, string> extraData = null)
        {
            Mvx.IoCProvider.Resolve<ILog>().Log("Exception: " + ex.Message);
        }
    }
}
