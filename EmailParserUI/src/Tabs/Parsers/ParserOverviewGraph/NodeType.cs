/*
 * What a node of the parser's field graph stands for: a field of the parser, or one of the email's
 * own fields that the parser's fields capture from.
 */
namespace EmailParserUI.Tabs.Parsers.ParserOverviewGraph
{
    public enum NodeType
    {
        NormalField,
        DefaultEmailField,
    }
}
