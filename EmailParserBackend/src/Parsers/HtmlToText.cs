/*
 * Converts HTML to plain text. The HTML is loaded with HtmlAgilityPack, from a file path or a
 * string, and its node tree is walked recursively into a StringWriter. ConvertTo and
 * ConvertContentTo call each other: documents and elements recurse into their children, while text
 * nodes write their decoded text.
 */
using HtmlAgilityPack;
using System;
using System.IO;

namespace EmailParserBackend.Parsers
{
    public class HtmlToText
    {
        public HtmlToText() {}
 
        public string Convert(string path)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.Load(path);

            StringWriter sw = new StringWriter();
            ConvertTo(doc.DocumentNode, sw);
            sw.Flush();
            return sw.ToString();
        }

        public string ConvertHtml(string html)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(html);

            StringWriter sw = new StringWriter();
            ConvertTo(doc.DocumentNode, sw);
            sw.Flush();

            return sw.ToString();
        }

        private void ConvertContentTo(HtmlNode node, TextWriter outText)
        {
            foreach (HtmlNode subnode in node.ChildNodes)
            {
                ConvertTo(subnode, outText);
            }
        }

        public void ConvertTo(HtmlNode node, TextWriter outText)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Comment:
                    // don't output comments
                    break;

                case HtmlNodeType.Document:
                    ConvertContentTo(node, outText);
                    break;

                case HtmlNodeType.Text:
                    // script and style must not be output
                    string parentName = node.ParentNode.Name;
                    if ((parentName == "script") || (parentName == "style")) { break; }

                    // get text
                    string html = ((HtmlTextNode)node).Text;

                    // is it in fact a special closing node output as text?
                    if (HtmlNode.IsOverlappedClosingElement(html)) { break; }

                    // check the text is meaningful and not a bunch of empty spaces
                    if (html.Trim().Length > 0)
                    {
                        // Entities are decoded, so "A &amp; B" is written as "A & B".
                        // Whitespace-only text was skipped above, so spaces that stand alone
                        // between tags are lost.
                        outText.Write(HtmlEntity.DeEntitize(html));
                    }
                    break;

                case HtmlNodeType.Element:
                    switch (node.Name)
                    {
                        // A CRLF is written before the element's content, so
                        // "<p>A</p><div>B</div>" becomes "\r\nA\r\nB". Other elements, such as br
                        // or li, add no line break.
                        case "p":
                        case "div":
                            outText.Write("\r\n");
                            break;
                    }

                    if (node.HasChildNodes)
                    {
                        ConvertContentTo(node, outText);
                    }
                    break;
            }
        }
    }
}
