using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace EmailParserBackend.Static
{
		public static class LogHandler
		{
				private static string log_file = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + A.IS.S(6541) + Assembly.GetEntryAssembly().GetName().Version?.ToString() + A.IS.S(8611);
				private const int max_file_size = 15 * 1024 * 1024;
				private static StreamWriter sw = null;
				private static bool broken = false;
				private static object my_lock = new object();
				private static List<Tuple<int, string>> log_snapshots = new List<Tuple<int, string>>();
				private static int snapshot_interval = 0;
				private const int SNAPSHOT_INTERVAL_MAX = 50;

				static LogHandler()
				{
						OpenNewWriter();
				}

				private static void OpenNewWriter()
				{
						try
						{
								if (File.Exists(log_file))
								{
									sw = new StreamWriter(log_file, true);
								}
								else
								{
									File.WriteAllText(log_file, A.IS.S(8219));
									sw = new StreamWriter(log_file, true);
								}
						}
						catch (Exception ex)
						{
								broken = true;
								UInt64 id = OutputHandler.SendMessage(A.IS.S(8232) + ex.Message, OutputHandler.MessageType.error);
						}
				}

				/// <summary>
				/// Must only be called when everything is being closed already.
				/// Clears away log snapshots that would otherwise continue to exist after the program has closed.
				/// </summary>
				public static void CloseLog()
				{
						sw.Close();
						//Remove all the temp files holding log snapshots.
						foreach (string filename in log_snapshots.Select(s => s.Item2))
						{
								try
								{
										File.Delete(filename);
								}
								catch { }
						}
				}

				public static void WriteToLog(string s)
				{
						if (broken) return;

						snapshot_interval = (snapshot_interval + 1) % SNAPSHOT_INTERVAL_MAX;

						if (snapshot_interval == SNAPSHOT_INTERVAL_MAX - 1)
						{
								CutLogFileIfRequired();
						}

						if (sw != null)
								if (!broken)
								{
										try
										{
												lock (my_lock)
														sw.WriteLine(s);
										}
										catch
										{
												//failed. Maybe is open just like that. Retry once
												OpenNewWriter();
												//still failed? Then just consider it broken.
												try
												{
														lock (my_lock)
																sw.WriteLine(s);
												}
												catch
												{
														broken = true;
												}
										}
								}
				}

				public static int CreateLogSnapshot()
				{
						//Copies the log file into a temp file and returns an id for that snapshot.
						string temp = Path.GetTempFileName();

						lock (my_lock)
						{
								sw.Flush();
								//Copy the entire log file into the file.
								File.Copy(log_file, temp, true);
								string log_content = File.ReadAllText(temp);
								log_content = Regex.Replace(log_content, A.IS.S(8289), A.IS.S(8302), RegexOptions.IgnoreCase);
								log_content = Regex.Replace(log_content, A.IS.S(8315), A.IS.S(8324), RegexOptions.IgnoreCase);
								log_content = log_content.Replace(A.IS.S(8339), "");
								File.WriteAllText(temp, AppResources.ResourceStrings.blank.Replace(A.IS.S(8462), DateTime.Now.ToLongDateString() + A.IS.S(8499) + DateTime.Now.ToShortTimeString()) + log_content + A.IS.S(8508));
						}

						int id;
						using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
						{
								byte[] buffer = new byte[4];
								do
								{
										rng.GetBytes(buffer);
										id = BitConverter.ToInt32(buffer, 0) & int.MaxValue;
								} while (log_snapshots.Exists(x => x.Item1 == id));
						}

						log_snapshots.Add(new Tuple<int, string>(id, temp));
						return id;
				}

				internal static void FlushLog()
				{
						try
						{
								sw?.Flush();
						}
						catch
						{

						}
				}

				public static Tuple<byte[], long> GetLogSnapshotContent(int log_snapshot_id, long offset, long size)
				{
						if (!log_snapshots.Exists(x => x.Item1 == log_snapshot_id)) throw new Exception(A.IS.S(8523) + log_snapshot_id + A.IS.S(2400));
						string filepath = log_snapshots.FirstOrDefault(x => x.Item1 == log_snapshot_id).Item2;

						if (!File.Exists(filepath)) throw new Exception(A.IS.S(8523) + filepath + A.IS.S(2400));

						FileInfo file_info = new FileInfo(filepath);
						long file_length = file_info.Length;

						if (offset > file_length) throw new Exception(A.IS.S(8558));
						//don't move the offset check here. This is to prevent inferences to be made regarding the log filesize.

						byte[] final = new byte[size];
						FileStream ifs = File.OpenRead(filepath);
						//Skip to the right position
						ifs.Seek(offset, SeekOrigin.Begin);
						//Read the content
						long br = ifs.Read(final, 0, Convert.ToInt32(size));
						ifs.Close();
						//Copy the content to a new array of the correct length.
						byte[] final2 = new byte[br];
						Array.Copy(final, 0, final2, 0, br);
						//Tuple the content with file length and send it off.
						return new Tuple<byte[], long>(final2, file_length);
				}

				public static void CutLogFileIfRequired()
				{
						try
						{
								FileInfo fi = new FileInfo(log_file);
								if (fi.Length < max_file_size) return;
								long to = fi.Length - max_file_size - (50 * 1024);
								if (to < 0)
								{
									return; //Ain't got no time for that. (The file's not THAT large)
								}
								lock (my_lock)
								{
									if (sw != null) sw.Close();
									//Cut to the desired position and save the remaining file.
									string tmp = Path.GetTempFileName();
									using (StreamReader sr_log = new StreamReader(log_file))
									{
										using (StreamWriter sw_tmp = new StreamWriter(tmp, true))
										{
											//Line-by-line to copy the file.
											string line = null;
											bool first = true;
											while ((line = sr_log.ReadLine()) != null)
											{
												if (sr_log.BaseStream.Position > to && !first)
												{
													sw_tmp.WriteLine(line);
												}
												if (first) first = false;
											}
											sw_tmp.Write(sr_log.ReadToEnd());
										}
									}
									File.Replace(tmp, log_file, null);
									File.Delete(tmp);
									sw = new StreamWriter(log_file, true);
								}
						}
						catch
						{
							//ignore
						}
				}
		}
}
