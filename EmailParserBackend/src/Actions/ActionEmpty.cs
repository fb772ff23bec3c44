/*
 * An action that only logs a fixed message and reports success, so the actions linked after it can
 * run under the success and unconditional run conditions. It adds no fields and has no members to
 * fix or state to clear.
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

#pragma warning disable CS1591

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionEmpty : Action
    {
        public ActionEmpty()
        {

        }

        protected override bool RunSpecific()
        {
            OutputHandler.SendMessage("Nothing to do in this empty action.", OutputHandler.MessageType.general, null, null, null, -1, "", false);


            return true;
        }
        public override List<string> ActionGetAddedFields()
        {
            return new List<string>();
        }

        protected override void CheckAndFixNullPropertiesSpecific()
        {

        }

        public override void ClearCachedPropertiesSpecific()
        {

        }

        public override void ClearStateBetweenEmailsSpecific()
        {

        }
    }
}
