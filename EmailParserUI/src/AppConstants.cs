/*
 * Names shared by every copy of the UI that runs on this machine.
 */
namespace EmailParserUI
{
    public static class AppConstants
    {
        /// <summary>
        /// The named mutex that lets only one UI run in a session (App).
        /// </summary>
        public const string MUTEX_NAME = "EmailParserUI_OnlyOneInstance";
    }
}
