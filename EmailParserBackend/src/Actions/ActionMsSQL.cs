/*
 * Runs one configured SQL Server statement for the email being processed, after filling
 * placeholders in the connection string and the statement from that email's fields. RunSpecific
 * opens a new connection and turns placeholders in the statement into numbered @data parameters
 * through add_command_parameter_for_field. It then logs the substituted statement and either reads
 * the result columns back into the email's fields or runs the statement as a non-query.
 * ActionGetAddedFields predicts, from the statement text alone, which field names a select will
 * produce, so earlier checks can see them. The connection and the parameter counter are instance
 * state used only during a run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using EmailParserBackend.Static;

namespace EmailParserBackend.Actions
{ 
    [Serializable]
    [DataContract]
    public class ActionMsSQL : Action
    {
        /// <summary>
        /// Connection string template; its placeholders are filled from the current email's fields
        /// on every run, before connecting.
        /// </summary>
        [DataMember]
        public string connection_string { get; set; } = "";

        /// <summary>
        /// Statement template; its text is rewritten into parameters in RunSpecific, and the word
        /// select anywhere in it picks the reader path.
        /// </summary>
        [DataMember]
        public string sql_sentence { get; set; } = "";

        [IgnoreDataMember]
        [XmlIgnore]
        private SqlConnection connection;

        public ActionMsSQL()
        {

        }

        [IgnoreDataMember]
        [XmlIgnore]
        int sql_param_counter;

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            // nothing added
        }

        protected override bool RunSpecific()
        {
            string actual_connection_string = ReplacePlaceHoldersWithFieldValues(this.connection_string, EmailParserBackend.Static.EmailProcessor.email_being_processed.fields);

            // Whitespace-only counts as missing, so a template whose placeholders all resolve to
            // blanks throws here before any connection is tried.
            if (actual_connection_string.Trim().Length == 0)
            {
                throw new Exception("Missing connection string.");
            }

            OutputHandler.SendMessage("Connecting to database server as specified in connection string...", OutputHandler.MessageType.general);

            // A new connection is made on each run and kept in the field so the finally block can
            // close it whatever fails after this point.
            this.connection = new SqlConnection();
            this.connection.ConnectionString = actual_connection_string;
            try
            {
            this.connection.Open();

            OutputHandler.SendMessage($"Connected to database.", OutputHandler.MessageType.general);
            SqlCommand sqlcmd = new SqlCommand();

            string s = this.sql_sentence;

            // Matches a brace pair with two double-quote characters inside, e.g. {amount""int};
            // only the text before the quotes (amount) is resolved and sent as a parameter, and
            // the whole brace token is replaced by the parameter name. The lazy .*? can run past a
            // closing brace to reach the next pair of quotes.
            Regex literal_pat = new Regex(@"\{(?<field_name>.*?)" + "\"\"" + @"(?<literal_data_type>.*?)\}");
            s = literal_pat.Replace(s, match => add_command_parameter_for_field(sqlcmd, match.Groups["field_name"].Value, EmailParserBackend.Static.EmailProcessor.email_being_processed.fields));
            // {filename!x} becomes one parameter whose value is x run through
            // ReplacePlaceHoldersWithFieldValues.
            Regex apply_filename_substitutions = new Regex(@"\{filename!(?<field_name>.*?)\}");
            s = apply_filename_substitutions.Replace(s, match => add_command_parameter_for_field(sqlcmd, match.Groups["field_name"].Value, EmailParserBackend.Static.EmailProcessor.email_being_processed.fields));
            // every other placeholder, alone or inside quoted text, goes in as a parameter too, so a field value is never read as SQL
            Regex placeholder_pat = new Regex(@"'(?:[^']|'')*'|\[\#[A-Za-z0-9\-\s_\""\'\.]+\#\]");
            // The pattern matches either a whole single-quoted literal, with doubled '' kept
            // inside it, or a bare [#name#] token. A bare token becomes a parameter, and a literal
            // without [# stays as written. A literal containing [# is replaced, quotes and all, by
            // one parameter holding its inner text with '' collapsed to ' and placeholders
            // resolved, e.g. 'Ref [#id#]' becomes @data0. A parameter name left inside the quotes
            // would be sent as plain text.
            s = placeholder_pat.Replace(s, match =>
            {
                string quote = match.Value.Substring(0, 1);
                if (quote == "[")
                    return add_command_parameter_for_field(sqlcmd, match.Value, EmailParserBackend.Static.EmailProcessor.email_being_processed.fields);
                if (!match.Value.Contains("[#"))
                    return match.Value;
                return add_command_parameter_for_field(sqlcmd, match.Value.Substring(1, match.Value.Length - 2).Replace(quote + quote, quote), EmailParserBackend.Static.EmailProcessor.email_being_processed.fields);
            });

            // Anything the patterns above left in the text, including the inserted @data names,
            // goes through ordinary substitution here, so any placeholder form they did not match
            // is filled in as text.
            s = ReplacePlaceHoldersWithFieldValues(s, EmailParserBackend.Static.EmailProcessor.email_being_processed.fields);
            sqlcmd.Connection = connection;
            sqlcmd.CommandText = s;

            OutputHandler.SendMessage($"Executing SQL statement...", OutputHandler.MessageType.general);

            // The log shows the original template with values filled in as text, not the
            // parameterized command that actually runs. A 2500-character result prints its first
            // 2000 characters plus the marker.
            string statement_to_print = ReplacePlaceHoldersWithFieldValues(this.sql_sentence, EmailParserBackend.Static.EmailProcessor.email_being_processed.fields);
            if (statement_to_print.Length < 2001)
            {
                // prevent opening all messages window from being polluted if the contents of files were inserted literally into the value
                OutputHandler.SendMessage(statement_to_print, OutputHandler.MessageType.general);
            }
            else
            {
                OutputHandler.SendMessage(statement_to_print.Substring(0, 2000) + " [TRUNCATED]", OutputHandler.MessageType.general);
            }

            // Any select in the template, in any case and anywhere, sends it down the reader path,
            // so an INSERT ... SELECT or a column named selected is also read as a query.
            if (contains(this.sql_sentence, "select", StringComparison.OrdinalIgnoreCase))
            {
                // CloseConnection ties the connection to the reader; the finally block closes the
                // connection either way.
                var reader = sqlcmd.ExecuteReader(CommandBehavior.CloseConnection);
                if (!reader.HasRows)
                {
                    OutputHandler.SendMessage($"No rows returned by select statement.", OutputHandler.MessageType.general);
                    
                }
                else
                {
                    // Every cell of every row is added under its column name. Each email field
                    // named like a column is then overwritten with what was gathered for that
                    // column, and fields not named by a column keep their values.
                    FieldValueList result = new FieldValueList();
                    while (reader.Read())
                    {
                        for (var i = 0; i < reader.FieldCount; i++)
                        {
                            string name = reader.GetName(i);
                            string value = reader.GetValue(i).ToString();
                            result.AddValue(name, value);
                        }
                    }
                    foreach (string key in result.GetFieldNames())
                    {
                        EmailParserBackend.Static.EmailProcessor.email_being_processed.fields.SetValues(key, result.GetValues(key));
                    }

                    OutputHandler.SendMessage($"Setting fields to corresponding result column values:", OutputHandler.MessageType.general);
                    OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, result, email_to_show: EmailParserBackend.Static.EmailProcessor.email_being_processed); // the value we want is on the table, not the main text section of the message.

                }
            }
            else
            {
                // The affected-row count picks the message: 1 reports success, more than 1 reports
                // the count, and 0 or -1 (returned for statements that change no rows) log
                // nothing.
                int result = sqlcmd.ExecuteNonQuery();
                if (result == 1)
                {
                    OutputHandler.SendMessage($"Statement successfully executed.", OutputHandler.MessageType.general);
                } else if (result > 1)
                {
                    OutputHandler.SendMessage(result.ToString() + " rows inserted.", OutputHandler.MessageType.general);
                }
            }
            }
            finally
            {
            // Runs even when opening or executing throws, so the exception leaves only after the
            // connection is closed.
            if (this.connection != null)
            {
                this.connection.Close();
            }
            }
            return true;
        }

        /// <summary>
        /// Case-insensitive substring test; it matches inside longer words too.
        /// </summary>
        bool contains(string source, string toCheck, StringComparison comp)
        {
            return source.IndexOf(toCheck, comp) >= 0;
        }

        public override List<string> ActionGetAddedFields()
        {
            List<string> fields_that_will_be_added = new List<string>();

            // this is used for checking that required fields have been set before
            // running (certain actions, like parsing a specific field value or looking
            // thru the email for a list of values, add a specific field; so if
            // these field parsing/extraction actions occur before an action that
            // requires those fields, the program knows the requirement has been
            // satisified). To do that, we need to parse the SQL statement.

            int start_select_index = this.sql_sentence.IndexOf("select", StringComparison.OrdinalIgnoreCase);
            // Both searches take the first occurrence from the start, so the column list is the
            // text between the first select and the first from. At least one character must lie
            // between them, and a from that comes first gives an empty list.
            int end_select_index = this.sql_sentence.IndexOf("from", StringComparison.OrdinalIgnoreCase);
            if (end_select_index >=0 && start_select_index >= 0 && end_select_index > start_select_index+6)
            {
                // Example: SELECT TOP 1 name, count(id) as total FROM t splits into TOP, 1, name,
                // count, id, as, total; TOP, count and as are excluded, leaving 1, name, id and
                // total.
                string select_statement = this.sql_sentence.Substring(start_select_index + 6, end_select_index - start_select_index - 6);
                string[] selects = select_statement.Split(" ,() ´`".ToCharArray());
                string[] exclusions = { "distinct", "top", "count", "case", "end", "when", "then", "sum", "min", "max", "as" };
                foreach(string s in selects)
                {
                    string selected = s.Trim();
                    if (selected.Length>0)
                    {
                        bool any_match = false;
                        foreach(string exclusion in exclusions)
                        {
                            if (selected.Equals(exclusion, StringComparison.OrdinalIgnoreCase))
                            {
                                any_match = true;
                                break;
                            }
                        }
                        if (!any_match)
                        {
                            fields_that_will_be_added.Add(selected);
                        }
                    }

                }
            }

            // Distinct uses the default case-sensitive comparison, so Name and name both stay.
            return fields_that_will_be_added.Distinct().ToList();
        }

        private string add_command_parameter_for_field(SqlCommand sqlcmd, string field_name, FieldValueList fields)
        {
            // Post-increment means the first parameter of a new instance is @data0. The value is
            // always sent as a string through AddWithValue, whatever the column type.
            string parameter_name = "@data" + (this.sql_param_counter++).ToString();
            string value = ReplacePlaceHoldersWithFieldValues(field_name, fields);
            sqlcmd.Parameters.AddWithValue(parameter_name, value);
            return parameter_name;
        }


        public override void ClearCachedPropertiesSpecific()
        {
            // nothing added
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
            // nothing added
        }

    }

}
