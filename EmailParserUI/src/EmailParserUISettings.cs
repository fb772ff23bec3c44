/*
 * Help pages that the field panels open in the browser.
 */
namespace EmailParserUI
{
    public static class EmailParserUISettings
    {
        public const string RunMultipleStepParsing = "https://vendor.example/help/MultipleStepParsing";
        public const string MoreInformationAboutTextFilteringAndReplacing = "https://vendor.example/help/TextFilteringAndReplacing";
        public const string GoToUiPathEmailParserFormPage = "https://vendor.example/help/ProfessionalServices";
    }
}
