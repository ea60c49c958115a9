/*
 * Exception types for the add-in's server code, each adding only a distinct type that callers can
 * catch separately, as the open-from-server command does for the server-not-found, not-connected
 * and file-not-found cases. Constructors that take an Exception reuse its Message and keep it as
 * InnerException.
 */
using System;

namespace SpaceClaimAddIn.Server
{
    internal class ServerNotFoundException : Exception
    {
        public ServerNotFoundException(string message)
            : base(message)
        {
        }

        public ServerNotFoundException()
        {
        }

        public ServerNotFoundException(Exception e):base(e.Message, e)
        {
        }
    }

    internal class ServerNotConnectedException : Exception
    {
        public ServerNotConnectedException()
            :base()
        {

        }
    }

    /// <summary>
    /// Shares its name with System.IO.FileNotFoundException, so code importing System.IO names it
    /// as global::SpaceClaimAddIn.Server.FileNotFoundException.
    /// </summary>
    internal class FileNotFoundException : Exception
    {
        public FileNotFoundException(Exception e)
            : base(e.Message,e)
        { }

        public FileNotFoundException()
        {
        }

        public FileNotFoundException(string message)
            : base(message)
        {
        }
    }

    internal class FolderNotFoundException : Exception
    {
        public FolderNotFoundException(string message)
            :base(message)
        {
            
        }
    }

    internal class UnauthorizedException: Exception
    {
        public UnauthorizedException()
        {

        }
    }
}
