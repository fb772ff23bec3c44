// Stand-in for the MailBee.NET mail library (not served by any registry), written from the backend's calls.
// An attachment of a message (a MimeKit entity) and the message's list of them.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using MimeKit;

namespace MailBee.Mime
{
    public class Attachment
    {
        internal Attachment(MimeEntity entity) { Entity = entity; }

        internal MimeEntity Entity { get; }

        public string Filename => Entity.ContentDisposition?.FileName ?? Entity.ContentType.Name ?? "";

        // The size of the decoded content in bytes.
        public int Size => GetData().Length;

        // The decoded content; an attached message as its MIME text.
        public byte[] GetData()
        {
            var stream = new MemoryStream();
            if (Entity is MessagePart message)
                message.Message.WriteTo(stream);
            else
                ((MimePart)Entity).Content?.DecodeTo(stream);
            return stream.ToArray();
        }

        // The full path of the last file this attachment was saved to.
        public string SavedAs { get; private set; }

        public bool Save(string path, bool overwrite)
        {
            if (!overwrite && File.Exists(path))
                return false;
            File.WriteAllBytes(path, GetData());
            SavedAs = Path.GetFullPath(path);
            return true;
        }

        public bool SaveToFolder(string folder, bool overwrite)
        {
            string name = Path.GetFileName(Filename);
            return Save(Path.Combine(folder, name.Length > 0 ? name : "attachment"), overwrite);
        }
    }

    public class AttachmentCollection : ReadOnlyCollection<Attachment>
    {
        readonly MailMessage owner;

        internal AttachmentCollection(MailMessage owner, IEnumerable<Attachment> attachments)
            : base(new List<Attachment>(attachments)) { this.owner = owner; }

        // Attaches the file and rebuilds the message body with it.
        public bool Add(string filePath)
        {
            var part = new MimePart(MimeTypes.GetMimeType(filePath))
            {
                Content = new MimeContent(new MemoryStream(File.ReadAllBytes(filePath))),
                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = Path.GetFileName(filePath)
            };
            Items.Add(new Attachment(part));
            owner.Rebuild(owner.BodyPlainText, owner.BodyHtmlText);
            return true;
        }
    }
}
