/*
 * Holds an ordered list of fields and runs them against the email currently held by
 * EmailProcessor. Run clears every field's values, then makes repeated passes until a pass marks
 * no new field as run. In each pass an unrun field reads either a same-named field already on the
 * email or the values of another field in this parser. Named fields that end up with no value get
 * one empty string, the result is reported, and every field's values are copied onto the email. In
 * the item graph the parser sits below the email source or filter it applies to, and above the
 * actions that reference it.
 */
using EmailParserBackend.Actions;
using EmailParserBackend.Static;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using static EmailParserBackend.Static.OutputHandler;

namespace EmailParserBackend.Parsers
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Parsers")]
    public class Parser : Item
    {
        /// <summary>
        /// Set true at the end of Run and reset by ClearStateBetweenEmails; not serialized.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public bool has_been_run;

        public Parser()
        {
            this.fields = new List<Field>();
        }

        /// <summary>
        /// GetDirectAscendants uses the absolute value of this id, so 5 and -5 resolve to the same
        /// item.
        /// </summary>
        [DataMember]
        public int applied_to_emails_from_emailsource_or_filter_id { get; set; }
        
        [DataMember]
        public bool is_field_list_visible { get; set; } = true;

        [DataMember]
        public List<Field> fields { get; set; }

        [DataMember]
        public bool convert_result_to_plain_text { get; set; }

        [DataMember]
        public bool contains_multiple_field_values { get; set; }


        protected override void CheckAndFixNullProperties()
        {
            if (this.fields == null)
            {
                this.fields = new List<Field>();
            }
        }

        /// <summary>
        /// MemberwiseClone is shallow: the copy shares the same fields list and Field objects, so
        /// running one parser changes the other's field values.
        /// </summary>
        public Parser Clone()
        {
            return (Parser)this.MemberwiseClone();
        }

        /// <summary>
        /// EmailProcessor.email_being_processed must be set before Run is called, because it is
        /// dereferenced below before any null check.
        /// </summary>
        public void Run()
        {
            // Reset everything from previous run
            foreach (Field fieldInterface in this.fields)
            {
                Field field = fieldInterface as Field;
                if (field.field_values != null)
                {
                    field.field_values.Clear();
                }
                else
                {
                    field.field_values = new List<string>();
                }
                field.has_been_run = false;
            }

            if(EmailProcessor.email_being_processed.fields == null)
            {
                EmailProcessor.email_being_processed.fields = new FieldValueList();
            }
            
            // Run type -1
            int fields_with_empty_from = this.fields.Count(i => i.name.Trim().Length == 0);
            // Fields whose names are blank after trimming are never parsed; here they are only
            // reported.
            if (fields_with_empty_from == 1)
            {
                ulong seq = Static.OutputHandler.SendMessage("There is one field with an empty field name, that field will thus be left empty.", Static.OutputHandler.MessageType.general);
            }
            else if (fields_with_empty_from > 1)
            {
                ulong seq = Static.OutputHandler.SendMessage("There are several fields with empty field names, those fields will thus be left empty.", Static.OutputHandler.MessageType.general);
            }

            // Run type 0
            int has_been_run_sum;
            // The passes resolve chains of fields in any list order. Take the list [C from B, B
            // from A, A from the email field "body"]: pass 1 runs only A, pass 2 runs B, pass 3
            // runs C, and pass 4 runs nothing, which ends the loop. has_been_run is only ever set
            // false on fields that are already false, so the count only grows and the loop makes
            // at most one pass more than there are fields.
            do
            {
                has_been_run_sum = this.fields.Count(i => i.has_been_run);
                foreach (Field field_to_parse in this.fields.Where(i => i.has_been_run == false && i.name.Trim().Length > 0))
                {
                    // Disabled fields are never marked run; if they are named, they end the run
                    // with a single empty value.
                    if (field_to_parse.enabled == false) continue;

                    if (EmailProcessor.email_being_processed == null || EmailProcessor.email_being_processed.fields == null || EmailProcessor.email_being_processed.fields.ContainsFieldName(field_to_parse.get_field_from) == false)
                    {
                        // The source field must already hold values. Until it does, this field
                        // stays unrun and is retried in the next pass, and it ends empty if its
                        // source never gets values.
                        if (this.fields.Exists(i => (i.name == field_to_parse.get_field_from && i.field_values != null && i.field_values.Count() > 0)) == true)
                        {
                            Field parent_field = this.fields.FirstOrDefault(j => j.name == field_to_parse.get_field_from);
                            if (parent_field != null)
                            {
                                foreach (string text_to_parse in parent_field.field_values)
                                {
                                    FieldParsingResults results = field_to_parse.Parse(text_to_parse);
                                    switch (results.result_type)
                                    {
                                        // A source value with no match still adds an empty entry;
                                        // an error adds none and is logged.
                                        case FieldParsingResults.ResultType.NoMatches:
                                            field_to_parse.field_values.Add("");
                                            break;
                                        case FieldParsingResults.ResultType.SingleMatch:
                                            field_to_parse.field_values.AddRange(results.field_values);
                                            break;
                                        case FieldParsingResults.ResultType.MultipleMatches:
                                            field_to_parse.field_values.AddRange(results.field_values);
                                            break;
                                        case FieldParsingResults.ResultType.Error:
                                            ulong seq = Static.OutputHandler.SendMessage("Error when parsing field \"" + field_to_parse.name + "\": " + results.error_message, Static.OutputHandler.MessageType.error);
                                            break;
                                    }
                                }
                            }
                            field_to_parse.has_been_run = true;
                        }
                        else
                        {
                            field_to_parse.has_been_run = false;
                        }
                    }
                    else
                    {
                        // On this path a NoMatches result adds nothing, and any values returned
                        // along with an error are kept.
                        foreach (string text_to_parse in EmailProcessor.email_being_processed.fields.GetValues(field_to_parse.get_field_from))
                        {
                            FieldParsingResults results = field_to_parse.Parse(text_to_parse);
                            field_to_parse.field_values.AddRange(results.field_values);
                            if (results.result_type == FieldParsingResults.ResultType.Error)
                            {
                                ulong seq = Static.OutputHandler.SendMessage("Parser error in field: " + field_to_parse.name, Static.OutputHandler.MessageType.error);
                                // A multi-line error message is logged as one message per line.
                                foreach (string error_line in results.error_message.Split(new char[] { '\r', '\n' }))
                                {
                                    Static.OutputHandler.SendMessage(error_line, Static.OutputHandler.MessageType.error);
                                }
                            }
                        }
                        field_to_parse.has_been_run = true;
                    }
                }
            } while (this.fields.Count(i => i.has_been_run) > has_been_run_sum);

            // Run type 1
            foreach (Field field_to_parse in this.fields.Where(i => i.field_values.Count == 0 && i.name.Trim().Length > 0))
            {
                // Every named field ends with at least one value, including fields that never ran.
                field_to_parse.field_values.Add("");
            }

            if (this.fields.Where(i => i.name.Trim().Length > 0).Count() > 0)
            {
                Static.OutputHandler.SendMessage("Parser result:", Static.OutputHandler.MessageType.general);
                // The table gets a new FieldValueList filled value by value, separate from the
                // fields' own lists.
                ulong seq_2 = Static.OutputHandler.SendMessage("", Static.OutputHandler.MessageType.table_extracted_fields, CloneFields(this.fields), null, EmailProcessor.email_being_processed);
            }
            else
            {
                ulong seq_3 = Static.OutputHandler.SendMessage("Parser result: no named fields.", Static.OutputHandler.MessageType.general);
            }

            // Copy the field values from parser to email

            // store values
            foreach (Field field in this.fields)
            {
                EmailProcessor.email_being_processed.fields.SetValues(field.name, new List<string>(field.field_values)); // a copy: the field's list is cleared for the next email
            }

            this.has_been_run = true;
        }

        /// <summary>
        /// Adds every field's values in list order, each under its field's name.
        /// </summary>
        FieldValueList CloneFields(List<Field> source)
        {
            FieldValueList ret = new FieldValueList();
            foreach (Field field in this.fields)
            {
                foreach (string val in field.field_values)
                {
                    ret.AddValue(field.name, val);
                }
            }
            return ret;
        }

        public override void ClearCachedProperties()
        {
            foreach (Field field in this.fields)
            {
                field.ClearCachedProperties();
            }
        }

        public override void ClearStateBetweenEmails()
        {
            // Resets the run flags of the parser and of each field; field values are cleared by
            // the next Run.
            this.has_been_run = false;

            foreach (Field field in this.fields)
            {
                field.ClearStateBetweenEmails();
            }
        }

        public override List<Item> GetDirectDescendants()
        {
            // The descendants are the configured actions that list this parser among their direct
            // ascendants.
            List<Item> ret = EmailParserBackend.Static.Settings.actions.Where(i => i.GetDirectAscendants().Exists(j => j.id == this.id)).ToList().Cast<Item>().ToList();
            return ret;
        }

        public override List<Item> GetDirectAscendants()
        {
            List<Item> ret = new List<Item>();
            // An id that matches no item gives an empty list.
            Item applied_from = EmailParserBackend.Static.Settings.GetItemFromId(Math.Abs(this.applied_to_emails_from_emailsource_or_filter_id));
            if (applied_from != null)
            {
                ret.Add(applied_from);
            }
            return ret;
        }
    }
}
