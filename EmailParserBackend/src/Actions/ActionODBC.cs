/*
 * Runs one SQL statement against an ODBC data source, named in the settings, for the email being
 * processed. RunSpecific opens a connection by DSN and builds an escaped copy of every field
 * value. It substitutes those copies straight into the statement text, so the statement runs with
 * no parameters. A statement containing select has its result columns copied into the email's
 * fields; any other statement runs as a non-query. ActionGetAddedFields guesses the selected
 * column names so earlier checks can count them as set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EmailParserBackend.Static;

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionODBC : Action
    {
        /// <summary>
        /// Placed after DSN= exactly as written, without placeholder substitution; an empty value
        /// throws before any connection attempt.
        /// </summary>
        [DataMember]
        public string odbc_dsn { get; set; } = "";

        [DataMember]
        public string sql_statement { get; set; } = "";

        [IgnoreDataMember]
        [XmlIgnore]
        private OdbcConnection current_odbc_connection;

        public ActionODBC()
        {
        }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            // nothing added
        }

        protected override bool RunSpecific()
        {
            if (this.odbc_dsn.Length == 0)
            {
                throw new Exception("Missing ODBC DSN.");
            }

            OutputHandler.SendMessage("Connecting to ODBC data source...", OutputHandler.MessageType.general);
            // The connection string holds only the data source name, e.g. DSN=Sales.
            this.current_odbc_connection = new OdbcConnection($"DSN={this.odbc_dsn}");
            try
            {
                this.current_odbc_connection.Open();
            }
            catch (Exception ex)
            {
                // One driver-manager message is replaced by a longer hint; any other failure is
                // rethrown unchanged with its stack trace.
                if (ex.Message.Contains("Data source name not found and no default driver specified"))
                {
                    throw new Exception($"Data source name not found and no default driver specified. This can also happen if you are trying to connect to a Data Department where you need to use the Test Data Department address (like mystore.dmtest.datadna.com rather than mystore.datadna.com).");
                }
                throw;
            }

            // escape characters in the field values before they are placed in the SQL statement
            FieldValueList escaped_fields = new FieldValueList();
            // The escaped values go into a separate list, so the email's own fields keep their
            // values. Backslashes are doubled first so the ones added for | and " are not doubled
            // again. Then | becomes \|, ' becomes '' and " becomes \". Example: O'Neil "x" becomes
            // O''Neil \"x\", and C:\a becomes C:\\a.
            foreach (string key in EmailProcessor.email_being_processed.fields.GetFieldNames())
            {
                List<string> new_field_values = new List<string>();
                foreach (string original_value in EmailProcessor.email_being_processed.fields.GetValues(key))
                {
                    string new_value;
                    new_value = original_value.Replace("\\", "\\\\");
                    new_value = new_value.Replace("|", "\\|");
                    new_value = new_value.Replace("'", "''");
                    new_value = new_value.Replace("\"", "\\\"");
                    new_field_values.Add(new_value);
                }
                escaped_fields.SetValues(key, new_field_values);
            }

            // replace the placeholders
            string statement = ReplacePlaceHoldersWithFieldValues(sql_statement, escaped_fields);

            OutputHandler.SendMessage("Executing SQL statement...", OutputHandler.MessageType.general);

            OdbcCommand command = new OdbcCommand();
            command.CommandText = statement;
            command.Connection = this.current_odbc_connection;

            // Here the logged text is exactly what runs. Under 1000 characters it prints whole;
            // otherwise it prints the first 999 characters plus the marker.
            if (statement.Length < 1000)
            {
                OutputHandler.SendMessage(statement, OutputHandler.MessageType.general);
            }
            else
            {
                OutputHandler.SendMessage(statement.Substring(0, 999) + " (truncated)", OutputHandler.MessageType.general);
            }            

            OdbcDataReader reader = null;
            try
            {
            // The test looks at the template, not the substituted text, so a select that only
            // arrives through a field value does not switch paths.
            if (contains(this.sql_statement, "select", StringComparison.OrdinalIgnoreCase))
            {
                // CloseConnection makes closing the reader close the connection too.
                reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                if (!reader.HasRows)
                {
                    OutputHandler.SendMessage("No rows returned by select statement.", OutputHandler.MessageType.general);
                }
                else
                {
                    // Each cell is added under its column name for every row, then each email
                    // field named like a column is replaced with what was gathered for it.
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
                        EmailProcessor.email_being_processed.fields.SetValues(key, result.GetValues(key));
                    }

                    OutputHandler.SendMessage("Setting fields to corresponding result column values:", OutputHandler.MessageType.general);
                    OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, result, email_to_show: EmailProcessor.email_being_processed); // the value we want is on the table, not the main text section of the message.

                    // Close is also reached through the reader and again in finally; calling Close
                    // on an already closed ADO.NET connection does nothing further.
                    this.current_odbc_connection.Close();
                }
            }
            else
            {
                int result = command.ExecuteNonQuery();
                // Printed whatever count ExecuteNonQuery returns, including 0.
                OutputHandler.SendMessage("Statement successfully executed.", OutputHandler.MessageType.general);

                this.current_odbc_connection.Close();
            }
            }
            finally
            {
                // reader stays null on the non-query path or when ExecuteReader throws, hence the
                // null-conditional call.
                reader?.Close();
                this.current_odbc_connection.Close();
            }

            return true;
        }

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

            int start_select_index = this.sql_statement.IndexOf("select", StringComparison.OrdinalIgnoreCase);
            int end_select_index = this.sql_statement.IndexOf("from", StringComparison.OrdinalIgnoreCase);
            if (end_select_index >= 0 && start_select_index >= 0 && end_select_index > start_select_index + 6)
            {
                // Example: SELECT COUNT(*) AS n, city FROM t splits into COUNT, *, AS, n and city;
                // COUNT and AS are excluded, so *, n and city are reported.
                string select_statement = this.sql_statement.Substring(start_select_index + 6, end_select_index - start_select_index - 6);
                string[] selects = select_statement.Split(" ,() ´`".ToCharArray());
                string[] exclusions = {"distinct", "top", "count", "case", "end", "when", "then", "sum", "min", "max", "as" };
                foreach (string s in selects)
                {
                    string selected = s.Trim();
                    if (selected.Length > 0)
                    {
                        bool any_match = false;
                        foreach (string exclusion in exclusions)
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

            return fields_that_will_be_added.Distinct().ToList();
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
