using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace SharePoint
{
    // Simple console app to perform registering, unregistering and check status of document parsers in sharepoint
    class RegParser
    {
        private const string EXTENSION = "scdoc"; // the extension to be supported by the parser
        private const string PROG_ID   = "SharePoint.spDocumentParser.spDocumentParser"; // prog id of parser object (dll)

        /// <summary>
        /// Main, no explanation needed.
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {

            try
            {
                registerParser(getOperation(args), PROG_ID, EXTENSION);
            } 
            catch (ConsoleParametersException) {
                System.Console.WriteLine(String.Format("Invalid arguments. Allowed values :{0}, {1}, {2}.", OperationType.Register,
                                                                                                            OperationType.Unregister,
                                                                                                            OperationType.Status));        
            }
            catch (Exception e) {
                System.Console.WriteLine("Failed to complete operation. " + e.Message);
                Environment.ExitCode = 1;
            }
        
        }


        /// <summary>
        /// Convert console parameter to OperationType.
        /// </summary>
        /// <param name="args">console parameters</param>
        /// <returns>Operation Type</returns>
        static OperationType getOperation(String[] args)
        {
            try
            {
                if (args[0].ToLower() == OperationType.Register.ToString().ToLower())
                    return OperationType.Register;
                
                if (args[0].ToLower() == OperationType.Unregister.ToString().ToLower())
                    return OperationType.Unregister;
                
                if (args[0].ToLower() == OperationType.Status.ToString().ToLower())
                    return OperationType.Status;
                
                throw new Exception("Invalid parameter : " + args[0]);
            }
            catch (Exception) {
                throw new ConsoleParametersException();
            }

        }


        /// <summary>
        /// Handles operations on objects used to represent a document parser registered for a sharepoint site.
        /// </summary>
        /// <param name="operation">OperationType to perform, Register, Unregister or Status.</param>
        /// <param name="progId">ProgramId of the parser as it appears in registry.</param>
        /// <param name="extension">Extension to support.</param>
        static void registerParser(OperationType operation, String progId, String extension)
        {
            SPWebService contentService = SPWebService.ContentService;

            if(contentService == null)
            {
                System.Console.WriteLine("Unable to obtain ContentService.");
                return;
            }

            Dictionary<String, SPDocumentParser> registeredParsers = contentService.PluggableParsers;
            SPDocumentParser parser = new SPDocumentParser(progId, extension);

            // check if parser already exists.
            if(registeredParsers.ContainsKey(extension))
            {
                // parser is already registered, show details.
                System.Console.WriteLine("Parser found : " + registeredParsers[extension].ProgId);

                // delete according to operation.
                if (operation == OperationType.Register || operation == OperationType.Unregister)
                {
                    System.Console.WriteLine("Removing existing parser");
                    registeredParsers.Remove(extension);
                    contentService.Update();
                }
            }

            if(operation == OperationType.Register)
            {
                System.Console.WriteLine("Regestering parser : " + progId);
                contentService.PluggableParsers.Add(extension, parser);
                contentService.Update();
            }
        }   

       
        /// <summary>
        /// Types of operations
        /// </summary>
        private enum OperationType
        {
            Register,
            Unregister,
            Status
        }
        
        /// <summary>
        /// Exception class to handle invalid console parameters.
        /// </summary>
        private class ConsoleParametersException : Exception { }

    }
}
