// Each field type as a parser runs it on an email, the value read back from the email's fields.
using System.IO;
using System.Linq;
using System.Text;
using EmailParserBackend.Parsers;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;
using static PipelineRun;

/// <summary>
/// Every class in the Backend collection runs its tests one at a time under xUnit. Process clears
/// and refills the static Settings lists and sets EmailProcessor.email_being_processed, so tests
/// running side by side would overwrite each other's items.
/// </summary>
[Collection("Backend")]
public class PipelineFieldTests
{
    /// <summary>
    /// The lines are separated by CRLF. The two Item lines feed the multiple-value case, and the
    /// Total line feeds the regular expression and delimiter fields.
    /// </summary>
    const string Body = "Dear customer,\r\nOrder number: A-77\r\nTotal: 12.50 EUR\r\nItem: pen\r\nItem: ink\r\nThanks";

    [Fact]
    public void A_regular_expression_field_takes_its_named_group()
    {
        // Regex reads from the plain body by default. The test expects the value to be the text of
        // the group named like the field, 12.50, not the whole match "Total: 12.50".
        var email = Process(Mime(Body), Parser(10, Regex(11, "total", @"Total: (?<total>[\d.]+)")));
        Assert.Equal("12.50", email.fields.GetValue("total"));
    }

    [Fact]
    public void A_field_reads_another_field_of_its_parser_whatever_their_order_and_a_missing_field_gives_an_empty_value()
    {
        // amount reads total_line, which is declared after it. total_line holds "Total: 12.50
        // EUR", and [\d.]+ on that text gives 12.50. ghost reads a field name that no field has.
        var email = Process(Mime(Body), Parser(10, Regex(11, "amount", @"[\d.]+", "total_line"), Regex(12, "total_line", "Total: .*"), Regex(13, "ghost", ".+", "no_such_field")));
        Assert.Equal(("12.50", ""), (email.fields.GetValue("amount"), email.fields.GetValue("ghost")));
    }

    [Fact]
    public void Each_email_keeps_its_own_values_once_the_parser_has_run_on_the_next()
    {
        // The same Parser object, with the same field objects, runs on both emails.
        var parser = Parser(10, Regex(11, "total", @"Total: (?<total>[\d.]+)"));
        var first = Process(Mime(Body), parser);
        // The second email would give 99.00 for total. The first email's value must not change
        // when this happens.
        Process(Mime(Body.Replace("12.50", "99.00")), parser);
        Assert.Equal("12.50", first.fields.GetValue("total"));
    }

    [Fact]
    public void A_starts_after_continues_until_field_takes_each_value_with_its_delimiters_when_asked()
    {
        // items starts after "Item: " and ends at the end of the line. It may match more than
        // once, so both Item lines give a value and neither keeps the CR of its CRLF.
        var items = new FieldStartsWithContinuesUntil { id = 11, name = "items", get_field_from = "SendMailBee_Body_Plain", start_delimiter = "Item: ", end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_line, this_field_may_appear_multiple_times_in_the_same_email = true };
        // order ends at the text "77". With delimiters included, the value runs from "number: "
        // through "77", which gives "number: A-77".
        var order = new FieldStartsWithContinuesUntil { id = 12, name = "order", get_field_from = "SendMailBee_Body_Plain", start_delimiter = "number: ", end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text, end_delimiter = "77", include_delimiters_in_result = true };
        // bold reads the HTML body from "Total" to the end of the text, then turns the HTML into
        // plain text, so the <b> tags do not reach the value.
        var html = new FieldStartsWithContinuesUntil { id = 13, name = "bold", get_field_from = "SendMailBee_Body_Html", start_delimiter = "Total", end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_text, convert_field_value_from_HTML_to_plain_text = true };
        // The second argument adds a text/html alternative part next to the plain one.
        var email = Process(Mime(Body, "<p>Total <b>12.50</b></p>"), Parser(10, items, order, html));
        Assert.Equal(new[] { "pen", "ink" }, email.fields.GetValues("items"));
        Assert.Equal("number: A-77", email.fields.GetValue("order"));
        // Trim drops the space that follows "Total" and any whitespace the HTML conversion leaves
        // around 12.50.
        Assert.Equal("12.50", email.fields.GetValue("bold").Trim());
    }

    [Fact]
    public void An_html_tag_field_takes_the_text_of_the_matching_tag()
    {
        // Both the tag type and the class must match, which selects only the second td.
        var field = new FieldHTMLTag { id = 11, name = "total", get_field_from = "SendMailBee_Body_Html", html_capture_method = FieldHTMLTag.HTMLCaptureMethod.TagProperties, is_enabled_tag_type = true, tag_type = "td", is_enabled_tag_class = true, tag_class = "total", include_tag_in_output = false };
        // This field gets the same cell through an XPath expression instead of tag properties.
        var cell = new FieldHTMLTag { id = 12, name = "cell", get_field_from = "SendMailBee_Body_Html", html_capture_method = FieldHTMLTag.HTMLCaptureMethod.XPath, xpath = "//td[@class='total']", include_tag_in_output = false };
        // Both cells are td elements, but only "12.50" starts with a digit, so the contents
        // expression picks the second cell.
        var amount = new FieldHTMLTag { id = 13, name = "amount", get_field_from = "SendMailBee_Body_Html", html_capture_method = FieldHTMLTag.HTMLCaptureMethod.TagProperties, is_enabled_tag_type = true, tag_type = "td", is_enabled_tag_contents_regular_expression = true, tag_contents_regular_expression = @"^\d", include_tag_in_output = false };
        var email = Process(Mime(Body, "<table><tr><td>Total</td><td class=\"total\">12.50</td></tr></table>"), Parser(10, field, cell, amount));
        // Each of the three capture methods must give the cell's text alone, without the td tag.
        Assert.Equal(("12.50", "12.50", "12.50"), (email.fields.GetValue("total"), email.fields.GetValue("cell"), email.fields.GetValue("amount")));
    }

    [Fact]
    public void A_filtering_and_replacing_field_replaces_and_removes_line_breaks_and_blank_lines()
    {
        // one_line removes line breaks, replaces EUR and uppercases. The expected "EURO" means the
        // replacement runs before uppercasing; done the other way, the lowercase "euro" would be
        // left.
        var one_line = new FieldFilteringAndReplacing { id = 11, name = "one_line", get_field_from = "SendMailBee_Body_Plain", remove_all_line_breaks = true, replace_the_following_text = true, replace_the_following_text_text = "EUR", replace_the_following_text_with_this_text = "euro", uppercase_the_text = true };
        // With the wildcard flag, \d+ is treated as a pattern, so the 12 becomes #.
        var no_blank = new FieldFilteringAndReplacing { id = 12, name = "no_blank", get_field_from = "SendMailBee_Body_Plain", remove_blank_lines = true, replace_the_following_text = true, replace_the_following_text_text_is_wildcard_expression = true, replace_the_following_text_text = @"\d+", replace_the_following_text_with_this_text = "#" };
        var email = Process(Mime("Total: 12 EUR\r\n\r\n  \r\nPaid"), Parser(10, one_line, no_blank));
        // There are five spaces between EURO and PAID: one for each of the three CRLFs and the two
        // spaces of the whitespace-only line. So a removed line break becomes a space rather than
        // vanishing.
        Assert.Equal("TOTAL: 12 EURO     PAID", email.fields.GetValue("one_line"));
        // The line holding only two spaces counts as blank and is dropped. The remaining lines are
        // joined with a bare \n, not the source's CRLF.
        Assert.Equal("Total: # EUR\nPaid", email.fields.GetValue("no_blank"));
    }

    [Fact]
    public void A_script_field_returns_what_its_script_extracts()
    {
        // The field reads the Subject, which Mime sets to "Order 1234" by default. The script
        // class overrides ExtractTextFrom, and each string in the list it returns becomes one
        // value of the field.
        var field = new FieldScript { id = 11, name = "words", get_field_from = "Subject", script = @"
using System.Collections.Generic;
public class Words : EmailParserBackend.ScriptingInterface.ScriptBasedParser {
    public override List<string> ExtractTextFrom(string input_text) { return new List<string>(input_text.Split(' ')); }
}" };
        var email = Process(Mime(Body), Parser(10, field));
        Assert.Equal(new[] { "Order", "1234" }, email.fields.GetValues("words"));
    }

    [Fact]
    public void An_attachment_reader_field_reads_the_text_of_an_attached_pdf()
    {
        // PdfPig's writer builds a one-page A4 PDF in memory.
        var builder = new PdfDocumentBuilder();
        PdfPageBuilder page = builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4);
        // Helvetica is one of the standard 14 fonts, so the PDF needs no embedded font file for
        // this text.
        page.AddText("Invoice 42", 12, new PdfPoint(50, 700), builder.AddStandard14Font(Standard14Font.Helvetica));
        // The field reads from the attachment file names, and the test expects it to give the text
        // inside the attached PDF.
        var field = new FieldAttachmentReader { id = 11, name = "invoice", get_field_from = "Attachments_filenames" };
        // This records the files in the temp folder before the run. Directory.GetFiles does not
        // look into subfolders, so files under PipelineRun.Folder are not part of this list.
        string[] temp_files = Directory.GetFiles(Path.GetTempPath());
        // The PDF bytes become a base64 application/octet-stream attachment named invoice.pdf.
        var email = Process(Mime(Body, null, "invoice.pdf", builder.Build()), Parser(10, field));
        Assert.Equal("Invoice 42", email.fields.GetValue("invoice"));
        // Any file in the temp folder that was not there before the run makes this assertion fail.
        Assert.Empty(Directory.GetFiles(Path.GetTempPath()).Except(temp_files));
    }
}
