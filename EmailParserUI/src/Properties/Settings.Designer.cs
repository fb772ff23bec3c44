namespace EmailParserUI.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        public Settings() {
        }
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowLocationX {
            get {
                return ((double)(this["MainWindowLocationX"]));
            }
            set {
                this["MainWindowLocationX"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowSizeW {
            get {
                return ((double)(this["MainWindowSizeW"]));
            }
            set {
                this["MainWindowSizeW"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowSplitterPosition {
            get {
                return ((double)(this["MainWindowSplitterPosition"]));
            }
            set {
                this["MainWindowSplitterPosition"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowLocationY {
            get {
                return ((double)(this["MainWindowLocationY"]));
            }
            set {
                this["MainWindowLocationY"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowSizeH {
            get {
                return ((double)(this["MainWindowSizeH"]));
            }
            set {
                this["MainWindowSizeH"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MainWindowIsMaximized {
            get {
                return ((bool)(this["MainWindowIsMaximized"]));
            }
            set {
                this["MainWindowIsMaximized"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int RunMode {
            get {
                return ((int)(this["RunMode"]));
            }
            set {
                this["RunMode"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsUIDebugModeEnabled {
            get {
                return ((bool)(this["IsUIDebugModeEnabled"]));
            }
            set {
                this["IsUIDebugModeEnabled"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UserAlreadyClosedTheEpWebTip {
            get {
                return ((bool)(this["UserAlreadyClosedTheEpWebTip"]));
            }
            set {
                this["UserAlreadyClosedTheEpWebTip"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double SourceSplitterPosition {
            get {
                return ((double)(this["SourceSplitterPosition"]));
            }
            set {
                this["SourceSplitterPosition"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EPWebTipAlreadyClosed {
            get {
                return ((bool)(this["EPWebTipAlreadyClosed"]));
            }
            set {
                this["EPWebTipAlreadyClosed"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int[] CollapsedItemIds {
            get {
                return ((int[])(this["CollapsedItemIds"]));
            }
            set {
                this["CollapsedItemIds"] = value;
            }
        }
    }
}
