/*
 * Keeps the list of configured servers and ties each local path to the server whose draft folder
 * contains it. That mapping turns a local path into a relative web path, which is then used to
 * look up files, folders, statuses and listings. UpdateVault keeps the server list in step with
 * the settings and drops connections whose credentials have changed. ConnectToServer first tries
 * the saved credential and then asks the user for one until a connection succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Utils;
using SpaceClaimAddIn.Server.Factory;
using SpaceClaimAddIn.Server;

namespace SpaceClaimAddIn
{
  class Vault
  {
    /// <summary>
    /// Creates a server object for each location newly added by UpdateVault.
    /// </summary>
    private ServerFactory mFactory = new ServerFactory();
    /// <summary>
    /// Holds at most one server per location name. The order matters because GetServerByLocalPath
    /// returns the first match.
    /// </summary>
    private List<IServer> mServers = new List<IServer>();

    public IServer GetServerByLocalPath(string localPath)
    {
      IServer found = null;
      foreach (var server in mServers)
      {
        // Both paths are lowercased and passed through MakeEndWithSeparator, so the match ignores
        // case. IndexOf returning 0 means the draft folder is a leading prefix of the local path.
        if (localPath.ToLower().MakeEndWithSeparator(true).IndexOf(server.GetSettings().DraftFolder.ToLower().MakeEndWithSeparator(true)) == 0)
        {
          found = server;
          break;
        }
      }

      // Returns null when no draft folder matches; callers that need a server turn this into
      // ServerNotFoundException.
      return found;
    }

    public IFile GetFileByLocalPath(string localFilePath)
    {
      IServer server = GetServerByLocalPath(localFilePath);
      if (server != null)
      {
        return server.GetFileByRelativePath(GetRelativeWebPath(localFilePath));
      }

      throw new ServerNotFoundException();
    }

    public IFolder GetFolderByLocalPath(string localFolderPath)
    {
      IServer server = GetServerByLocalPath(localFolderPath);
      if (server != null)
      {
        return server.GetFolderByRelativePath(GetRelativeWebPath(localFolderPath));
      }

      throw new ServerNotFoundException();
    }
    
    public IFileStatus GetDocumentFileStatus(string path)
    {
      // Turns each lookup failure into a synthetic status instead of an exception: not on server,
      // offline, or outside every draft folder.
      try
      {
        var file = GetFileByLocalPath(path);
        return file.Status;

      }
      catch (FileNotFoundException)
      {
        return new Server.SharePoint.FileStatus(AccessType.NotOnServer);
      }
      catch (ServerNotConnectedException)
      {
        return new Server.SharePoint.FileStatus(AccessType.Offline);
      }
      catch (ServerNotFoundException)
      {
        return new Server.SharePoint.FileStatus(AccessType.NotInDraftFolder);
      }
    }

    public IFileStatus GetDocumentFileStatus(SpaceClaim.Api.V9.Document doc)
    {
      return GetDocumentFileStatus(doc.GetPathSafe());
    }

    public void GetDocumentStatuses(Dictionary<string, IFileStatus> statuses)
    {
      // A null or empty dictionary is left as it is.
      if (statuses == null || !statuses.Any())
      {
        return;
      }

      // Only one server is queried per call: the first one that owns any key, taken in key order.
      var server = statuses.Keys.Select(GetServerByLocalPath).FirstOrDefault(found => found != null);
      if (server == null)
      {
        // ToArray takes a snapshot, so values can be replaced while looping without enumerating
        // the dictionary that is being changed.
        foreach (var status in statuses.ToArray())
        {
          statuses[status.Key] = new Server.SharePoint.FileStatus(AccessType.NotInDraftFolder);
        }
        return;
      }

      Dictionary<string, IFileStatus> webStatuses = new Dictionary<string, IFileStatus>();
      foreach (var status in statuses.ToArray())
      {
        try
        {
          if (GetServerByLocalPath(status.Key) == server)
          {
            // Null acts as a placeholder; the server fills in the real status under the same
            // relative path.
            webStatuses.Add(GetRelativeWebPath(status.Key), null);
          }
          else
            throw new ServerNotFoundException();
        }
        catch(ServerNotFoundException)
        {
          // Paths under a different server, or under none, are marked NotInDraftFolder without
          // being sent to the server.
          statuses[status.Key] = new Server.SharePoint.FileStatus(AccessType.NotInDraftFolder);
        }
      }

      server.GetFileStatuses(webStatuses);

      foreach (var status in statuses.ToArray())
      {
        if (GetServerByLocalPath(status.Key) == server)
        {
          string path = GetRelativeWebPath(status.Key);
          // Keys whose path the server left out keep their incoming value.
          if (webStatuses.ContainsKey(path))
          {
            statuses[status.Key] = webStatuses[path];
          }
        }
      }
    }

    public string GetRelativeWebPath(string localFullPath)
    {
      var server = GetServerByLocalPath(localFullPath);
      if (server == null)
      {
        throw new ServerNotFoundException("Unable to find server for " + localFullPath);
      }

      var result = server.LocalPathToRelativeUrl(localFullPath);
      // The relative URL is normalized by MakeStartWithWebSeparator(false), so every caller gets
      // the same leading-separator form.
      result = result.MakeStartWithWebSeparator(false);

      return result;
    }

    public IServer[] Servers
    {
      // Returns a copy, so callers cannot add or remove servers behind UpdateVault.
      get { return mServers.ToArray(); }
    }

    public Vault(ServerSettings[] settings)
    {
      UpdateVault(settings);
    }

    public void UpdateVault(ServerSettings[] settings)
    {
      // Matching is by server Name against setting Location, using the default case-sensitive
      // string comparison.
      var locationsToKeep = settings.Select(setting => setting.Location);
      foreach (var server in mServers.ToArray())
      {
        if (!locationsToKeep.Contains(server.Name))
        {
          mServers.Remove(server);
        }
      }

      // existingNames is evaluated lazily over mServers, so it sees servers added earlier in the
      // loop. A location listed twice in settings is therefore added only once.
      var existingNames = mServers.Select(server => server.Name);
      foreach (var setting in settings.Where(setting => !existingNames.Contains(setting.Location)))
      {
        mServers.Add(mFactory.GetServer(setting.Location));
      }

      foreach (var server in mServers)
      {
        if (server.Status == eServerStatus.Connected)
        {
          // A connected server whose current credential no longer equals the one in its settings
          // is disconnected, so the next connect uses the new credential.
          if (!Utils.Credential.EqualCredentials(server.GetCredential(), server.GetSettings().Credential))
          {
            server.Disconnect();
          }
        }
      }
    }

    public List<string> GetAllDocsListFrom(string rootFolderPath)
    {
      List<string> filesPath = new List<string>();

      try
      {
        // With no root path, the walk starts at the active server's top-level folders; files
        // sitting directly in the server root are not listed.
        if (string.IsNullOrEmpty(rootFolderPath))
        {
          foreach (IFolder rootFolder in SpaceClaimAddIn.Addin.ActiveServer.Folders)
          {
            GetDocsListFrom(rootFolder, filesPath);
          }

        }
        else
        {
          // Throws ServerNotFoundException when the path is under no draft folder; the catch below
          // logs that and rethrows it.
          IFolder folder = GetFolderByLocalPath(rootFolderPath);
          if (folder != null)
          {
            foreach (var file in folder.Files)
            {
              if (file != null)
              {
                filesPath.Add(file.GetLocalPath());
              }
            }

            foreach (var spFolder in folder.Folders)
            {
              GetDocsListFrom(spFolder, filesPath);
            }
          }
        }

      }
      catch (Exception exc)
      {
        Utils.Log.Trace(exc);
        throw;
      }

      return filesPath;
    }

    /// <summary>
    /// Depth-first walk that adds each folder's files before recursing into its subfolders and
    /// skips null files. A null folder adds nothing.
    /// </summary>
    private void GetDocsListFrom(IFolder rootFolder, List<string> docsList)
    {
      if (rootFolder != null)
      {
        foreach (var file in rootFolder.Files)
        {
          if (file != null)
          {
            docsList.Add(file.GetLocalPath());
          }
        }

        foreach (IFolder folder in rootFolder.Folders)
        {
          GetDocsListFrom(folder, docsList);
        }
      }
    }

    /// <summary>
    /// Connect server
    /// </summary>
    public void ConnectToServer(IServer server)
    {
      if (server.Status != eServerStatus.Connected)
      {
        // The saved credential is tried once; if it is rejected, the user is asked for one.
        tryConnect(server, getCredential(server));

        // The loop ends only after a successful connect. A null credential from the prompt, or a
        // rejected one, leads straight to another prompt.
        while (server.Status != eServerStatus.Connected)
        {
          //Employ user to provide credential
          bool saveCredential = true;
          NetworkCredential credential = Utils.Credential.GetCredentialsFromUser(server.Name, true, ref saveCredential, Utils.WinAPI.GetForegroundWindow());
          if ((credential != null) && tryConnect(server, credential))
          {
            if (saveCredential)
            {
              // The new credential is stored only when the user leaves the save option set, and
              // only after it has worked.
              setCredential(server, credential);
            }

            break;
          }
        }
      }
    }

    /// <summary>
    /// Try connect with specified credential
    /// </summary>
    /// <returns>true, if connected successfully</returns>
    private bool tryConnect(IServer server, System.Net.NetworkCredential credential)
    {
      try
      {
        // Only UnauthorizedException is turned into false; any other connection error propagates
        // to the caller.
        server.Connect(credential);
        return true;
      }
      catch (UnauthorizedException)
      {
      }

      return false;
    }

    private System.Net.NetworkCredential getCredential(IServer server)
    {
      return server.GetSettings().Credential;
    }

    private void setCredential(IServer server, System.Net.NetworkCredential credential)
    {
      // Finds the setting whose Location equals the server name, ignoring case. If none matches,
      // nothing is stored.
      ServerSettings setting = SpaceClaimAddIn.Addin.Settings.ServersSettings.Where(s => s.Location.Equals(server.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
      if (setting != null)
      {
        setting.Credential = credential;
      }
    }

    public IEnumerable<string> GetServerItems(string localFolderPath, bool includeFolders = false)
    {
      var server = GetServerByLocalPath(localFolderPath);
      if (server == null)
      {
        throw new ServerNotFoundException("Unable to find server for " + localFolderPath);
      }

      // The server is asked for items right away, but the conversion to local paths below runs
      // only when the result is enumerated.
      var items = server.GetListItems(server.LocalPathToRelativeUrl(localFolderPath), includeFolders);
   
      // Each relative path is turned back into a local path and lowercased, which matches the
      // case-insensitive comparisons used elsewhere in this class.
      return items.Select(item => server.RelativeUrlToLocalPath(item.RelativePath).ToLower());
    }
  }
}
