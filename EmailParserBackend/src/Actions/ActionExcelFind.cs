/*
 * Defines a serialisable action with no settings that does nothing when run: RunSpecific returns
 * true at once, it adds no fields, and its null-fixing, cache-clearing and state-clearing hooks
 * are all empty.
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

#pragma warning disable CS1591

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionExcelFind : Action
    {
        public ActionExcelFind()
        {

        }


        protected override void CheckAndFixNullPropertiesSpecific()
        {
        }

        protected override bool RunSpecific()
        {
            return true;
        }
        /// <summary>
        /// Returns an empty list, so no fields become available to later actions.
        /// </summary>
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
