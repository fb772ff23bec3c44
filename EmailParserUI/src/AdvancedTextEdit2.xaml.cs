/*
 * Wraps an AvalonEdit TextEditor in a WPF user control and passes its text, read-only flag and
 * text-changed notifications through to the host. The IsReadOnly dependency property copies each
 * new value into the inner editor through its change callback. TextChanged events are re-raised to
 * subscribers only after the control has loaded.
 */
using ICSharpCode.AvalonEdit.Document;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace EmailParserUI
{
	/// <summary>
	/// Interaction logic for AdvancedTextEdit2.xaml
	/// </summary>
	public partial class AdvancedTextEdit2 : UserControl
	{
		private EventHandler TextChangedEvent;
		private BackgroundWorker Background_worker_auto_check_html_syntax;

		public AdvancedTextEdit2()
		{
			this.InitializeComponent();
			Background_worker_auto_check_html_syntax = new BackgroundWorker();
			Background_worker_auto_check_html_syntax.DoWork += new DoWorkEventHandler(Background_worker_auto_check_html_syntax_DoWork);
		}

		/// <summary>
		/// Defaults to false, and changes reach the inner editor only through OnReadOnlyChanged.
		/// </summary>
		public static readonly DependencyProperty IsReadOnlyProperty =
			DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(AdvancedTextEdit2),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender,
											  OnReadOnlyChanged));

		public event EventHandler TextChanged
		{
			add { TextChangedEvent += value; }
			remove { TextChangedEvent -= value; }
		}

		private static void OnReadOnlyChanged(DependencyObject control, DependencyPropertyChangedEventArgs eventArgs)
		{
			(control as AdvancedTextEdit2).TextEditor.IsReadOnly = (bool)eventArgs.NewValue;
		}

		public string Text
		{
			get { return TextEditor.Text; }
			// Any exception the editor throws during assignment is swallowed, so callers never see
			// an error from setting Text.
			set
			{
				try
				{
					TextEditor.Text = value;
				}
				catch { }
			}
		}

		private void Background_worker_auto_check_html_syntax_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				if (System.Text.RegularExpressions.Regex.IsMatch(e.Argument as string, "body"))
				{
					Dispatcher.InvokeAsync(() =>
					{

					}, DispatcherPriority.ApplicationIdle);
				}
			}
			catch { }
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Edits made before the control has loaded are not forwarded to TextChanged
			// subscribers.
			if (IsLoaded)
			{
				TextChangedEvent?.Invoke(sender, e);
			}
		}

		public void SelectTextRange(int line, int column, int length)
		{
		}

		public void SelectTextRange(int offset, int length)
		{
		}
	}
}
