/*
 * Forwards every edit on the email form to subscribers of form_field_changed_event. When an Email
 * becomes the data context, the copy, blind-copy and dates sections open if they already hold
 * data.
 */
using System;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;

using EmailParserUI.Backend;

namespace EmailParserUI
{
    /// <summary>
    /// Interaction logic for EmailEditor.xaml
    /// </summary>
    public partial class EmailEditor : UserControl
    {
        /// <summary>
        /// Raised by FieldChangedHandler, with the original sender and event args, for each text,
        /// date or attachment-link change.
        /// </summary>
        public EventHandler form_field_changed_event;

        public EmailEditor()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null || !(this.DataContext is Email)) return;
            Email temp_email = this.DataContext as Email;
            // Whitespace-only cc counts as empty, so its section stays closed. A null cc or bcc
            // would make Trim throw.
            this.toggle_cc.IsChecked = temp_email.cc.Trim().Length > 0;
            this.toggle_bcc.IsChecked = temp_email.bcc.Trim().Length > 0;
            // DateTime.MinValue means the date is unset. Either date being set opens the dates
            // section.
            this.toggle_dates.IsChecked = (temp_email.received_date_time > DateTime.MinValue || temp_email.sent_date_time > DateTime.MinValue);
        }

        private void hyperlink_add_attachment_Click(object sender, RoutedEventArgs e)
        {
            this.FieldChangedHandler(sender, e);
        }

        private void hyperlink_remove_attachment_Click(object sender, RoutedEventArgs e)
        {
            this.FieldChangedHandler(sender, e);
        }

        private void FieldChangedHandler(object sender, EventArgs e)
        {
            // Events raised before the control is loaded, such as binding filling in the initial
            // values, are not reported as edits.
            if (this.IsLoaded)
            {
                if (form_field_changed_event != null) this.form_field_changed_event?.Invoke(sender, e);
            }
        }
    }
}
