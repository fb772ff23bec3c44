/*
 * Runs the child actions once per value of chosen multi-value fields. The named fields are moved
 * out of the current email's field list, and the run count is the largest number of values among
 * them. On each pass only that pass's single value for every such field is put back before
 * RunChildActions is called, and afterwards those fields are moved out again. After the loop the
 * original multi-value lists are added back. A failing child run is logged and the loop goes on,
 * while a thread abort is passed on.
 */
using EmailParserBackend.Static;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Runtime.Serialization;

using System.Threading;


namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionRepeat : Action
    {
        #region Properties

        /// <summary>
        /// Names of the fields to iterate on, matched exactly against field names. An empty list
        /// makes RunSpecific throw.
        /// </summary>
        [DataMember]
        public List<string> iterate_on_these_fields { get; set; }

        #endregion Properties

        #region Constructor / Destructor

        public ActionRepeat()
        {
        }

        #endregion Constructor / Destructor

        #region Private Methods

        /// <summary>
        /// Moves each named field out of field_value_list into a new list. The values are copied
        /// over and the field is removed from the source, so the caller's list is changed.
        /// </summary>
        private FieldValueList FieldsWithMultipleValues(FieldValueList field_value_list, List<string> iterate_on_these_fields)
        {
            FieldValueList return_value = new FieldValueList();

            foreach (string field_to_iterate_on in iterate_on_these_fields)
            {
                return_value.AddValues(field_to_iterate_on, field_value_list.GetValues(field_to_iterate_on));
                field_value_list.RemoveField(field_to_iterate_on);
            }
            return return_value;
        }

        /// <summary>
        /// Returns the largest value count among the named fields present in the split-off list.
        /// For A with 3 values and B with 1 it returns 3; when none are present it returns 0, so
        /// the loop in RunSpecific does not run.
        /// </summary>
        private int GetHowManyTimesToRunTheProgramAgain(FieldValueList fields_with_multiple_values, List<string> iterate_on_these_fields)
        {
            int howManyTimesToRunTheProgramAgain = 0;
            List<string> all_fields_in_email_processed = fields_with_multiple_values.GetFieldNames();

            foreach (string subject_in_regex_from_pattern in iterate_on_these_fields)
            {
                // Field names are compared with string.Equals, so the match is exact and
                // case-sensitive.
                if (all_fields_in_email_processed.Exists(delegate (string str) { return str.Equals(subject_in_regex_from_pattern); }))
                {
                    int how_many_values = fields_with_multiple_values.GetValues(subject_in_regex_from_pattern).Count();

                    if (how_many_values > howManyTimesToRunTheProgramAgain)
                        howManyTimesToRunTheProgramAgain = how_many_values;
                }
            }

            return howManyTimesToRunTheProgramAgain;
        }

        /// <summary>
        /// Builds a list holding one value per field for pass i, which counts from 1.
        /// </summary>
        private FieldValueList GetAFieldValueListWithOnlyOneValueForEachField(FieldValueList fields_with_multiple_values, int i)
        {
            FieldValueList i_th_value_only = new FieldValueList();

            foreach (string field_to_iterate_on in fields_with_multiple_values.GetFieldNames())
            {
                string value_to_add;
                var field_values = fields_with_multiple_values.GetValues(field_to_iterate_on);

                if (i <= field_values.Count())
                {
                    value_to_add = field_values[(i - 1)]; //lists are indexed 0 based, but I am guessing windows users are not so wont to use an array that starts from 0, therefore, I decremented it for them.
                }
                else
                {
                    // A field with fewer values than i keeps repeating its last one: with
                    // A=[a1,a2,a3] and B=[b1], pass 3 gives A=a3 and B=b1.
                    value_to_add = field_values.Last(); //avoid index out of bounds exceptions and instead return the last value
                }

                i_th_value_only.AddValue(field_to_iterate_on, value_to_add);
            }
            return i_th_value_only;
        }

        #endregion Private Methods

        #region Overriden Methods

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.iterate_on_these_fields == null)
            {
                this.iterate_on_these_fields = new List<string>();
            }
        }

        protected override bool RunSpecific()
        {
            // CheckAndFixNullPropertiesSpecific turns null into an empty list, but an empty list
            // cannot drive any iteration, so it is rejected here.
            if (this.iterate_on_these_fields == null || this.iterate_on_these_fields.Count == 0)
            {
                throw new Exception("You need to pass some values to the Iterate On parameter for the Repeat action");
            }

            //Split off the fields that have multiple values into a seperate field value list object. Remove these fields from the original field value list object
            FieldValueList fields_with_multiple_values = FieldsWithMultipleValues(EmailProcessor.email_being_processed.fields, this.iterate_on_these_fields);

            //How many times to rerun the program
            int how_many_times_to_run_the_program_again = GetHowManyTimesToRunTheProgramAgain(fields_with_multiple_values, this.iterate_on_these_fields);

            //Iterating on values and running child actions with the one single value of that field
            for (int i = 1; i <= how_many_times_to_run_the_program_again; i++)
            {
                FieldValueList iTH_value_from_all_fields = GetAFieldValueListWithOnlyOneValueForEachField(fields_with_multiple_values, i);

                OutputHandler.SendMessage("", OutputHandler.MessageType.general);
                OutputHandler.SendMessage("", OutputHandler.MessageType.general);
                OutputHandler.SendMessage("----------------------------------------------Repeat action for the " + i.ToString() + "th time out of a total of " + how_many_times_to_run_the_program_again.ToString(), OutputHandler.MessageType.general);
                OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, iTH_value_from_all_fields, email_to_show: EmailProcessor.email_being_processed);

                try
                {
                    // The iterated fields were moved out beforehand, so the child actions see just
                    // this pass's value for each of them.
                    EmailProcessor.email_being_processed.fields.AddValues(iTH_value_from_all_fields);
                    this.RunChildActions(calling_action_is_succesful: true);
                }
                catch (Exception e)
                {
                    // A thread abort is rethrown so that stopping the processing thread also ends
                    // the loop. Any other failure is only logged, and the next pass runs.
                    if (e.GetType() == typeof(ThreadAbortException))
                        throw e;
                    else
                    {
                        // When the exception wraps another, the wrapped exception's message is
                        // shown instead of the outer one.
                        if (e.InnerException != null)
                        {
                            OutputHandler.SendMessage("Child Action On Iteration Failed: " + e.InnerException.Message + ". You may want to make the child of the repeat action a child of the one above, to have it run only once, depending on what you want", OutputHandler.MessageType.error);
                        }
                        else
                        {
                            OutputHandler.SendMessage("Child Action On Iteration Failed: " + e.Message + ". You may want to make the child of the repeat action a child of the one above, to have it run only once, depending on what you want", OutputHandler.MessageType.error);
                        }
                    }
                }
                finally
                {
                    //remove the iTH field so that it is not written to the output file.
                    var blahblah = FieldsWithMultipleValues(EmailProcessor.email_being_processed.fields, this.iterate_on_these_fields);
                }
            }

            //Add back the old fields with multiple values

            EmailProcessor.email_being_processed.fields.AddValues(fields_with_multiple_values);

            // By this point the iterated fields have been restored with all their original values,
            // so later actions see them again.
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

        #endregion Overriden Methods
    }
}
