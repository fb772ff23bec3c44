/*
 * Header for an item tab that shows the item's name, a close button, a context menu with close,
 * close all and close all but this, and short-lived saved or failed icons. The three close actions
 * are handlers supplied by the creator and invoked as they are. ShowSavingCompletedAnim and
 * ShowSavingFailedAnim put an icon in place of the close button and start a one-second timer whose
 * tick hides both icons and brings the button back. Setting DataContext to a Source, Filter,
 * Parser, Field or Action shows only that type's name text block.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EmailParserUI.ApiClient.Model.Sources;
using EmailParserUI.ApiClient.Model.Filters;
using EmailParserUI.ApiClient.Model.Parsers;
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.ApiClient.Model.Actions;

namespace EmailParserUI.Tabs
{
    /// <summary>
    /// Interaction logic for TabHeader.xaml
    /// </summary>
    public partial class TabHeader : UserControl
    {
        /// <summary>
        /// Supplied by the constructor and called without a null check, so callers must pass
        /// non-null handlers.
        /// </summary>
        System.EventHandler on_close_button_click;
        System.EventHandler on_close_all_button_click;
        System.EventHandler on_close_all_but_this_button_click;
        /// <summary>
        /// Used as a one-shot timer: started by the Show methods and stopped in its own tick.
        /// </summary>
        DispatcherTimer hide_saving_icon_in_1_sec = new DispatcherTimer();

        public TabHeader(System.EventHandler on_close_button_click,
                            System.EventHandler on_close_all_button_click,
                            System.EventHandler on_close_all_but_this_button_click)
        {
            InitializeComponent();
            this.on_close_button_click = on_close_button_click;
            this.on_close_all_button_click = on_close_all_button_click;
            this.on_close_all_but_this_button_click = on_close_all_but_this_button_click;

            hide_saving_icon_in_1_sec.Interval = new System.TimeSpan(0, 0, 1);
            hide_saving_icon_in_1_sec.Tick += new System.EventHandler(HideSavingIconsIn1second_Tick);
            // Nothing starts the timer here; it runs only after a Show method calls Start.
            hide_saving_icon_in_1_sec.Stop();
            
            // Both icons start hidden so the header opens with only the close button in the shared
            // column.
            anim_item_error.Visibility = Visibility.Hidden;
            anim_item_saved.Visibility = Visibility.Hidden;
        }

        private void HideSavingIconsIn1second_Tick(object sender, System.EventArgs e)
        {
            anim_item_error.Visibility = Visibility.Hidden;
            anim_item_saved.Visibility = Visibility.Hidden;
            button_close.Visibility = Visibility.Visible;
            // Stopping here makes each Start produce a single tick about one second later.
            hide_saving_icon_in_1_sec.Stop();
        }

        private void button_close_Click(object sender, RoutedEventArgs e)
        {
            // The button and the Close menu item forward to the same handler, so both behave the
            // same way.
            on_close_button_click(sender, e);
        }

        private void menuitem_close_Click(object sender, RoutedEventArgs e)
        {
            on_close_button_click(sender, e);
        }

        private void menuitem_close_all_Click(object sender, RoutedEventArgs e)
        {
            on_close_all_button_click(sender, e);
        }

        private void menuitem_close_all_but_this_Click(object sender, RoutedEventArgs e)
        {
            on_close_all_but_this_button_click(sender, e);
        }

        public void ShowSavingCompletedAnim()
        {
            anim_item_saved.Visibility = Visibility.Visible;
            // The icon and the close button share column 2, so the button is hidden while the icon
            // shows and can't be clicked until the tick restores it.
            button_close.Visibility = Visibility.Hidden;
            hide_saving_icon_in_1_sec.Start();
        }
        public void ShowSavingFailedAnim()
        {
            anim_item_error.Visibility = Visibility.Visible;
            button_close.Visibility = Visibility.Hidden;
            hide_saving_icon_in_1_sec.Start();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reads e.NewValue, which is the new DataContext.
            object obj = e.NewValue;
            // Every text block binds to name, so these checks only decide which one is visible,
            // and the first matching type wins.
            if (obj is Source)
            {
                this.textblock_email_source_name.Visibility = Visibility.Visible;
                this.textblock_email_filter_name.Visibility = Visibility.Hidden;
                this.textblock_parser_name.Visibility = Visibility.Hidden;
                this.textblock_field_name.Visibility = Visibility.Hidden;
                this.textblock_action_name.Visibility = Visibility.Hidden;
            }
            else if (obj is Filter)
            {
                this.textblock_email_source_name.Visibility = Visibility.Hidden;
                this.textblock_email_filter_name.Visibility = Visibility.Visible;
                this.textblock_parser_name.Visibility = Visibility.Hidden;
                this.textblock_field_name.Visibility = Visibility.Hidden;
                this.textblock_action_name.Visibility = Visibility.Hidden;
            }
            else if (obj is Parser)
            {
                this.textblock_email_source_name.Visibility = Visibility.Hidden;
                this.textblock_email_filter_name.Visibility = Visibility.Hidden;
                this.textblock_parser_name.Visibility = Visibility.Visible;
                this.textblock_field_name.Visibility = Visibility.Hidden;
                this.textblock_action_name.Visibility = Visibility.Hidden;
            }
            else if (obj is Field)
            {
                this.textblock_email_source_name.Visibility = Visibility.Hidden;
                this.textblock_email_filter_name.Visibility = Visibility.Hidden;
                this.textblock_parser_name.Visibility = Visibility.Hidden;
                this.textblock_field_name.Visibility = Visibility.Visible;
                this.textblock_action_name.Visibility = Visibility.Hidden;
            }
            else if (obj is Action)
            {
                this.textblock_email_source_name.Visibility = Visibility.Hidden;
                this.textblock_email_filter_name.Visibility = Visibility.Hidden;
                this.textblock_parser_name.Visibility = Visibility.Hidden;
                this.textblock_field_name.Visibility = Visibility.Hidden;
                this.textblock_action_name.Visibility = Visibility.Visible;
            }
            else
            {
                // For any other object, including null, the text blocks keep their current
                // visibility.
                return;
            }
        }
    }
}
