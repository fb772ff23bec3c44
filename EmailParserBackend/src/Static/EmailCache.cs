using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EmailParserBackend.EmailSources;

namespace EmailParserBackend.Static
{
	public static class EmailCache
	{
		#region variables

		//NOTE: this lock will one day break performance when reading off multiple email sources at once. How to distribute locks?
		private static object _myLock = new object();
		private static Dictionary<string, Email> myCache = new Dictionary<string, Email>();
		private static Dictionary<string, DateTime> timeChecker = new Dictionary<string, DateTime>();
		private static Timer timer = new Timer(new TimerCallback(CacheCleanup), null, 60000, 60000); // every 60*1000 milliseconds

		#endregion

		#region functions

		public static void SaveToCache(int email_source_id, string email_uid, Email email)
		{
			lock (_myLock)
			{
				while (myCache.Count > 20)
				{
					var key = timeChecker.OrderBy(x => x.Value).First();
					bool success = myCache.Remove(key.Key);

					success = timeChecker.Remove(key.Key);
				}

				//function internal key
				string internal_key = email_source_id + A.IS.S(4795) + email_uid;

				if (myCache.ContainsKey(internal_key))
					if (timeChecker.ContainsKey(internal_key))
					{
						myCache[internal_key] = email;
						timeChecker[internal_key] = DateTime.Now;
						return;
					}

				//if either of the dictionaries does not contain the data. No wonder, I know.
				myCache.Add(internal_key, email);
				timeChecker.Add(internal_key, DateTime.Now);
			}
		}

		private static void CacheCleanup(object Ev)
		{
			var span = new TimeSpan(0, 10, 0);

			//let's lock the dictionaries for the deleting.

			lock (_myLock)
				try
				{
					foreach (var pair in timeChecker.ToList())
					{
						if (DateTime.Now - pair.Value > span)
						{
							bool success = timeChecker.Remove(pair.Key);
							success = myCache.Remove(pair.Key);
						}
					}
				} catch { }
		}

		public static bool IsCached(int email_source_id, string email_uid)
		{
			lock (_myLock)
			{
				//function internal key
				string internal_key = email_source_id + A.IS.S(4795) + email_uid;
				return myCache.ContainsKey(internal_key);
			}
		}
		public static void RemoveFromCache(int email_source_id, string email_uid)
		{
			//stub
		}

		public static Email GetFromCache(int email_source_id, string email_uid)
		{
			lock (_myLock)
			{

				//function internal key
				string internal_key = email_source_id + A.IS.S(4795) + email_uid;

				if (myCache.ContainsKey(internal_key))
					if (timeChecker.ContainsKey(internal_key))
					{
						timeChecker[internal_key] = DateTime.Now;
						return myCache[internal_key];
					}

				return null; //couldn't find it. Return null.
			}
		}



		#endregion
	}
}
