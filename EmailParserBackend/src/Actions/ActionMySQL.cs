/*
 * Runs one configured MySQL statement for the email being processed. RunSpecific fills
 * placeholders in the server, user, password and database settings from the email's fields, and
 * rejects a blank server, database or user by logging an error and returning false. It then builds
 * a connection string and rewrites placeholders in the statement into numbered @data parameters,
 * including file contents sent as bytes. A statement containing select has its result columns
 * copied into the email's fields; any other statement runs as a non-query. ActionGetAddedFields
 * guesses the resulting field names from the statement text so earlier checks can count them as
 * set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using MySql.Data.MySqlClient;
using EmailParserBackend.Static;

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionMySQL : Action
    {
        [DataMember]
        public string server_address { get; set; } = "";
        [DataMember]
        public string user_name { get; set; } = "";
        [DataMember]
        public string password { get; set; } = "";
        [DataMember]
        public string database_name { get; set; } = "";
        [DataMember]
        public string sql_sentence { get; set; } = "";
        /// <summary>
        /// When true the connection uses port 3306 and server_port is not read; when false
        /// server_port is used as it is, including its default of 0.
        /// </summary>
        [DataMember]
        public bool use_default_port { get; set; } = true;
        [DataMember]
        public Int32 server_port { get; set; } = 0;
        [IgnoreDataMember]
        [XmlIgnore]
        private MySqlConnection connection;

        public ActionMySQL()
        {

        }

        [IgnoreDataMember]
        [XmlIgnore]
        private int sql_param_counter;

        /// <summary>
        /// Deserialized settings can arrive null; each string is reset to empty so the Length
        /// checks in RunSpecific do not throw. The bool and port are value types and need no reset.
        /// </summary>
        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.server_address == null)
            {
                this.server_address = "";
            }
            if (this.user_name == null)
            {
                this.user_name = "";
            }
            if (this.password == null)
            {
                this.password = "";
            }
            if (this.database_name == null)
            {
                this.database_name = "";
            }
            if (this.sql_sentence == null)
            {
                this.sql_sentence = "";
            }
            if (this.server_address == null)
            {
                this.server_address = "";
            }
        }

        protected override bool RunSpecific()
        {
            string actual_server_address = ReplacePlaceHoldersWithFieldValues(this.server_address, EmailProcessor.email_being_processed.fields);
            string actual_user_name = ReplacePlaceHoldersWithFieldValues(this.user_name, EmailProcessor.email_being_processed.fields);
            string actual_password = ReplacePlaceHoldersWithFieldValues(this.password, EmailProcessor.email_being_processed.fields);
            string actual_database_name = ReplacePlaceHoldersWithFieldValues(this.database_name, EmailProcessor.email_being_processed.fields);

            // The checks run on substituted values, so a template whose placeholders resolve to
            // nothing fails here. These cases log an error and return false instead of throwing,
            // and an empty password is allowed.
            if (actual_server_address.Length == 0)
            {
                OutputHandler.SendMessage($"No server address specified for MySQL action.", OutputHandler.MessageType.error);
                return false;
            }
            if (actual_database_name.Length == 0)
            {
                OutputHandler.SendMessage($"No database name specified for MySQL action.", OutputHandler.MessageType.error);
                return false;
            }
            if (actual_user_name.Length == 0)
            {
                OutputHandler.SendMessage($"No username specified for MySQL action.", OutputHandler.MessageType.error);
                return false;
            }
            OutputHandler.SendMessage($"Attempting to connect to databsae server at {actual_server_address}...", OutputHandler.MessageType.general);

            // Example: server db1 with the default port, database shop, user app and password pw
            // gives Server=db1;Port=3306;Database=shop;Uid=app;Pwd=pw; with each value placed as
            // it resolved.
            string server_address_port = $"Server={actual_server_address};Port={(this.use_default_port ? 3306 : this.server_port)};Database={actual_database_name};Uid={actual_user_name};Pwd={actual_password};";
            // The using block disposes the connection when the block ends, whether it returns or
            // throws.
            using (this.connection = new MySqlConnection())
            {
                try
                {
                    this.connection.ConnectionString = server_address_port;
                    this.connection.Open();

                    OutputHandler.SendMessage($"Connected to database.", OutputHandler.MessageType.general);
                    MySqlCommand sqlcmd = this.connection.CreateCommand();

                    string s = this.sql_sentence;

                    // Matches {binary!x} or {binary@encoding=e!x}; only x is passed on, and its
                    // resolved value is read as a file path whose bytes become the parameter. It
                    // runs before the literal pattern, whose lazy .*? can cross a closing brace
                    // and would otherwise swallow a binary token up to a later pair of double
                    // quotes.
                    Regex apply_binary_substitutions = new Regex(@"\{binary(@encoding=(?<encoding>.*?))?!(?<field_name>.*?)\}");
                    s = apply_binary_substitutions.Replace(s, match => add_command_parameter_for_binary_field(sqlcmd, match.Groups["field_name"].Value, EmailProcessor.email_being_processed.fields));
                    // Example: {total""decimal} becomes a string parameter holding the resolved
                    // text total; the part after the quotes is matched but not passed on.
                    Regex literal_pat = new Regex(@"\{(?<field_name>.*?)"+"\"\"" + @"(?<literal_data_type>.*?)\}");
                    s = literal_pat.Replace(s, match => add_command_parameter_for_field(sqlcmd, match.Groups["field_name"].Value, EmailProcessor.email_being_processed.fields));
                    // {filename!x} becomes one string parameter whose value is x run through
                    // ReplacePlaceHoldersWithFieldValues.
                    Regex apply_filename_substitutions = new Regex(@"\{filename!(?<field_name>.*?)\}");
                    s = apply_filename_substitutions.Replace(s, match => add_command_parameter_for_field(sqlcmd, match.Groups["field_name"].Value, EmailProcessor.email_being_processed.fields));
                    // every other placeholder, alone or inside quoted text, goes in as a parameter too, so a field value is never read as SQL
                    Regex placeholder_pat = new Regex(@"'(?:[^'\\]|''|\\.)*'|""(?:[^""\\]|""""|\\.)*""|\[\#[A-Za-z0-9\-\s_\""\'\.]+\#\]");
                    // Matches a whole single- or double-quoted literal, in which the quote may be
                    // doubled or backslash-escaped, or a bare [#name#] token. Bare tokens become
                    // parameters, and literals without [# stay as written. A literal containing [#
                    // is swapped, quotes included, for one parameter holding its inner text. Only
                    // doubled quotes are collapsed first, so a backslash sequence such as \' stays
                    // two characters in the value.
                    s = placeholder_pat.Replace(s, match =>
                    {
                        string quote = match.Value.Substring(0, 1);
                        if (quote == "[")
                            return add_command_parameter_for_field(sqlcmd, match.Value, EmailProcessor.email_being_processed.fields);
                        if (!match.Value.Contains("[#"))
                            return match.Value;
                        return add_command_parameter_for_field(sqlcmd, match.Value.Substring(1, match.Value.Length - 2).Replace(quote + quote, quote), EmailProcessor.email_being_processed.fields);
                    });


                    // Placeholder forms none of the patterns matched are filled in here as plain
                    // text; the inserted @data names pass through this step as well.
                    s = ReplacePlaceHoldersWithFieldValues(s, EmailProcessor.email_being_processed.fields);
                    sqlcmd.CommandText = s;

                    OutputHandler.SendMessage($"Executing SQL statement...", OutputHandler.MessageType.general);

                    // The log shows the template with values substituted as text, not the
                    // parameterized command; past 2000 characters only the first 2000 are printed,
                    // followed by the marker.
                    string statement_to_print = ReplacePlaceHoldersWithFieldValues(this.sql_sentence, EmailProcessor.email_being_processed.fields);
                    if (statement_to_print.Length < 2001)
                    {
                        // prevent opening all messages window from being polluted if the contents of files were inserted literally into the value
                        OutputHandler.SendMessage(statement_to_print, OutputHandler.MessageType.general);

                    }
                    else
                    {
                        OutputHandler.SendMessage(statement_to_print.Substring(0, 2000) + " [TRUNCATED]", OutputHandler.MessageType.general);
                    }

                    // The word select anywhere in the template, in any case, picks the reader
                    // path, so statements that merely contain it are read as queries.
                    if (contains(this.sql_sentence, "select", StringComparison.OrdinalIgnoreCase))
                    {
                        // CloseConnection closes the connection along with the reader, and the
                        // using block disposes it afterwards.
                        var reader = sqlcmd.ExecuteReader(CommandBehavior.CloseConnection);
                        if (!reader.HasRows)
                        {
                            OutputHandler.SendMessage("", OutputHandler.MessageType.general);
                            OutputHandler.SendMessage($"No rows returned by select statement.", OutputHandler.MessageType.general);

                        }
                        else
                        {
                            // row_count only picks the wording: exactly 1 row gives the single-row
                            // message, and 3 rows give Returning 3 result rows.
                            uint row_count = 0;
                            // Each cell is added under its column name for every row. Each email
                            // field named like a column is then replaced with what was gathered
                            // for that column, and other fields are left alone.
                            FieldValueList result = new FieldValueList();
                            while (reader.Read())
                            {
                                row_count++;
                                for (var i = 0; i < reader.FieldCount; i++)
                                {
                                    string name = reader.GetName(i);
                                    string value = reader.GetValue(i).ToString();
                                    result.AddValue(name, value);
                                }
                            }
                            foreach(string key in result.GetFieldNames())
                            {
                                EmailProcessor.email_being_processed.fields.SetValues(key, result.GetValues(key));
                            }

                            OutputHandler.SendMessage("", OutputHandler.MessageType.general);

                            if (row_count == 1)
                            {
                                OutputHandler.SendMessage($"Returning one result row and setting values in fields with the corresponding column name.", OutputHandler.MessageType.general);
                            }
                            else
                            {
                                OutputHandler.SendMessage($"Returning {row_count} result rows, last row stored in fields.", OutputHandler.MessageType.general);
                            }

                            OutputHandler.SendMessage($"Setting fields to corresponding result column values:", OutputHandler.MessageType.general);
                            OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, result, email_to_show: EmailProcessor.email_being_processed); // the value we want is on the table, not the main text section of the message.

                        }
                    }
                    else
                    {
                        // The affected-row count is taken but not reported; nothing is logged for
                        // a non-query.
                        int result = sqlcmd.ExecuteNonQuery();
                    }
                    // Returning from inside the try still runs the finally block and then the
                    // using disposal.
                    return true;
                }
                catch (Exception e)
                {
                    // Callers receive a plain Exception carrying just the original message,
                    // without the original type or stack trace.
                    throw new Exception(e.Message);

                }
                finally
                {
                    // A failure while closing is swallowed so it cannot replace an exception
                    // already leaving the try block.
                    try
                    {
                        this.connection.Close();                
                    } 
                    catch
                    {
                    }
                }
            }
        }

        bool contains(string source, string toCheck, StringComparison comp)
        {
            return source.IndexOf(toCheck, comp) >= 0;
        }

        /// <summary>
        /// Gives field names for checks that run before execution; no database is contacted.
        /// </summary>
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
            int end_select_index = this.sql_sentence.IndexOf("from", StringComparison.OrdinalIgnoreCase);
            if (end_select_index >=0 && start_select_index >= 0 && end_select_index > start_select_index+6)
            {
                // Example: SELECT DISTINCT `id`, MAX(price) FROM items splits on spaces, commas,
                // parentheses and both accent marks into DISTINCT, id, MAX and price; DISTINCT and
                // MAX are excluded, leaving id and price.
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

            return fields_that_will_be_added.Distinct().ToList();
        }

        /// <summary>
        /// Reads the whole file named by the resolved field value into memory. A missing or
        /// unreadable file throws here, and the catch in RunSpecific turns that into a plain
        /// Exception.
        /// </summary>
        private string add_command_parameter_for_binary_field(MySqlCommand sqlcmd, string field_name, FieldValueList fields)
        {
            string parameter_name = "@data" + (this.sql_param_counter++).ToString();
            string value = ReplacePlaceHoldersWithFieldValues(field_name, fields);
            // the field value is the path of the file whose contents are sent as binary
            sqlcmd.Parameters.AddWithValue(parameter_name, File.ReadAllBytes(value));
            return parameter_name;
        }

        private string add_command_parameter_for_field(MySqlCommand sqlcmd, string field_name, FieldValueList fields)
        {
            // The resolved text always goes in as a string through AddWithValue, whatever the
            // column type.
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
