/*
 * Holds per-server connection settings as data contract members and keeps them in a list looked up
 * case-insensitively by Location. User name and password are stored as returned by
 * Encryption.Encrypt and passed through Encryption.Decrypt on each Credential read. The
 * collection's indexer adds, updates in place or removes an entry, and its own add methods all go
 * through Insert, which rejects a second entry with the same Location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Net;
using Utils;

namespace SpaceClaimAddIn
{
    [DataContract]
    internal class ServerSettings
    {

        [DataMember]
        string mUserName;
        [DataMember]
        string mPassword;
        [DataMember]
        string mLocation;
        [DataMember]
        string mDraftFolder;
        [DataMember]
        bool mConnectOnStartUp;
        [DataMember]
        bool mAlwaysSelectAllRefernces;
        /// <summary>
        /// Not a DataMember, so it is not serialized, and CopyFrom leaves it unchanged.
        /// </summary>
        bool mStartUpIsFired;

        public NetworkCredential Credential    
        { 
            get
            {
                // A null or empty user name means no credential; the password is not checked.
                if (string.IsNullOrEmpty(mUserName))
                    return null;

                return new NetworkCredential(Encryption.Decrypt(mUserName), Encryption.Decrypt(mPassword));
            }
            set
            {
                if (value != null)
                {
                    mUserName   = Encryption.Encrypt(value.UserName);
                    mPassword   = Encryption.Encrypt(value.Password);
                }
                else
                {
                    mUserName   = null;
                    mPassword   = null;
                }
            }
        }

        public string Location
        {
            get { return mLocation; }
            set { mLocation = value; }
        }

        public string DraftFolder
        {
            get { return mDraftFolder; }
            set { mDraftFolder = value; }
        }

        public bool ConnectOnStartUp
        {
            get { return mConnectOnStartUp; }
            set { mConnectOnStartUp = value; }
        }

        public bool StartUpIsFired
        {
            get { return mStartUpIsFired; }
            set { mStartUpIsFired = value; }
        }

        public bool AlwaysSelectAllReferences
        {
            get { return mAlwaysSelectAllRefernces; }
            set { mAlwaysSelectAllRefernces = value; }
        }
        public override string ToString()
        {
            return Location ?? base.ToString();
        }

        /// <summary>
        /// Copies field by field into this instance, so existing references to it see the new
        /// values.
        /// </summary>
        public void CopyFrom(ServerSettings server)
        {
            mUserName                   = server.mUserName;
            mPassword                   = server.mPassword;
            mLocation                   = server.mLocation;
            mDraftFolder                = server.mDraftFolder;
            mConnectOnStartUp           = server.mConnectOnStartUp;
            mAlwaysSelectAllRefernces   = server.mAlwaysSelectAllRefernces;
        }
    }

    internal class ServerSettingsCollection : List<ServerSettings>
    {
        public ServerSettings this[string key] 
        {
            get
            {
                // Case-insensitive match, e.g. key sitea finds an entry with Location SiteA; null
                // when no entry matches.
                return this.Where(server => string.Equals(server.Location, key, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            }
            set
            {
                // Setting a missing key adds value, setting an existing key copies value into that
                // entry, and setting null removes the matching entry.
                ServerSettings serverToModify = this[key];
                if(serverToModify == null && value != null)
                    Add(value);
                else if(value != null)
                    serverToModify.CopyFrom(value);
                else
                    Remove(serverToModify); 
            }
        }
        /// <summary>
        /// Appends through Insert so the duplicate check applies.
        /// </summary>
        public new void Add(ServerSettings server)
        {
            Insert(this.Count,server);
        }
        public new void AddRange(IEnumerable<ServerSettings> servers)
        {
            foreach (ServerSettings server in servers)
            {
                Add(server);
            }
        }
        public new void Insert(int index, ServerSettings server)
        {
            // A duplicate Location, compared case-insensitively, throws ArgumentException before
            // anything is inserted.
            if (this[server.Location] != null)
                throw new ArgumentException("Server " + server.Location + "is already present in the collection");
            base.Insert(index, server);
        }
        public new void InsertRange(int index, IEnumerable<ServerSettings> collection)
        {
            // Elements go to consecutive positions starting at index in their original order; a
            // null collection inserts nothing, and a duplicate throws after the earlier elements
            // were already inserted.
            for (int i = 0; collection != null && i < collection.Count(); i++)
			{
			    Insert(i + index, collection.ElementAt(i));
			}
        }

    }
}
