/*
 * Sends debug messages to one shared output panel once that panel has been assigned.
 */
using EmailParserUI.Tabs;
using System.Windows;

namespace EmailParserUI.LeftPanelMainArrows {
    public static class DebugModeHelper {
        public static OutputPanel output_panel;

        public static void ShowDebugMessage (string message) {

            // Messages sent before output_panel is set are dropped.
            if(output_panel != null) {
                output_panel.ShowDebugMessageFromClient(message);
            }

        }
    }
}
