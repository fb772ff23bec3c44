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
    /// ConfigFieldTextFilteringAndReplacing
    /// </summary>
    public partial class ConfigFieldTextFilteringAndReplacing : EmailParserUI.Tabs.EpItemSubPanel, System.Windows.Markup.IComponentConnector {
        
        
        #line 181 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldTextFilteringAndReplacing.xaml"
        internal System.Windows.Documents.Hyperlink hyperlink_what_is_a_regular_expression;
        
        #line default
        #line hidden
        
        
        #line 195 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldTextFilteringAndReplacing.xaml"
        internal System.Windows.Documents.Hyperlink hyperlink_more_information;
        
        #line default
        #line hidden
        
        
        #line 360 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldTextFilteringAndReplacing.xaml"
        internal System.Windows.Documents.Hyperlink hyperlink_professional_services;
        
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
            System.Uri resourceLocater = new System.Uri("/EmailParserUI;component/tabs/fields/configfieldtextfilteringandreplacing.xaml" +
                    "", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldTextFilteringAndReplacing.xaml"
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
            this.hyperlink_what_is_a_regular_expression = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 181 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldTextFilteringAndReplacing.xaml"
            this.hyperlink_what_is_a_regular_expression.Click += new System.Windows.RoutedEventHandler(this.hyperlink_what_is_a_regular_expression_Click);
            
            #line default
            #line hidden
            return;
            case 2:
            this.hyperlink_more_information = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 195 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldTextFilteringAndReplacing.xaml"
            this.hyperlink_more_information.Click += new System.Windows.RoutedEventHandler(this.hyperlink_more_information_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.hyperlink_professional_services = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 360 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldTextFilteringAndReplacing.xaml"
            this.hyperlink_professional_services.Click += new System.Windows.RoutedEventHandler(this.hyperlink_professional_services_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
