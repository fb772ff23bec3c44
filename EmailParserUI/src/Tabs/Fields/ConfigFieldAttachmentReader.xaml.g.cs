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
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// ConfigFieldAttachmentReader
    /// </summary>
    public partial class ConfigFieldAttachmentReader : EmailParserUI.Tabs.EpItemSubPanel, System.Windows.Markup.IComponentConnector {
        
        
        #line 22 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
        internal System.Windows.Controls.CheckBox checkbox_html_tag_type;
        
        #line default
        #line hidden
        
        
        #line 23 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
        internal System.Windows.Controls.Grid grid_html_tag_type;
        
        #line default
        #line hidden
        
        
        #line 33 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
        internal System.Windows.Controls.TextBox textbox_filename_filter;
        
        #line default
        #line hidden
        
        
        #line 46 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
        internal System.Windows.Controls.CheckBox checkbox_pdf_sort_text_by_position;
        
        #line default
        #line hidden
        
        
        #line 54 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
        internal System.Windows.Controls.CheckBox checkbox_pdf_autospacing;
        
        #line default
        #line hidden
        
        
        #line 63 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
        internal System.Windows.Controls.Grid grid_pdf_page_range;
        
        #line default
        #line hidden
        
        
        #line 65 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
        internal System.Windows.Controls.TextBox textbox_pdf_page_range;
        
        #line default
        #line hidden
        
        
        #line 82 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
        internal System.Windows.Controls.Grid grid_excel_cell_range;
        
        #line default
        #line hidden
        
        
        #line 84 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
        internal System.Windows.Controls.TextBox textbox_excel_range;
        
        #line default
        #line hidden
        
        
        #line 103 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
        internal System.Windows.Documents.Hyperlink hyperlink_open_multiple_step_parsing;
        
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
            System.Uri resourceLocater = new System.Uri("/EmailParserUI;component/tabs/fields/configfieldattachmentreader.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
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
            this.checkbox_html_tag_type = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 2:
            this.grid_html_tag_type = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.textbox_filename_filter = ((System.Windows.Controls.TextBox)(target));
            return;
            case 4:
            this.checkbox_pdf_sort_text_by_position = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 5:
            this.checkbox_pdf_autospacing = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 6:
            this.grid_pdf_page_range = ((System.Windows.Controls.Grid)(target));
            return;
            case 7:
            this.textbox_pdf_page_range = ((System.Windows.Controls.TextBox)(target));
            return;
            case 8:
            this.grid_excel_cell_range = ((System.Windows.Controls.Grid)(target));
            return;
            case 9:
            this.textbox_excel_range = ((System.Windows.Controls.TextBox)(target));
            return;
            case 10:
            this.hyperlink_open_multiple_step_parsing = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 103 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldAttachmentReader.xaml"
            this.hyperlink_open_multiple_step_parsing.Click += new System.Windows.RoutedEventHandler(this.hyperlink_open_multiple_step_parsing_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
