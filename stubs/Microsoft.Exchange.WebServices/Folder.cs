// Stand-in for the Exchange Web Services client: folders and items of the folder-tree mailbox
// (see ExchangeService.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public class Folder
    {
        readonly ExchangeService service;
        string path;

        public FolderId Id => new FolderId(path);
        public string DisplayName { get; set; }
        /// <summary>
        /// Counted from the .eml files on each read, and 0 for a folder that does not exist, where
        /// EWS gives the value loaded with the folder.
        /// </summary>
        public int TotalCount => path != null && Directory.Exists(path) ? ItemFiles().Count() : 0;

        public Folder(ExchangeService service) { this.service = service; }

        internal Folder(ExchangeService service, string path) : this(service)
        {
            this.path = path;
            DisplayName = Path.GetFileName(path.TrimEnd('/'));
        }

        public static Folder Bind(ExchangeService service, WellKnownFolderName name) => Bind(service, name, null);

        public static Folder Bind(ExchangeService service, WellKnownFolderName name, PropertySet properties)
        {
            var folder = new Folder(service, service.PathOf(name));
            folder.Load();
            return folder;
        }

        public void Load()
        {
            if (!Directory.Exists(path)) throw new ServiceRequestException("The specified folder could not be found in the store.");
        }

        // Creates the folder under the given parent, named by DisplayName.
        public void Save(WellKnownFolderName parent)
        {
            path = Path.Combine(service.PathOf(parent), DisplayName);
            Directory.CreateDirectory(path);
        }

        internal IEnumerable<string> ItemFiles() =>
            Directory.EnumerateFiles(path, "*.eml").OrderBy(f => f, StringComparer.Ordinal);

        public FindFoldersResults FindFolders(FolderView view) => FindFolders(null, view);

        public FindFoldersResults FindFolders(SearchFilter filter, FolderView view)
        {
            Load();
            var folders = Directory.EnumerateDirectories(path).OrderBy(d => d, StringComparer.Ordinal)
                .Select(d => new Folder(service, d))
                .Where(f => filter == null || filter.Matches(f.DisplayName));
            return new FindFoldersResults(folders.Take(view.PageSize).ToList());
        }

        public FindItemsResults<Item> FindItems(ItemView view) => Find(null, null, view);

        // The query is matched as plain text against the whole message.
        public FindItemsResults<Item> FindItems(string query_string, ItemView view) => Find(null, query_string, view);

        internal FindItemsResults<Item> Find(SearchFilter filter, string query_string, ItemView view)
        {
            Load();
            var items = ItemFiles().Select(f => (Item)new EmailMessage(service, service.IdOf(f)))
                .Where(i => filter == null || filter.Matches(i.Id.UniqueId))
                .Where(i => string.IsNullOrEmpty(query_string) || File.ReadAllText(service.FileOf(i.Id)).IndexOf(query_string, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
            // Sorting differs from EWS here: a sort on any extended property or on From orders by
            // sender address, and any other property that ValueOf does not handle orders by item
            // id.
            foreach (var order in Enumerable.Reverse(view.OrderBy))
            {
                Func<Item, object> key = i => ((EmailMessage)i).ValueOf(order.Item1);
                items = (order.Item2 == SortDirection.Ascending ? items.OrderBy(key) : items.OrderByDescending(key)).ToList();
            }
            return new FindItemsResults<Item>(items.Skip(view.Offset).Take(view.PageSize).ToList(), items.Count);
        }
    }

    public class Item
    {
        protected readonly ExchangeService service;
        public ItemId Id { get; }
        internal Item(ExchangeService service, ItemId id) { this.service = service; Id = id; }

        public static Item Bind(ExchangeService service, ItemId id)
        {
            service.FileOf(id);
            return new EmailMessage(service, id);
        }

        public void Load(PropertySet properties) => service.FileOf(Id);
    }

    public class MimeContent
    {
        public byte[] Content { get; internal set; }
    }

    public class EmailAddress
    {
        public string Name { get; internal set; }
        public string Address { get; internal set; }
    }

    public class EmailMessage : Item
    {
        MimeKit.MimeMessage parsed;

        internal EmailMessage(ExchangeService service, ItemId id) : base(service, id) { }

        MimeKit.MimeMessage Parsed => parsed ?? (parsed = MimeKit.MimeMessage.Load(service.FileOf(Id)));

        public MimeContent MimeContent => new MimeContent { Content = File.ReadAllBytes(service.FileOf(Id)) };
        public string Subject => Parsed.Subject;
        public DateTime DateTimeSent => Parsed.Date.LocalDateTime;
        /// <summary>
        /// The file's last write time, not the time the server received the message as in EWS.
        /// </summary>
        public DateTime DateTimeReceived => File.GetLastWriteTime(service.FileOf(Id));

        public EmailAddress From
        {
            get
            {
                var mailbox = Parsed.From.Mailboxes.FirstOrDefault();
                return new EmailAddress { Name = mailbox?.Name ?? "", Address = mailbox?.Address ?? "" };
            }
        }

        internal object ValueOf(PropertyDefinitionBase property)
        {
            if (property == ItemSchema.DateTimeReceived) return DateTimeReceived;
            if (property == ItemSchema.DateTimeSent) return DateTimeSent;
            if (property == ItemSchema.Subject) return Subject ?? "";
            if (property is ExtendedPropertyDefinition || property == EmailMessageSchema.From) return From.Address;
            return Id.UniqueId;
        }
    }
}
