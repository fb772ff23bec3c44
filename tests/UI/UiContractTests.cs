// The UI's data contracts meet the backend's classes on the wire: what one side writes with the
// data contract serializer, as WCF does for the Service's item operations, the other side reads
// back with its values.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using Xunit;
using B = EmailParserBackend;
using U = EmailParserUI.ApiClient.Model;

public class UiContractTests
{
    static T Cross<T>(object value, System.Type written_as)
    {
        using (var stream = new MemoryStream())
        {
            new DataContractSerializer(written_as).WriteObject(stream, value);
            stream.Position = 0;
            return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
        }
    }

    [Fact]
    public void The_backends_list_of_items_arrives_as_the_UIs_models()
    {
        var sent = new List<B.Item>
        {
            new B.EmailSources.EmailSourceFileSystemFolder { id = 1, name = "inbox", group_number = 2, folder_path = "/srv/in" },
            new B.EmailSources.EmailFilter { id = 2, filters_email_from_the_email_source_id = 1, subject = "Your new flight ticket", apply_subject = true, script_filter = "code" },
            new B.Parsers.Parser { id = 3, applied_to_emails_from_emailsource_or_filter_id = 2 },
            new B.Parsers.FieldRegExp { id = 4, belongs_to_the_parser_id = 3, get_field_from = "SendMailBee_Body_Plain", expression = "x+" },
            new B.Actions.ActionEmpty { id = 5, apply_to_output_from_id = 4, run_condition = B.Actions.Action.RunCondition.WhenAConditionIsMet },
        };

        var got = Cross<ObservableCollection<U.Item>>(sent, typeof(List<B.Item>));

        var source = Assert.IsType<U.Sources.SourceFileSystemFolder>(got[0]);
        Assert.Equal((1, "inbox", 2, "/srv/in"), (source.id, source.name, source.group_number, source.folder_path));
        var filter = Assert.IsType<U.Filters.Filter>(got[1]);
        Assert.Equal((1, "Your new flight ticket", true, "code"), (filter.filters_email_from_the_email_source_id, filter.subject, filter.apply_subject, filter.script_filter_cs));
        Assert.Equal(2, Assert.IsType<U.Parsers.Parser>(got[2]).applied_to_emails_from_emailsource_or_filter_id);
        Assert.Equal("x+", Assert.IsType<U.Fields.FieldRegExp>(got[3]).expression);
        Assert.Equal(U.RunCondition.AfterActionConditionMet, Assert.IsType<U.Actions.ActionEmpty>(got[4]).run_condition);
    }

    [Fact]
    public void An_item_the_UI_edits_arrives_as_the_backends_class()
    {
        var field = new U.Fields.FieldStartsWithContinuesUntil
        {
            id = 7, name = "Flight_info", belongs_to_the_parser_id = 3, get_field_from = "SendMailBee_Body_Plain",
            start_delimiter_type = U.Fields.FieldStartsWithContinuesUntil.DelimiterType.text, start_delimiter = "Flight Number:",
        };
        var action = new U.Actions.ActionEmpty { id = 8, apply_to_output_from_id = 3, run_condition = U.RunCondition.AfterParser };

        var got_field = Assert.IsType<B.Parsers.FieldStartsWithContinuesUntil>(Cross<B.Item>(field, typeof(U.Item)));
        Assert.Equal((7, "Flight_info", 3, "Flight Number:"), (got_field.id, got_field.name, got_field.belongs_to_the_parser_id, got_field.start_delimiter));
        var got_action = Assert.IsType<B.Actions.ActionEmpty>(Cross<B.Item>(action, typeof(U.Item)));
        Assert.Equal(B.Actions.Action.RunCondition.WhenFieldsAndEmailsAreAvailableFromEmailParser, got_action.run_condition);
    }
}
