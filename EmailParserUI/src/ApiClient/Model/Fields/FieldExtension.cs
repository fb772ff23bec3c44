using static EmailParserUI.ApiClient.Model.Fields.FieldHTMLTag;

namespace EmailParserUI.ApiClient.Model.Fields;

public partial class Field
{
}

public partial class FieldStartsWithContinuesUntil
{
}

public partial class FieldRegExp
{
}

public partial class FieldHTMLTag
{
    partial class NameValueTuple
    {
    }
}

public partial class FieldFilteringAndReplacing
{
}

public partial class FieldScriptCS
{
}

public partial class FieldScriptJS
{
}
