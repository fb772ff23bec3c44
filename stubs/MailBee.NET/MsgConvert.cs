// Stand-in for the MailBee.NET mail library (not served by any registry), written from the backend's calls.
// Outlook .msg files to messages and back, through MsgKit.
using System.IO;
using MailBee.Mime;
using MimeKit;

namespace MailBee.Outlook
{
    public class MsgConvert
    {
        public MailMessage MsgToMailMessage(string msgPath)
        {
            var eml = new MemoryStream();
            using (FileStream msg = File.OpenRead(msgPath))
                MsgKit.Converter.ConvertMsgToEml(msg, eml);
            eml.Position = 0;
            return new MailMessage(MimeMessage.Load(eml));
        }

        public void EmlToMsg(string emlPath, string msgPath)
        {
            MsgKit.Converter.ConvertEmlToMsg(emlPath, msgPath);
        }
    }
}
