/*
 * Web pages that the action panels open in the browser: the product's help and the IFTTT and
 * Zapier pages where the user finds or creates what those actions need.
 */
namespace EmailParserUI.Utils
{
    public static class WEBSITE_LINKS
    {
        public const string API_REFERENCE_EXAMPLE_RUN_JAVASCRIPT = "https://vendor.example/help/ApiReferenceRunJavaScript";
        public const string SERVICE_WEBHOOK_KEY_INFO = "https://vendor.example/help/WebhookKey";
        public const string IFTTT_LOGIN = "https://ifttt.com/login";
        public const string IFTTT_ACCOUNT = "https://ifttt.com/settings";
        public const string IFTTT_NEW = "https://ifttt.com/create";
        public const string IFTTT_SETTINGS_WEBHOOKS = "https://ifttt.com/maker_webhooks/settings";
        public const string SERVICE_ZAPIER_LOGIN = "https://zapier.com/app/login";
    }
}
