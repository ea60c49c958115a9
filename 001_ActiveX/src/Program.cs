using System;
using Utils;
using System.Runtime.InteropServices;
using SpaceClaimAddIn.OpenDocument;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace ActiveX
{
    static class Program
    {        
        /// <param name="hWnd">Handle to the window</param>
        /// <param name="nCmdShow">Specifies how the window is to be shown. This parameter is ignored the first time an application calls ShowWindow, if the program that launched the application provides a STARTUPINFO structure. Otherwise, the first time ShowWindow is called, the value should be the value obtained by the WinMain function in its nCmdShow parameter. In subsequent calls, this parameter can be one of the following values.</param>
        /// <returns>If the window was previously visible, the return value is nonzero. If the window was previously hidden, the return value is zero.</returns>
        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                var parms = parseParameters(args);
                if(parms == null)
                {
                    throw new ArgumentException();
                }

                if (parms.LastProcess != null && !parms.LastProcess.HasExited) 
                {
                    Log.Trace("Waiting");                   
                    parms.LastProcess.WaitForExit();                   
                }                

                Log.Trace("Starting");                

                var loadDoc = new scOpenDocument();
                loadDoc.ProcessFile(args[0], parms.IsElevated, parms.SelectedDir, parms.IeWindowHandle.ToInt32());
            }
            catch (ArgumentException ex)
            {
                Log.Trace(ex);
                if (args == null)
                {
                    Log.Trace("No arguments passed");
                }
                else
                {
                    Log.Trace("    Arguments :");
                    foreach (var item in args)
                    {
                        Log.Trace(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Trace(ex);
            }
        }
        
        /// <summary>
        /// Parse the input parameters: document URL [string], browser window handle [int], last ActiveX process id [int], elevated [bool], target folder or NoDirSelected [string]
        /// </summary>        
        private static Parameters parseParameters(string[] args)
        {                        
            var parms = new Parameters();

            if (args == null || args.Length != 5)
            {
                Log.Trace("Invalid args");

                Console.WriteLine("Invalid args");

                return null;
            }

            parms.FileLink = args[0];

            var windowHandleValue = 0;
            if(int.TryParse(args[1], out windowHandleValue))
            {
                parms.IeWindowHandle = new IntPtr(windowHandleValue);
            }
            else
            {
                return null;
            }

            parms.LastProcess = getProcess(args[2]);

            bool isElevatedValue = false;
            if (bool.TryParse(args[3], out isElevatedValue))
            {
                parms.IsElevated = isElevatedValue;
            }
            else
            {
                return null;
            }

            var selectedDirectory = args[4];
            if(selectedDirectory == scOpenDocument.NoDirSelected)
            {
                selectedDirectory = null;
            }
            else
            {
                selectedDirectory = selectedDirectory.MakeEndWith("\"", false).MakeStartWith("\"", false).MakeEndWithSeparator(true);
            }

            parms.SelectedDir = selectedDirectory;

            
            return parms;
        }
        
        private static Process getProcess(string pid)
        {
            int value = 0;
            if(int.TryParse(pid, out value))
            {
                Process p;
                try
                {
                    p = Process.GetProcessById(value);
                }
                catch (ArgumentException)
                {
                    return null;
                }
                if (IsActiveXProcess(p))
                    return p;
                p.Dispose();
                return null;
            }
            return null;
        }
        private static bool IsActiveXProcess(this Process p)
        {
            var processName = p.ProcessName.ToLower();
            var activeXProcessName = Path.GetFileNameWithoutExtension(scOpenDocument.EXE_NAME.ToLower());            
            return processName.Contains(activeXProcessName);            
        }       
    }    
    internal class Parameters
    {
        public String FileLink { get; set; }
        public IntPtr IeWindowHandle { get; set; }
        public Process LastProcess { get; set; }
        public bool IsElevated { get; set; }
        public string SelectedDir { get; set; }
    }    
}
