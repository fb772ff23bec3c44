/*
 * Deletes the email being processed from the email source it came from. RunSpecific logs the
 * email's uid field and finds the source item through Settings.GetItemFromId using the email's
 * associated source id. It then calls that source's DeleteEmail with the uid.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization;
using EmailParserBackend.Static;
using MailBee.Mime;
using HtmlAgilityPack;
using AngleSharp;
using AngleSharp.Html.Parser;
using Microsoft.Win32;
using System.Xml.Serialization;
using MailBee.SmtpMail;
using MailBee;
using MailBee.Outlook;
using EmailParserBackend.EmailSources;

#pragma warning disable CS1591

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionEmailDeleter : Action
    {
        public ActionEmailDeleter()
        {

        }


        protected override void CheckAndFixNullPropertiesSpecific()
        {
        }

        protected override bool RunSpecific()
        {
            OutputHandler.SendMessage("Deleting email with remote id " + EmailProcessor.email_being_processed.fields.GetValue(ExtractedFieldNames.uid), OutputHandler.MessageType.general, null, null, null, -1, "", false);

            Item item = Settings.GetItemFromId(EmailProcessor.email_being_processed.associated_email_source_id);
            // A missing item, or an item that is not an EmailSource, throws before the cast below,
            // which would otherwise yield null.
            if (item == null || !(item is EmailSource))
            {
                throw new Exception("Could not find associated email source");
            }

            (item as EmailSource).DeleteEmail(EmailProcessor.email_being_processed.fields.GetValue(ExtractedFieldNames.uid));

            // Reached only when DeleteEmail returns; failures inside it propagate as exceptions.
            return true;
        }
        public override List<string> ActionGetAddedFields()
        {
            return new List<string>();
        }

        public override void ClearCachedPropertiesSpecific()
        {

        }

        public override void ClearStateBetweenEmailsSpecific()
        {

        }
    }
}
