/*
 * Sends trace output to a text file, one formatted entry per call. Every Write and WriteLine
 * override passes its argument and any category through GetString, then appends the result to the
 * path given at construction, which is the only state the methods share.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace Updater.Update
{
    public class LogerTraceListener : TraceListener
    {
        /// <summary>
        /// File.AppendAllText opens, appends and closes this file on each call, and creates it if
        /// it is absent.
        /// </summary>
        private readonly string _savePath;

        public LogerTraceListener(string savePath)
        {
            _savePath = savePath;
        }

        /// <summary>
        /// Write and WriteLine give identical output, because GetString ends every entry with a
        /// newline.
        /// </summary>
        public override void Write(string message)
        {
            message = GetString(message, "");
            File.AppendAllText(_savePath, message);
        }

        public override void Write(object obj)
        {
            string message = GetString(obj, "");
            File.AppendAllText(_savePath, message);
        }

        public override void WriteLine(object obj)
        {
            string message = GetString(obj, "");
            File.AppendAllText(_savePath, message);
        }

        public override void WriteLine(string message)
        {
            message = GetString(message, "");
            File.AppendAllText(_savePath, message);
        }

        public override void WriteLine(object obj, string category)
        {
            string message = GetString(obj, category);
            File.AppendAllText(_savePath, message);
        }

        public override void WriteLine(string message, string category)
        {
            message = GetString(message, category);
            File.AppendAllText(_savePath, message);
        }

        /// <summary>
        /// Builds one entry from a local timestamp line, then a category line only when the
        /// category is non-empty, then the message.
        /// </summary>
        private string GetString(object message, string category)
        {
            var traceInfo = new StringBuilder();

            traceInfo.AppendFormat(@"时间: {0}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            if (!string.IsNullOrEmpty(category))
            {
                traceInfo.AppendFormat(@"分类: {0}" + Environment.NewLine, category);
            }

            // An exception adds only its Message and StackTrace, and one never thrown has a null
            // StackTrace, which leaves an empty line.
            if (message is Exception)
            {
                var exception = (Exception)message;
                traceInfo.Append(exception.Message + Environment.NewLine);
                traceInfo.Append(exception.StackTrace + Environment.NewLine);
            }
            else
            {
                // A null message concatenates as empty, so the entry ends with a blank line.
                traceInfo.Append(message + Environment.NewLine);
            }

            return traceInfo.ToString();
        }
    }
}
