using System.Windows;
using System.Windows.Threading;
using EmailParserUI.ApiClient;
using EmailParserUI.Code;

namespace EmailParserUI
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
	}
}
