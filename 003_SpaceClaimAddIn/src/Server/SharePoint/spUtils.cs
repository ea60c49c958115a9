/*
 * Extension and helper methods that the SharePoint wrappers use to read folders, files and list
 * items and to build recursive queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using Utils;
namespace SpaceClaimAddIn.Server.SharePoint
{
    static partial class spUtils
    {
        /// <summary>
        /// These are internal column names of list items, in which a space is stored as _x0020_.
        /// </summary>
        public const string FILE_FILE_REF = "FileRef";
        public const string FILE_CHECKOUT_USER = "CheckoutUser";
        public const string FILE_LAST_MODIFIED = "Last_x0020_Modified";
        public const string FILE_SIZE = "File_x0020_Size";

        public static ListItem ToListItem(this File file)
        {
            return file.ListItemAllFields;
        }

        public static Folder[] GetFoldersPresentInList(this Folder folder, List list)
        {
            // Keeps only the folders for which ToListItem finds an item in the given list.
            return GetAllFolders(folder).Where(fold => fold.ToListItem(list) != null).ToArray();
        }


        public static Folder CreateFolder(this Folder folder, string name)
        {
            // Returns an existing child whose name matches ignoring case. A new folder is added
            // only when none exists, and it reaches the server on the next ExecuteQuery.
            Folder f = GetAllFolders(folder).FirstOrDefault(fold => fold.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (f == null)
            {
                return folder.Folders.Add(name);
            }
            return f;
        }

        public static CamlQuery GetRecursiveQuery(bool includeFolders = false)
        {
            CamlQuery query = new CamlQuery();
            // RecursiveAll returns the folder items as well as the items from every subfolder,
            // while Recursive returns the items without the folders.
            if (includeFolders)
            {
                query.ViewXml = @"<View Scope='RecursiveAll' />";
            }
            else
                query.ViewXml = @"<View Scope='Recursive' />";

            return query;
        }

        private static bool isValid(string name)
        {
            return !string.IsNullOrEmpty(name);
               
        }

        private static bool isServerFile(File file)
        {
            return file.ToListItem() != null;
        }
       
    }
}
