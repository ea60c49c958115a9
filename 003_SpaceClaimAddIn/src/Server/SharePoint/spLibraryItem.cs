/*
 * Wraps a SharePoint list item together with its server for the add-in's ILibraryItem interface.
 * Name and folder detection are read from the item, while properties, sub-items and every
 * SetProperty overload throw NotImplementedException.
 */
using System;
using System.Collections.Generic;

using Utils;

using Utils.SpaceClaimDocument;

namespace SpaceClaimAddIn.Server.SharePoint
{
    using SharePoint = Microsoft.SharePoint.Client;

    internal partial class spLibraryItem : ILibraryItem
    {
        public spServer ServerSP { get; private set; }

        public string Name
        {
            get
            {
                // Takes the text after the last '/'. For example, "Docs/Sub/a.scdoc" gives
                // "a.scdoc", a path without '/' is returned whole, and a path ending in '/' gives
                // an empty name.
                var spl = RelativePath.Split('/');
                return spl[spl.Length - 1];
            }
        }

        public bool IsFolder
        {
            get 
            {
                // An item counts as a folder when its file-size field renders as an empty string.
                return string.IsNullOrEmpty(Item[spUtils.FILE_SIZE].ToString());
            }
        }

        public SharePoint.List ParentList 
        {
            get
            {
                return Item.ParentList;
            }
        }

        public SharePoint.ListItem Item { get; private set; }
        
  
        public IProperty[] Properties
        {
            get { throw new NotImplementedException(); }
        }

        public ILibraryItem[] SubItems
        {
            get { throw new NotImplementedException(); }
        }

        public spLibraryItem(SharePoint.ListItem item, spServer server)
        {
            Item = item;
            ServerSP = server;
        }
       
        public void SetProperty(string name, ePropertyType type, object value)
        {
            throw new NotImplementedException();
        }

        public void SetProperty(IProperty property)
        {
            throw new NotImplementedException();
        }

        public void SetProperty(scCustomProperty property)
        {
            throw new NotImplementedException();
        }
    }
}
