/*
 * Stand-in for the SharePoint server object model as RegParser uses it: the farm's content web
 * service with its pluggable document parsers. Update() keeps the registrations in a text file
 * (one "extension=progId" a line) named by the environment variable SHAREPOINT_PARSERS_FILE, or
 * SharePointStandIn/parsers.txt in the user's application data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.SharePoint
{
    public class SPDocumentParser
    {
        public SPDocumentParser(string progId, string fileExtension)
        {
            ProgId = progId;
        }

        public string ProgId { get; private set; }
    }
}

namespace Microsoft.SharePoint.Administration
{
    public class SPWebService
    {
        private static string StoreFile
        {
            get
            {
                return Environment.GetEnvironmentVariable("SHAREPOINT_PARSERS_FILE") ??
                       Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SharePointStandIn", "parsers.txt");
            }
        }

        public static SPWebService ContentService
        {
            get
            {
                var service = new SPWebService();
                if (File.Exists(StoreFile))
                    foreach (var line in File.ReadAllLines(StoreFile).Where(l => l.Contains("=")))
                    {
                        var extension = line.Substring(0, line.IndexOf('='));
                        service.PluggableParsers[extension] = new SPDocumentParser(line.Substring(extension.Length + 1), extension);
                    }
                return service;
            }
        }

        public Dictionary<string, SPDocumentParser> PluggableParsers { get; } = new Dictionary<string, SPDocumentParser>();

        public void Update()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(StoreFile)));
            File.WriteAllLines(StoreFile, PluggableParsers.Select(p => p.Key + "=" + p.Value.ProgId));
        }
    }
}
