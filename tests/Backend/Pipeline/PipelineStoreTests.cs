// What ProcessEmail does for every email, whatever the licence check answers: it stores the email's
// fields and output in the processed-emails database, each email under its own uid.
using System.IO;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Static;
using Xunit;
using static PipelineRun;

[Collection("Backend")]
public class PipelineStoreTests
{
    [Fact]
    public void Each_processed_email_is_stored_under_its_own_uid()
    {
        string folder = NewFolder();
        var source = new EmailSourceFileSystemFolder { id = 40, name = "stored", folder_path = folder };
        Settings.email_sources.Clear(); Settings.parsers.Clear(); Settings.actions.Clear();
        Settings.email_sources.Add(source);
        string first = Path.Combine(folder, "first.eml"), second = Path.Combine(folder, "second.eml");
        File.WriteAllText(first, Mime("one", subject: "First mail"));
        File.WriteAllText(second, Mime("two", subject: "Second mail"));

        EmailProcessor.ProcessEmail(source, first);
        EmailProcessor.ProcessEmail(source, second);

        Assert.Contains("First mail", ProcessedEmailsDB.GetProcessedEmailLog(40, first));
        Assert.Contains("Second mail", ProcessedEmailsDB.GetProcessedEmailLog(40, second));
        Assert.Equal("Second mail", ProcessedEmailsDB.GetProcessedEmailAdditionalFields(40, second).GetValue("Subject"));
    }
}
