namespace EmailParserUI.ApiClient.Model.Fields;

public partial class FieldEmpty
{
}
