namespace EmailParserUI.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("EmailParserUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// The sample email, as the bytes of its text.
        /// </summary>
        internal static byte[] sample_eml {
            get {
                return global::System.Text.Encoding.UTF8.GetBytes(ResourceManager.GetString("sample_eml", resourceCulture));
            }
        }

        internal static string license {
            get {
                return ResourceManager.GetString("license", resourceCulture);
            }
        }

        internal static string SampleScriptFieldCS {
            get {
                return ResourceManager.GetString("SampleScriptFieldCS", resourceCulture);
            }
        }

        internal static string SampleScriptFieldJS {
            get {
                return ResourceManager.GetString("SampleScriptFieldJS", resourceCulture);
            }
        }

        internal static string SampleScriptFilter {
            get {
                return ResourceManager.GetString("SampleScriptFilter", resourceCulture);
            }
        }

        internal static string SampleScriptAction {
            get {
                return ResourceManager.GetString("SampleScriptAction", resourceCulture);
            }
        }

        internal static string SamplePowerShellAction {
            get {
                return ResourceManager.GetString("SamplePowerShellAction", resourceCulture);
            }
        }

        internal static string lambda_function_sample {
            get {
                return ResourceManager.GetString("lambda_function_sample", resourceCulture);
            }
        }
    }
}
