/*
 * Moves the email being processed to a folder of the email source it belongs to. The placeholders
 * in destination_folder are filled from the email's fields first, so the folder can depend on a
 * field value. The source's MoveEmailTo does the move itself.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Static;

namespace EmailParserBackend.Actions
{
    /// <summary>
    /// Moves the email being processed to another folder (or label) of the email source it came from.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ActionMoveEmail : Action
    {
        [DataMember]
        public String destination_folder { get; set; } = "";

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.destination_folder == null) this.destination_folder = "";
        }

        protected override bool RunSpecific()
        {
            // The source is looked up by the id stored on the email, and the action fails when
            // that id no longer names an email source.
            EmailSource email_source = Settings.GetItemFromId(EmailProcessor.email_being_processed.associated_email_source_id) as EmailSource;
            if (email_source == null) throw new Exception("The email source of this email doesn't exist any more");

            string folder = ReplacePlaceHoldersWithFieldValues(this.destination_folder, EmailProcessor.email_being_processed.fields);
            OutputHandler.SendMessage("Moving the email to: " + folder, OutputHandler.MessageType.general);
            email_source.MoveEmailTo(EmailProcessor.email_being_processed, folder);
            return true;
        }

        public override List<String> ActionGetAddedFields()
        {
            return new List<String>();
        }

        public override void ClearCachedPropertiesSpecific()
        {
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
        }
    }
}
