/*
 * Forwards debug messages to the OutputPanel held in output_panel, and drops them while it is
 * null.
 */
using EmailParserUI.Tabs;


namespace EmailParserUI
{
	public static class DebugModeHelper
	{
		public static OutputPanel output_panel = null;

		static DebugModeHelper()
		{
			
		}

		public static void ShowDebugMessage(string message)
		{
			if (!(output_panel is null)) { output_panel.ShowDebugMessageFromClient(message); }
		}
	}
}
