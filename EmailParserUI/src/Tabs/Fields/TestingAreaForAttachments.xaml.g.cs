#pragma warning disable 1591

namespace EmailParserUI.Tabs.Fields {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// TestingAreaForAttachments
    /// </summary>
    public partial class TestingAreaForAttachments : EmailParserUI.Tabs.EpItemSubPanel, System.Windows.Markup.IComponentConnector {
        
        
        #line 100 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.TextBox textbox_test_attachment_file_path;
        
        #line default
        #line hidden
        
        
        #line 115 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.Button button_browse_file;
        
        #line default
        #line hidden
        
        
        #line 126 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.TextBlock textblock_button_open;
        
        #line default
        #line hidden
        
        
        #line 130 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.Button button_test;
        
        #line default
        #line hidden
        
        
        #line 161 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.ProgressBar progress_bar_upload_file;
        
        #line default
        #line hidden
        
        
        #line 168 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.TextBlock textblock_cancel_upload;
        
        #line default
        #line hidden
        
        
        #line 174 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Documents.Hyperlink hyperlink_cancel_upload;
        
        #line default
        #line hidden
        
        
        #line 196 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.TextBlock textblock_captured_text_is;
        
        #line default
        #line hidden
        
        
        #line 229 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.Button button_copy_text;
        
        #line default
        #line hidden
        
        
        #line 286 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.Canvas canvas_running_animation;
        
        #line default
        #line hidden
        
        
        #line 287 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal FontAwesome5.SvgAwesome running_animation;
        
        #line default
        #line hidden
        
        
        #line 294 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.TextBox textbox_single_result;
        
        #line default
        #line hidden
        
        
        #line 550 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
        internal System.Windows.Controls.TextBlock textblock_error_message;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/EmailParserUI;component/tabs/fields/testingareaforattachments.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.textbox_test_attachment_file_path = ((System.Windows.Controls.TextBox)(target));
            return;
            case 2:
            this.button_browse_file = ((System.Windows.Controls.Button)(target));
            
            #line 115 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
            this.button_browse_file.Click += new System.Windows.RoutedEventHandler(this.button_browse_file_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.textblock_button_open = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 4:
            this.button_test = ((System.Windows.Controls.Button)(target));
            
            #line 130 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
            this.button_test.Click += new System.Windows.RoutedEventHandler(this.button_read_attached_file_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this.progress_bar_upload_file = ((System.Windows.Controls.ProgressBar)(target));
            return;
            case 6:
            this.textblock_cancel_upload = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            this.hyperlink_cancel_upload = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 174 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
            this.hyperlink_cancel_upload.Click += new System.Windows.RoutedEventHandler(this.hyperlink_cancel_upload_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            this.textblock_captured_text_is = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 9:
            this.button_copy_text = ((System.Windows.Controls.Button)(target));
            
            #line 229 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
            this.button_copy_text.Click += new System.Windows.RoutedEventHandler(this.button_copy_text_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.canvas_running_animation = ((System.Windows.Controls.Canvas)(target));
            return;
            case 11:
            this.running_animation = ((FontAwesome5.SvgAwesome)(target));
            return;
            case 12:
            this.textbox_single_result = ((System.Windows.Controls.TextBox)(target));
            
            #line 294 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\TestingAreaForAttachments.xaml"
            this.textbox_single_result.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(this.UpdateSelectionInTestText);
            
            #line default
            #line hidden
            return;
            case 13:
            this.textblock_error_message = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
