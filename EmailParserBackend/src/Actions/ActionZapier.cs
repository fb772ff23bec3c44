using EmailParserBackend.Static;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using MailBee;
using MailBee.SmtpMail;
using MailBee.Mime;
using Newtonsoft.Json;
using System.Text;
using System.Linq;

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionZapier : Action
    {
        public ActionZapier() 
        { 
        }

        [DataMember]
        public String zapier_webhook_url { get; set; }

        [DataMember]
        public List<String> fields_to_send { get; set; }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            //DATA
            if (this.zapier_webhook_url == null) this.zapier_webhook_url = "";
            if (this.fields_to_send == null) this.fields_to_send = new List<string>();
        }

        protected override bool RunSpecific()
        {
            if (String.IsNullOrWhiteSpace(zapier_webhook_url)) throw new Exception("Invalid webhook URL provided");
            if (this.fields_to_send != null) if (this.fields_to_send.Count == 0) throw new Exception("No field names to send provided");

            List<Dictionary<String, String>> rows_to_send = new List<Dictionary<string, string>>();

            //BUILD A LIST OF DICTIONARIES AS COMBINED REQUIREMENTS processed
            ///this allows multiple entries of each field to be sent
            //first calculate maximum number of replications 
            Int32 max_replications = 0;
            foreach (String field_name in this.fields_to_send)
            {
                Int32 repl = EmailProcessor.email_being_processed.fields.GetValues(field_name).Count;

                if (repl > max_replications) max_replications = repl;
            }

            for (Int32 i_replications = 0; i_replications < max_replications; i_replications++) //the number of replications is the max of all
            {
                Dictionary<String, String> nextDictionaryToBeAdded = new Dictionary<string, string>();

                //prepare dictionary for the Zapier webhook call, with this replication
                foreach (String named_field in this.fields_to_send)
                {
                    List<String> next_named_field_values = EmailProcessor.email_being_processed.fields.GetValues(named_field);

                    //while (we still can make replications) just get the next replication for this named field, if we're beyond the replications number available in the email, just put the last replication we have in the email into the other replications we need for correctness
                    if ((i_replications + 1) > next_named_field_values.Count) //take the last one, if replication number exceeds number of fields by the time we get to this one
                    {
                        if (next_named_field_values.Count > 0)
                            nextDictionaryToBeAdded.Add(named_field, next_named_field_values[next_named_field_values.Count - 1]);
                        else //rare case, probably will never happen, but will be needed once we add support for all kinds of named fields, not just those that get populated, e.g. {RECIPIENT} generator which would not have any values since the email does not have a recipient
                            nextDictionaryToBeAdded.Add(named_field, ""); //empty text for this
                    }
                    else
                    {
                        nextDictionaryToBeAdded.Add(named_field, next_named_field_values[i_replications]);
                    }
                }

                rows_to_send.Add(nextDictionaryToBeAdded);
            }

            using (HttpClient httpClient = new HttpClient())
            {
                //Define the desired request headers
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                //Execute the HTTP call, once for each of the rows - rows_to_send
                foreach (Dictionary<String, String> row_to_send in rows_to_send)
                {
                    OutputHandler.SendMessage("Calling Zapier webhook: " + zapier_webhook_url, OutputHandler.MessageType.general);
                    OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, ConvertDictToFieldValueListZapier(row_to_send), null, EmailProcessor.email_being_processed, -1);
                    OutputHandler.SendMessage("Sent to Zapier with webhook: ", OutputHandler.MessageType.general, null, null, null, -1, "", true);

                    using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, new Uri(zapier_webhook_url)))
                    {
                        string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(row_to_send);

                        OutputHandler.SendMessage(jsonString, OutputHandler.MessageType.debug);

                        request.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");

                        using (HttpResponseMessage response = httpClient.SendAsync(request).Result)
                        {
                            if (!response.IsSuccessStatusCode)
                            {
                                throw new Exception("Zapier webhook could not be called, reason provided: " + response.StatusCode.ToString());
                            }
                        }
                    }
                }
            }

            return true;
        }

        FieldValueList ConvertDictToFieldValueListZapier(Dictionary<String, String> Dict)
        {
            FieldValueList fvl = new FieldValueList();

            foreach (KeyValuePair<String, String> kvp in Dict)
            {
                fvl.AddValue(kvp.Key, kvp.Value);
            }

            return fvl;
        }

        public override List<String> ActionGetAddedFields()
        {
            return new List<String>();
        }

        public override void ClearCachedPropertiesSpecific()
        {
            //NOOPE
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
            //NOOPE
        }
    }
}
