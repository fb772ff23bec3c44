/*
 * The product's website, opened from the running-mode panel.
 */
namespace EmailParserUI.Labels
{
    public static class link
    {
        public const string website = "https://www.vendor.example/";
    }
}
