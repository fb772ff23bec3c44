/*
 * Runs an autodiscovery request for the given e-mail address on a background worker as soon as the
 * window loads. The worker polls for progress text once a second and appends it to the message
 * box, then fetches the discovered URL once polling stops. Back on the UI thread, a string result
 * is stored in resulting_ews_url and the window closes; anything else leaves a failure note and a
 * Close button.
 */
using static EmailParserUI.ApiClient.Proxy;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EmailParserUI.Tabs.Sources
{
	/// <summary>
	/// Interaction logic for AutoDiscoverEwsUrl.xaml
	/// </summary>
	public partial class AutoDiscoverEwsUrlDialog : Window
	{
		BackgroundWorker get_ews_url_worker;

		public string resulting_ews_url;

		string email_address;

		public AutoDiscoverEwsUrlDialog(string email_address)
		{
			InitializeComponent();
			this.email_address = email_address;
			get_ews_url_worker = new BackgroundWorker();
			get_ews_url_worker.DoWork += Get_ews_url_worker_DoWork;
			get_ews_url_worker.RunWorkerCompleted += Get_ews_url_worker_RunWorkerCompleted;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			animation_autodiscovering_ews_url.Visibility = Visibility.Visible;
			get_ews_url_worker.RunWorkerAsync(email_address);
		}

		private void Get_ews_url_worker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Only the catch below sets this, so polling continues until fetching output
				// throws.
				bool failed = false;
				string output_str = "";
				// submit the request
				client.StartEwsUrlAutodiscovery(e.Argument as string);
				//wait until the result is given
				do
				{
					try
					{
						foreach (string output in client.GetEwsUrlAutodiscoveryOutput())
						{
							output_str += output;
						}
						// The worker runs off the UI thread, so the text box is updated through
						// Dispatcher.Invoke.
						Dispatcher.Invoke(() => { textbox_messages.Text += output_str; textbox_messages.ScrollToEnd(); });
						output_str = "";
						Thread.Sleep(1000);
					}
					catch
					{
						failed = true;
					}

				} while (failed == false);
				try
				{
					e.Result = client.RetrieveLastEwsAutodiscoveredUrl();
				}
				catch
				{
					// A null result sends the completion handler to its failure branch.
					e.Result = null;
				}
			}
			catch (Exception ex)
			{
				Dispatcher.Invoke(() => { textbox_messages.Text += Environment.NewLine + ex.Message; });
				e.Result = null;
			}
		}

		private void Get_ews_url_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				// A null result fails this test, because is returns false for null.
				if (e.Result is string)
				{
					resulting_ews_url = e.Result as string;
					this.Close();
				}
				else
				{
					textbox_messages.Text += Environment.NewLine + "Couldn't retrieve EWS URL for " + email_address;
					textbox_messages.ScrollToEnd();
					button_cancel.Content = "Close";
					resulting_ews_url = null;
				}
			}
			catch
			{
			}
			finally
			{
				// Placed in finally so the spinner hides on every path.
				animation_autodiscovering_ews_url.Visibility = Visibility.Collapsed;
			}
		}

		private void button_cancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			resulting_ews_url = null;
			this.Close();
		}
	}
}
