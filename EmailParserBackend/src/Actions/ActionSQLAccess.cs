/*
 * Registers an SQL action that has no settings to null-check, adds no fields and keeps no cached
 * or per-email state; running it only logs an informational message.
 */
using EmailParserBackend.Static;
using Google.Apis.Auth.OAuth2;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionSQLAccess : Action
    {
        public ActionSQLAccess() 
        {
        }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
        }

        /// <summary>
        /// Reports success to the caller after sending the message; no connection is opened and no
        /// query is run.
        /// </summary>
        protected override bool RunSpecific()
        {
            OutputHandler.SendMessage("This action is only available in the commercial version of the Email Parser. A free version can be used for 14 days.", OutputHandler.MessageType.general);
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
