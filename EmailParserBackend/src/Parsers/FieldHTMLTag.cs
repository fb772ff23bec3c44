/*
 * Extracts values from HTML by one of three methods, chosen by html_capture_method. The XPath
 * method evaluates an expression with HtmlAgilityPack, and the CSS method runs a selector through
 * AngleSharp. The tag-property method builds an XPath from tag type, class, id and attribute
 * pairs, evaluates it through SelectNodes, and filters the hits with the opening-tag and contents
 * regular expressions. SelectNodes attaches HtmlXsltContext, so the custom has-style, lower-case
 * and remove-spaces functions resolve through HtmlXsltFunction.GetBuiltIn. Each method returns
 * NoMatches, SingleMatch (first hit) or MultipleMatches (all hits) depending on
 * has_multiple_values, holding the outer or inner HTML of each node, and turns exceptions into an
 * Error result.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using EmailParserBackend.Static;
using HtmlAgilityPack;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace EmailParserBackend.Parsers
{
    #region FieldHTMLTag
    [System.Serializable()]
    [System.Runtime.Serialization.DataContract()]
    public class FieldHTMLTag : Field
    {
        #region Enums
        /// <summary>
        /// Selects which ParseUsing method ParseSpecific calls. A value outside these three, such
        /// as an out-of-range integer cast to the enum, falls to the default branch and gives an
        /// Error result.
        /// </summary>
        public enum HTMLCaptureMethod
        {
            CSS,
            XPath,
            TagProperties
        }
        #endregion

        #region Constructors
        public FieldHTMLTag()
        {
        }
        #endregion

        #region CSSConstructs
        public class NameValueTuple
        {
            #region Constructors
            public NameValueTuple()
            {
            }

            public NameValueTuple(string name, string value)
            {
                this.name = name;
                this.value = value;
            }
            #endregion

            #region Properties
            public string name { get; set; }
            public string value { get; set; }
            #endregion
        }
        #endregion

        #region Properties
        /// <summary>
        /// A field rather than a property, yet still serialized through DataMember; it defaults to
        /// TagProperties.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public HTMLCaptureMethod html_capture_method = HTMLCaptureMethod.TagProperties;

        #region XpathProperties
        [System.Runtime.Serialization.DataMember()]
        public string xpath { get; set; } = "";
        #endregion

        #region CssProperties
        [System.Runtime.Serialization.DataMember()]
        public string css_selector { get; set; } = "";
        #endregion

        #region TagProperties
        [System.Runtime.Serialization.DataMember()]
        public string tag_type { get; set; } = "";

        [System.Runtime.Serialization.DataMember()]
        public string tag_class { get; set; } = "";

        [System.Runtime.Serialization.DataMember()]
        public string tag_id { get; set; } = "";

        /// <summary>
        /// Matched, unanchored, against the node's opening tag only: the text up to the first
        /// '&gt;'.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public string tag_regular_expression { get; set; } = "";

        /// <summary>
        /// Matched, unanchored, against the node's InnerHtml.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public string tag_contents_regular_expression { get; set; } = "";

        [System.Runtime.Serialization.DataMember()]
        public List<NameValueTuple> css_property_name_values { get; set; } = new List<NameValueTuple>();
        #endregion

        /// <summary>
        /// True returns OuterHtml (the tag with its content) and false returns InnerHtml (content
        /// only). The text ranges recorded by the tag-property method use the OuterHtml length
        /// either way.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public bool include_tag_in_output { get; set; } = true;

        #region XpathFilterParameters
        /// <summary>
        /// The tag-property method reads these flags. A setting such as tag_class takes effect only
        /// when its is_enabled_ flag is true, however it is filled in.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public bool is_enabled_tag_type { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool is_enabled_tag_class { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool is_enabled_tag_id { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool is_enabled_tag_regular_expression { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool is_enabled_tag_contents_regular_expression { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool is_enabled_tag_xpath { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool is_enabled_css_property_name_values { get; set; }
        #endregion
        #endregion

        #region GenericMethods
        /// <summary>
        /// Turns nulls into empty strings and an empty list, so the Trim, Length and foreach calls
        /// in the parse methods never meet null.
        /// </summary>
        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.tag_type == null) { this.tag_type = ""; }
            if (this.tag_class == null) { this.tag_class = ""; }
            if (this.tag_id == null) { this.tag_id = ""; }
            if (this.tag_contents_regular_expression == null) { this.tag_contents_regular_expression = ""; }
            if (this.tag_regular_expression == null) { this.tag_regular_expression = ""; }
            if (this.xpath == null) { this.xpath = ""; }
            if (this.css_selector == null) { this.css_selector = ""; }
            if (this.css_property_name_values == null) { this.css_property_name_values = new List<NameValueTuple>(); }
        }

        protected override FieldParsingResults ParseSpecific(string source_text)
        {
            switch (this.html_capture_method)
            {
                case HTMLCaptureMethod.XPath:
                    return ParseUsingXpath(source_text);
                case HTMLCaptureMethod.CSS:
                    return ParseUsingCss(source_text);
                case HTMLCaptureMethod.TagProperties:
                    return ParseUsingHtmlTagMatching(source_text);
                default:
                    // Reached only when html_capture_method holds a value outside the enum.
                    return new FieldParsingResults() { result_type = FieldParsingResults.ResultType.Error, error_message = "HTML Capture Method not specified" };
            }
        }

        public override void ClearCachedPropertiesSpecific()
        {
        }
        #endregion

        #region HTMLCaptureMethods

        private FieldParsingResults ParseUsingHtmlTagMatching(string source_text)
        {
            // Init
            FieldParsingResults parsing_results = new FieldParsingResults();

            try
            {
                // Load HTML
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(source_text);

                // Definitions
                IEnumerable<HtmlNode> nodes = null;
                string xpath = null;
                string additional_tag_info = "";

                // Is any action needed?
                if (this.is_enabled_tag_type == false && this.is_enabled_tag_class == false && this.is_enabled_tag_id == false && this.is_enabled_tag_regular_expression == false && this.is_enabled_tag_contents_regular_expression == false && this.is_enabled_css_property_name_values == false)
                {
                    parsing_results.result_type = FieldParsingResults.ResultType.NoMatches;
                    return parsing_results;
                }

                // Code to handle property/attribute checking
                additional_tag_info = "";

                // Class names are matched by equality against the whole class attribute value, one
                // test per space-separated name.
                if (this.is_enabled_tag_class == true && this.tag_class != null)
                {
                    if (this.tag_class.Trim().Length > 0)
                    {
                        foreach (string class_name in this.tag_class.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            additional_tag_info += "@class=\"" + class_name + "\" and ";
                        }
                    }
                }

                if (this.is_enabled_tag_id == true && this.tag_id != null)
                {
                    if (this.tag_id.Trim().Length > 0)
                    {
                        additional_tag_info += "@id=\"" + this.tag_id + "\" and ";
                    }
                }

                if (this.is_enabled_css_property_name_values)
                {
                    foreach (NameValueTuple name_value_pair in this.css_property_name_values)
                    {
                        if (name_value_pair.name != null && name_value_pair.value != null)
                        {
                            if (name_value_pair.name.Trim().Length > 0 && name_value_pair.value.Trim().Length > 0)
                            {
                                // Any @ in the name is removed, so "@data-x" and "data-x" with
                                // value "1" both add @data-x="1" and .
                                additional_tag_info += "@" + name_value_pair.name.Replace("@", "") + "=\"" + name_value_pair.value + "\" and ";
                            }
                        }
                    }
                }

                if (additional_tag_info.EndsWith(" and "))
                {
                    // Drops the trailing " and ": an id of "main" alone gives @id="main", which is
                    // then wrapped as [@id="main"]. With nothing added, the string stays empty and
                    // no brackets are added.
                    additional_tag_info = additional_tag_info.Substring(0, additional_tag_info.LastIndexOf(" and "));
                }

                if (additional_tag_info.Length > 0)
                {
                    additional_tag_info = "[" + additional_tag_info + "]";
                }

                // Build the XPath Expression
                if (this.is_enabled_tag_type == true && this.tag_type.Trim().Length > 0)
                {
                    // Example: tag_type "<div>" with id "main" gives //div[@id="main"].
                    xpath = "//" + this.tag_type.Replace("<", "").Replace(">", "").Trim() + additional_tag_info;
                }
                else
                {
                    xpath = "//*" + additional_tag_info;
                }

                // Get Nodes to Parse
                nodes = this.SelectNodes(doc.CreateNavigator() as HtmlAgilityPack.HtmlNodeNavigator, xpath);

                // Sanity Check
                List<HtmlNode> nodes_list = nodes.ToList<HtmlNode>();
                // SelectNodes is an iterator, so the ToList above runs the compile and evaluation,
                // and XPath errors are thrown inside this try and become an Error result.
                if (nodes == null || nodes_list.Count == 0)
                {
                    parsing_results.result_type = FieldParsingResults.ResultType.NoMatches;
                    return parsing_results;
                }

                // Return Multiple Results
                if (this.has_multiple_values == true)
                {
                    // Add every tag that meets the condition
                    foreach (var node in nodes)
                    {
                        // This loop enumerates nodes again, which re-runs the iterator and the
                        // XPath instead of reusing nodes_list. If no node passes both filters, the
                        // result is still MultipleMatches with an empty list.
                        if (is_node_to_add(node) == true && is_content_to_add(node) == true)
                        {
                            if (this.include_tag_in_output == true)
                            {
                                parsing_results.field_values.Add(node.OuterHtml);
                            }
                            else
                            {
                                parsing_results.field_values.Add(node.InnerHtml);
                            }

                            // The end is computed from the OuterHtml length even when only
                            // InnerHtml was stored.
                            parsing_results.field_values_text_ranges.Add(new FieldParsingResults.TextRange(node.StreamPosition, node.StreamPosition + node.OuterHtml.Length));
                        }
                    }

                    // Return the Results
                    parsing_results.result_type = FieldParsingResults.ResultType.MultipleMatches;
                }
                else
                {
                    // Find the first tag that meets the condition
                    HtmlNode first_node = nodes_list.FirstOrDefault(node => is_node_to_add(node) == true && is_content_to_add(node) == true);
                    // FirstOrDefault takes the first node in the list that passes both filters, so
                    // earlier nodes that fail are skipped rather than ending the search.
                    if (first_node != null)
                    {
                        if (this.include_tag_in_output == true)
                        {
                            parsing_results.field_values.Add(first_node.OuterHtml);
                        }
                        else
                        {
                            parsing_results.field_values.Add(first_node.InnerHtml);
                        }

                        parsing_results.field_values_text_ranges.Add(new FieldParsingResults.TextRange(first_node.StreamPosition, first_node.StreamPosition + first_node.OuterHtml.Length));

                        // Return the Results
                        parsing_results.result_type = FieldParsingResults.ResultType.SingleMatch;
                    }
                    else
                    {
                        parsing_results.result_type = FieldParsingResults.ResultType.NoMatches;
                        return parsing_results;
                    }
                }
            }
            catch (Exception ex)
            {
                // Regular-expression errors rethrown by the filter helpers, XPath errors and parse
                // errors all end here as an Error result with the exception message.
                parsing_results.result_type = FieldParsingResults.ResultType.Error;
                parsing_results.error_message = ex.Message;
            }
            return parsing_results;
        }

        /// <summary>
        /// HtmlAgilityPack's SelectNodes returns null rather than an empty collection when nothing
        /// matches, hence the null check. No regex filters or text ranges apply in this method.
        /// </summary>
        private FieldParsingResults ParseUsingXpath(string source_text)
        {
            // Initialize
            FieldParsingResults parsing_results = new FieldParsingResults();

            // Try Method
            try
            {
                // Load HTML
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(source_text);

                // Get Nodes to Parse
                var nodes = doc.DocumentNode.SelectNodes(this.xpath);

                // Sanity Check
                if (nodes == null || nodes.Count == 0)
                {
                    parsing_results.result_type = FieldParsingResults.ResultType.NoMatches;
                    return parsing_results;
                }

                // Return Multiple Results
                if (this.has_multiple_values == true)
                {
                    foreach (HtmlNode node in nodes)
                    {
                        // Add the Node's Contents
                        if (this.include_tag_in_output == true)
                        {
                            parsing_results.field_values.Add(node.OuterHtml);
                        }
                        else
                        {
                            parsing_results.field_values.Add(node.InnerHtml);
                        }
                    }

                    // Return the Results
                    parsing_results.result_type = FieldParsingResults.ResultType.MultipleMatches;
                }
                else
                {
                    // Add the First Node's Contents
                    if (this.include_tag_in_output == true)
                    {
                        // Single-value mode takes the first node in document order and ignores the
                        // rest.
                        parsing_results.field_values.Add(nodes[0].OuterHtml);
                    }
                    else
                    {
                        parsing_results.field_values.Add(nodes[0].InnerHtml);
                    }

                    // Return the Results
                    parsing_results.result_type = FieldParsingResults.ResultType.SingleMatch;
                }
            }
            catch (Exception ex)
            {
                parsing_results.result_type = FieldParsingResults.ResultType.Error;
                parsing_results.error_message = ex.Message;
            }
            return parsing_results;
        }

        /// <summary>
        /// AngleSharp parses the source as a full HTML document. OuterHtml here is AngleSharp's
        /// serialization of the element, not a slice of the source text.
        /// </summary>
        private FieldParsingResults ParseUsingCss(string source_text)
        {
            // Initialize
            FieldParsingResults parsing_results = new FieldParsingResults();

            // Try Method
            try
            {
                // Load HTML
                var parser = new HtmlParser();
                var doc = parser.ParseDocument(source_text);

                var nodes = doc.QuerySelectorAll(this.css_selector);

                // Sanity Check
                if (nodes == null || nodes.Count() == 0)
                {
                    parsing_results.result_type = FieldParsingResults.ResultType.NoMatches;
                    return parsing_results;
                }

                // Return Multiple Results
                if (this.has_multiple_values == true)
                {
                    foreach (IElement node in nodes)
                    {
                        // Add the Node's Contents
                        if (this.include_tag_in_output == true)
                        {
                            parsing_results.field_values.Add(node.OuterHtml);
                        }
                        else
                        {
                            parsing_results.field_values.Add(node.InnerHtml);
                        }
                    }

                    // Return the Results
                    parsing_results.result_type = FieldParsingResults.ResultType.MultipleMatches;
                }
                else
                {
                    // Add the First Node's Contents
                    if (this.include_tag_in_output == true)
                    {
                        parsing_results.field_values.Add(nodes[0].OuterHtml);
                    }
                    else
                    {
                        parsing_results.field_values.Add(nodes[0].InnerHtml);
                    }

                    // Return the Results
                    parsing_results.result_type = FieldParsingResults.ResultType.SingleMatch;
                }
            }
            catch (Exception ex)
            {
                parsing_results.result_type = FieldParsingResults.ResultType.Error;
                parsing_results.error_message = ex.Message;
            }
            return parsing_results;
        }

        /// <summary>
        /// Passes every node when the tag pattern is blank or its flag is off; otherwise it tests
        /// only the node's opening tag.
        /// </summary>
        private bool is_node_to_add(HtmlNode node)
        {
            try
            {
                // Determine Thresholds

                if (this.tag_regular_expression.Trim().Length == 0 || this.is_enabled_tag_regular_expression == false)
                {
                    return true;
                }

                // Regular Expression Matching
                string this_tag_html = Regex.Match(node.OuterHtml, @"^(.*?)>").Value;
                // The opening tag is the text up to the first '>', for example "<a href="x">" from
                // "<a href="x">go</a>". Without Singleline, . does not cross a newline, so if the
                // first line holds no '>' the match fails, Value is "" and the pattern is tested
                // against the empty string.
                return Regex.IsMatch(this_tag_html, this.tag_regular_expression);
            }
            catch
            {
                // Rethrown so that a bad pattern reaches the caller's catch and becomes an Error
                // result.
                throw;
            }
        }

        /// <summary>
        /// Passes every node when the contents pattern is blank or disabled. Otherwise any
        /// substring match in InnerHtml qualifies, so ^ and $ are needed to require the whole
        /// content.
        /// </summary>
        private bool is_content_to_add(HtmlNode node)
        {
            try
            {
                // Determine Thresholds
                if (this.tag_contents_regular_expression.Trim().Length == 0 || this.is_enabled_tag_contents_regular_expression == false)
                {
                    return true;
                }

                // Regular Expression Matching
                return Regex.IsMatch(node.InnerHtml, this.tag_contents_regular_expression);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Compiles the expression, attaches a fresh HtmlXsltContext so custom function calls can
        /// resolve, and yields the HtmlNode under each navigator of the resulting node set. As an
        /// iterator, its body, including the null check and the compilation, runs only when
        /// enumeration starts. An expression that yields a string, number or boolean is not an
        /// XPathNodeIterator, so nothing is yielded.
        /// </summary>
        public IEnumerable<HtmlNode> SelectNodes(HtmlNodeNavigator navigator, string xpath)
        {
            if (navigator == null)
                throw new ArgumentNullException("navigator");

            var expr = navigator.Compile(xpath);
            expr.SetContext(new HtmlXsltContext());

            var iterator = navigator.Evaluate(expr) as XPathNodeIterator;
            if (iterator != null)
            {
                while (iterator.MoveNext())
                {
                    // Items that are not HtmlNodeNavigator, or that have no current node, are
                    // skipped.
                    HtmlNodeNavigator nav = iterator.Current as HtmlNodeNavigator;

                    if (nav != null && nav.CurrentNode != null)
                    {
                        yield return nav.CurrentNode;
                    }
                }
            }
        }
        #endregion

        #region XPath-customFunctions

        /// <summary>
        /// XsltContext that loads custom functions to use with HTML documents
        /// </summary>
        public class HtmlXsltContext : XsltContext
        {
            /// <summary>
            /// Create a new instance of HtmlXsltContext
            /// </summary>
            public HtmlXsltContext()
                : base(new NameTable())
            {
            }

            /// <summary>
            /// Compares the document order of two nodes.
            /// </summary>
            /// <param name="baseUri">Base Uri for node 1</param>
            /// <param name="nextbaseUri">Base Uri for node 2</param>
            public override int CompareDocument(string baseUri, string nextbaseUri)
            {
                // Unsupported; any call ends in NotSupportedException.
                throw new NotSupportedException();
            }

            /// <summary>
            /// Returns a value that indicates whether white space nodes should be preserved.
            /// </summary>
            public override bool PreserveWhitespace(XPathNavigator node)
            {
                // Unsupported, even though the Whitespace property below reports true.
                throw new NotSupportedException();
            }

            /// <summary>
            /// Method to be implemented by the creator of the XsltContext
            /// </summary>
            /// <param name="prefix">Function prefix</param>
            /// <param name="name">Function name</param>
            /// <param name="ArgTypes">Function arguments</param>
            protected virtual IXsltContextFunction CreateHtmlXsltFunction(string prefix, string name, XPathResultType[] ArgTypes)
            {
                // GetBuiltIn matches on the local name only, and the prefix and argument types are
                // passed along but not used to choose the function.
                return HtmlXsltFunction.GetBuiltIn(this, prefix, name, ArgTypes);
            }

            /// <summary>
            /// Resolves the specified function.
            /// </summary>
            /// <returns>The XsltFuntion to be called.</returns>
            /// <param name="prefix">Prefix.</param>
            /// <param name="name">Name.</param>
            /// <param name="ArgTypes">Argument types.</param>
            public override IXsltContextFunction ResolveFunction(string prefix, string name, XPathResultType[] ArgTypes)
            {
                // Goes through the protected virtual factory, so a subclass can add functions by
                // overriding CreateHtmlXsltFunction.
                return CreateHtmlXsltFunction(prefix, name, ArgTypes);
            }

            /// <summary>
            /// Resolves the specified variable.
            /// </summary>
            /// <returns>The variable.</returns>
            /// <param name="prefix">Prefix.</param>
            /// <param name="name">Name.</param>
            public override IXsltContextVariable ResolveVariable(string prefix, string name)
            {
                // Variables are not supported, so resolving a variable such as $x fails with
                // NotSupportedException.
                throw new NotSupportedException();
            }

            /// <summary>
            /// Gets a value that determines whether white space nodes should be preserved.
            /// </summary>
            public override bool Whitespace
            {
                get { return true; }
            }
        }

        /// <summary>
        /// Abstract class for an HTML function to be used in an XPath expression.
        /// </summary>
        public abstract class HtmlXsltFunction : IXsltContextFunction
        {
            #region Constructor

            /// <summary>
            /// Initialize the function object with context information.
            /// </summary>
            protected HtmlXsltFunction(HtmlXsltContext context, string prefix, string name, XPathResultType[] argTypes)
            {
                // Stores the values unchanged; the three shown subclasses pass null for both the
                // prefix and the argument types.
                this.Context = context;
                this.Prefix = prefix;
                this.Name = name;
                this.ArgTypes = argTypes;
            }

            #endregion //Constructor

            #region Public Properties

            /// <summary>
            /// Gets the HtmlXsltContext object that created the object.
            /// </summary>
            public HtmlXsltContext Context { get; private set; }

            /// <summary>
            /// Gets the prefix. Prefix value can be for HTML specific methods.
            /// </summary>
            public string Prefix { get; private set; }

            /// <summary>
            /// Gets the name. Name of the function.
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Gets the argument types.
            /// </summary>
            public XPathResultType[] ArgTypes { get; private set; }

            #endregion

            #region Virtual Methods

            /// <summary>
            /// Returns the max number of arguments the function takes.
            /// </summary>
            public virtual int Maxargs
            {
                // Defaults to Minargs, so unless a subclass overrides either property the minimum
                // and maximum are both one.
                get { return this.Minargs; }
            }

            /// <summary>
            /// Get the minimum number of arguments the function requires.
            /// </summary>
            public virtual int Minargs
            {
                get { return 1; }
            }

            /// <summary>
            /// Returns the XPathResultType of the function.
            /// </summary>
            public virtual XPathResultType ReturnType
            {
                // The default is String; StyleContains overrides it with Boolean.
                get { return XPathResultType.String; }
            }

            #endregion //Virtual Methods

            #region Abstract Methods

            /// <summary>
            /// Evaluates the function and returns the results.
            /// </summary>
            public abstract object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext);

            #endregion //Abstract Methods

            #region Public Static Methods

            /// <summary>
            /// Create a new instance of a function object.
            /// </summary>
            /// <param name="context">HtmlXsltContext object requesting the function object.</param>
            /// <param name="prefix">Function prefix</param>
            /// <param name="name">Function name</param>
            /// <param name="argTypes">Function arguments</param>
            public static IXsltContextFunction GetBuiltIn(HtmlXsltContext context, string prefix, string name, XPathResultType[] argTypes)
            {
                // The lookup uses exact, case-sensitive names, and any other name gives null.
                if (name == "has-style")
                {
                    return new StyleContains(context, name);
                }
                else if (name == "lower-case")
                {
                    return new LowerCaser(context, name);
                }
                else if (name == "remove-spaces")
                {
                    return new RemoveSpaces(context, name);
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Convert an object to a string.
            /// </summary>
            /// <param name="argument">Object to convert.</param>
            /// <param name="outer">Value to determine whether the outer or inner Html is necessary.</param>
            /// <param name="separator">Separator to use between multiple nodes.</param>
            public static string ConvertToString(object argument, bool outer, string separator)
            {
                // Sanity Check
                if (argument == null)
                {
                    // A null argument gives null, which LowerCaser and RemoveSpaces turn into "".
                    return null;
                }

                // Is string
                string str = argument as string;
                if (str != null)
                {
                    // Strings are checked before IEnumerable, since a string is also an enumerable
                    // of chars and would otherwise be split up.
                    return str;
                }

                // Is navigator
                var navIter = argument as XPathNodeIterator;
                if (navIter != null)
                {
                    if (!navIter.MoveNext())
                    {
                        // An empty node set gives null, not an empty string.
                        return null;
                    }

                    var stringBldr = new StringBuilder();
                    do
                    {
                        var nav = navIter.Current as HtmlNodeNavigator;
                        if (nav != null && nav.CurrentNode != null)
                        {
                            if (stringBldr.Length > 0 && separator != null)
                                stringBldr.Append(separator);
                            // Only HtmlAgilityPack nodes contribute, and the separator goes only
                            // between appended nodes: two nodes with inner HTML "a" and "b" and
                            // separator "," give "a,b".
                            stringBldr.Append(outer ? nav.CurrentNode.OuterHtml : nav.CurrentNode.InnerHtml);
                        }
                    } while (navIter.MoveNext());

                    return stringBldr.ToString();
                }

                // Is ienumerable
                var enumerable = argument as IEnumerable;
                if (enumerable != null)
                {
                    StringBuilder stringBldr = null;
                    foreach (object item in enumerable)
                    {
                        if (stringBldr == null)
                        {
                            stringBldr = new StringBuilder();
                        }
                        // The separator is added before converting the item, so a null item still
                        // adds one: items "a", null, "b" with separator "," give "a,,b".
                        if (stringBldr.Length > 0 && separator != null)
                            stringBldr.Append(separator);
                        string result = ConvertToString(item, outer, separator);
                        if (result != null)
                            stringBldr.Append(result);
                    }
                    // An empty enumerable leaves the builder null, so null is returned.
                    return stringBldr == null ? null : stringBldr.ToString();
                }

                // Not supported
                return string.Format("{0}", argument);
            }

            #endregion

            #region XpathFunctions
            /// <summary>
            /// Implements the lower-case function to lower an entire string using XPath expressions.
            /// </summary>
            public class LowerCaser : HtmlXsltFunction
            {
                #region Constructor

                public LowerCaser(HtmlXsltContext context, string name)
                    : base(context, null, name, null)
                {
                }

                #endregion // Constructor

                #region Public Properties

                /// <summary>
                /// Gets the XPathResultType.
                /// </summary>
                public override XPathResultType ReturnType
                {
                    get { return XPathResultType.String; }
                }

                /// <summary>
                /// Gets the minimum number of arguments
                /// </summary>
                public override int Minargs
                {
                    get { return 1; }
                }

                #endregion //Public Properties

                #region Public Methods

                /// <summary>
                /// Returns the first argument as lower-case text.
                /// </summary>
                public override object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext)
                {
                    if (args.Length < 1)
                    {
                        // With no arguments it returns the boolean false rather than a string.
                        return false;
                    }

                    // Node sets are converted using inner HTML: a node <b>AbC</b> gives "abc", and
                    // an empty node set gives "".
                    return (ConvertToString(args[0], false, null) ?? "").ToLower();
                }
                #endregion //Public Methods
            }

            /// <summary>
            /// Implements the remove-spaces function to strip spaces from a string using XPath expressions.
            /// </summary>
            public class RemoveSpaces : HtmlXsltFunction
            {
                #region Constructor

                public RemoveSpaces(HtmlXsltContext context, string name)
                    : base(context, null, name, null)
                {
                }

                #endregion // Constructor

                #region Public Properties

                /// <summary>
                /// Gets the XPathResultType.
                /// </summary>
                public override XPathResultType ReturnType
                {
                    get { return XPathResultType.String; }
                }

                /// <summary>
                /// Gets the minimum number of arguments
                /// </summary>
                public override int Minargs
                {
                    get { return 1; }
                }

                #endregion //Public Properties

                #region Public Methods

                /// <summary>
                /// Returns the first argument with all spaces removed.
                /// </summary>
                public override object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext)
                {
                    if (args.Length < 1)
                    {
                        return false;
                    }

                    // Only U+0020 spaces are removed; tabs and line breaks stay.
                    return (ConvertToString(args[0], false, null) ?? "").Replace(" ", "");
                }
                #endregion //Public Methods
            }

            /// <summary>
            /// Implements a has-style function for XPath that checks if a style exists for an element.
            /// </summary>            
            public class StyleContains : HtmlXsltFunction
            {
                #region Constructor
                /// <summary>
                /// Creates a new has-style function object
                /// </summary>
                /// <param name="context">XsltContext object</param>
                /// <param name="name">Function name</param>
                public StyleContains(HtmlXsltContext context, string name)
                    : base(context, null, name, null)
                {
                }
                #endregion //Constructor

                #region Public Methods
                /// <summary>
                /// Gets the XPathResultType. This function returns a boolean.
                /// </summary>
                public override XPathResultType ReturnType
                {
                    // Boolean, unlike the other two functions, so its result can act as a
                    // predicate test.
                    get { return XPathResultType.Boolean; }
                }

                /// <summary>
                /// Get the minimum number of arguments the function requires.
                /// </summary>
                public override int Minargs
                {
                    get { return 1; }
                }

                /// <summary>
                /// Returns the max number of arguments the function takes.
                /// </summary>
                public override int Maxargs
                {
                    get { return 3; }
                }

                /// <summary>
                /// Evaluates the function and returns the results.
                /// </summary>
                public override object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext)
                {
                    // Needs three arguments. The first is not read; the second is the style name
                    // and the third the value.
                    if (args.Length < 3)
                    {
                        return false;
                    }

                    try
                    {
                        // The OuterXml of the context node includes its descendants, so a matching
                        // style on any child also counts.
                        string whole_html = docContext.OuterXml;
                        string value = ConvertToString(args[1], false, null);
                        string value2 = ConvertToString(args[2], false, null);
                        // Both parts are escaped and match literally. Name "color" and value "red"
                        // build color\s*:\s*red, which matches "color: red" and, ignoring case,
                        // "COLOR:Red". Being unanchored, it also matches inside
                        // "background-color:red".
                        string pattern = @"" + Regex.Escape(value) + @"\s*:\s*" + Regex.Escape(value2);
                        bool to_return = Regex.IsMatch(whole_html, pattern, RegexOptions.IgnoreCase);
                        if (to_return == true)
                        {
                            // A match is reported through OutputHandler as a debug message holding
                            // the context node's markup.
                            OutputHandler.SendMessage(whole_html + "\r\n\r\n\r\n" + whole_html, OutputHandler.MessageType.debug);
                        }
                        return to_return;
                    }
                    catch
                    {
                        // Any failure reads as no match, including Regex.Escape on the null that
                        // an empty node set converts to.
                        return false;
                    }
                }
                #endregion //Public Methods
            }
            #endregion //XpathFunctions
        }
        #endregion
    }
    #endregion
}
