/*
 * Saves the main window's position, size, maximized state and splitter distance into the
 * application's user settings, and writes them back onto the window on a later start.
 * RestorePositionAndSize first checks the saved top-left point against the virtual screen, then
 * checks the saved size against the window's minimums, and applies nothing unless both pass. When
 * the window is maximized, the normal-state rectangle is stored, so the window can be un-maximized
 * to a sensible size. All failures are swallowed: saving is best effort, and restoring reports
 * false so the caller keeps its default layout.
 */
using EmailParserUI.Properties;
using System.Windows;

namespace EmailParserUI.LeftPanelMainArrows
{
    using Settings = EmailParserUI.Properties.Settings;

    public static class UIPositionsAndSizes
    {
        /// <summary>
        /// Save the Position and Size of a Window and its Maximazed status
        /// </summary>
        public static void SavePositionAndSize(object window)
        {
            // Any exception is discarded here, so a failed save never reaches the caller, and the
            // settings may be only partly updated.
            try
            {
                // Objects that are not a MainWindow skip the copy, but Save below still runs.
                if (window is MainWindow)
                {
                    MainWindow currentWindow = (window as MainWindow);
                    Settings.Default.MainWindowSplitterPosition = currentWindow.splitter_distance;

                    if (currentWindow.WindowState == System.Windows.WindowState.Maximized)
                    {
                        // If window is maximized only store this fact and use remembered "restore down" dims
                        Settings.Default.MainWindowLocationX = currentWindow.RestoreBounds.Left;
                        Settings.Default.MainWindowLocationY = currentWindow.RestoreBounds.Top;
                        Settings.Default.MainWindowSizeW = currentWindow.RestoreBounds.Width;
                        Settings.Default.MainWindowSizeH = currentWindow.RestoreBounds.Height;
                        Settings.Default.MainWindowIsMaximized = true;
                    }
                    else
                    {
                        Settings.Default.MainWindowLocationX = currentWindow.Left;
                        Settings.Default.MainWindowLocationY = currentWindow.Top;
                        Settings.Default.MainWindowSizeW = currentWindow.Width;
                        Settings.Default.MainWindowSizeH = currentWindow.Height;
                        Settings.Default.MainWindowIsMaximized = false;
                    }

                    Settings.Default.MainWindowSplitterPosition = currentWindow.splitter_distance;
                }

                // Persists the user settings so the next start can read them.
                Settings.Default.Save();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Returns true only when both checks pass and the geometry has been applied; false tells
        /// the caller to keep the window's own defaults.
        /// </summary>
        public static bool RestorePositionAndSize(Window window)
        {
            try
            {

                if (window is MainWindow)
                {
                    MainWindow currentWindow = (window as MainWindow);
                    if (UIPositionsAndSizes.IsLocationWithinScreenBounds(currentWindow, Settings.Default.MainWindowLocationX, Settings.Default.MainWindowLocationY))
                    {
                        if (UIPositionsAndSizes.IsValidWindowSize(currentWindow, Settings.Default.MainWindowSizeW, Settings.Default.MainWindowSizeH))
                        {
                            if (Settings.Default.MainWindowIsMaximized)
                            {
                                // The stored rectangle is the restore-down geometry taken at save
                                // time, so it is assigned as well as the maximized state.
                                currentWindow.WindowState = System.Windows.WindowState.Maximized;
                                currentWindow.Left = Settings.Default.MainWindowLocationX;
                                currentWindow.Top = Settings.Default.MainWindowLocationY;
                                currentWindow.Width = Settings.Default.MainWindowSizeW;
                                currentWindow.Height = Settings.Default.MainWindowSizeH;
                            }
                            else
                            {
                                currentWindow.Left = Settings.Default.MainWindowLocationX;
                                currentWindow.Top = Settings.Default.MainWindowLocationY;
                                currentWindow.Width = Settings.Default.MainWindowSizeW;
                                currentWindow.Height = Settings.Default.MainWindowSizeH;
                            }
                            // Values of 100 or less, including the zero of a first run, are
                            // ignored. For example, 80 keeps the default splitter distance, while
                            // 250 is applied.
                            if (Settings.Default.MainWindowSplitterPosition > 100)
                            {
                                currentWindow.splitter_distance = Settings.Default.MainWindowSplitterPosition;
                            }

                            return true;
                        }
                    }

                    return false;
                }
            }
            catch
            {
                // Any failure while applying the settings is reported as "not restored".
                return false;
            }
            // Reached when the window is not a MainWindow.
            return false;
        }


        /// <summary>
        /// Determines if the Window's Top or Left position is within the range of the Screen
        /// </summary>
        private static bool IsLocationWithinScreenBounds(Window window, double X, double Y)
        {
            // if X,Y are Zero, then it's the 1st time opening up the Window, so return false to use default X,Y
            if (X == 0 && Y == 0)
            {
                return false;
            }

            // The window's current width and height are used, not the saved ones. With a virtual
            // screen at left 0 and width 1920 and a window 800 wide, X must lie between -800 and
            // 1920, exclusive, so some part of the window stays on a screen.
            if (X > SystemParameters.VirtualScreenLeft - window.Width &&
                Y > SystemParameters.VirtualScreenTop - window.Height &&
                (SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth) > X &&
                (SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight) > Y)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Determines if a window size is larger than its MinWidth/MinHeight
        /// </summary>
        private static bool IsValidWindowSize(Window window, double W, double H)
        {
            // Returns true only if both Width and Height exceed the window's minimum size
            if (W > window.MinWidth && H > window.MinHeight)
            {
                // The comparison is strict: with a MinWidth of 400, a saved width of exactly 400
                // is rejected.
                return true;
            }
            return false;
        }

    }
}
