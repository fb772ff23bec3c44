/*
 * Saves the current email's attachments to a folder built from a configured path, field
 * placeholders and environment variables. RunSpecific selects attachments with semicolon-separated
 * wildcard patterns and builds each target name through CreateTheNewFileName. It rejects names
 * that would resolve outside the folder, then applies the already-exists policy, with
 * AddConsecutiveNumber supplying free names. Each saved path is added under ATTACHMENT_NAME to the
 * fields of the static EmailProcessor.email_being_processed so later actions can use it, and a
 * table of the saved names is sent to OutputHandler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using MailBee.Mime;
using System.Text.RegularExpressions;

using p=EmailParserBackend.Static;


namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContractAttribute]
    public class ActionAttachmentSaver : Action
    {
        /// <summary>
        /// Chooses how CreateTheNewFileName builds the name: the following-name, appending and
        /// prepending modes use save_attachment_as_text after placeholder replacement, while the
        /// date mode reads the received-date field.
        /// </summary>
        public enum SaveAttachmentAs { the_original_file_name, the_following_file_name, the_original_file_name_apppending_this_text, the_original_file_name_appending_email_date_and_time, the_original_file_name_prepending_this_text }


        [DataMemberAttribute]
        public SaveAttachmentAs save_attachment_as { get; set; }
        [DataMemberAttribute]
        public string save_attachment_as_text { get; set; }

        public enum IfAlreadyExists { overwrite, add_consecutive_number, keep_existing_file }
        [DataMemberAttribute]
        public IfAlreadyExists if_already_exists { get; set; }
         
        [DataMemberAttribute]
        public string save_email_attachments_to { get; set; }
        /// <summary>
        /// Semicolon-separated wildcard patterns matched against each attachment file name,
        /// ignoring case; blank means *.*.
        /// </summary>
        [DataMemberAttribute]
        public string attachment_filter { get; set; }


        /// <summary>
        /// Starts with empty strings rather than nulls; CheckAndFixNullPropertiesSpecific restores
        /// the same defaults when deserialization bypasses this constructor.
        /// </summary>
        public ActionAttachmentSaver() 
        {
            save_email_attachments_to = "";
            attachment_filter = "";
            save_attachment_as_text = "";
            save_attachment_as = SaveAttachmentAs.the_original_file_name;
            if_already_exists = IfAlreadyExists.overwrite;
        }
        
       

        protected override bool RunSpecific()
        {
            if (String.IsNullOrWhiteSpace(save_email_attachments_to)==true)
                throw new Exception("Attachment saving path is mandatory");

            // Placeholders are filled from the email's fields before environment variables are
            // expanded, and trailing backslashes are trimmed because exactly one backslash is
            // appended whenever a file path is built below.
            string dir = Environment.ExpandEnvironmentVariables(ReplacePlaceHoldersWithFieldValues(save_email_attachments_to, p.EmailProcessor.email_being_processed.fields)).TrimEnd(new char[] { '\\' });

            // se crea la carpeta en la que se van a guardar los attachments
            if (System.IO.Directory.Exists(dir) != true)
            {
                // The folder is created before attachments are examined, so it exists even when
                // the email has nothing to save.
                System.IO.DirectoryInfo d = System.IO.Directory.CreateDirectory(dir);
            }

            if (p.EmailProcessor.email_being_processed.mailbee_email.Attachments.Count == 0)
            {
                p.OutputHandler.SendMessage("Este email no tiene adjuntos que guardar", p.OutputHandler.MessageType.general, null);
            }
            else
            {
                // se leen solo los attachments que cumplen el filtro, saltándose los repes.
                string sfile_filter;
                // A blank filter becomes *.*, whose regex ^.*\..*$ needs a literal dot, so
                // attachment names without a dot are not selected.
                if (String.IsNullOrWhiteSpace(this.attachment_filter) == true)
                { sfile_filter = "*.*"; }
                else
                { sfile_filter = attachment_filter; }

                List<Attachment> attachment_filetered_collection = new List<Attachment>();
                // Every pattern is tried against every attachment; the Exists check keeps an
                // attachment matching several patterns, e.g. report.pdf with *.pdf;r*, from being
                // listed twice.
                foreach (string fil in sfile_filter.Split(new char [] {';'}, StringSplitOptions.RemoveEmptyEntries))
                {
                    Regex file_filter = new Regex(WildcardToRegexPattern(fil), RegexOptions.IgnoreCase);

                    foreach (Attachment att in p.EmailProcessor.email_being_processed.mailbee_email.Attachments)
                    {
                        if (!attachment_filetered_collection.Exists(J => J == att))
                        {
                            if (file_filter.IsMatch(att.Filename))
                            {
                                attachment_filetered_collection.Add(att);
                            }
                        }
                    }
                }

                if (attachment_filetered_collection.Count == 0)
                {
                    p.OutputHandler.SendMessage("Este email no tiene adjuntos que cumplan el filtro: " + this.attachment_filter, p.OutputHandler.MessageType.general, null);
                    return true;
                }     

                // se guardan los attachments en el directorio que se ha designado
                FieldValueList saved_attachment_field = new FieldValueList();
                string full_dir = Path.GetFullPath(dir + @"\");

                foreach (Attachment att in attachment_filetered_collection)
                {
                    // se crea un string con el path para saber cómo se guarda el archivo
                    string the_new_file_name = CreateTheNewFileName(att.Filename, save_attachment_as, save_attachment_as_text);
                    string path_final = dir + @"\" + the_new_file_name;

                    // A name such as '..' resolves to the parent folder and fails the folder
                    // comparison, and an empty name leaves no file name after the appended
                    // backslash; both are reported and skipped.
                    string full_path_final = Path.GetFullPath(path_final);
                    if (!string.Equals(Path.GetDirectoryName(full_path_final) + Path.DirectorySeparatorChar, full_dir, StringComparison.OrdinalIgnoreCase) || String.IsNullOrEmpty(Path.GetFileName(full_path_final)))
                    {
                        p.OutputHandler.SendMessage("El nombre de archivo " + the_new_file_name + " no es válido. No se guarda.", p.OutputHandler.MessageType.general, null);
                        continue;
                    }
            
    
                    // se comprueba si el fichero existe o no y en función si esta marcado sobreescribir ficheros o no en las preferencias se sobreescibe y se continua
                    if (File.Exists(path_final))
                    {
                        // Overwrite falls through to the save, keep_existing_file skips to the
                        // next attachment, and add_consecutive_number swaps in a free path and
                        // refreshes the logged name from it.
                        switch(if_already_exists)
                        {
                            case IfAlreadyExists.overwrite:
                                 break;

                            case IfAlreadyExists.keep_existing_file:                               
                                p.OutputHandler.SendMessage("El archivo "+the_new_file_name+" ya existe. No sobreescribe.", p.OutputHandler.MessageType.general, null);
                               continue;

                            case IfAlreadyExists.add_consecutive_number:
                                path_final = AddConsecutiveNumber(path_final);
                                the_new_file_name = Path.GetFileName(path_final);
                                break;
                        }
                    }

                    // Ordinal comparison, so a name changed only by removed characters or case is
                    // logged with its new form.
                    if (the_new_file_name.Equals(att.Filename))
                    {
                        p.OutputHandler.SendMessage("Se guarda el archivo adjunto " + att.Filename , p.OutputHandler.MessageType.general, null);
                    }
                    else
                    {
                        p.OutputHandler.SendMessage("Se guarda el archivo adjunto " + att.Filename + " como " + the_new_file_name, p.OutputHandler.MessageType.general, null);
                    }
                    

                    // se guarda el fichero y se introducen los datos en el Context y los Fields para poder usarlos en un mensaje posterior
                    bool es = att.Save(path_final, true);

                    // The saved path goes into the email's shared fields for later actions and
                    // into saved_attachment_field, which only feeds the table printed after the
                    // loop.
                    p.EmailProcessor.email_being_processed.fields.AddValue("ATTACHMENT_NAME", att.SavedAs);
                    saved_attachment_field.AddValue("ATTACHMENT_NAME", att.SavedAs);

                }

                // Se muestra mediante output que se han guardado las variables
                if (saved_attachment_field.GetFieldNames().Count > 0)
                {
                    p.OutputHandler.SendMessage("",p.OutputHandler.MessageType.general, null);
                    p.OutputHandler.SendMessage("Lista de archivos guardados:" , p.OutputHandler.MessageType.general, null);
                    // The table lists only files saved in this run, not ATTACHMENT_NAME values
                    // already present in the email's fields.
                    p.OutputHandler.SendMessage("", p.OutputHandler.MessageType.table_extracted_fields, saved_attachment_field, null, p.EmailProcessor.email_being_processed);
                }
            }
            return true;
        }

        /// <summary>
        /// Regex.Escape keeps literal characters, then escaped * and ? become .* and .; e.g. *.pdf
        /// gives ^.*\.pdf$, matching Invoice.PDF under IgnoreCase but not Invoice.pdf.bak.
        /// </summary>
        private string WildcardToRegexPattern(string wildcardPattern)
        {
            var pattern = "^" + Regex.Escape(wildcardPattern).
                            Replace(@"\*", ".*").
                            Replace(@"\?", ".") +
                            @"$";
            return pattern;
        }

        /// <summary>
        /// Inserts (n) before the extension until the path is free: if report.pdf and report(1).pdf
        /// exist, the first pass gives report(1).pdf and the second turns (1).pdf into (2).pdf,
        /// returning report(2).pdf. Without an extension the number goes at the end.
        /// </summary>
        private string AddConsecutiveNumber (string filename)
        {
            string s_extension = Path.GetExtension(filename);
            int nidfichero = 0;

            while (File.Exists(filename))
            {
                if (nidfichero == 0)
                {
                    string base_name = filename.Substring(0, filename.Length - s_extension.Length);
                    filename = base_name + "(" + ++nidfichero + ")" + s_extension;
                }
                else
                {
                    // From the second pass on, the path already ends in (n) plus extension, so
                    // only that number is bumped.
                    filename = filename.Replace("(" + nidfichero + ")" + s_extension, "(" + ++nidfichero + ")" + s_extension);
                }
            }

            return filename;
        }

        /// <summary>
        /// Builds one attachment's target name for the chosen mode, then strips path separators,
        /// wildcard, quote and pipe characters and all whitespace.
        /// </summary>
        private string CreateTheNewFileName (string orig_filename, SaveAttachmentAs saveattachmentas, string savettachmentastext)
        {
            string new_filename;
            switch (saveattachmentas)
            {
                case SaveAttachmentAs.the_original_file_name:
                    new_filename = orig_filename;
                    break;

                case SaveAttachmentAs.the_following_file_name:
                    // The whole name comes from the text, so an extension survives only if the
                    // text supplies one.
                    new_filename = ReplacePlaceHoldersWithFieldValues(savettachmentastext, p.EmailProcessor.email_being_processed.fields);
                    break;

                case SaveAttachmentAs.the_original_file_name_appending_email_date_and_time:
                    string orig_filename_nosuffix = Path.GetFileNameWithoutExtension(orig_filename);
                    string s_extension = Path.GetExtension(orig_filename);
                    // Dashes, colons and backslashes are removed from the date text; the joining
                    // space and any spaces in the date are later dropped by the whitespace filter,
                    // so the digits end up attached directly to the base name.
                    string s_datetime = p.EmailProcessor.email_being_processed.fields.GetValue(EmailSources.Email.default_filter_field_name_of_received_date_time).Replace("-", "").Replace(":", "").Replace(@"\", "");

                    new_filename = orig_filename_nosuffix + " " + s_datetime + s_extension;
                    break;

                case SaveAttachmentAs.the_original_file_name_apppending_this_text:
                    string f_nosuffix = Path.GetFileNameWithoutExtension(orig_filename);
                    string f_extension = Path.GetExtension(orig_filename);
                    string s_textoapendar = ReplacePlaceHoldersWithFieldValues(savettachmentastext, p.EmailProcessor.email_being_processed.fields);

                    // E.g. report.pdf with text _v2 becomes report_v2.pdf.
                    new_filename = f_nosuffix + s_textoapendar + f_extension;
                    break;

                case SaveAttachmentAs.the_original_file_name_prepending_this_text:
                    string f_nosuffix2 = Path.GetFileNameWithoutExtension(orig_filename);
                    string f_extension2 = Path.GetExtension(orig_filename);
                    string s_textopreapendar = ReplacePlaceHoldersWithFieldValues(savettachmentastext, p.EmailProcessor.email_being_processed.fields);

                    new_filename = s_textopreapendar + f_nosuffix2 + f_extension2;
                    break;

                // Undefined mode values return the original name without the filtering below.
                default: return orig_filename;
            }

            // eliminamos saltos de línea, tabuladores y otros caracteres inválidos para el filename
            Regex badchars = new Regex(@"[\\\/:*?""<>|\s]");
            // E.g. 'my file.pdf' becomes 'myfile.pdf'; a name made only of these characters
            // becomes empty and RunSpecific then skips it.
            new_filename = badchars.Replace(new_filename, "");

            return new_filename;
        }

        public override List<String> ActionGetAddedFields()
        {
            return new List<string> { "ATTACHMENT_NAME" };
        }
        /// <summary>
        /// Replaces null strings with the constructor's empty defaults so later string handling
        /// does not meet null.
        /// </summary>
        protected override void CheckAndFixNullPropertiesSpecific() 
        {
            if (save_email_attachments_to == null)
                save_email_attachments_to = "";

            if (attachment_filter == null)
                attachment_filter = "";

            if (save_attachment_as_text == null)
                save_attachment_as_text = "";
        }  

        public override void ClearCachedPropertiesSpecific()
        {

        }
        
        public override void ClearStateBetweenEmailsSpecific()
        {

        }
    }
}
