/*
 * Works out which email source a Parser reads from and stores it in a dependency property. When
 * the DataContext changes, the parser's source-or-filter id is looked up in ItemsStore. A Source
 * is used directly, and a Filter is followed one step to its own source id. The hyperlink click
 * reads the stored value back and raises source_link_clicked with it.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Filters;
using EmailParserUI.ApiClient.Model.Parsers;
using EmailParserUI.ApiClient.Model.Sources;
using EmailParserUI.LeftPanelMainArrows;
using System;
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Parsers.ParserOverviewGraph
{
    public partial class DefaultFieldsTip : UserControl
    {
        #region Event handling 
        public delegate void SourceLinkClickedEventHandler(Source clicked_source);
        public event SourceLinkClickedEventHandler source_link_clicked;
        #endregion Event handling

        #region Properties
        /// <summary>
        /// Holds the resolved Source and is registered without a default value, so it reads null
        /// until set. Bindings must use the registered name, not the field name.
        /// </summary>
        public static readonly DependencyProperty ConnectedSourceProperty = DependencyProperty.Register("property_connected_to_source_or_filter", typeof(Source), typeof(DefaultFieldsTip));
        #endregion  Properties

        #region Constructors
        public DefaultFieldsTip()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Event handlers
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext == null || this.DataContext is Parser == false)
            {
                this.SetValue(DefaultFieldsTip.ConnectedSourceProperty, null);
            }
            else
            {
                try
                {
                    this.SetValue(DefaultFieldsTip.ConnectedSourceProperty, null);
                    Parser parser = this.DataContext as Parser;
                    // The stored id can be negative, so its absolute value is used as the key: -42
                    // and 42 both look up item 42.
                    if (ItemsStore.dict_item_by_id.ContainsKey(Math.Abs(parser.applied_to_emails_from_emailsource_or_filter_id)))
                    {
                        Item item = ItemsStore.dict_item_by_id[Math.Abs(parser.applied_to_emails_from_emailsource_or_filter_id)];

                        Filter filter = null;
                        if (item is Source)
                        {
                            this.SetValue(DefaultFieldsTip.ConnectedSourceProperty, item as Source);
                        }
                        else if (item is Filter)
                        {
                            filter = item as Filter;
                            // If the item under the filter's id is not a Source, the `as` cast
                            // stores null.
                            if (ItemsStore.dict_item_by_id.ContainsKey(filter.filters_email_from_the_email_source_id))
                            {
                                this.SetValue(DefaultFieldsTip.ConnectedSourceProperty, (ItemsStore.dict_item_by_id[filter.filters_email_from_the_email_source_id] as Source));

                            }
                        }

                    }
                }
                catch
                {
                    // Any exception raised during the lookup clears the source rather than
                    // escaping the handler.
                    this.SetValue(DefaultFieldsTip.ConnectedSourceProperty, null);
                }
            }
        }

        private void hyperlink_email_source_name_Click(object sender, RoutedEventArgs e)
        {
            // The event is null when nothing has subscribed. The argument may also be null when no
            // source was resolved.
            if (this.source_link_clicked != null)
            {
                source_link_clicked(this.GetValue(DefaultFieldsTip.ConnectedSourceProperty) as Source);
            }
        }
        #endregion Event handlers
    }
}
