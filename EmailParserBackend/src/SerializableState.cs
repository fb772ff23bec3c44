/*
 * Bundles the configuration lists and stored OAuth credentials into one serializable object, with
 * a helper that reads the format version.
 */
using System;
using System.Collections.Generic;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Parsers;
using EmailParserBackend.Actions;

namespace EmailParserBackend {
	[Serializable]
	public class SerializableState
	{
		public string config_file_format = null;

		public List<EmailSource> email_sources = null;
		public List<Parser> parsers = null;
		public List<Actions.Action> actions = null;
		public List<ItemGroup> groups = null;
		public List<OAuthStoreElement> oauth_credentials = new List<OAuthStoreElement>();

		public int GetConfigFileFormatVersion()
		{
			try {
				// Reads the characters at positions 0 and 2, so "2.1" gives 21; a null string, a
				// too-short string or a non-digit character ends in the catch and returns 0.
				char first = config_file_format[0];
				char second = config_file_format[2];
				int major = Int32.Parse( first.ToString() );
				int minor = Int32.Parse( second.ToString() );
			
				return major*10 + minor;
			} catch {
				return 0;
			}
		}
	}
}
