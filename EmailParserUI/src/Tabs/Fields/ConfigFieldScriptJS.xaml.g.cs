#pragma warning disable 1591

namespace EmailParserUI.Tabs.Fields {
    using ICSharpCode.AvalonEdit;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// ConfigFieldScriptJS
    /// </summary>
    public partial class ConfigFieldScriptJS : EmailParserUI.Tabs.EpItemSubPanel, System.Windows.Markup.IComponentConnector {
        
        
        #line 14 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldScriptJS.xaml"
        internal EpTextEditor epeditor_script_code;
        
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
            System.Uri resourceLocater = new System.Uri("/EmailParserUI;component/tabs/fields/configfieldscriptjs.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\UserInterface\EmailParserUI\Tabs\Fields\ConfigFieldScriptJS.xaml"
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
            this.epeditor_script_code = ((EpTextEditor)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
