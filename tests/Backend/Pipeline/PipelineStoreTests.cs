// What ProcessEmail does for every email, whatever the licence check answers: it stores the email's
// fields and output in the processed-emails database, each email under its own uid, and keeps that
// database under its size limit.
using System.Collections.Generic;
using System.IO;
using System.Text;
using EmailParserBackend;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Static;
using Xunit;
using static PipelineRun;

/// <summary>
/// The tests are in the Backend collection because they clear and fill the static Settings and
/// write to the shared processed-emails database.
/// </summary>
[Collection("Backend")]
public class PipelineStoreTests
{
    [Fact]
    public void Each_processed_email_is_stored_under_its_own_uid()
    {
        string folder = NewFolder();
        var source = new EmailSourceFileSystemFolder { id = 40, name = "stored", folder_path = folder };
        // Only the new source is configured, so no parser or action from another test runs while
        // the emails are processed.
        Settings.email_sources.Clear(); Settings.parsers.Clear(); Settings.actions.Clear();
        Settings.email_sources.Add(source);
        string first = Path.Combine(folder, "first.eml"), second = Path.Combine(folder, "second.eml");
        File.WriteAllText(first, Mime("one", subject: "First mail"));
        File.WriteAllText(second, Mime("two", subject: "Second mail"));

        // Each file path is given as the email to process. The lookups below use the same path as
        // the uid, and each email's log must stay separate from the other's.
        EmailProcessor.ProcessEmail(source, first);
        EmailProcessor.ProcessEmail(source, second);

        Assert.Contains("First mail", ProcessedEmailsDB.GetProcessedEmailLog(40, first));
        Assert.Contains("Second mail", ProcessedEmailsDB.GetProcessedEmailLog(40, second));
        // The stored extra fields of the second email must hold its own subject, not the first
        // email's.
        Assert.Equal("Second mail", ProcessedEmailsDB.GetProcessedEmailAdditionalFields(40, second).GetValue("Subject"));
    }

    [Fact]
    public void A_database_past_its_size_limit_loses_its_oldest_emails_with_their_fields()
    {
        // This email is built directly and is not processed. Only StoreEmailInfo is tested, with a
        // log text written by the test.
        var message = new MailBee.Mime.MailMessage();
        message.LoadMessage(Encoding.UTF8.GetBytes(Mime("notes")));
        var email = new Email(message, "cleanup", new EmailSourceFileSystemFolder { id = 41, name = "full", folder_path = NewFolder() });
        // One value of 110,000 characters makes every stored row large. Over 300 rows that comes
        // to about 33 million characters, which the test expects to be past the database's size
        // limit.
        email.fields.SetValues("Notes", new List<string> { new string('n', 110000) });
        for (int n = 0; n < 300; n++)
        {
            // Changing the uid before each store makes every call a new entry rather than an
            // overwrite of the last one.
            email.fields.SetValues(ExtractedFieldNames.uid, new List<string> { "cleanup-" + n });
            ProcessedEmailsDB.StoreEmailInfo(41, email, "log " + n);
        }
        // Entry 250 is among the newest, so it must still be there with its own log.
        Assert.Equal("log 250", ProcessedEmailsDB.GetProcessedEmailLog(41, "cleanup-250"));
        // The oldest entry has been removed, and a missing entry reads back as an empty string
        // rather than an error.
        Assert.Equal("", ProcessedEmailsDB.GetProcessedEmailLog(41, "cleanup-0"));
        // The fields stored with the removed entry are gone as well, not only its log.
        Assert.Equal("", ProcessedEmailsDB.GetProcessedEmailAdditionalFields(41, "cleanup-0").GetValue("Notes"));
    }
}
