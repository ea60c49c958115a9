/*
 * Fetches and stores files over HTTP with a growing list of credentials to try. OpenFile tries
 * each cached credential in order and treats a 401 reply as a cue to try the next one. If all fail
 * and prompting is allowed, it asks the user until a credential works, then caches that
 * credential. DownloadFile chains OpenFile, with prompting, into SaveFile, which copies the stream
 * to disk in 1 MB blocks. UploadFile sends a stream with an HTTP PUT under the given or default
 * credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;

namespace Utils
{
    public class FileClient
    {
        /// <summary>
        /// Starts with null, meaning the default credentials of the current user, then the
        /// process's default network credentials; credentials added later are tried after these, in
        /// order.
        /// </summary>
        private List<NetworkCredential> mCachedCredentials = new List<NetworkCredential>();

        public FileClient()
        {
            mCachedCredentials.Add(null);
            mCachedCredentials.Add(CredentialCache.DefaultNetworkCredentials);
        }



        public void DownloadFile(string location, string savePath, IntPtr? parentWindow = null)
        {
            // Prompting is on, and no parent window is passed on, so the prompt falls back to the
            // foreground window.
            using (Stream source = OpenFile(location, true))
                SaveFile(source, savePath);
        }

        public Stream OpenFile(string location, bool promptForCredentials = false, IntPtr? parentWindow = null)
        {
            Stream source = null;
            NetworkCredential usedCredentials = null;

            // The first credential that is not answered with 401 wins.
            foreach (var cred in mCachedCredentials)
            {
                source = tryOpenFile(location, cred);
                if (source != null)
                    return source;
            }

            if (promptForCredentials)
            {
                // The loop repeats until the file opens. Besides success, the only ways out are
                // cancelling the dialog, which throws UserCanceledException, or a non-401 error.
                do
                {
                    usedCredentials = Credential.GetCredentialsFromUser("SharePoint", parentWindow);
                    source = tryOpenFile(location, usedCredentials);
                }
                while (source == null);
                // A credential object already in the list is not added a second time.
                if (!mCachedCredentials.Contains(usedCredentials))
                    mCachedCredentials.Add(usedCredentials);
                return source;
            }

            return null;

        }

        private Stream tryOpenFile(string location, NetworkCredential credentials)
        {
            var request = WebRequest.Create(location);

            // A null credential makes the request send the default credentials of the current
            // user.
            if (credentials == null)
                request.UseDefaultCredentials = true;
            else
                request.Credentials = credentials;

            try
            {
                WebResponse response = request.GetResponse();
                return response.GetResponseStream();
            }
            catch (WebException we)
            {
                // Only a message containing (401) counts as rejected credentials and returns null;
                // any other web error becomes SourceFileNotFoundException.
                if (we.Message.Contains("(401)"))
                {
                    if (we.Response != null)
                        we.Response.Close();
                    return null;
                }
                else
                    throw new SourceFileNotFoundException(we.Message, we);
            }
        }

        public void SaveFile(Stream source, string path)
        {
            const int bufferSize = 1024 * 1024;
            FileStream destination = null;

            try
            {
                // Any existing file is replaced, and missing folders are created before copying.
                if (File.Exists(path))
                    File.Delete(path);

                if (Path.GetDirectoryName(path) != string.Empty && !Directory.Exists(Path.GetDirectoryName(path)))
                    Directory.CreateDirectory(Path.GetDirectoryName(path));

                destination = File.Create(path, bufferSize);

                byte[] buffer = new byte[bufferSize];
                int read = 0;
                // The loop stops after a read of 0, which writes zero bytes once. For example, a
                // 2.5 MB source takes three reads with data plus one empty read.
                do
                {
                    read = source.Read(buffer, 0, bufferSize);
                    destination.Write(buffer, 0, read);
                } while (read > 0);
                destination.Close();
            }
            catch (Exception e)
            {
                // The error is logged to the file and rethrown as CantSaveFileExeption, with the
                // original as the inner exception.
                Log.WriteLog("Unable to save file to " + path);
                Log.WriteLog(e);
                throw new CantSaveFileExeption(e.Message, e);
            }
            finally
            {
                if (destination != null)
                    destination.Close();
            }
        }

        public void UploadFile(string remotePath, Stream fileStream, System.Net.ICredentials credentials)
        {
            WebResponse response = null;
            try
            {

                WebRequest request = System.Net.WebRequest.Create(remotePath);


                if (credentials != null)
                    request.Credentials = credentials;
                else
                    request.UseDefaultCredentials = true;

                // Sends the stream as a PUT body in 1024-byte chunks, then reads the server
                // response before returning.
                request.Method = "PUT";

                byte[] buffer = new byte[1024];

                // Rewinding needs a seekable stream and means the whole content is sent, whatever
                // the current position.
                fileStream.Seek(0, SeekOrigin.Begin);

                using (Stream requestStream = request.GetRequestStream())
                {
                    int dataLength = fileStream.Read(buffer, 0, buffer.Length);
                    while (dataLength > 0)
                    {
                        requestStream.Write(buffer, 0, dataLength);
                        dataLength = fileStream.Read(buffer, 0, buffer.Length);
                    }
                }


                response = request.GetResponse();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (response != null)
                    response.Close();

            }

        }

        /// <summary>
        /// The credential is appended after the existing ones, so OpenFile tries it after all
        /// earlier entries.
        /// </summary>
        public void AddCredentials(NetworkCredential credentials)
        {
            if (mCachedCredentials == null)
                mCachedCredentials = new List<NetworkCredential>();
            mCachedCredentials.Add(credentials);
        }
    }
}
