/*
 * Enumerates OAuth service kinds, each pinned to an explicit integer value.
 */
namespace EmailParserBackend
{
    public enum OAuthServiceType
    {
        GMail = 0,
        GoogleSheets = 1,
        MicrosoftGraph = 2,
        Other = 3
    }
}
