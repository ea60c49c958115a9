/*
 * Stand-in for the SharePoint client object model (not the real library), with only the members
 * the add-in calls. It talks to the server stand-in (stubs/SharePointServer) over HTTP with the
 * context's credentials (Basic); a wrong password gives a WebException whose message holds "(401)".
 * Objects are fetched when they are asked for, so their properties are readable without Load;
 * writes go to the server at once and ExecuteQuery makes an authenticated round trip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    /// <summary>
    /// Every object holds either a server-relative URL or the XML element the last Api call
    /// returned. Properties such as Lists, Fields, Files and ListItemAllFields build fresh objects
    /// on each read, from a new request or from that element. ListItem keeps the values set on it
    /// and sends them field by field on Update.
    /// </summary>
    public enum BaseType { GenericList, DocumentLibrary }
    public enum CheckinType { MinorCheckIn, MajorCheckIn, OverwriteCheckIn }
    public enum AddFieldOptions { DefaultValue, AddFieldInternalNameHint }

    public class ServerException : Exception
    {
        public ServerException(string message, Exception inner) : base(message, inner) { }
    }

    public class ClientRuntimeContext : IDisposable
    {
        public string Url { get; private set; }
        public ICredentials Credentials { get; set; }
        public int RequestTimeout { get; set; }

        public ClientRuntimeContext(string url)
        {
            var uri = new Uri(url, UriKind.Absolute);
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                throw new ArgumentException("Not a web address: " + url);
            Url = url;
            RequestTimeout = 180000;
        }

        public void ExecuteQuery()
        {
            Api("ping", null);
        }

        public void Dispose()
        {
        }

        internal byte[] Request(string method, string pathAndQuery, byte[] body = null)
        {
            var uri = new Uri(new Uri(Url), pathAndQuery);
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Timeout = RequestTimeout;
            var credential = Credentials == null ? null : Credentials.GetCredential(uri, "Basic");
            if (credential != null && !string.IsNullOrEmpty(credential.UserName))
            {
                var user = string.IsNullOrEmpty(credential.Domain) ? credential.UserName : credential.Domain + "\\" + credential.UserName;
                request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + credential.Password));
            }
            try
            {
                if (body != null || method != "GET")
                {
                    body = body ?? new byte[0];
                    request.ContentLength = body.Length;
                    using (var s = request.GetRequestStream())
                        s.Write(body, 0, body.Length);
                }
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
            catch (WebException e)
            {
                var response = e.Response as HttpWebResponse;
                // Only 404 and 409 become ServerException, with the response body as message,
                // thrown by this call; the real library raises ServerException from ExecuteQuery.
                // Other HTTP errors stay WebException.
                if (response != null && (response.StatusCode == HttpStatusCode.NotFound || response.StatusCode == HttpStatusCode.Conflict))
                    using (var reader = new StreamReader(response.GetResponseStream()))
                        throw new ServerException(reader.ReadToEnd(), e);
                throw;
            }
        }

        internal XElement Api(string operation, string url, string query = "", byte[] body = null)
        {
            var path = "/_api/" + operation + "?url=" + Uri.EscapeDataString(url ?? "") + query;
            return XElement.Parse(Encoding.UTF8.GetString(Request(body == null && operation != "mkdir" && operation != "checkout" &&
                operation != "undocheckout" && operation != "checkin" && operation != "addfield" ? "GET" : "POST", path, body)));
        }
    }

    public class ClientContext : ClientRuntimeContext
    {
        public ClientContext(string webFullUrl) : base(webFullUrl)
        {
            Web = new Web(this);
        }

        public Web Web { get; private set; }
    }

    public class User
    {
        internal User(XElement e)
        {
            LoginName = (string)e.Attribute("login");
            Title = (string)e.Attribute("title");
        }

        public string LoginName { get; private set; }
        public string Title { get; private set; }
    }

    public class Web
    {
        private readonly ClientContext mContext;

        internal Web(ClientContext context)
        {
            mContext = context;
            Folders = new FolderCollection(context, null);
        }

        public IEnumerable<List> Lists
        {
            get { return mContext.Api("lists", null).Elements("list").Select(l => new List(mContext, l)).ToArray(); }
        }

        public FolderCollection Folders { get; private set; }

        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl)
        {
            return new Folder(mContext, (string)mContext.Api("folder", serverRelativeUrl).Attribute("url"));
        }

        public File GetFileByServerRelativeUrl(string serverRelativeUrl)
        {
            return new File(mContext, mContext.Api("file", serverRelativeUrl));
        }
    }

    public class List
    {
        private readonly ClientContext mContext;
        private readonly bool mHasDependencyField;

        internal List(ClientContext context, XElement e)
        {
            mContext = context;
            var name = (string)e.Attribute("name");
            Title = name;
            RootFolder = new Folder(context, "/" + name);
            mHasDependencyField = (bool)e.Attribute("dependencyField");
        }

        internal static List ByUrl(ClientContext context, string serverRelativeUrl)
        {
            var library = serverRelativeUrl.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            return context.Web.Lists.FirstOrDefault(l => string.Equals(l.Title, library, StringComparison.OrdinalIgnoreCase));
        }

        public string Title { get; private set; }
        public Folder RootFolder { get; private set; }
        /// <summary>
        /// Fixed here: every list reports a visible document library with template 101 and no
        /// forced checkout, whatever the server holds; the real properties are loaded from the
        /// server.
        /// </summary>
        public BaseType BaseType { get { return BaseType.DocumentLibrary; } }
        public int BaseTemplate { get { return 101; } }
        public bool Hidden { get { return false; } }
        public bool ForceCheckout { get { return false; } }

        /// <summary>The list's own fields.</summary>
        public FieldCollection Fields
        {
            // Holds the Dependency field or nothing, unlike the real collection, which lists every
            // field of the list.
            get { return new FieldCollection(mContext, this, mHasDependencyField ? new[] { new Field("Dependency") } : new Field[0]); }
        }

        /// <summary>Scope='Recursive' gives the files, Scope='RecursiveAll' files and folders, folders before their contents.</summary>
        public IEnumerable<ListItem> GetItems(CamlQuery query)
        {
            // Only looks for the text RecursiveAll in ViewXml and does not parse the CAML, so
            // conditions, row limits and any other view text have no effect here, while the real
            // server applies them.
            bool folders = query.ViewXml != null && query.ViewXml.Contains("RecursiveAll");
            return mContext.Api("items", query.FolderServerRelativeUrl ?? RootFolder.ServerRelativeUrl, "&folders=" + (folders ? "true" : "false"))
                .Elements().Select(e => e.Name == "file" ? new File(mContext, e).ListItemAllFields : new Folder(mContext, (string)e.Attribute("url")).ListItemAllFields)
                .ToArray();
        }
    }

    public class Field
    {
        internal Field(string internalName)
        {
            InternalName = internalName;
        }

        public string InternalName { get; private set; }
    }

    public class FieldCollection : IEnumerable<Field>
    {
        private readonly ClientContext mContext;
        private readonly List mList;
        private readonly Field[] mFields;

        internal FieldCollection(ClientContext context, List list, Field[] fields)
        {
            mContext = context;
            mList = list;
            mFields = fields;
        }

        /// <summary>The server stand-in adds the one field the add-in creates: the Dependency note field.</summary>
        public void AddFieldAsXml(string schemaXml, bool addToDefaultView, AddFieldOptions options)
        {
            // All three arguments are ignored; the real method creates the field that the schema
            // XML describes.
            mContext.Api("addfield", null, "&list=" + Uri.EscapeDataString(mList.Title));
        }

        public IEnumerator<Field> GetEnumerator()
        {
            return ((IEnumerable<Field>)mFields).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class CamlQuery
    {
        public string ViewXml { get; set; }
        public string FolderServerRelativeUrl { get; set; }
    }

    public class ListItem
    {
        private readonly ClientContext mContext;
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
        private readonly Dictionary<string, string> mChanged = new Dictionary<string, string>();

        internal ListItem(ClientContext context, string url)
        {
            mContext = context;
            mValues["FileRef"] = url;
            mValues["FileLeafRef"] = url.Substring(url.LastIndexOf('/') + 1);
        }

        internal void SetValue(string name, object value)
        {
            mValues[name] = value;
        }

        public object this[string fieldName]
        {
            get { object v; return mValues.TryGetValue(fieldName, out v) ? v : null; }
            set { mValues[fieldName] = value; mChanged[fieldName] = value == null ? null : value.ToString(); }
        }

        public List ParentList
        {
            get { return List.ByUrl(mContext, (string)mValues["FileRef"]); }
        }

        public void Update()
        {
            foreach (var field in mChanged.ToArray())
                mContext.Api("field", (string)mValues["FileRef"], "&name=" + Uri.EscapeDataString(field.Key), Encoding.UTF8.GetBytes(field.Value ?? ""));
            mChanged.Clear();
        }
    }

    public class Folder
    {
        private readonly ClientContext mContext;

        internal Folder(ClientContext context, string serverRelativeUrl)
        {
            mContext = context;
            ServerRelativeUrl = serverRelativeUrl.TrimEnd('/');
        }

        public ClientContext Context { get { return mContext; } }
        public string ServerRelativeUrl { get; private set; }
        public string Name { get { return ServerRelativeUrl.Substring(ServerRelativeUrl.LastIndexOf('/') + 1); } }

        public FolderCollection Folders
        {
            get { return new FolderCollection(mContext, this); }
        }

        public IEnumerable<File> Files
        {
            get
            {
                return mContext.Api("folder", ServerRelativeUrl).Elements("file")
                    .Select(f => mContext.Web.GetFileByServerRelativeUrl((string)f.Attribute("url"))).ToArray();
            }
        }

        /// <summary>The folder's list item; a library's root folder has none.</summary>
        public ListItem ListItemAllFields
        {
            get
            {
                if (ServerRelativeUrl.Count(c => c == '/') < 2)
                    return null;
                var item = new ListItem(mContext, ServerRelativeUrl);
                item.SetValue("File_x0020_Size", "");
                return item;
            }
        }

        /// <summary>
        /// Empty here; the real Update queues the folder's changes for the next ExecuteQuery.
        /// </summary>
        public void Update()
        {
        }
    }

    public class FolderCollection : IEnumerable<Folder>
    {
        private readonly ClientContext mContext;
        private readonly Folder mParent;

        internal FolderCollection(ClientContext context, Folder parent)
        {
            mContext = context;
            mParent = parent;
        }

        /// <summary>A sub folder by name, or (in the web's collection) a folder by its absolute URL.</summary>
        public Folder Add(string url)
        {
            var serverRelativeUrl = mParent == null ? new Uri(url).AbsolutePath : mParent.ServerRelativeUrl + "/" + url;
            return new Folder(mContext, (string)mContext.Api("mkdir", Uri.UnescapeDataString(serverRelativeUrl).TrimEnd('/')).Attribute("url"));
        }

        public IEnumerator<Folder> GetEnumerator()
        {
            // The web's own collection, which has no parent, enumerates as empty here, while the
            // real Web.Folders lists the site's top-level folders.
            var folders = mParent == null ? new Folder[0] : mContext.Api("folder", mParent.ServerRelativeUrl).Elements("folder")
                .Select(f => new Folder(mContext, (string)f.Attribute("url")));
            return folders.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class FileInformation
    {
        internal FileInformation(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }

    public class FileVersion
    {
        internal FileVersion(XElement e, string fileUrl)
        {
            VersionLabel = (string)e.Attribute("label");
            Url = "_vti_history/" + (string)e.Attribute("id") + fileUrl;
            Created = ((DateTime)e.Attribute("created")).ToUniversalTime();
            CheckInComment = (string)e.Attribute("comment");
            CreatedBy = new User(e.Element("createdBy"));
        }

        public string VersionLabel { get; private set; }
        public string Url { get; private set; }
        public DateTime Created { get; private set; }
        public string CheckInComment { get; private set; }
        public User CreatedBy { get; private set; }
    }

    public class File
    {
        private readonly ClientContext mContext;
        private XElement mData;

        internal File(ClientContext context, XElement data)
        {
            mContext = context;
            mData = data;
        }

        public ClientRuntimeContext Context { get { return mContext; } }
        public string ServerRelativeUrl { get { return (string)mData.Attribute("url"); } }
        public string Name { get { return ServerRelativeUrl.Substring(ServerRelativeUrl.LastIndexOf('/') + 1); } }
        public DateTime TimeLastModified { get { return ((DateTime)mData.Attribute("modified")).ToUniversalTime(); } }
        public string UIVersionLabel { get { return (string)mData.Attribute("label"); } }
        public string CheckInComment { get { return (string)mData.Attribute("comment"); } }
        public User ModifiedBy { get { return new User(mData.Element("modifiedBy")); } }

        public User CheckedOutByUser
        {
            get { return mData.Element("checkedOutBy") == null ? null : new User(mData.Element("checkedOutBy")); }
        }

        /// <summary>The earlier versions, oldest first, without the current one.</summary>
        public IEnumerable<FileVersion> Versions
        {
            get { return mData.Elements("version").Select(v => new FileVersion(v, ServerRelativeUrl)).ToArray(); }
        }

        public ListItem ListItemAllFields
        {
            get
            {
                var item = new ListItem(mContext, ServerRelativeUrl);
                item.SetValue("File_x0020_Size", (string)mData.Attribute("size"));
                item.SetValue("Modified", TimeLastModified);
                item.SetValue("Last_x0020_Modified", TimeLastModified);
                foreach (var field in mData.Elements("field"))
                    item.SetValue((string)field.Attribute("name"), (string)field.Attribute("value"));
                return item;
            }
        }

        public void CheckOut()
        {
            mData = mContext.Api("checkout", ServerRelativeUrl);
        }

        public void UndoCheckOut()
        {
            mData = mContext.Api("undocheckout", ServerRelativeUrl);
        }

        public void CheckIn(string comment, CheckinType checkInType)
        {
            // OverwriteCheckIn goes out as Major here, giving a new major version; the real type
            // replaces the current version without a new number.
            mData = mContext.Api("checkin", ServerRelativeUrl, "&comment=" + Uri.EscapeDataString(comment ?? "") +
                "&type=" + (checkInType == CheckinType.MinorCheckIn ? "Minor" : "Major"));
        }

        public static FileInformation OpenBinaryDirect(ClientContext context, string serverRelativeUrl)
        {
            return new FileInformation(new MemoryStream(context.Request("GET", escape(serverRelativeUrl))));
        }

        private static string escape(string serverRelativeUrl)
        {
            return string.Join("/", serverRelativeUrl.Split('/').Select(Uri.EscapeDataString));
        }
    }
}
