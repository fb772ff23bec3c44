/*
 * Stand-in for the mshtml interop assembly, through which the UI reaches the page shown in its
 * browser control; no registry serves it and the browser engine is not rebuilt. It declares only
 * the document and element members that the email viewer calls: find the page's head, add a
 * script element to it and add a style sheet.
 */
namespace mshtml
{
    public interface IHTMLElement
    {
    }

    public interface IHTMLElement2
    {
        IHTMLElement insertAdjacentElement(string where, IHTMLElement insertedElement);
    }

    public interface IHTMLScriptElement : IHTMLElement
    {
        string type { get; set; }

        string text { get; set; }
    }

    public interface IHTMLElementCollection
    {
        object item(object index);
    }

    public interface DispHTMLStyleSheet
    {
        string cssText { get; set; }
    }

    public interface HTMLDocument
    {
        IHTMLElementCollection getElementsByTagName(string tagName);

        IHTMLElement createElement(string tagName);

        DispHTMLStyleSheet createStyleSheet(string href, int index);
    }
}
