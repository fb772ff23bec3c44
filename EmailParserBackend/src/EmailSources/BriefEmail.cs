/*
 * Holds a short serializable summary of one email: uid, subject, addresses, sent time, processed
 * flag and the id of its email source.
 */
using System;
using System.Runtime.Serialization;
using MailBee.Mime;

namespace EmailParserBackend.EmailSources
{
   [Serializable]
   [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
   public class BriefEmail
   {
      [DataMember] public string uid;
      [DataMember] public string subject;
      [DataMember] public string from;
      [DataMember] public string to;
      [DataMember] public DateTime sent_date_time;
      [DataMember] public bool is_processed;
      [DataMember] public int email_source_id;
   }
}
