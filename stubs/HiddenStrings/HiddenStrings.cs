// Stand-in for the obfuscator's runtime: A.IS (hidden string literals), A.WS (embedded assembly blocks) and
// StringLookup (the same role under another name); for the UI, A.BJ and A.N (hidden string literals) and A.MU
// (hidden text resources). The hidden data is not in the project, so nothing is
// decoded: each index is answered with a fixed, non-empty token made of letters and digits from the index,
// never with the hidden text, so that Replace, regexes, formats and paths built from it keep working.
using System.IO;

namespace A
{
    public static class IS
    {
        public static string S(int index) => Token.Of(index);
    }

    public static class WS
    {
        // An embedded block is handed back as stored; no such resource exists in this build.
        public static byte[] H(int key, Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }

    public static class BJ
    {
        public static string U(int index) => Token.Of(index);
    }

    public static class N
    {
        public static string jg(int index) => Token.Of(index);
    }

    public static class MU
    {
        public static string injected_javascript_panel_processed_emails => "r" + nameof(injected_javascript_panel_processed_emails);
        public static string injected_css_panel_processed_emails => "r" + nameof(injected_css_panel_processed_emails);
    }

    static class Token
    {
        internal static string Of(int index) => "s" + index;
    }
}

public static class StringLookup
{
    public static string GetString(int index) => A.Token.Of(index);
}
