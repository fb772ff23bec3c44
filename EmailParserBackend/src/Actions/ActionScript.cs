/*
 * Compiles a user-written C# script into an in-memory assembly and runs it against the email being
 * processed. The assembly is cached in compiled_script and reused until
 * ClearCachedPropertiesSpecific drops it. RunSpecific registers an AssemblyResolve handler that
 * searches loaded assemblies and the listed reference files. It then creates the first exported
 * type deriving directly from ScriptBasedAction and hands it the email's message and a
 * NameValueCollection of its fields. The collection as the script leaves it replaces the email's
 * fields, and values that are new compared with a snapshot are shown in the output.
 */
using EmailParserBackend.ScriptingInterface;
using EmailParserBackend.Static;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract(Name = "ActionScriptCS")]
    public class ActionScript : Action
    {
        #region Data Members

        /// <summary>
        /// Not serialized; it is rebuilt from script on the first run after loading or after the
        /// cache is cleared.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        private System.Reflection.Assembly compiled_script;

        [DataMember]
        public string script { get; set; } = "";

        /// <summary>
        /// Extra assemblies given to the compiler. The resolve handler also loads them when a
        /// dependency is not among the loaded assemblies.
        /// </summary>
        [DataMember]
        public List<string> referenced_assemblies { get; set; } = new List<string>();

        #endregion Data Members

        #region Public Constructors

        public ActionScript()
        {
        }

        #endregion Public Constructors

        #region Overriden Methods

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.referenced_assemblies == null)
            {
                this.referenced_assemblies = new List<string>();
            }
        }

        public static Assembly MyResolveEventHandler(object sender, ResolveEventArgs args, List<string> referenced_assemblies)
        {
            Assembly[] all_assemblies = AppDomain.CurrentDomain.GetAssemblies();
            string args_name = args.Name.IndexOf(", ") >= 0 ? args.Name.ToUpper().Substring(0, args.Name.IndexOf(", ")) : args.Name.ToUpper();

            if (args.Name.StartsWith("EmailParserBackend.ScriptingInterface.ScriptBasedAction"))
            {
                return Assembly.GetExecutingAssembly();
            }

            foreach (Assembly assembly in all_assemblies)
            {
                if (assembly.FullName.ToUpper().StartsWith(args_name))
                    return assembly;
            }

            foreach (string dll_filename in referenced_assemblies)
            {
                Assembly assembly = Assembly.LoadFrom(dll_filename);
                if (assembly.FullName.ToUpper().StartsWith(args_name))
                    return assembly;
            }

            return null;
        }

        protected override bool RunSpecific()
        {
            var return_value = false;

            // Compilation happens once. A compile error throws out of this method before anything
            // is cached, so the next run tries again.
            if (this.compiled_script == null)
            {
                this.compiled_script = this.CompileStringToAssembly(this.script);
            }

            // Removing before adding keeps at most one registration: delegates for the same
            // instance and method compare equal, so repeated runs do not stack handlers.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(this.MyResolveEventHandler);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(this.MyResolveEventHandler);

            // Only types whose immediate base class is ScriptBasedAction and that have a public
            // parameterless constructor are run; indirect subclasses are skipped.
            foreach (var exportedType in this.compiled_script.GetExportedTypes())

                if (exportedType.BaseType == typeof(ScriptBasedAction))

                    if (exportedType.GetConstructor(Type.EmptyTypes) is ConstructorInfo konstruktor && konstruktor.IsPublic)
                    {
                        ScriptBasedAction scriptBasedAction = konstruktor.Invoke(null) as ScriptBasedAction;
                        // An email without a MailBee message gets a new empty one, so the
                        // conversion is not given null.
                        System.Net.Mail.MailMessage empty_mail = Settings.ConvertToSystemNetMailMessage(EmailProcessor.email_being_processed.mailbee_email ?? new MailBee.Mime.MailMessage());

                        if (scriptBasedAction != null)
                        {
                            try
                            {
                                //pass information
                                scriptBasedAction.run_with_the_fields_from_this_email = EmailProcessor.email_being_processed;

                                //run script
                                NameValueCollection script_before_running = new NameValueCollection(EmailProcessor.email_being_processed.fields.ToNameValueCollection());
                                // The script receives this collection and may change it in place.
                                // The copy made just above keeps the values from before the run
                                // for the comparison.
                                NameValueCollection script_after_running = EmailProcessor.email_being_processed.fields.ToNameValueCollection();
                                return_value = scriptBasedAction.Run(empty_mail, script_after_running);
                                // The fields are replaced wholesale by what the script left, so
                                // any fields or values it removed disappear from the email too.
                                EmailProcessor.email_being_processed.fields = new FieldValueList(script_after_running);

                                //show fields changed by user in output form
                                FieldValueList extracted_fields_by_script = new FieldValueList(GetTheDifferenceBetweenTwoNameValueCollections(script_after_running, script_before_running));
                                if (extracted_fields_by_script.GetFieldNames().Count > 0)
                                {
                                    OutputHandler.SendMessage("", OutputHandler.MessageType.general);
                                    OutputHandler.SendMessage("These are the new similar email specific global variables that remained in memory after running the scripting based action. You can use the pretty much the same techniques you use with plain old global variables to retrieve these extracted variables", OutputHandler.MessageType.general);
                                    OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, extracted_fields_by_script, null, EmailProcessor.email_being_processed);
                                }

                                // Only the first qualifying type runs; its result is returned
                                // without looking at further types.
                                return return_value;
                            }
                            catch (Exception e)
                            {
                                // A script failure is logged as an error and reported as an
                                // unsuccessful action instead of being thrown.
                                OutputHandler.SendMessage(e.Message, OutputHandler.MessageType.error);
                                return false;
                            }
                        }
                    }

            return return_value;
        }

        /// <summary>
        /// Lists the values in after_changes that were not present before, keyed by field. A new
        /// key contributes all its values, while an existing key contributes only values unequal to
        /// every earlier one. With before A=[1,2] and after A=[2,3], B=[x], the result is A=[3],
        /// B=[x]. Removed keys and values are not reported.
        /// </summary>
        private NameValueCollection GetTheDifferenceBetweenTwoNameValueCollections(NameValueCollection after_changes, NameValueCollection before_changes)
        {
            NameValueCollection difference = new NameValueCollection();
            foreach (var field_name in after_changes.Keys)
            {
                string key = (string)field_name;

                // NameValueCollection.GetValues returns null for a key it does not hold.
                if (before_changes.GetValues(key) == null) //then its a brand new field and we need to add all of them
                {
                    foreach (var value in after_changes.GetValues(key))
                    {
                        difference.Add(key, value);
                    }
                }
                else
                {
                    var values_after_changes = after_changes.GetValues(key);

                    for (int i = 0; i < values_after_changes.Length; i++)
                    {
                        string value_after_changes = values_after_changes[i];

                        if (before_changes.GetValues(key).ToList().Exists(delegate (string b) { return value_after_changes == b; }) == false)
                        {
                            difference.Add(key, value_after_changes);
                        }
                    }
                }
            }

            return difference;
        }

        /// <summary>
        /// Compiles script in memory as a library. It references this backend assembly by full
        /// path, the bundled libraries by file name, and each entry of referenced_assemblies. Any
        /// compiler error throws one exception listing each error's line number and text; warnings
        /// alone do not stop compilation.
        /// </summary>
        private Assembly CompileStringToAssembly(string script)
        {
            Microsoft.CSharp.CSharpCodeProvider codeProvider = new Microsoft.CSharp.CSharpCodeProvider();
            CompilerParameters compilerParameters = new CompilerParameters();

            compilerParameters.GenerateExecutable = false;
            compilerParameters.GenerateInMemory = true;
            compilerParameters.CompilerOptions = "/lib:\"" + System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\""; // the bare names below are the program's own files

            int path_to_backend_referenced_in_script = compilerParameters.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);
            int newtonsoft_referenced_in_script = compilerParameters.ReferencedAssemblies.Add("Newtonsoft.Json.dll");
            int mailbee_referenced_in_script = compilerParameters.ReferencedAssemblies.Add("MailBee.NET.dll");
            int system_net_referenced_in_script = compilerParameters.ReferencedAssemblies.Add("System.Net.dll");
            int system_referenced_in_script = compilerParameters.ReferencedAssemblies.Add("System.dll"); // MailMessage and NameValueCollection, which Mono's compiler does not reference by itself
            int system_data_referenced_in_script = compilerParameters.ReferencedAssemblies.Add("System.Data.dll");
            int epp_plus_referenced_in_script = compilerParameters.ReferencedAssemblies.Add("EPPlus.dll");
            int uriformatserver_referenced_in_script = compilerParameters.ReferencedAssemblies.Add("UriFormatServer.dll");
            int htmlagility_referenced_in_script = compilerParameters.ReferencedAssemblies.Add("HtmlAgilityPack.dll");

            if (this.referenced_assemblies != null)
            {
                foreach (string assmebly in this.referenced_assemblies)
                {
                    int referenced_in_script = compilerParameters.ReferencedAssemblies.Add(assmebly);
                }
            }

            CompilerResults compilerResults = codeProvider.CompileAssemblyFromSource(compilerParameters, script);

            if (compilerResults.Errors.HasErrors)
            {
                string error = "Could not compile new action\n";

                foreach (CompilerError err in compilerResults.Errors)
                {
                    error += " Error On Line #" + err.Line + ".  Text: " + err.ErrorText + "\n";
                }

                throw new Exception(error);
            }

            return compilerResults.CompiledAssembly;
        }


        public override List<string> ActionGetAddedFields()
        {
            List<string> added_fields = new List<string>();

            // Matches GlobalsForScripting.Set["name"] in any letter case, where the name is a
            // string literal of letters, digits, underscores or @. Names built at run time are not
            // found.
            Regex assigned_to_globals_for_scripting_value = new Regex(@"(?<value>GlobalsForScripting\.Set\[)""(?<fieldname>[a-zA-Z_0-9\@]+)""", RegexOptions.IgnoreCase);
            for (Match match = assigned_to_globals_for_scripting_value.Match(this.script); match.Success; match = match.NextMatch())
            {
                string value = match.Groups["fieldname"].Value;
                // Each name is listed once, even if the script assigns it several times.
                if (!added_fields.Exists(delegate (string s) { return s == value; }))
                {
                    added_fields.Add(value);
                }
            }

            return added_fields;
        }

        /// <summary>
        /// Dropping the compiled assembly makes the next RunSpecific recompile from the current
        /// script text.
        /// </summary>
        public override void ClearCachedPropertiesSpecific()
        {
            try
            {
                this.compiled_script = null;
            }
            catch
            {
            }
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
        }

        /// <summary>
        /// Instance form registered with AssemblyResolve; it binds this action's
        /// referenced_assemblies to the static search.
        /// </summary>
        private Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            return MyResolveEventHandler(sender, args, referenced_assemblies);
        }

        #endregion Overriden Methods
    }
}
