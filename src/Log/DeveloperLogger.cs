/*
 * Wraps NLog behind static methods. The logger named by LoggerName is fetched once and cached.
 * Debug, Info and ErrorException build LogEventInfo objects at Trace, Info and Error level and
 * send them through that logger. GetLogFilePath reads the loaded NLog configuration and lists the
 * file paths of its file targets.
 */
using System;
using System.Collections.Generic;
using NLog;
using NLog.Targets;

namespace FTPContentDistributor.Log
{
    public class DeveloperLogger
    {
        /// <summary>
        /// Read only on the first GetLogger call, so changing it later does not replace the cached
        /// logger.
        /// </summary>
        public static string LoggerName = "fcd";
        static Logger logger = null;

        static Logger GetLogger()
        {
            if (logger == null)
            {
                logger = LogManager.GetLogger(LoggerName);
            }

            return logger;
        }
        public static string ConsoleLoggerName = "console";
        static Logger consoleLogger = null;
        static Logger GetConsoleLogger()
        {
            if (consoleLogger == null)
            {
                consoleLogger = LogManager.GetLogger(ConsoleLoggerName);
            }

            return consoleLogger;
        }

        /// <summary>
        /// ログを取得
        /// </summary>
        /// <returns></returns>
        public static List<string> GetLogFilePath()
        {
            var result = new List<string>();
            // Walks every target in the active configuration, not just those bound to this
            // logger's rules, and skips any target that is not a file target.
            foreach (var target in GetLogger().Factory.Configuration.AllTargets)
            {
                var fileTarget = target as FileTarget;
                if (fileTarget != null)
                {
                    // This is the layout's text as configured, not a rendered path. A simple
                    // layout can come back wrapped in single quotes, which are stripped below.
                    var fileName = fileTarget.FileName.ToString();
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        if (fileName.StartsWith("'") && fileName.EndsWith("'"))
                        {
                            fileName = fileName.Trim('\'');
                        }
                    }
                    // An empty name is still added to the list.
                    result.Add(fileName);
                }
            }
            return result;
        }

        public static void Debug(string message)
        {
            var logEvent = new LogEventInfo(LogLevel.Trace, LoggerName, message);
            // Passing this class as the wrapper type makes NLog report the caller's call site
            // instead of this method.
            GetLogger().Log(typeof(DeveloperLogger), logEvent);
        }

        public static void Info(string message)
        {
            var logEvent = new LogEventInfo(LogLevel.Info, LoggerName, message);
            GetLogger().Log(typeof(DeveloperLogger), logEvent);
        }

        //エラーログ
        public static void ErrorException(string message, Exception exception)
        {
            var logEvent = new LogEventInfo(LogLevel.Error, LoggerName, null, message, null, exception);
            GetLogger().Log(typeof(DeveloperLogger), logEvent);
        }
    }
}
