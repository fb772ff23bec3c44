/*
 * Base class for script-supplied email filters: FilterEmail decides for each message, and Print
 * forwards text to general output.
 */
namespace EmailParserBackend.ScriptingInterface
{
    public abstract class ScriptBasedEmailFilter
    {
        public abstract bool FilterEmail(System.Net.Mail.MailMessage msg);

        public void Print(string message)
        {
            Static.OutputHandler.SendMessage(message, Static.OutputHandler.MessageType.general);
        }
    }
}
