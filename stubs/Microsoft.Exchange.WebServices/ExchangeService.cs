// Stand-in for the Exchange Web Services client (no EWS library or Exchange server can be had here).
// The mailbox is a local folder tree: the service Url is a file: URL naming the mailbox root, its
// sub-folders are the mail folders ("Inbox" is the inbox, "Deleted Items" takes deleted mail, "Public Folders"
// holds the public folders) and each .eml file is an item with its MIME content. Sync, find, bind, move and
// delete act on those files. Only the members that the backend calls exist.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion { Exchange2007_SP1, Exchange2010, Exchange2010_SP1, Exchange2010_SP2, Exchange2013, Exchange2013_SP1 }
    public enum WellKnownFolderName { Inbox, MsgFolderRoot, PublicFoldersRoot, DeletedItems }
    public enum BasePropertySet { IdOnly, FirstClassProperties }
    public enum SortDirection { Ascending, Descending }
    public enum ItemTraversal { Shallow }
    public enum FolderTraversal { Shallow }
    public enum SyncFolderItemsScope { NormalItems, NormalAndAssociatedItems }
    public enum ChangeType { Create, Update, Delete, ReadFlagChange }
    public enum DeleteMode { HardDelete, SoftDelete, MoveToDeletedItems }
    public enum MapiPropertyType { String, Integer, SystemTime }

    public class ServiceRequestException : Exception
    {
        public ServiceRequestException(string message) : base(message) { }
    }

    public class ExchangeCredentials { }

    public class WebCredentials : ExchangeCredentials
    {
        public NetworkCredential Credential { get; }
        public WebCredentials(string user, string password) { Credential = new NetworkCredential(user, password); }
        public WebCredentials(string user, string password, string domain) { Credential = new NetworkCredential(user, password, domain); }
    }

    public class ExchangeServerInfo
    {
        public int MajorVersion { get; internal set; }
        public int MinorVersion { get; internal set; }
    }

    public partial class ExchangeService
    {
        public ExchangeVersion RequestedServerVersion { get; }
        public Uri Url { get; set; }
        public ExchangeCredentials Credentials { get; set; }
        public bool UseDefaultCredentials { get; set; }
        // The folder-tree mailbox speaks the newest version this client knows.
        public ExchangeServerInfo ServerInfo { get; } = new ExchangeServerInfo { MajorVersion = 15, MinorVersion = 1 };

        public ExchangeService(ExchangeVersion version) { RequestedServerVersion = version; }

        internal string Root
        {
            get
            {
                if (Url == null || !Url.IsFile) throw new ServiceRequestException("The request failed: only a file: URL naming a mailbox folder can be reached.");
                if (!Directory.Exists(Url.LocalPath)) throw new ServiceRequestException("The request failed: the mailbox folder " + Url.LocalPath + " does not exist.");
                return Url.LocalPath;
            }
        }

        internal string PathOf(WellKnownFolderName name)
        {
            switch (name)
            {
                case WellKnownFolderName.MsgFolderRoot: return Root;
                case WellKnownFolderName.Inbox: return Path.Combine(Root, "Inbox");
                case WellKnownFolderName.DeletedItems: return Path.Combine(Root, "Deleted Items");
                default: return Path.Combine(Root, "Public Folders");
            }
        }

        /// <summary>
        /// An ItemId here is the item's file path relative to the mailbox root, not an opaque id
        /// issued by the server as in EWS.
        /// </summary>
        internal string FileOf(ItemId id)
        {
            string path = Path.GetFullPath(Path.Combine(Root, id.UniqueId));
            if (!path.StartsWith(Path.GetFullPath(Root)) || !File.Exists(path)) throw new ServiceRequestException("The specified object was not found in the store.");
            return path;
        }

        internal ItemId IdOf(string file) => new ItemId(file.Substring(Root.Length).TrimStart('/'));

        public FindFoldersResults FindFolders(WellKnownFolderName parent, FolderView view) => Folder.Bind(this, parent).FindFolders(view);

        /// <summary>
        /// Unlike EWS, which reports creations, updates, deletions and read-flag changes and
        /// honours the ignore list, the property set and the scope, this reports only new .eml
        /// files as Create changes. Removed files leave the state without a Delete change, and the
        /// sync state is a readable newline-separated list of ids rather than an opaque token.
        /// </summary>
        public ChangeCollection<ItemChange> SyncFolderItems(FolderId folder, PropertySet properties, object ignored, int max_changes, SyncFolderItemsScope scope, string sync_state)
        {
            var known = new HashSet<string>((sync_state ?? "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            var present = new Folder(this, folder.Path).ItemFiles().Select(f => IdOf(f).UniqueId).ToList();
            var created = present.Where(uid => !known.Contains(uid)).Take(max_changes).ToList();
            known.IntersectWith(present);
            known.UnionWith(created);
            var changes = created.Select(uid => new ItemChange { ChangeType = ChangeType.Create, ItemId = new ItemId(uid), Item = new EmailMessage(this, new ItemId(uid)) });
            return new ChangeCollection<ItemChange>(changes, string.Join("\n", known.OrderBy(k => k, StringComparer.Ordinal)));
        }

        public IEnumerable<GetItemResponse> BindToItems(IEnumerable<ItemId> ids, PropertySet properties) =>
            ids.Select(id => new GetItemResponse { Item = Item.Bind(this, id) }).ToList();

        /// <summary>
        /// SoftDelete here deletes the file as HardDelete does, where EWS keeps a soft-deleted item
        /// recoverable. The first missing id throws and leaves earlier items already deleted, where
        /// EWS gives a response for each item.
        /// </summary>
        public void DeleteItems(IEnumerable<ItemId> ids, DeleteMode mode, object send_cancellations, object affected_occurrences)
        {
            foreach (var id in ids)
            {
                string file = FileOf(id);
                if (mode == DeleteMode.MoveToDeletedItems)
                    MoveFile(file, PathOf(WellKnownFolderName.DeletedItems));
                else
                    File.Delete(file);
            }
        }

        public IList<ItemId> MoveItems(IEnumerable<ItemId> ids, FolderId destination) =>
            ids.Select(id => IdOf(MoveFile(FileOf(id), destination.Path))).ToList();

        static string MoveFile(string file, string folder)
        {
            Directory.CreateDirectory(folder);
            string target = Path.Combine(folder, Path.GetFileName(file));
            if (File.Exists(target)) target = Path.Combine(folder, Path.GetFileNameWithoutExtension(file) + "-" + Guid.NewGuid().ToString("N") + Path.GetExtension(file));
            File.Move(file, target);
            return target;
        }

        public FindItemsResults<Item> FindItems(FolderId folder, SearchFilter filter, ItemView view) =>
            new Folder(this, folder.Path).Find(filter, null, view);
    }

    public class GetItemResponse
    {
        public Item Item { get; internal set; }
    }

    public class FolderId
    {
        internal string Path { get; }
        internal FolderId(string path) { Path = path; }
        public override string ToString() => Path;
    }

    public class ItemId
    {
        public string UniqueId { get; }
        public ItemId(string unique_id) { UniqueId = unique_id; }
        public override string ToString() => UniqueId;
    }

    public class ItemChange
    {
        public ChangeType ChangeType { get; internal set; }
        public ItemId ItemId { get; internal set; }
        public Item Item { get; internal set; }
    }

    public class ChangeCollection<T> : IEnumerable<T>
    {
        readonly List<T> changes;
        public string SyncState { get; }
        internal ChangeCollection(IEnumerable<T> changes, string sync_state) { this.changes = changes.ToList(); SyncState = sync_state; }
        public IEnumerator<T> GetEnumerator() => changes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FindItemsResults<T> : IEnumerable<T>
    {
        public List<T> Items { get; }
        public int TotalCount { get; }
        internal FindItemsResults(List<T> items, int total_count) { Items = items; TotalCount = total_count; }
        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FindFoldersResults : IEnumerable<Folder>
    {
        public List<Folder> Folders { get; }
        internal FindFoldersResults(List<Folder> folders) { Folders = folders; }
        public IEnumerator<Folder> GetEnumerator() => Folders.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
