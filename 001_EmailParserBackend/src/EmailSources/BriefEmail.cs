using System;
using MailBee.Mime;

namespace EmailParserBackend.EmailSources
{
   [Serializable]
   public class BriefEmail
   {
      public string uid;
      public string subject;
      public string from;
      public string to;
      public DateTime sent_date_time;
      public bool is_processed;
      public int email_source_id;
   }
}
