using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using MailBee.Mime;
using System.Linq;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.ServiceModel.Security;

namespace EmailParserBackend.EmailSources
{
   [Serializable]
   [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
   public class Email
   {
      [XmlIgnore]
      [IgnoreDataMember]
      public MailBee.Mime.MailMessage mailbee_email;

      // the fields that the email filters read; Email(...) stores them under these names
      public const string default_filter_field_name_of_to_email_address = "To";
      public const string default_filter_field_name_of_cc_email_address = "Cc";
      public const string default_filter_field_name_of_from_email_address = "Return_Path";
      public const string default_filter_field_name_of_subject = "Subject";
      public const string default_filter_field_name_of_body_plain_first_200_chars = "SendMailBee_Body_Plain";
      public const string default_filter_field_name_of_received_date_time = "Received_date";

      // all the fields of the email, with the corresponding value table
      [DataMember]
      public FieldValueList fields = new FieldValueList();

      [IgnoreDataMember]
      [XmlIgnore]
      public int associated_email_source_id = -1;

      /// <summary>
      /// This constructor is used for the serializers. Should not be used by the programmer as is a default constructor for XML serializtion
      /// </summary>
      public Email()
      {
         fields = new FieldValueList();
         associated_email_source_id = -1;
      }

      public Email(MailBee.Mime.MailMessage downloaded_message, string uid, EmailSource es)
      {
         fields = new FieldValueList();
         associated_email_source_id = es.id;

         if (downloaded_message.BodyPlainText.Length == 0)
         {
            bool result = downloaded_message.MakePlainBodyFromHtmlBody();
         }

         if (downloaded_message.BodyHtmlText.Length == 0)
         {
            // fix strings according to those gotchas:
            //   * the underline is encoded twice
            //   * the new lines are not encoded
            downloaded_message.BodyHtmlText = (System.Net.WebUtility.HtmlEncode(downloaded_message.BodyPlainText)).Replace("&amp;#95;", "&#95;").Replace("\r\n", "<br>").Replace("\n", "<br>"); // http://www.freeformatter.com/html-escape.html#before-output   
         }

         fields.SetValue("Message_ID", uid); // explicit definition to avoid problem with case insensitive index-based handling of email message headers


         // - FROM: = 1 string / address
         fields.SetValue("Return_Path", downloaded_message.From.AsString);

         // - TO: = Multiple strings, each with an address
         List<string> list_of_to = new List<string>();
         foreach (EmailAddress ea in downloaded_message.To)
            list_of_to.Add(ea.AsString);
         fields.SetValues("To", list_of_to);

         // - CC: = Zero Or Multiple strings, each with an addess, BUT if the Count is 0 we return just one empty string
         if (downloaded_message.Cc.Count > 0)
         {
            List<string> list_of_cc = new List<string>();
            foreach (EmailAddress ea in downloaded_message.Cc)
               list_of_cc.Add(ea.AsString);
            fields.SetValues("Cc", list_of_cc);
         }
         else
            fields.SetValue("Cc", ""); // if there are no emails on this field, then return an empty string

         // - BCC: = Zero Or Multiple strings, each with an addess, BUT if the Count is 0 we return just one empty string
         if (downloaded_message.Bcc.Count > 0)
         {
            List<string> list_of_bcc = new List<string>();
            foreach (EmailAddress ea in downloaded_message.Bcc)
               list_of_bcc.Add(ea.AsString);
            fields.SetValues("Bcc", list_of_bcc);
         }
         else
            fields.SetValue("Bcc", ""); // if there are no emails on this field, then return an empty string

         // - SUBJECT: = One string
         fields.SetValue("Subject", downloaded_message.Subject);

         // - PAYLOAD: = One Full String / More than one?
         fields.SetValue("SendMailBee_Body_Plain", downloaded_message.BodyPlainText);
         fields.SetValue("SendMailBee_Body_Html", downloaded_message.BodyHtmlText);

         // - DATE: = One string
         fields.SetValue("Received_date", downloaded_message.Date.ToString("ddd, dd MMM yyyy HH:mm:ss zzz"));

         // - HEADERS: the raw header
         fields.SetValue("Delivered_To", downloaded_message.RawHeader);

         // - ATTACHMENTS
         try
         {
            // Send the attachments
            foreach (MailBee.Mime.Attachment att in downloaded_message.Attachments)
            {
               fields.AddValue("Attachments_filenames", att.Filename);
            }
         }
         catch { }

         this.mailbee_email = downloaded_message;

      }

      public void RemoveNonStandardFields()
      {
         Regex r = new Regex(@"^(To|Bcc|Cc|Corpus_ID|Delivered_To|Message_ID|ProcessedEmailId|Received_date|Return_Path|SendMailBee_Body_Html|SendMailBee_Body_Plain|Subject|Attachments_filenames)$", RegexOptions.IgnoreCase);
         List<string> fields_to_delete = (from s in fields.GetFieldNames() where !r.IsMatch(s) select s).ToList();
         foreach (string f in fields_to_delete)
            fields.RemoveField(f);
      }

      /// <summary>
      /// This is to keep track of changes on the state of the email and save it to the DB.
      /// </summary>
      /// <param name="field_set"></param>
      public void CompareAndUpdateFieldsOnEmail(NameValueCollection field_set)
      {
         foreach (string key in field_set.AllKeys.Where(k => k != null))
            if (!fields.GetValues(key).SequenceEqual(field_set.GetValues(key) ?? new string[0]))
               fields.SetValues(key, (field_set.GetValues(key) ?? new string[0]).ToList());
      }

      private string remove_tags(string i)
      {
         return i.Replace("<span style=\"background-color:chartreuse\">", "")
            .Replace("<span style=\"background-color:red\">", "")
            .Replace("<span style=\"background-color:blue\">", "")
            .Replace("<span style=\"background-color:orange\">", "")
            .Replace("<span style=\"background-color:brown\">", "")
            .Replace("<span style=\"background-color:coral\">", "")
            .Replace("<span style=\"background-color:hotpink\">", "")
            .Replace("</span>", "");
      }
   }
}
