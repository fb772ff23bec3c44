// Placeholder for the Gmail API client library (not served by any registry). The backend names its two
// namespaces in using lines and calls none of their members, so each holds one empty class.
namespace Google.Apis.Gmail.v1
{
    public class GmailService { }
}

namespace Google.Apis.Gmail.v1.Data
{
    public class Message { }
}
