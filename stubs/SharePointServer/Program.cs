/*
 * Stand-in for a SharePoint server (not the real product): a site at the host root whose document
 * libraries are the top folders of a store folder. It keeps folders, files, their current content
 * and modification time (UTC), the version history, the check-out owner and the draft, and the
 * list-item fields. Basic authentication on every request.
 *   SharePointServer.exe <store folder> <url, e.g. http://127.0.0.1:8642/> <login:password:Display Name>...
 * Answers GET/PUT /{Library}/{path}, GET /_vti_history/{id}/{Library}/{path} (id = major*512+minor)
 * and the private API /_api/... that the client library stand-in (Microsoft.SharePoint.Client) uses.
 * Metadata is kept in {store}/.spstate.xml; the current checked-in content is the file in the store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace SharePointServer
{
    /// <summary>
    /// An HttpListener loop hands each request to a thread-pool worker, which checks Basic
    /// credentials against the users given on the command line. The worker then runs the request
    /// under one lock and rewrites the metadata file after it succeeds, so requests change the
    /// shared State one at a time. URLs are matched to the store case-insensitively, and segments
    /// that start with a dot are refused. A PUT to a file its caller has checked out only sets a
    /// draft, which check-in writes; a PUT to a file nobody has checked out writes at once and
    /// raises the major version.
    /// </summary>
    public class Version
    {
        public int Major, Minor;
        public string Comment, Author;
        public DateTime Created;
        public byte[] Content;
        public string Label { get { return Major + "." + Minor; } }
        public int Id { get { return Major * 512 + Minor; } }
    }

    public class Field
    {
        public string Name, Value;
    }

    public class Entry
    {
        public string Url;
        public int Major = 1, Minor;
        public string Comment = "", ModifiedBy, CheckedOutBy;
        public DateTime Modified, DraftTime;
        public byte[] Draft;
        public List<Field> Fields = new List<Field>();
        public List<Version> History = new List<Version>();
    }

    public class State
    {
        public List<Entry> Files = new List<Entry>();
        public List<string> LibrariesWithDependencyField = new List<string>();
    }

    public class User
    {
        public string Login, Password, Title;
    }

    public static class Program
    {
        static string sStore;
        static State sState = new State();
        static readonly List<User> sUsers = new List<User>();
        static readonly object sLock = new object();

        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: SharePointServer.exe <store folder> <url> <login:password:Display Name>...");
                return;
            }
            sStore = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(sStore);
            foreach (var u in args.Skip(2).Select(a => a.Split(new[] { ':' }, 3)))
                sUsers.Add(new User { Login = u[0], Password = u.Length > 1 ? u[1] : "", Title = u.Length > 2 ? u[2] : u[0] });
            var statePath = Path.Combine(sStore, ".spstate.xml");
            if (File.Exists(statePath))
                using (var s = File.OpenRead(statePath))
                    sState = (State)new XmlSerializer(typeof(State)).Deserialize(s);
            var listener = new HttpListener();
            listener.Prefixes.Add(args[1].EndsWith("/") ? args[1] : args[1] + "/");
            listener.Start();
            Console.WriteLine("SharePoint stand-in serving " + sStore + " at " + args[1]);
            while (true)
            {
                var context = listener.GetContext();
                System.Threading.ThreadPool.QueueUserWorkItem(_ => handle(context));
            }
        }

        static void handle(HttpListenerContext context)
        {
            var response = context.Response;
            response.KeepAlive = false;
            try
            {
                var user = authenticate(context.Request);
                if (user == null)
                {
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"SharePoint\"");
                    response.Close();
                    return;
                }
                byte[] body;
                lock (sLock)
                {
                    body = dispatch(context.Request, user);
                    save();
                }
                response.StatusCode = 200;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (HttpError e)
            {
                response.StatusCode = e.Status;
                var text = Encoding.UTF8.GetBytes(e.Message);
                response.OutputStream.Write(text, 0, text.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                response.StatusCode = 500;
            }
            try { response.Close(); } catch (Exception) { }
        }

        class HttpError : Exception
        {
            public int Status;
            public HttpError(int status, string message) : base(message) { Status = status; }
        }

        static User authenticate(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())).Split(new[] { ':' }, 2);
            var login = pair[0].Contains('\\') ? pair[0].Substring(pair[0].LastIndexOf('\\') + 1) : pair[0];
            return sUsers.FirstOrDefault(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase) && pair.Length == 2 && u.Password == pair[1]);
        }

        static byte[] dispatch(HttpListenerRequest request, User user)
        {
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            var query = System.Web.HttpUtility.ParseQueryString(request.Url.Query);
            byte[] input;
            using (var ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                input = ms.ToArray();
            }
            string url = query["url"];
            if (path.StartsWith("/_api/", StringComparison.OrdinalIgnoreCase))
            {
                XElement result;
                switch (path.Substring(6).ToLowerInvariant())
                {
                    case "ping": result = userXml("user", user.Login); break;
                    case "lists":
                        result = new XElement("lists", libraries().Select(l => new XElement("list", new XAttribute("name", l),
                            new XAttribute("dependencyField", sState.LibrariesWithDependencyField.Contains(l, StringComparer.OrdinalIgnoreCase)))));
                        break;
                    case "folder": result = folderXml(url, true); break;
                    case "file": result = fileXml(file(url), user); break;
                    case "items":
                        var root = folderPath(url);
                        var all = Directory.GetFileSystemEntries(root, "*", SearchOption.AllDirectories)
                            .Where(p => !Path.GetFileName(p).StartsWith(".")).Select(toUrl).OrderBy(u => u, StringComparer.OrdinalIgnoreCase);
                        bool folders = query["folders"] == "true";
                        result = new XElement("items", all.Where(u => folders || File.Exists(diskPath(u)))
                            .Select(u => Directory.Exists(diskPath(u)) ? folderXml(u, false) : fileXml(file(u), user)));
                        break;
                    case "mkdir":
                        if (!Directory.Exists(diskPath(parentUrl(url))))
                            throw new HttpError(409, "No parent folder");
                        Directory.CreateDirectory(diskPath(url));
                        result = folderXml(url, false);
                        break;
                    case "checkout":
                        var f = file(url);
                        if (f.CheckedOutBy != null && !same(f.CheckedOutBy, user.Login))
                            throw new HttpError(409, "Checked out by " + title(f.CheckedOutBy));
                        f.CheckedOutBy = user.Login;
                        result = fileXml(f, user);
                        break;
                    case "undocheckout":
                        f = file(url);
                        f.CheckedOutBy = null;
                        f.Draft = null;
                        result = fileXml(f, user);
                        break;
                    case "checkin":
                        f = file(url);
                        if (!same(f.CheckedOutBy, user.Login))
                            throw new HttpError(409, "Not checked out by " + user.Login);
                        f.History.Add(current(f));
                        if (f.Draft != null)
                        {
                            File.WriteAllBytes(diskPath(f.Url), f.Draft);
                            f.Modified = f.DraftTime;
                        }
                        if (query["type"] == "Minor") f.Minor++; else { f.Major++; f.Minor = 0; }
                        f.Comment = query["comment"] ?? "";
                        f.ModifiedBy = user.Login;
                        f.CheckedOutBy = null;
                        f.Draft = null;
                        result = fileXml(f, user);
                        break;
                    case "field":
                        f = file(url);
                        f.Fields.RemoveAll(x => x.Name == query["name"]);
                        f.Fields.Add(new Field { Name = query["name"], Value = Encoding.UTF8.GetString(input) });
                        result = fileXml(f, user);
                        break;
                    case "addfield":
                        if (!sState.LibrariesWithDependencyField.Contains(query["list"], StringComparer.OrdinalIgnoreCase))
                            sState.LibrariesWithDependencyField.Add(query["list"]);
                        result = new XElement("ok");
                        break;
                    default: throw new HttpError(404, "Unknown operation");
                }
                return Encoding.UTF8.GetBytes(result.ToString());
            }
            if (path.StartsWith("/_vti_history/", StringComparison.OrdinalIgnoreCase))
            {
                var rest = path.Substring("/_vti_history/".Length);
                var id = rest.Substring(0, Math.Max(rest.IndexOf('/'), 0));
                var version = file(rest.Substring(id.Length)).History.FirstOrDefault(v => v.Id.ToString() == id);
                if (version == null)
                    throw new HttpError(404, "No such version");
                return version.Content;
            }
            if (request.HttpMethod == "PUT")
            {
                upload(path, input, user);
                return new byte[0];
            }
            var entry = file(path);
            return entry.Draft != null && same(entry.CheckedOutBy, user.Login) ? entry.Draft : File.ReadAllBytes(diskPath(entry.Url));
        }

        static void upload(string url, byte[] content, User user)
        {
            if (libraries().All(l => !string.Equals(l, url.Split('/')[1], StringComparison.OrdinalIgnoreCase)) || !Directory.Exists(diskPath(parentUrl(url))))
                throw new HttpError(409, "No such folder");
            var path = diskPath(url);
            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, content);
                var created = file(url);
                created.ModifiedBy = user.Login;
                return;
            }
            var f = file(url);
            if (f.CheckedOutBy != null && !same(f.CheckedOutBy, user.Login))
                throw new HttpError(409, "Checked out by " + title(f.CheckedOutBy));
            if (f.CheckedOutBy != null)
            {
                f.Draft = content;
                f.DraftTime = now();
                return;
            }
            f.History.Add(current(f));
            File.WriteAllBytes(path, content);
            f.Major++;
            f.Minor = 0;
            f.Comment = "";
            f.ModifiedBy = user.Login;
            f.Modified = now();
        }

        static Version current(Entry f)
        {
            return new Version { Major = f.Major, Minor = f.Minor, Comment = f.Comment, Author = f.ModifiedBy, Created = f.Modified, Content = File.ReadAllBytes(diskPath(f.Url)) };
        }

        static DateTime now()
        {
            var t = DateTime.UtcNow;
            return new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second, DateTimeKind.Utc);
        }

        static IEnumerable<string> libraries()
        {
            return Directory.GetDirectories(sStore).Select(Path.GetFileName).Where(n => !n.StartsWith(".")).OrderBy(n => n);
        }

        /// <summary>The metadata of a file; a file placed in the store by hand gets version 1.0 at its write time.</summary>
        static Entry file(string url)
        {
            var path = diskPath(url);
            if (!File.Exists(path))
                throw new HttpError(404, "File not found");
            url = toUrl(path);
            var entry = sState.Files.FirstOrDefault(f => string.Equals(f.Url, url, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
            {
                var t = File.GetLastWriteTimeUtc(path);
                entry = new Entry { Url = url, ModifiedBy = sUsers[0].Login, Modified = new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second, DateTimeKind.Utc) };
                sState.Files.Add(entry);
            }
            return entry;
        }

        static string folderPath(string url)
        {
            var path = diskPath(url);
            if (!Directory.Exists(path) || path.Length <= sStore.Length)
                throw new HttpError(404, "Folder not found");
            return path;
        }

        /// <summary>The store path of a server-relative URL, matched case-insensitively.</summary>
        static string diskPath(string url)
        {
            var path = sStore;
            foreach (var part in (url ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (part == ".." || part.StartsWith("."))
                    throw new HttpError(404, "Not found");
                var match = Directory.Exists(path)
                    ? Directory.GetFileSystemEntries(path).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase))
                    : null;
                path = match ?? Path.Combine(path, part);
            }
            return path;
        }

        static string toUrl(string path)
        {
            return path.Substring(sStore.Length).Replace(Path.DirectorySeparatorChar, '/');
        }

        static string parentUrl(string url)
        {
            url = url.TrimEnd('/');
            return url.Substring(0, Math.Max(url.LastIndexOf('/'), 0));
        }

        static XElement folderXml(string url, bool withChildren)
        {
            var path = folderPath(url);
            var result = new XElement("folder", new XAttribute("url", toUrl(path)));
            if (withChildren)
                foreach (var entry in Directory.GetFileSystemEntries(path).Where(p => !Path.GetFileName(p).StartsWith(".")).OrderBy(p => p))
                    result.Add(new XElement(Directory.Exists(entry) ? "folder" : "file", new XAttribute("url", toUrl(entry))));
            return result;
        }

        static XElement fileXml(Entry f, User user)
        {
            bool draft = f.Draft != null && same(f.CheckedOutBy, user.Login);
            var result = new XElement("file",
                new XAttribute("url", f.Url),
                new XAttribute("modified", (draft ? f.DraftTime : f.Modified).ToString("o")),
                new XAttribute("label", f.Major + "." + f.Minor),
                new XAttribute("comment", f.Comment ?? ""),
                new XAttribute("size", draft ? f.Draft.Length : new FileInfo(diskPath(f.Url)).Length),
                userXml("modifiedBy", f.ModifiedBy));
            if (f.CheckedOutBy != null)
                result.Add(userXml("checkedOutBy", f.CheckedOutBy));
            foreach (var field in f.Fields)
                result.Add(new XElement("field", new XAttribute("name", field.Name), new XAttribute("value", field.Value ?? "")));
            foreach (var v in f.History)
                result.Add(new XElement("version", new XAttribute("label", v.Label), new XAttribute("id", v.Id), new XAttribute("created", v.Created.ToString("o")),
                    new XAttribute("comment", v.Comment ?? ""), userXml("createdBy", v.Author)));
            return result;
        }

        static XElement userXml(string name, string login)
        {
            return new XElement(name, new XAttribute("login", login ?? ""), new XAttribute("title", title(login)));
        }

        static string title(string login)
        {
            var user = sUsers.FirstOrDefault(u => same(u.Login, login));
            return user != null ? user.Title : login ?? "";
        }

        static bool same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        static void save()
        {
            using (var s = File.Create(Path.Combine(sStore, ".spstate.xml")))
                new XmlSerializer(typeof(State)).Serialize(s, sState);
        }
    }
}
