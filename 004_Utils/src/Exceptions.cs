/*
 * Exception types the library throws: for a cancelled credential prompt, for a source that could
 * not be fetched, and for a file that could not be written, each able to wrap the underlying
 * error.
 */
using System;

namespace Utils
{
    public class UserCanceledException : Exception
    {
        public UserCanceledException()
        {
        }
    }

    public class SourceFileNotFoundException : Exception
    {
        public SourceFileNotFoundException(string message, Exception inner)
            : base(message, inner)
        { }

        public SourceFileNotFoundException()
        {
        }
    }

    public class CantSaveFileExeption : Exception
    {
        public CantSaveFileExeption(string message)
            : base(message)
        {
        }

        public CantSaveFileExeption(string message, Exception inner)
            : base(message, inner)
        { }

        public CantSaveFileExeption()
        {
        }
    }


}
