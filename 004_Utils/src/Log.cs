/*
 * Writes diagnostics to two places. Trace sends each line to System.Diagnostics.Trace, while
 * WriteLog appends to a text file in the user's application data folder and creates the file on
 * first use. Messages are split into lines, and each line gets a fixed prefix. Exceptions expand
 * into their own text plus up to three inner exceptions. The static constructor hooks failed code
 * contracts, so they are traced and marked handled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Linq;

namespace Utils
{
    static public class Log
    {
        /// <summary>
        /// Limits how many InnerException levels extract follows below the outer exception.
        /// </summary>
        private const int INNER_EXCEPTION_TRACE_DEPTH = 3;
        private const string LOG_FILE_NAME = "SpaceClaim_SharePoint_Integration.txt";
        /// <summary>
        /// Rebuilt on every access from the application data folder and the fixed file name.
        /// </summary>
        private static string LOG_FILE_PATH
        {
            get
            {
                return
                 Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                 Path.DirectorySeparatorChar +
                 LOG_FILE_NAME;
            }
        }

        public static void Trace(string msg)
        {
            foreach (var line in extract(msg))
                System.Diagnostics.Trace.WriteLine(line);
        }

        public static void Trace(Exception e)
        {
            // Each exception text goes through Trace(string), which splits it into prefixed lines
            // again.
            foreach (var line in extract(e))
                Trace(line);
        }

        public static void WriteLog(string message)
        {
            try
            {
                if (!File.Exists(LOG_FILE_PATH))
                    createLogFile();

                string msg = "";

                foreach (var line in extract(message))
                    msg += line + "\n";

                // The time of day follows the last line: lines a and b give prefix a, newline,
                // prefix b, newline, then the time and a newline, so the next entry starts on a line
                // of its own.
                File.AppendAllText(LOG_FILE_PATH, msg + DateTime.Now.ToLongTimeString() + "\n");
            }
            catch (Exception e)
            {
                Trace("Unable to write log");
                Trace(e);
            }
        }

        public static void WriteLog(Exception e)
        {
            // Each exception level goes through WriteLog(string) separately, so each gets its own
            // time stamp.
            foreach (var line in extract(e))
                WriteLog(line);
        }

        /// <summary>
        /// An exception with two nested inner ones yields three strings, and a chain deeper than
        /// three inner levels is cut there. A null exception gives an empty array.
        /// </summary>
        static string[] extract(Exception e)
        {
            var result = new List<string>();

            if (e != null)
            {
                result.Add(e.ToString());
                var inner = e.InnerException;
                for (int i = 0; i < INNER_EXCEPTION_TRACE_DEPTH; ++i)
                {
                    if (inner == null)
                        break;
                    else
                    {
                        result.Add(inner.ToString());
                        inner = inner.InnerException;
                    }
                }
            }
            return result.ToArray();
        }

        static string[] extract(string message)
        {
            // Turns \n\r, \r\n and lone \r into \n before splitting, so a\r\nb gives two lines; an
            // empty message still gives one prefixed empty line.
            message = message.Replace("\n\r", "\n");
            message = message.Replace("\r\n", "\n");
            message = message.Replace("\r", "\n");

            var lines = message.Split('\n');
            return lines.Select(s => "SharePoint for SpaceClaim: " + s).ToArray();
        }


        static private void createLogFile()
        {
            var path = Path.GetDirectoryName(LOG_FILE_PATH);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            // File.Create returns an open stream, which is closed at once so AppendAllText can
            // open the file.
            File.Create(LOG_FILE_PATH).Close();

        }

        static Log()
        {
            // Runs once before Log is first used; after that, every contract failure reaches the
            // handler below.
            Contract.ContractFailed += Contract_ContractFailed;
        }

        static void Contract_ContractFailed(object sender, ContractFailedEventArgs e)
        {
            Trace("Contract : \"" + e.Condition + "\"  Failed.");
            Trace(e.Message);
            Trace(e.OriginalException);
            // SetHandled stops the default failure behaviour once the details are traced.
            e.SetHandled();
        }

        /// <summary>
        /// Calls are removed when DEBUG is not defined; only frames with a file name or a nonzero
        /// position are traced.
        /// </summary>
        [Conditional("DEBUG")]
        public static void PrintStack()
        {
            StackTrace stackTrace = new StackTrace(true);
            StackFrame[] stackFrames = stackTrace.GetFrames();

            Trace("StackTrace");

            foreach (StackFrame stackFrame in stackFrames)
            {
                if (!String.IsNullOrEmpty(stackFrame.GetFileName()) ||
                    stackFrame.GetFileLineNumber() != 0 ||
                    stackFrame.GetFileColumnNumber() != 0)
                {
                    Trace(
                            "---" + stackFrame.GetFileName() + ":" +
                            stackFrame.GetFileLineNumber() + ":" + stackFrame.GetFileColumnNumber()
                            );
                }
            }
            Trace("EndStackTrace");

        }
    }
}
