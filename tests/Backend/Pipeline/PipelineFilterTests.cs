// The email filter as RunEmailFilters runs it: its conditions and its script decide which parsers run,
// those linked to the filter's pass (+id) or to its failure (-id).
using System;
using EmailParserBackend.EmailSources;
using Xunit;
using static PipelineRun;

/// <summary>
/// The tests are in the Backend collection because Process resets the shared static Settings and
/// EmailProcessor state.
/// </summary>
[Collection("Backend")]
public class PipelineFilterTests
{
    /// <summary>
    /// The parser's single field matches "Order" in the plain body. A positive filter_id links the
    /// parser to that filter's pass, and a negative one links it to its failure.
    /// </summary>
    static EmailParserBackend.Parsers.Parser ParserAfter(int id, int filter_id, string field_name)
    {
        var parser = Parser(id, Regex(id + 1, field_name, "Order"));
        parser.applied_to_emails_from_emailsource_or_filter_id = filter_id;
        return parser;
    }

    [Fact]
    public void Filter_conditions_send_the_email_to_the_parsers_of_the_pass_or_the_fail_branch()
    {
        // The subject condition "order" must accept the subject "Order 1234" for the pass asserted
        // below, so that comparison cannot be case-sensitive over the whole string.
        var shop = new EmailFilter { id = 20, filters_email_from_the_email_source_id = SourceId, apply_from = true, from = "shop.example", apply_subject = true, subject = "order", apply_received_before = true, received_before = new DateTime(2027, 1, 1) };
        // The regular expression ^Refund cannot match "Order 1234", so this filter fails.
        var refund = new EmailFilter { id = 30, filters_email_from_the_email_source_id = SourceId, apply_subject = true, evaluate_conditions_as_regexp = true, subject = "^Refund" };
        // Process puts the filters on the folder source and the parsers in Settings. Each of the
        // four parsers writes the field named after the branch it is linked to.
        var email = Process(Mime("Order 1234"), shop, refund, ParserAfter(21, 20, "shop_passed"), ParserAfter(23, -20, "shop_failed"), ParserAfter(31, 30, "refund_passed"), ParserAfter(33, -30, "refund_failed"));
        // Output, the text the run sent to the output, is the assertion message, so a failing run
        // shows what the filters reported.
        Assert.True(shop.email_has_passed_the_filter, Output);
        Assert.False(refund.email_has_passed_the_filter, Output);
        Assert.Equal("Order", email.fields.GetValue("shop_passed"));
        Assert.Equal("Order", email.fields.GetValue("refund_failed"));
        // Only the branch each filter actually took may run its parsers, so neither of these
        // fields may exist.
        Assert.False(email.fields.ContainsFieldName("shop_failed") || email.fields.ContainsFieldName("refund_passed"));
    }

    [Fact]
    public void A_script_filter_decides_on_the_email_it_is_given()
    {
        // The script compares the subject and sender that Mime writes. It also creates an
        // XmlDocument, which compiles only if script_referenced_assemblies supplies
        // System.Xml.dll.
        var filter = new EmailFilter { id = 20, filters_email_from_the_email_source_id = SourceId, apply_script_filter = true, script_filter = @"
public class BySubject : EmailParserBackend.ScriptingInterface.ScriptBasedEmailFilter {
    public override bool FilterEmail(System.Net.Mail.MailMessage msg) { return msg.Subject == ""Order 1234"" && msg.From.Address == ""orders@shop.example"" && new System.Xml.XmlDocument() != null; }
}", script_referenced_assemblies = { "System.Xml.dll" } };
        // ParserAfter(21, 20, …) runs only if filter 20 passes, so the field shows that the script
        // returned true.
        var email = Process(Mime("Order 1234"), filter, ParserAfter(21, 20, "passed"));
        Assert.True(filter.email_has_passed_the_filter, Output);
        Assert.Equal("Order", email.fields.GetValue("passed"));
    }
}
