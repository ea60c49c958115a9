using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using SpaceClaim.Api.V9;
using SpaceClaim.Api.V9.Extensibility;
using SpaceClaim.Api.V9.Geometry;
using Utils;

namespace SpaceClaimAddIn
{
    /// <summary>
    /// Helper class for documents
    /// </summary>
    internal static class DocumentHelper
    {
        #region Static fields

        static object mUpdateSync = new object();

        /// <summary>
        /// Cache of Document_Path pairs
        /// </summary>
        static Dictionary<Document, string>     mOpenedDocuments;
        /// <summary>
        /// cache of Document_ReferencedDocuments pairs
        /// </summary>
        static Dictionary<Document, Document[]> mDocumentReferences;

        #endregion

        #region public and internal calls

        /// <summary>
        /// Deletes documents
        /// If a document is open, it is closed
        /// </summary>
        /// <param name="documents">documents to delete</param>
        internal static void DeleteDocuments(Document[] documents)
        {
            foreach (var document in documents)
            {
                foreach (var window in Window.GetWindows(document))
                {
                    window.Delete();
                }

                File.Delete(document.GetPathSafe());
            }
        }

        /// <summary>
        /// Deletes documents
        /// If a document is open, it is closed
        /// </summary>
        /// <param name="documents">paths to documents to delete</param>
        internal static void DeleteDocuments(string[] documents)
        {
            foreach (var path in documents)
            {
                foreach (var window in GetWindowsByLocalPath(path))
                {
                    window.Delete();
                }

                File.Delete(path);
            }
        }

        /// <summary>
        /// Close documents
        /// </summary>
        /// <param name="documents">paths to documents to close</param>
        internal static void CloseDocuments(string[] documents)
        {
            foreach (var path in documents)
            {
                foreach (var window in GetWindowsByLocalPath(path))
                {
                    window.Delete();
                }
            }
        }

        /// <summary>
        /// Activates a document
        /// </summary>
        /// <param name="path">path to an opened document to activate</param>
        internal static void ActivateDocument(string path)
        {
            Window window = GetWindowsByLocalPath(path).FirstOrDefault();

            if (window != null)
            {
                Addin.ActiveWindow = window;
            }
        }

        /// <summary>
        /// Returns all windows with a document with the given local path
        /// </summary>
        /// <param name="path">local path of the document</param>
        /// <returns>array of windows</returns>
        internal static Window[] GetWindowsByLocalPath(string path)
        {
            return Window.AllWindows.Where(window => window.Document.GetPathSafe().ToLower() == path.ToLower()).ToArray();
        }

        /// <summary>
        /// Returns Cache dependencies of the given documents.
        /// !NOTE use carefully, it iterates Window.AllWindows tree multiple times:
        /// i.e. O(n^[CallDepth])
        /// </summary>
        /// <param name="documents">list of documents to calculate a dependency tree for</param>
        /// <returns>original documents plus any documents that depends on them</returns>
        public static string[] CalculateCacheDependencies(string[] documents)
        {
            var output = documents.ToArray();
            int k      = 0;

            do
            {
                ++k;

                int length = output.Length;
                output = getFirstLevelParents(output);

                if (output.Length == length)
                {
                    // no changes, done
                    break;
                }

                if (output.Length < length)
                {
                    Log.Trace("Something went wrong. getFirstLevelParents output length is lesser than input");
                }

                if (k == 100)
                {
                    //it shouldn't ever happen but who knows... paranoid checking
                    Log.Trace("'while (true)' is never is a good idea. Unless you have more than a 100 documents opened something went wrong.");
                }
            }
            while (k <= 2000);

            return output;
        }

        /// <summary>
        /// Reopens documents
        /// </summary>
        /// <param name="documents">documents to reopen</param>
        /// <param name="docToActivate">documents to activate</param>
        internal static void ReopenDocuments(string[] documents, string docToActivate = null)
        {
            string[] allDocuments = CalculateCacheDependencies(documents);
            Command.ExecuteTask("SC-SP integration Close Documents",
                                new Task(() =>
                                {
                                    CloseDocuments(allDocuments);
                                }));

            Observable.Start(() =>
                             {
                                 Addin.RunUICode(() =>
                                                 {
                                                     Command.ExecuteTask("SC-SP integration Reopen Documents",
                                                                         new Task(() =>
                                                                                  {
                                                                                      foreach (string path in allDocuments)
                                                                                      {
                                                                                          Document.Open(path);
                                                                                      }

                                                                                      if (!string.IsNullOrEmpty(docToActivate))
                                                                                      {
                                                                                          ActivateDocument(docToActivate);
                                                                                      }
                                                                                  }));
                                                 });
                             });
        }
        #endregion

        #region private helper methods

        /// <summary>
        /// Recalculates first level of parents
        /// </summary>
        /// <param name="documents">original documents</param>
        /// <returns>documents with all parents added</returns>
        static string[] getFirstLevelParents(string[] documents)
        {
            List<string> output = new List<string>();
            output.AddRange(documents);

            foreach (var window in Window.AllWindows)
            {
                var isParent = output.Any(parent => isParentOf(window, parent));

                if (isParent && !output.Contains(window.Document.GetPathSafe().ToLower(), StringComparer.OrdinalIgnoreCase))
                {
                    output.Add(window.Document.GetPathSafe().ToLower());
                }
            }

            return output.ToArray();
        }

        /// <summary>
        /// returns true if second argument is attached as a child to the document of the first one
        /// </summary>
        /// <param name="parentWindow">window of the possible parent document</param>
        /// <param name="childPath">local path of the possible child document</param>
        static bool isParentOf(Window parentWindow, string childPath)
        {
            foreach (var child in parentWindow.Document.GetReferencedDocumentsSafe(true))
            {
                if (child.GetPathSafe().ToLower() == childPath.ToLower())
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// returns document's path regardless whether it is open in a tabbar or not.
        /// </summary>
        /// <returns>local path to the document</returns>
        public static string GetPathSafe(this Document doc)
        {
            lock (mUpdateSync)
            {
                if (mOpenedDocuments.ContainsKey(doc))
                {
                    return mOpenedDocuments[doc];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Updates context with opened documents,
        /// referenced directly and on any depth
        /// </summary>
        public static void UpdateContext()
        {
            lock (mUpdateSync)
            {
                try
                {
                    mOpenedDocuments    = new Dictionary<Document, string>();
                    mDocumentReferences = new Dictionary<Document, Document[]>();

                    foreach (var window in Window.AllWindows)
                    {
                        var allDocs = new[] { window.Document }
                                          .Concat(window.Document.GetReferencedDocuments(true));

                        foreach (var doc in allDocs)
                        {
                            if (!mOpenedDocuments.ContainsKey(doc))
                            {
                                mOpenedDocuments[doc] = doc.Path;
                            }

                            if (!mDocumentReferences.ContainsKey(doc))
                            {
                                mDocumentReferences[doc] = doc.getReferencedDocumentsWithoutDrawings().ToArray();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Trace(e);
                }
            }
        }

        /// <summary>
        /// This method is used because SC API fails to get referenced documents in some cases
        /// e.g. when a document contains a drawing with border or title block  attached to it.
        /// In that case SP keeps references to all parts
        /// </summary>
        static IEnumerable<Document> getReferencedDocumentsWithoutDrawings(this Document doc)
        {
            try
            {
                var allDocs = ((DocObject)doc.MainPart).Root
                                                       .GetDescendants<IDocObject>()
                                                       .Select(part => part.Master.Document)
                                                       .Distinct()
                                                       .ToArray();

                var documentRefs = doc.GetReferencedDocuments(false)
                                      .Where(refDoc => allDocs.Contains(refDoc) || !File.Exists(refDoc.Path));

                return documentRefs;
            }
            catch (NotSupportedException)
            {
                //It might happen that some references to documents includes no documents at the moment.
                //Like when a user introduces dependencies from within Server (e.g. marks a drawing as active
                //for an assembly) and somehow the UI doesn't get notified. In this case document.GetReferencedDocuments
                //might return null. (this might be caused by a bug in SC. All the references were cleared nevertheless).
            }
            catch (Exception e)
            {
                Log.Trace(e);
            }

            return new Document[] { };
        }

        /// <summary>
        /// Gets reference to all documents:
        /// a) directly referenced by the document
        /// b) referenced transitively
        /// </summary>
        /// <param name="doc">document to get all references for</param>
        /// <returns>references</returns>
        public static System.Collections.Generic.IEnumerable<Document> GetReferencedDocumentsSafe(this Document doc, bool recursive)
        {
            lock (mUpdateSync)
            {
                if (mDocumentReferences.ContainsKey(doc))
                {
                    List<Document> references;
                    references = new List<Document>();
                    references.AddRange(mDocumentReferences[doc]);

                    if (recursive)
                    {
                        foreach (var childDoc in mDocumentReferences[doc])
                        {
                            references.AddRange(childDoc.GetReferencedDocumentsSafe(recursive));
                        }
                    }

                    return references;
                }

                return new List<Document>();
            }
        }
    }
}
