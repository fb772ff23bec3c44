// The pipeline tests' shared steps: the items configured in Settings as a user would, an email made
// from a MIME text as a source makes it, and EmailProcessor's parts run in the order ProcessEmail runs
// them once the licence check has let the email through.
using System;
using System.IO;
using System.Linq;
using System.Text;
using EmailParserBackend;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Parsers;
using EmailParserBackend.Static;
using Action = EmailParserBackend.Actions.Action;

static class PipelineRun
{
    public const int SourceId = 1;
    public static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ep-pipeline-" + Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>What the filters, parsers and actions of the last run sent to the output.</summary>
    public static string Output = "";

    public static string Mime(string plain, string html = null, string attachment_name = null, byte[] attachment = null, string subject = "Order 1234")
    {
        var mime = new StringBuilder("From: Shop <orders@shop.example>\r\nTo: me@home.example\r\nSubject: " + subject +
            "\r\nDate: Fri, 18 Dec 2026 09:30:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n" +
            "--b1\r\nContent-Type: multipart/alternative; boundary=\"b2\"\r\n\r\n--b2\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + plain + "\r\n");
        if (html != null) mime.Append("--b2\r\nContent-Type: text/html; charset=utf-8\r\n\r\n" + html + "\r\n");
        mime.Append("--b2--\r\n");
        if (attachment != null)
            mime.Append("--b1\r\nContent-Type: application/octet-stream; name=\"" + attachment_name + "\"\r\nContent-Disposition: attachment; filename=\"" +
                attachment_name + "\"\r\nContent-Transfer-Encoding: base64\r\n\r\n" + Convert.ToBase64String(attachment, Base64FormattingOptions.InsertLineBreaks) + "\r\n");
        return mime.Append("--b1--\r\n").ToString();
    }

    /// <summary>Configures the items under one folder source, runs the email through them and returns it.</summary>
    public static Email Process(string mime, params Item[] items)
    {
        Settings.email_sources.Clear(); Settings.parsers.Clear(); Settings.actions.Clear();
        var source = new EmailSourceFileSystemFolder { id = SourceId, name = "inbox", folder_path = Folder };
        source.email_filters.AddRange(items.OfType<EmailFilter>());
        Settings.email_sources.Add(source);
        Settings.parsers.AddRange(items.OfType<Parser>());
        Settings.actions.AddRange(items.OfType<Action>());

        var message = new MailBee.Mime.MailMessage();
        message.LoadMessage(Encoding.UTF8.GetBytes(mime));
        var email = new Email(message, "mail-1.eml", source);
        ulong output_from = OutputHandler.GetLastKnownOutputId();
        EmailProcessor.email_being_processed = email;
        try
        {
            EmailProcessor.RunEmailFilters();
            EmailProcessor.RunEmailParsers();
            EmailProcessor.RunActionsFeededByEmailSourcesFiltersOrParsers();
        }
        finally
        {
            EmailProcessor.email_being_processed = null;
            Output = string.Join("\n", OutputHandler.GetOutput(output_from).Select(x => x.Item2));
        }
        return email;
    }

    /// <summary>A parser of the source's emails with the given fields.</summary>
    public static Parser Parser(int id, params Field[] fields)
    {
        var parser = new Parser { id = id, name = "parser " + id, applied_to_emails_from_emailsource_or_filter_id = SourceId };
        foreach (Field field in fields) { field.belongs_to_the_parser_id = id; parser.fields.Add(field); }
        return parser;
    }

    public static FieldRegExp Regex(int id, string name, string expression, string from = "SendMailBee_Body_Plain") =>
        new FieldRegExp { id = id, name = name, get_field_from = from, expression = expression };

    public static string TempFile(string name) => Path.Combine(Folder, Guid.NewGuid().ToString("N") + "-" + name);

    public static string NewFolder() => Directory.CreateDirectory(Path.Combine(Folder, Guid.NewGuid().ToString("N"))).FullName;
}
