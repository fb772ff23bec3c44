/*
 * Holds the whole pipeline configuration (email sources with their filters, parsers with their
 * fields, actions, groups and OAuth credentials) in static lists that every other member reads and
 * mutates. Loading reads plain XML or a zip archive, runs text rewrites that upgrade older formats
 * by version number, deserializes, and then repairs ownership links, duplicate ids and dangling
 * references before saving again if anything changed. Saving serializes the same lists through a
 * temporary file, and export strips client secrets into a zip. The remaining members issue unique
 * ids across all item kinds, look items up by id, and walk the id links between items to build an
 * edge list or to collect the field names available upstream of an item.
 */
using AppResources;
using EmailParserBackend.Actions;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Parsers;
using MailBee;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
namespace EmailParserBackend.Static
{
    public static class Settings
    {
		/// <summary>
		/// Loading replaces these list instances wholesale rather than refilling them, so any
		/// reference to an old list held elsewhere stops reflecting the current settings after a
		/// load.
		/// </summary>
		public static List<EmailSources.EmailSource> email_sources = new List<EmailSources.EmailSource>();
		public static List<Parsers.Parser> parsers = new List<Parsers.Parser>();
		public static List<Actions.Action> actions = new List<Actions.Action>();
		public static List<ItemGroup> groups = new List<ItemGroup>();
		public static List<OAuthStoreElement> oauth_credentials = new List<OAuthStoreElement>();
		/// <summary>
		/// Pairs of issue time and id handed out by GetNewId, so that an id issued but not yet
		/// added to any list is not handed out again within the next minute.
		/// </summary>
		static List<(DateTime, int)> ids_assigned_durante_la_sesion_actual_y_hace_menos_de_un_minuto = new List<(DateTime, int)>();

        //lo hago estatico para que se inicialice una unica vez al arrancar la ap
		static Settings()
        {
			// The static constructor runs once before any member of this class is first used, so
			// the library key is set before any mail conversion below.
			MailBee.Global.LicenseKey = "MAILBEE_LICENSE_KEY_PLACEHOLDER";
		}

        /// <summary>
        /// Builds the path from the roaming application data folder, an EmailParser folder and the
        /// entry assembly's version, so each version keeps its own Settings.xml; the path is
        /// returned whether or not a file was found.
        /// </summary>
        public static string LoadSettingsFromDefaultPath()
        {
			string file_path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\" + Assembly.GetEntryAssembly().GetName().Version?.ToString() + "\\Settings.xml";

            if (!File.Exists(file_path))
            {
				// On a first run of a new version this may copy an older version's settings into
				// the new folder, which is why the existence check is repeated afterwards.
				CreateCurrentVersionSettingsDirAndMoveOlderFiles();
			}
            
            if(!File.Exists(file_path))
            {
                // No settings exist for any known version, so start empty; the OAuth credential
                // list is left as it is.
                email_sources.Clear();
                parsers.Clear();
                actions.Clear();
                groups.Clear();
                return file_path;
            }

			LoadSettingsFromFile(file_path);
            return file_path;
        }

		/// <summary>
		/// Accepts only .xml (read as text) or .epsettings (a zip archive holding a Settings.xml
		/// entry), comparing the extension without regard to case; any other extension or a missing
		/// file throws.
		/// </summary>
		public static void LoadSettingsFromFile(string xml_or_epsettings_file_path)
		{
			try
			{

				//tenemos varios formatos de fichero: XML puro o zip
				if (!File.Exists(xml_or_epsettings_file_path) )
				{
					throw new Exception("No se ha encontrado el fichero " + xml_or_epsettings_file_path + StringLookup.GetString(5316));
				}
				string xml_of_settings = "";
				FileInfo fileinfo = new FileInfo(xml_or_epsettings_file_path);
				if (fileinfo.Extension.Equals(".xml",StringComparison.InvariantCultureIgnoreCase))
				{
					xml_of_settings = File.ReadAllText(xml_or_epsettings_file_path);
				}
				else if(fileinfo.Extension.Equals(".epsettings", StringComparison.InvariantCultureIgnoreCase))
				{
					// If the archive has no Settings.xml entry this yields an empty string, which
					// then fails during deserialization and the exception reaches the caller.
					xml_of_settings = GetSettingsXMLContentsFromEpSettingsFile(xml_or_epsettings_file_path);
				}
				else		//sólo permitimos archivos xml y epsetting
				{
					throw new Exception("El fichero no tiene una extensiones válida [xml, epsettings]");
				}
				LoadSettingsFromXml(xml_of_settings);
			}
			catch (Exception)
            {
                throw;
            }

		}
		/// <summary>
		/// Runs in a fixed order: version detection, text upgrades, deserialization, null list
		/// repair, id and ownership repair, duplicate removal, link validation, and a single save
		/// at the end if any step changed something.
		/// </summary>
		private static void LoadSettingsFromXml(String xml_settings)
        {
            try
            {

                // A file with no recognisable version yields 0, so it gets every upgrade below.
                int number_version = GetXMLNumberVersion(xml_settings);
                bool there_have_been_a_change_requiring_resaving = false;
                // The upgrades chain: 45 or lower gets all three, 46 to 49 get the pre-50 and 52
                // conversions, 50 to 52 only the 52 conversion, and anything newer none. For
                // example version 47 runs ConvertFromPre50ToSupernova and then
                // ConvertFrom52ToSupernova on its output.
                if(number_version <= 45)
                {
					xml_settings = ConvertFrom44or45ToSupernova(xml_settings);
					there_have_been_a_change_requiring_resaving = true;
				}
                if(number_version < 50)
                {
                    //convierte los valores de indentificadores de cadena a enteros...
                    xml_settings = ConvertFromPre50ToSupernova(xml_settings);
                    there_have_been_a_change_requiring_resaving= true;
                }
                if (number_version <= 52)
                {
                    //hubo un error en el bump en algún punto...conviertolos...
					xml_settings = ConvertFrom52ToSupernova(xml_settings);
					there_have_been_a_change_requiring_resaving = true;
				}
                // Without Singleline the pattern matches within one line only, and being greedy it
                // removes from the first opening tag to the last closing tag on that line; a
                // change in length is the cheap test that something was removed.
                string aux = Regex.Replace(xml_settings, "<SimulationItemId>.*</SimulationItemId>", "");
                if(aux.Length != xml_settings.Length)
                {
                    there_have_been_a_change_requiring_resaving = true;
					xml_settings = aux;
                }

				//Start the conversion if there is one of the old handler destination...
				if (xml_settings.IndexOf("<SendToDestinationHandlers>") != -1)
				{
                    // Adds an xsi:type attribute to each old handler element so the serializer
                    // builds them as HandlerAction objects.
                    StringBuilder sb = new StringBuilder(xml_settings);
                    xml_settings = sb.Replace("<SendToDestinationHandlers>", "<SendToDestinationHandlers xsi:type=\"HandlerAction\">").
						Replace("<GetFromDestinationHandlers>", "<GetFromDestinationHandlers xsi:type=\"HandlerAction\">").
						Replace("<CancelDestinationHandlers>", "<CancelDestinationHandlers xsi:type=\"HandlerAction\">").
						Replace("<StartDestinationHandlers>", "<StartDestinationHandlers xsi:type=\"HandlerAction\">").
						Replace("<ErrorDestinationHandlers>", "<ErrorDestinationHandlers xsi:type=\"HandlerAction\">").
						Replace("<SuccessDestinationHandlers>", "<SuccessDestinationHandlers xsi:type=\"HandlerAction\">").
                        ToString();

                }

				//we read it and convert to objects
				SerializableState deserialized_settings = null;
				using (var rdr = new StringReader(xml_settings))
				using (var reader = XmlReader.Create(rdr))
				{
					var serializer = new XmlSerializer(typeof(SerializableState));
					// A single serializer over SerializableState rebuilds every list in one pass.
					deserialized_settings = serializer.Deserialize(reader) as SerializableState;
				}
				email_sources = deserialized_settings.email_sources;
				parsers = deserialized_settings.parsers;
				actions = deserialized_settings.actions;
				groups = deserialized_settings.groups;
				oauth_credentials = deserialized_settings.oauth_credentials;


				// The repair loops below iterate these lists, so a missing list is replaced by an
				// empty one first.
				foreach (var email_source in email_sources)
				{
					if (email_source.email_filters == null)
						email_source.email_filters = new List<EmailSources.EmailFilter>();

				}

				foreach (var parser in parsers)
				{
					if (parser.fields == null)
						parser.fields = new List<Parsers.Field>();
				}

                
				// Because GetNewId reads the lists just assigned above, ids given to fields here
				// never collide with ids already loaded.
				if (number_version < 47)
                {
                    //A veces no se guardan, por retrocompatibilidad,
                    //vamos a hacer eso ahora...
                    foreach (Parser parser in parsers)
                    {
                        foreach (Field field in parser.fields)
                        {
                            if(field.id == 0)
                            {
                                field.id = GetNewId();
								there_have_been_a_change_requiring_resaving = true;
							}
                            if(field.belongs_to_the_parser_id == 0)
                            {
                                field.belongs_to_the_parser_id = parser.id;
								there_have_been_a_change_requiring_resaving = true;
							}
                        }
                    }
                }

				//vamos a comprobar que concuerda la estructura de arbol con los filtros y se cumplen las condiciones paramétricas mínimas
					//que son que cada emailsource y parser tienen group_number correctos
				foreach (var email_source in email_sources)
				{

					// Each filter is forced to point at the source that actually contains it and
					// to share its group number, so the containing list is the single truth for
					// ownership.
					foreach (EmailSources.EmailFilter email_filter in email_source.email_filters)
					{
						if(email_filter.filters_email_from_the_email_source_id != email_source.id)
						{
							email_filter.filters_email_from_the_email_source_id = email_source.id;
							there_have_been_a_change_requiring_resaving = true;
						}
						if (email_filter.group_number != email_source.group_number)
						{
							email_filter.group_number = email_source.group_number;
							there_have_been_a_change_requiring_resaving = true;
						}
					}
				}
				foreach (var parser in parsers)
				{
					// Same rule for fields: the parser that contains a field owns it and sets its
					// group number.
					foreach (Field parser_field in parser.fields)
					{
						if (parser_field.belongs_to_the_parser_id != parser.id)
						{
							parser_field.belongs_to_the_parser_id = parser.id;
							there_have_been_a_change_requiring_resaving = true;
						}
						if (parser_field.group_number != parser.group_number)
						{
							parser_field.group_number = parser.group_number;
							there_have_been_a_change_requiring_resaving = true;
						}
					}

				}

                //FIN...vamos a comprobar que concuerda la estructura de arbol con los filtros...

                //vamos a a ñadir los espacios donde se solicite (<space></space> en lugar del espacio simple...
                foreach (var parser in parsers)
                {
                    foreach(var parser_field in parser.fields)
                    {
                        string aux2;
                        // Turns each stored marker into a real space character in the test input;
                        // a length change is how a replacement is detected.
                        aux2 = parser_field.test_input_text.Replace("<space></space>"," ");
                        if(aux2.Length != parser_field.test_input_text.Length)
                        {
                            parser_field.test_input_text = aux2;
                            there_have_been_a_change_requiring_resaving = true;
                        }

                    }
                        
                }



				//paso extra: comprobar posibles problemas que no hayamos detectado ya...
				//1 items that do not belong to any other item...erase them...
				Dictionary<int, Item> all_items = new Dictionary<int, Item>();
                // Collects every item whose id was already taken by an earlier item; the first
                // holder keeps the id and the dictionary maps it to that holder.
                List<Item> not_associated_items = new List<Item>();

				// Scan order decides who survives a clash: sources and their filters first, then
				// parsers and their fields, then actions. For example an action with id 12 after a
				// parser with id 12 is queued for removal.
				foreach( var email_source in email_sources)
                {
                    if (!all_items.ContainsKey(email_source.id))
                    {
                        all_items.Add(email_source.id, email_source);
                    }else
                    {
                        not_associated_items.Add(email_source);
                    }
                    foreach( var email_filter in email_source.email_filters)
                    {
						if (!all_items.ContainsKey(email_filter.id))
						{
							all_items.Add(email_filter.id, email_filter);
						}
						else
						{
							not_associated_items.Add(email_filter);
						}
                    }
                }
				foreach (var parser_ in parsers)
				{
					if (!all_items.ContainsKey(parser_.id))
					{
						all_items.Add(parser_.id, parser_);
					}
					else
					{
						not_associated_items.Add(parser_);
					}
					foreach (var field_ in parser_.fields)
					{
						if (!all_items.ContainsKey(field_.id))
						{
							all_items.Add(field_.id, field_);
						}
						else
						{
							not_associated_items.Add(field_);
						}
					}

				}
				foreach (var action_ in actions)
				{
					if (!all_items.ContainsKey(action_.id))
					{
						all_items.Add(action_.id, action_);
					}
					else
					{
						not_associated_items.Add(action_);
					}

				}


                // Each queued item is removed from whatever list holds it; a failure on one item
                // is swallowed so the rest still get removed.
                foreach(Item item_ in not_associated_items)
                {
                    try
                    {
                        if(item_ is EmailSource)
                        {
							var my_email_source = (item_ as EmailSource);
							bool result = email_sources.Remove(my_email_source);

						}

                        if( item_ is EmailFilter)
                        {
							EmailFilter my_email_filter = (item_ as EmailFilter);
                            // Filters are found through their source id, which the ownership loop
                            // above already aligned with the containing source.
                            var my_email_source = email_sources.FirstOrDefault(x=>x.id == my_email_filter.filters_email_from_the_email_source_id);
                            if(my_email_source != null)
                            {
								bool remove_filter_from_list = my_email_source.email_filters.Remove(my_email_filter);
							}

                        }

						if (item_ is Parser)
						{
							var my_parser = (item_ as Parser);
							bool remove_filter_from_list = parsers.Remove(my_parser);
						}

						if (item_ is Field)
						{
							var my_field = (item_ as Field);
                            var my_parser = parsers.FirstOrDefault(x=>x.id == my_field.belongs_to_the_parser_id);
                            if (my_parser != null)
                            {
								bool remove_filter_from_list = my_parser.fields.Remove(my_field);
							}
						}

						if (item_ is Actions.Action)
						{
							var my_action = (item_ as Actions.Action);
							bool result = actions.Remove(my_action);

						}

					}
					catch
                    {

                    }

                }
				//2 an email_filter can only point to email_filter that receives from the same email_source
				foreach (EmailSource email_source in email_sources)
                {
					foreach (EmailFilter email_filter in email_source.email_filters)
					{
						// Enumerates a copy of the id list so ids can be removed from the original
						// inside the loop without invalidating the enumerator.
						using (var enumeretor = email_filter.ids_of_additional_filters.ToList().GetEnumerator())
                        {
                            while (enumeretor.MoveNext())
                            {
                                int additional_filter_id = enumeretor.Current;
								// An additional filter id survives only if it exists, names an
								// EmailFilter, and that filter reads from the same email source.
								if (!all_items.ContainsKey(additional_filter_id))
                                {
									//tenemos un identificador erroneo...
									email_filter.ids_of_additional_filters.Remove(additional_filter_id);
									there_have_been_a_change_requiring_resaving = true;
								}else if (!(all_items[additional_filter_id] is EmailFilter))
                                {
									//tenemos un identificador erroneo...se esta apuntando a otra cosa
									email_filter.ids_of_additional_filters.Remove(additional_filter_id);
									there_have_been_a_change_requiring_resaving = true;
								}else if ((all_items[additional_filter_id] as EmailFilter).filters_email_from_the_email_source_id != email_filter.filters_email_from_the_email_source_id)
								{
									//tenemos un identificador erroneo...se esta apuntando a un filtro que filtra la cuenta email distinta...
									email_filter.ids_of_additional_filters.Remove(additional_filter_id);
									there_have_been_a_change_requiring_resaving = true;
								}
							}
						}
					}
				}

                //3an emailparser can point only at an email_filter or email_source
                foreach(var parser_ in parsers)
                {
                    // Zero means unlinked; a non-zero link is kept only if the absolute id exists,
                    // whatever kind of item it names.
                    if (parser_.applied_to_emails_from_emailsource_or_filter_id!=0)
                    {
                        //it should be an id of a one of the email filters...
                        if (!all_items.ContainsKey(Math.Abs(parser_.applied_to_emails_from_emailsource_or_filter_id)))
                        {
                            //incorrect pointing...
                            parser_.applied_to_emails_from_emailsource_or_filter_id = 0;
                            there_have_been_a_change_requiring_resaving = true;
                        }
                    }
                    
                }

				//4 an Action should not point to unexisting items (if it points to a bifurcator it can be a positive or negative id )
				foreach (var action_ in actions)
				{
                    // The sign of this id carries meaning (negative marks the error output in the
                    // relation graph), so the lookup uses its absolute value and the sign is kept.
                    if(action_.apply_to_output_from_id!=0)
                    {
						if (!all_items.ContainsKey(Math.Abs(action_.apply_to_output_from_id)))
						{
							//incorrect pointing...
							action_.apply_to_output_from_id = 0;
							there_have_been_a_change_requiring_resaving = true;
						}
					}
				}

				// Removed duplicates do not set the flag inside the removal loop, so it is set
				// here.
				if(not_associated_items.Count > 0)
                {
                    there_have_been_a_change_requiring_resaving = true;
				}

                if(there_have_been_a_change_requiring_resaving)
                {
                    // Persists the upgraded and repaired settings so the conversions do not have
                    // to run again on the next load.
                    SaveSettings();
                }



            }
            catch (Exception)
            {
                throw;
            }
        }

		/// <summary>
		/// Returns the text of the first entry named Settings.xml (name compared without case) in
		/// the archive, or an empty string when no such entry exists.
		/// </summary>
		public static string GetSettingsXMLContentsFromEpSettingsFile(string file_path)
		{
			using (FileStream fs = new FileStream(file_path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				using (var zip = new ZipArchive(fs, ZipArchiveMode.Read))
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
						if (entry.Name.Equals("Settings.xml", StringComparison.InvariantCultureIgnoreCase))
						{
							using (StreamReader readerx = new StreamReader(entry.Open()))
							{

								try
								{
									string my_xml_text = readerx.ReadToEnd();
									readerx.Close();
									return my_xml_text;
								}
								catch (Exception)
								{
									// A read failure on one entry moves on to any later entry with
									// the same name.
									continue;
								}
							}
						}

				}
				return "";
			}

		}

		/// <summary>
		/// Serializes into Settings.xml.new first and copies it over Settings.xml only after
		/// serialization succeeds, so a failure part way leaves the previous Settings.xml intact.
		/// </summary>
		public static void SaveSettings()
		{
			var directory = Path.GetDirectoryName(@System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\" + Assembly.GetEntryAssembly().GetName().Version?.ToString() + "\\Settings.xml");
			if (!Directory.Exists(directory))
			{
				// The version folder may not exist yet on a first save.
				DirectoryInfo dir = Directory.CreateDirectory(directory);
			}
			FileStream fs = null;
			try
			{
				fs = new FileStream(@System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\" + Assembly.GetEntryAssembly()?.GetName().Version?.ToString() + "\\Settings.xml.new", FileMode.Create);
				// Locks the whole file range for exclusive access while the serializer writes.
				fs.Lock(0, Int64.MaxValue); //try getting exclusive access to the file...(this is in an attempt to improve quality...not to have it corrupt)

				XmlSerializer formatter = new XmlSerializer(typeof(SerializableState));
				SerializableState sss = new SerializableState();
				sss.email_sources = email_sources;
				sss.parsers = parsers;
				sss.actions = actions;
				sss.groups = groups;
				sss.oauth_credentials = oauth_credentials;
				// Stamps the version of the assembly that contains this class, while the folder
				// path uses the entry assembly's version; the two need not be the same.
				sss.config_file_format = Assembly.GetAssembly(typeof(Static.Settings)).GetName().Version.ToString();

				formatter.Serialize(fs, sss);

				fs.Unlock(0, Int64.MaxValue);
				fs.Close();


				File.Copy(@System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\" + Assembly.GetEntryAssembly().GetName().Version?.ToString() + "\\Settings.xml.new", @System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\" + Assembly.GetEntryAssembly().GetName().Version?.ToString() + "\\Settings.xml", true);
				File.Delete(@System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\" + Assembly.GetEntryAssembly().GetName().Version?.ToString() + "\\Settings.xml.new");

			}
			catch (Exception x)
			{
				// Failures are reported through OutputHandler rather than rethrown, so callers
				// such as the load path carry on without knowing the save failed.
				if (fs != null)
				{
					try
					{
						fs.Unlock(0, Int64.MaxValue);
					}
					catch
					{
					}
					fs.Close();
				}
				string error_message = x.Message;
				// Appends up to two levels of inner exception messages, separated by dashes, to
				// the reported text.
				if (x.InnerException != null)
				{
					error_message += " - " + x.InnerException.Message;
					if (x.InnerException.InnerException != null)
					{
						error_message += " - " + x.InnerException.InnerException.Message;

					}
				}
				var out_ = OutputHandler.SendMessage("No se ha podido guardar el fichero de configuración en " + @System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\" + Assembly.GetEntryAssembly()?.GetName().Version?.ToString() + "\\Settings.xml - " + error_message, OutputHandler.MessageType.error);
			}

		}

		/// <summary>
		/// Creates the current version's folder and copies into it the newest Settings.xml found
		/// under an older version's folder; the older file stays in place.
		/// </summary>
		public static void CreateCurrentVersionSettingsDirAndMoveOlderFiles()
		{
			//GetCurrent version String
			var current_version = Assembly.GetEntryAssembly().GetName().Version;
			string file_path_root = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\";
			string file_path = @System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\" + Assembly.GetEntryAssembly().GetName().Version?.ToString();
			if (!Directory.Exists(file_path))
			{
				DirectoryInfo dir = Directory.CreateDirectory(file_path);
			}

			//assume current version...
			List<string> strings_of_older_versions = new List<string>();


			// Walks candidate versions downward from one minor step below the current one, packing
			// major and minor as major*10+minor. For example version 5.3 gives 52, 51, ... 41,
			// producing folder names 5.2, 5.1 ... 4.1, each followed by the same looked-up suffix.
			for (int major_level = current_version.Major * 10 + current_version.Minor - 1; major_level > 40; major_level--)
			{
				strings_of_older_versions.Add((major_level / 10).ToString() + "." + (major_level % 10).ToString() + StringLookup.GetString(16570));
			}

			// Fixed folder names for older layouts are tried only after every generated name.
			strings_of_older_versions.Add(StringLookup.GetString(16579));
			strings_of_older_versions.Add(StringLookup.GetString(16630));
			strings_of_older_versions.Add(StringLookup.GetString(16681));
			strings_of_older_versions.Add(StringLookup.GetString(16744));



			foreach (String version_string in strings_of_older_versions)
			{
				string file_path_version = file_path_root + version_string + "\\Settings.xml";
				if (File.Exists(file_path_version))
				{
					// Copying without overwrite is acceptable because this runs only when the
					// target file is missing; the first match wins, so the newest version found is
					// used.
					File.Copy(file_path_version, file_path + "\\Settings.xml");
					return;
				}
			}
			return;
		}

		/// <summary>
		/// Writes a zip archive holding a single Settings.xml entry, built from the current
		/// in-memory settings with client secrets removed.
		/// </summary>
		public static void SaveConfigToGZippedFile(string destination_file_path)
		{

			string temporary_path = null;
			try
			{


				string my_settings_path = @System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\" + Assembly.GetEntryAssembly().GetName().Version?.ToString() + "\\Settings.xml";

				if (File.Exists(destination_file_path))
				{
					// File.OpenWrite does not truncate an existing file, so an old, longer file
					// would otherwise leave trailing bytes in the archive.
					File.Delete(destination_file_path);
				}
				// Saving first makes the on-disk Settings.xml match the in-memory lists before it
				// is read back for export.
				SaveSettings();
				string secrets_free_xml = File.ReadAllText(my_settings_path);
				// Lazy matching removes each clientSecret element separately, and Singleline lets
				// a value spanning several lines be removed too.
				secrets_free_xml = Regex.Replace(secrets_free_xml, "<clientSecret>.*?</clientSecret>", "", RegexOptions.Singleline);
				temporary_path = Path.GetTempFileName();
                File.WriteAllText(temporary_path, secrets_free_xml);
				using (ZipArchive archive = new ZipArchive(File.OpenWrite(destination_file_path), ZipArchiveMode.Create))
				{
					using (StreamWriter writer = new StreamWriter(archive.CreateEntry("Settings.xml").Open()))
					{
						using(StreamReader myfilereader = new StreamReader(temporary_path))
						{
							writer.Write(myfilereader.ReadToEnd());
						}

					}
				}



			}
			catch (Exception x)
			{
				string error_message = x.Message;
				if (x.InnerException != null)
				{
					error_message += " - " + x.InnerException.Message;
					if (x.InnerException.InnerException != null)
					{
						error_message += " - " + x.InnerException.InnerException.Message;

					}
				}
				// Like SaveSettings, errors are reported rather than thrown, so the caller sees no
				// exception.
				var out_ = OutputHandler.SendMessage("No se ha podido guardar el fichero Config.epsettings: " + error_message, OutputHandler.MessageType.error);

			}
			finally
			{
				// The temporary copy holds settings text, so it is deleted on both success and
				// failure.
				if(!string.IsNullOrEmpty(temporary_path) && File.Exists(temporary_path))
				{
					File.Delete(temporary_path);
				}
			}
		}

		/// <summary>
		/// Returns an id not used by any source, filter, parser, field or action, nor issued in the
		/// last minute.
		/// </summary>
		public static int GetNewId()
		{
			//tenemos que asegurarnos de que el identificador es único, para ello hay algunas consideraciones que hacer:
				//hasta recientemente este código tenia un comportamiento erroneo en cuanto los identificadores estaban basados en los índices,
				//esto hacía que en funcion del orden de guardado/carga de los campos, filtros, etc. estos cambiaban, con lo cual no
				//era determinista...
			HashSet<int> lista_ids = new HashSet<int>();
			// Entries older than one minute are dropped first, so only recent ids still block
			// reuse.
			ids_assigned_durante_la_sesion_actual_y_hace_menos_de_un_minuto.RemoveAll(x => (DateTime.Now - x.Item1) > TimeSpan.FromMinutes(1));
			lista_ids.UnionWith(ids_assigned_durante_la_sesion_actual_y_hace_menos_de_un_minuto.Select(x => x.Item2));

			//este codigo es muy ineficiente pero al fin y al cabo sólo se ejecuta sesionalmente...
            lista_ids.UnionWith(email_sources.Select(x => x.id));
            foreach (EmailSource email_source in email_sources)
            {
                if(email_source.email_filters != null)
                {
					lista_ids.UnionWith(email_source.email_filters.Select(x => x.id));
				}
            }

			lista_ids.UnionWith(parsers.Select(x => x.id));
            foreach(Parser parser in parsers)
            {
                if(parser.fields != null)
                {
					lista_ids.UnionWith(parser.fields.Select(x => x.id));
				}

            }

			lista_ids.UnionWith(actions.Select(x => x.id));


			// With no ids at all the maximum is taken as 0, so the first id issued is 1.
			if (lista_ids.Count == 0)
			{
				lista_ids.Add(0);
			}
			// Normally the result is max+1; for example ids {3, 7, 12} give 13.
			int max_value = lista_ids.Max();

			//vamos a evitar el overflow...
			int new_value;
			// Near the top of the int range it instead scans upward from 1 for the first free id;
			// for example ids {1, 2, 4, 2147483646} give 3.
			if(max_value >= 2147483646)
            {
                int i = 0;
                bool value_already_in_use;
                do
                {
                    i++;
                    value_already_in_use = lista_ids.Contains(i);
				}while (value_already_in_use && i<=(Int32.MaxValue));

                if(i == Int32.MaxValue)
                {
                    throw new Exception("Can't find a valid id that is free!!!");
                }
                new_value = i;
			}
            else
            {
                new_value = max_value + 1;
            }


			// Recording the id here is what keeps two calls made before either item is added to a
			// list from returning the same value.
			ids_assigned_durante_la_sesion_actual_y_hace_menos_de_un_minuto.Add((System.DateTime.Now, new_value));
			return new_value;
		}

		/// <summary>
		/// Searches in a fixed order (sources, filters, parsers, fields, actions) and returns the
		/// first match; the second element is the containing source for a filter or the containing
		/// parser for a field, and null otherwise. An unknown id gives (null, null).
		/// </summary>
		public static Tuple<Item,Item> GetItemAndParentFromId(int id)
		{
			Item item_with_id = null;

			item_with_id = email_sources.FirstOrDefault(x => x.id == id);
			if(item_with_id != null)
            {
				return new Tuple<Item,Item>(item_with_id,null);
			}
            foreach (var email_source in email_sources)
            {
				item_with_id = email_source.email_filters.FirstOrDefault(x => x.id == id);
				if (item_with_id != null)
				{
					return new Tuple<Item, Item>(item_with_id,email_source);
				}

			}
			item_with_id = parsers.FirstOrDefault(x => x.id == id);
			if (item_with_id != null)
			{
				return new Tuple<Item, Item>(item_with_id, null);
			}
			foreach (var parser in parsers)
            {
				item_with_id = parser.fields.FirstOrDefault(x => x.id == id);
				if (item_with_id != null)
				{
					return new Tuple<Item, Item>(item_with_id, parser);
				}

			}
			item_with_id = actions.FirstOrDefault(x => x.id == id);
			if (item_with_id != null)
			{
				return new Tuple<Item, Item>(item_with_id, null);
			}
			return new Tuple<Item,Item>(null,null);
		}
		
		public static Item GetItemFromId(int id)
		{
			return GetItemAndParentFromId(id).Item1;
		}

		/// <summary>
		/// One directed edge of the item graph, from SourceId to TargetId, tagged with the kind of
		/// flow it represents; SourceId may be negative.
		/// </summary>
		public class TuplaEnteros
        {
            public enum TipoRelacion { FlujoNormal = 0, CondicionCorrecta = 1, Error = 2 }
			public int SourceId;
			public int TargetId;
			public TipoRelacion tipo_relacion;

			public TuplaEnteros(int a_param, int b_param, TipoRelacion tipo_relacion_param=TipoRelacion.FlujoNormal)
            {
                SourceId = a_param;
                TargetId = b_param;
                tipo_relacion = tipo_relacion_param;
            }
        }

		/// <summary>
		/// Builds the edge list from the stored links: additional filter to filter, upstream item
		/// to parser, and upstream item to action; ids are copied as stored, including their sign.
		/// </summary>
		public static List<TuplaEnteros> GetGrafoRelacionesElementos()
        {
            List<TuplaEnteros> retval = new List<TuplaEnteros>();

			foreach (EmailSource email_source in email_sources)
			{
				foreach (EmailFilter email_filter in email_source.email_filters)
				{
					foreach (var id_of_additional_filter in email_filter.ids_of_additional_filters)
					{
						// The edge runs from the additional filter to the filter that lists it.
						retval.Add(new TuplaEnteros(id_of_additional_filter, email_filter.id));
					}
				}
			}

			foreach(Parser parser in parsers)
            {
                if(parser.applied_to_emails_from_emailsource_or_filter_id != 0)
                {
					retval.Add(new TuplaEnteros(parser.applied_to_emails_from_emailsource_or_filter_id, parser.id));
				}
            }

			foreach (Actions.Action action_ in actions)
			{
				if (action_.apply_to_output_from_id != 0)
				{
					//se actua sobre la salida de un bifurcador...cambiamos la conducta de la flecha para indicar el tema del éxito o error
					var item_to_process = GetItemFromId(Math.Abs(action_.apply_to_output_from_id));
					if (item_to_process != null)
					{
						// Only an exact ActionBifurcator type gets the success or error labels.
						// For example apply_to_output_from_id = -15 on a bifurcator gives edge
						// (-15, action id, Error), and +15 gives CondicionCorrecta.
						if (item_to_process.GetType() == typeof(ActionBifurcator))
						{
							if(action_.apply_to_output_from_id > 0)
                            {
								retval.Add(new TuplaEnteros(action_.apply_to_output_from_id, action_.id,TuplaEnteros.TipoRelacion.CondicionCorrecta));
							}else
                            {
								retval.Add(new TuplaEnteros(action_.apply_to_output_from_id, action_.id,TuplaEnteros.TipoRelacion.Error));
							}
						}else if (action_.apply_to_output_from_id > 0)
						{
							// For any other upstream item, and for an id that finds no item, a
							// positive id is normal flow and a negative id is an error edge.
							retval.Add(new TuplaEnteros(action_.apply_to_output_from_id, action_.id,TuplaEnteros.TipoRelacion.FlujoNormal));
						}
						else
						{
							retval.Add(new TuplaEnteros(action_.apply_to_output_from_id, action_.id,TuplaEnteros.TipoRelacion.Error));
						}
                    }else if(action_.apply_to_output_from_id>0)
                    {
						retval.Add(new TuplaEnteros(action_.apply_to_output_from_id, action_.id,TuplaEnteros.TipoRelacion.FlujoNormal));
					}
                    else
                    {
						retval.Add(new TuplaEnteros(action_.apply_to_output_from_id, action_.id, TuplaEnteros.TipoRelacion.Error));
					}



				}
			}

			return retval;

		}

		/// <summary>
		/// Both items must be in the list: IndexOf returns -1 for a missing item and the indexer
		/// then throws ArgumentOutOfRangeException. Only the order of the list changes.
		/// </summary>
		public static void SwapEmailSources(EmailSources.EmailSource a, EmailSources.EmailSource b)
		{



			int index_a = email_sources.IndexOf(a);
			int index_b = email_sources.IndexOf(b);

            email_sources[index_a] = b;
            email_sources[index_b] = a;
		}

		/// <summary>
		/// Swaps two filters only when both belong to the same source; otherwise nothing changes.
		/// </summary>
		public static void SwapEmailFilters(EmailSources.EmailFilter a, EmailSources.EmailFilter b)
        {
            int index_a = -1;
            int index_b = -1;
            EmailSources.EmailSource email_source_containing_both_a_and_b = null;

            foreach (EmailSources.EmailSource email_source in email_sources)
            {
                index_a = email_source.email_filters.IndexOf(a);
				index_b = email_source.email_filters.IndexOf(b);

                if(index_a != -1 && index_b != -1)
                {
                    //email_filters pertenecen al mismo email_source...
                    email_source_containing_both_a_and_b = email_source;
                    break;
                }
            }

			// The indexes may hold values from the last source scanned, so the found source is
			// checked as well.
			if (email_source_containing_both_a_and_b != null && index_a != -1 && index_b != -1)
			{

				email_source_containing_both_a_and_b.email_filters[index_a] = b;
				email_source_containing_both_a_and_b.email_filters[index_b] = a;

			}
		}

		/// <summary>
		/// Same precondition as SwapEmailSources: both parsers must already be in the list.
		/// </summary>
		public static void SwapEmailParsers(Parser a, Parser b)
		{
			int index_a = parsers.IndexOf(a);
			int index_b = parsers.IndexOf(b);

			parsers[index_a] = b;
			parsers[index_b] = a;
		}

		/// <summary>
		/// Same precondition as SwapEmailSources: both actions must already be in the list.
		/// </summary>
		public static void SwapActions(Actions.Action a, Actions.Action b)
		{
			int index_a = actions.IndexOf(a);
			int index_b = actions.IndexOf(b);

			actions[index_a] = b;
			actions[index_b] = a;
		} 
		
		
		public static bool DetectIfThisEmailFilterChangeCausesALoop(EmailSources.EmailFilter email_filter_to_be_added_or_modified)
        {
            
			return false;
        }

		public static bool DetectIfThisActionChangeCausesALoop(Actions.Action action_to_be_added_or_modified)
		{
			return false;
			
		}

		/// <summary>
		/// Returns the items directly upstream of the given one: none for an email source, which is
		/// a root; one for a filter or parser; and one or more for an action. Unrecognised kinds
		/// give an empty list.
		/// </summary>
		public static List<Item> GetSourceItemsForThisItem(Item parser_item)
		{
            List<Item> retval = new List<Item>();
            //vamos a mirar a quien apunta...(suponemos la correccion del resto de funciones de comprobación de que no se predica el mismo...
            if(parser_item is EmailSource)
            {
                return retval;
			}else if (parser_item is EmailFilter)
			{
				// May add null when the filter's source cannot be found.
				retval.Add(GetSourceItemForThisEmailFilter(parser_item as EmailFilter));

			}
			else if (parser_item is Parser)
			{
				retval.Add(GetSourceItemForThisEmailParser(parser_item as Parser));
			}
			else if (parser_item is Actions.Action)
			{

				retval.AddRange(GetSourceItemsForThisAction(parser_item as Actions.Action));
			}
			return retval;
		}

		/// <summary>
		/// Returns the found item only when its runtime type derives directly from EmailSource; in
		/// every other case, including a missing id, the result is null.
		/// </summary>
		public static EmailSource GetSourceItemForThisEmailFilter(EmailFilter email_filter)
        {
            Item item_to_process = GetItemFromId(Math.Abs(email_filter.filters_email_from_the_email_source_id));
            if(item_to_process == null)
            {
                return null;
            }

            if(item_to_process.GetType().BaseType == typeof(EmailSource))
            {
                return item_to_process as EmailSource;
				
            }
			return null;

		}

        /// <summary>
        /// An id of 0 or an unknown id gives null.
        /// </summary>
        public static Item GetSourceItemForThisEmailParser(Parser parser)
        {
            //supongo que el parser siempre apunta a algo
            return GetItemFromId(Math.Abs(parser.applied_to_emails_from_emailsource_or_filter_id));
		}

		/// <summary>
		/// Yields nothing when the run condition is NotSet, when the link is 0, or when the linked
		/// item no longer exists.
		/// </summary>
		public static List<Item> GetSourceItemsForThisAction(Actions.Action action)
		{
			List<Item> retval = new List<Item>();
			if (action.run_condition == Actions.Action.RunCondition.NotSet)
			{
				return retval;
			}
			if (action.apply_to_output_from_id == 0)
			{
				return retval;
			}
			var item_ = GetItemFromId(Math.Abs(action.apply_to_output_from_id));
			if (item_ == null)
			{
				return retval;
			}
            //si llegamos hasta aquí hay un elemento...

            if(action is Actions.ActionHub)
            {
                //si es hub puede tener varios predecesores...
                if((action as ActionHub).run_after_these_items != null)
                {
                    // A hub lists its predecessors explicitly, so those ids are used instead of
                    // the single link; they are looked up as stored, without taking the absolute
                    // value, and a missing id adds null.
                    foreach (int item_id in (action as ActionHub).run_after_these_items)
                    {
                        retval.Add(GetItemFromId(item_id));
                    }


                }

            }else
            {
                retval.Add(GetItemFromId(Math.Abs(action.apply_to_output_from_id)));
			}


			return retval;
		}

		/// <summary>
		/// The display name of one upstream item, the field names it makes available, and its id.
		/// </summary>
		[System.Runtime.Serialization.DataContract(Name = "FieldNameList")]
		public class FieldNameList
        {
			[System.Runtime.Serialization.DataMember]
			public string email_and_parser_item_name;
			[System.Runtime.Serialization.DataMember]
			public List<string> field_list;
			[System.Runtime.Serialization.DataMember]
			public int item_id;
            public FieldNameList()
            {
                field_list = new List<string>();
            }
		}

		/// <summary>
		/// Starts the upstream walk with an empty visited list.
		/// </summary>
		public static List<FieldNameList> GetFieldNamesThatAnActionExpects(Item emailparser_item)
        {
			return GetFieldNamesThatAnActionExpectsAux(emailparser_item, new List<Object>());
		}
			

		/// <summary>
		/// Adds the item's own entry, then recurses into each upstream item, so the result runs
		/// from the given item back toward the sources. For example action A fed by parser P, fed
		/// by filter F on source S, gives entries for A, P and S. Filters add no entry of their own
		/// but the walk passes through them to their source.
		/// </summary>
		public static List<FieldNameList> GetFieldNamesThatAnActionExpectsAux(Item parser_item, List<Object> visited_items)
		{
			List<FieldNameList> retval = new List<FieldNameList>();
			if(parser_item == null)
            {
				// Null upstream entries, such as missing sources, end that branch quietly.
				return retval;

			}

			if (parser_item is EmailSource)	// si es un emailsurce añades simplemente el nombre ess
			{
				var email_source_ = parser_item as EmailSource;
				FieldNameList fnl = new FieldNameList();
				if(email_source_.name == null || email_source_.name.Length == 0)
                {
					// A fallback label is used when the item has no name.
					fnl.email_and_parser_item_name = "Email Source";
				}else
                {
					fnl.email_and_parser_item_name = email_source_.name;
				}

				fnl.field_list.AddRange(email_source_.ReturnedFields());
                fnl.item_id = email_source_.id;
				retval.Add(fnl);
			}else if (parser_item is Parser)
            {
				var parser_ = parser_item as Parser;
				FieldNameList fnl = new FieldNameList();
				if (parser_.name == null || parser_.name.Length == 0)
				{
					fnl.email_and_parser_item_name = "Email Parser";
				}
				else
				{
					fnl.email_and_parser_item_name = parser_.name;
				}
				fnl.field_list.AddRange(parser_.fields.Select(x=>x.name));
                fnl.item_id = parser_.id;
				retval.Add(fnl);
			}else if (parser_item is Actions.Action)
            {
				var action_ = parser_item as Actions.Action;
				FieldNameList fnl = new FieldNameList();
				if (action_.name == null || action_.name.Length == 0)
				{
					fnl.email_and_parser_item_name = "Email Action";
				}
				else
				{
					fnl.email_and_parser_item_name = action_.name;
				}
				fnl.field_list.AddRange(action_.ActionGetAddedFields());
				fnl.item_id = action_.id;
				retval.Add(fnl);
			}

			//ahora buscamos los emailsource...
			if(parser_item != null && !visited_items.Exists(x=>x==(object)parser_item))
            {
				visited_items.Add(parser_item);
				List<Item> item_list = GetSourceItemsForThisItem(parser_item);
				if (item_list != null)
				{
					foreach (Item parser_item_ in item_list)
					{
						retval.AddRange(GetFieldNamesThatAnActionExpectsAux(parser_item_, visited_items));
					}
				}
            }


			return retval;

		}

		private static int GetXMLNumberVersion(string aux_input_xml)
        {
			Regex regex = new Regex(@"<config_file_format>(\d?\d)\.(\d?\d)\.(?:\d?\d?\d?)\.(?:\d?\d?\d?)</config_file_format>", RegexOptions.Multiline | RegexOptions.IgnoreCase);
			var match_results = regex.Matches(aux_input_xml);
            
            if(match_results.Count != 1)
            {
                return 0;
            }
            // A successful match always has three groups: the whole match plus the two captures.
            if(match_results[0].Groups.Count != 3)
            {
				return 0;
			}
            int major = Int32.Parse(match_results[0].Groups[1].Value);
			int minor = Int32.Parse(match_results[0].Groups[2].Value);

			return major * 10 + minor;

		}
		/// <summary>
		/// Applies a fixed sequence of looked-up text replacements and then removes every match of
		/// a looked-up pattern; each step works on the output of the previous one.
		/// </summary>
		private static String ConvertFrom44or45ToSupernova(string aux_input_xml)
		{
            string aux_input_xml_2 = aux_input_xml;
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17158), StringLookup.GetString(17201));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17220), StringLookup.GetString(17265));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17286), StringLookup.GetString(17329));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17352), StringLookup.GetString(17405));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17438), StringLookup.GetString(17485));

			String aux_input_xml_3 = Regex.Replace(aux_input_xml_2, StringLookup.GetString(17512), "", RegexOptions.Multiline );


			return aux_input_xml_3;
		}

		/// <summary>
		/// Two of the inputs replaced here are replacement outputs of ConvertFrom44or45ToSupernova,
		/// so the order of the upgrade steps in LoadSettingsFromXml matters.
		/// </summary>
		private static String ConvertFromPre50ToSupernova(string aux_input_xml)
		{
			string aux_input_xml_2 = aux_input_xml;
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17615), StringLookup.GetString(17648));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17673), StringLookup.GetString(17710));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17329), StringLookup.GetString(17785));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17485), StringLookup.GetString(17800));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17819), StringLookup.GetString(17844));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17859), StringLookup.GetString(17888));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17739), StringLookup.GetString(17907));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17760), StringLookup.GetString(17920));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17937), StringLookup.GetString(17968));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(17987), StringLookup.GetString(18020));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(18041), StringLookup.GetString(18106));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(18159), StringLookup.GetString(18226));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(18281), StringLookup.GetString(18366));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(18449), StringLookup.GetString(18480));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(18493), StringLookup.GetString(18526));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(18541), StringLookup.GetString(18480));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(18566), StringLookup.GetString(18526));
			aux_input_xml_2 = Regex.Replace(aux_input_xml_2, StringLookup.GetString(18593), "", RegexOptions.Multiline);

			Regex block_regex = new Regex(StringLookup.GetString(18700));
			MatchCollection block_matches = block_regex.Matches(aux_input_xml_2);
			// Each matched block is rebuilt from seven sub-patterns joined with new lines; a
			// sub-pattern that does not match contributes an empty line, since a failed Match has
			// an empty Value.
			if (block_matches.Count > 0)
			{
				Regex part_regex_1 = new Regex(StringLookup.GetString(18749));
				Regex part_regex_2 = new Regex(StringLookup.GetString(18794));
				Regex part_regex_3 = new Regex(StringLookup.GetString(18831));
				Regex part_regex_4 = new Regex(StringLookup.GetString(18868));
				Regex part_regex_5 = new Regex(StringLookup.GetString(18909));
				Regex part_regex_6 = new Regex(StringLookup.GetString(18966));
				Regex part_regex_7 = new Regex(StringLookup.GetString(19011));
				foreach (Match block_match in block_matches)
				{
					Match part_1 = part_regex_1.Match(block_match.Value);
					Match part_2 = part_regex_2.Match(block_match.Value);
					Match part_3 = part_regex_3.Match(block_match.Value);
					Match part_4 = part_regex_4.Match(block_match.Value);
					Match part_5 = part_regex_5.Match(block_match.Value);
					Match part_6 = part_regex_6.Match(block_match.Value);
					Match part_7 = part_regex_7.Match(block_match.Value);
					string expanded_block = part_1.Value + Environment.NewLine + part_2.Value + Environment.NewLine + part_3.Value + Environment.NewLine + part_4.Value + Environment.NewLine + part_5.Value + Environment.NewLine + part_6.Value + Environment.NewLine + part_7.Value + Environment.NewLine;
					// String.Replace swaps every occurrence of an identical block text, not just
					// the matched one.
					aux_input_xml_2 = aux_input_xml_2.Replace(block_match.Value, expanded_block);
				}
			}

			return aux_input_xml_2;
		}
		/// <summary>
		/// Two different inputs are rewritten to the same output text.
		/// </summary>
		private static String ConvertFrom52ToSupernova(string aux_input_xml)
		{
			string aux_input_xml_2 = aux_input_xml;
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(19076), StringLookup.GetString(19189));
			aux_input_xml_2 = aux_input_xml_2.Replace(StringLookup.GetString(19264), StringLookup.GetString(19189));
			return aux_input_xml_2;
		}

		/// <summary>
		/// Tries the library conversion first and falls back to a hand-built plain-text message
		/// (sender, subject, plain body and address lists) if it throws.
		/// </summary>
		public static System.Net.Mail.MailMessage ConvertToSystemNetMailMessage(MailBee.Mime.MailMessage email_mailbee)
		{
			System.Net.Mail.MailMessage email_system_net_mail = null;
			try
			{
				try
				{
					// Empty entries in the address lists are removed before converting; any
					// failure here is ignored so the conversion is still attempted.
					email_mailbee.To.Remove("");
					email_mailbee.Cc.Remove("");
					email_mailbee.Bcc.Remove("");
					email_mailbee.ReplyTo.Remove("");
				}
				catch
				{

				}
				email_system_net_mail = email_mailbee.ConvertToSystemNetMail();
			}
			catch
			{
				//si falla intentamos hacer una conversión básica...sin campos de formularios...
				try
				{
					// If the fallback also throws part way, whatever was filled in so far is
					// returned; null is returned only when nothing could be built.
					email_system_net_mail = new MailMessage();
					email_system_net_mail.From = new MailAddress(email_mailbee.From.Email, email_mailbee.From.DisplayName);
					email_system_net_mail.Subject = email_mailbee.Subject;
					email_system_net_mail.Body = email_mailbee.BodyPlainText;
					email_system_net_mail.IsBodyHtml = false;
					foreach (MailBee.Mime.EmailAddress to_address in email_mailbee.To)
					{
						email_system_net_mail.To.Add(new MailAddress(to_address.Email, to_address.DisplayName));
					}
					foreach (MailBee.Mime.EmailAddress cc_address in email_mailbee.Cc)
					{
						email_system_net_mail.CC.Add(new MailAddress(cc_address.Email, cc_address.DisplayName));
					}
					foreach (MailBee.Mime.EmailAddress bcc_address in email_mailbee.Bcc)
					{
						email_system_net_mail.Bcc.Add(new MailAddress(bcc_address.Email, bcc_address.DisplayName));
					}
					foreach (MailBee.Mime.EmailAddress replyto_address in email_mailbee.ReplyTo)
					{
						email_system_net_mail.ReplyToList.Add(new MailAddress(replyto_address.Email, replyto_address.DisplayName));
					}
				}
				catch
				{ };
			}

			return email_system_net_mail;
		}
	}
}
