/*
 * Runs a user-written C# script as the extractor for a field. On first use, ParseSpecific compiles
 * the script into an in-memory assembly against this assembly, a fixed set of framework libraries
 * and the paths in referenced_assemblies. It keeps that assembly in compiled_script until
 * ClearCachedPropertiesSpecific drops it. It then creates the first exported type whose direct
 * base class is ScriptBasedParser and returns the list from its ExtractTextFrom, classified by
 * count. While parsing runs, an AssemblyResolve handler finds the script's dependencies among
 * loaded assemblies or the referenced paths, and a finally block detaches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Security.Policy;
using System.Security.Permissions;
using System.Reflection;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EmailParserBackend.ScriptingInterface;

namespace EmailParserBackend.Parsers
{
    /// <summary>
    /// The data contract name is FieldScriptCS rather than the class name, so serialized
    /// definitions carry that name.
    /// </summary>
    [Serializable]
    [DataContract(Name = "FieldScriptCS")]
    public class FieldScript : Field
    {
        /// <summary>
        /// C# source of the script, compiled as a single source unit.
        /// </summary>
        [DataMember()] public string script;
        /// <summary>
        /// File paths used both as compiler references and as fallback locations when the runtime
        /// cannot resolve an assembly.
        /// </summary>
        [DataMember()] public List<string> referenced_assemblies = new List<string>();
        /// <summary>
        /// Run-time cache only: excluded from DataContract and XML serialization, so a field
        /// deserialized that way compiles again on its first parse.
        /// </summary>
        [IgnoreDataMember()]
        [XmlIgnore()]
        private Assembly compiled_script = null;

        public FieldScript()
            : base()
        {

        }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            try
            {
                // Restores an empty list when deserialization leaves it null, since compilation
                // and assembly resolution both enumerate it.
                if (referenced_assemblies == null) referenced_assemblies = new List<string>();
            }
            catch
            {
                throw;
            }
        }

        protected override FieldParsingResults ParseSpecific(string source_text)
        {

            FieldParsingResults result = new FieldParsingResults();

            // Attached before compiling and running so that assembly loads triggered by either
            // step can reach this field's referenced_assemblies.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve); 

            try
            {

                if (compiled_script == null)
                {
                    compiled_script = CompileAssemblyForScript(script);
                }

                // Compile errors arrive as an exception caught below; this branch covers only a
                // null assembly, and it sets no error_message.
                if (compiled_script == null) // compilation failed, for some reason
                {
                    result.result_type = FieldParsingResults.ResultType.Error;
                    return result;
                }

                List<String> matches = LoadAndExecuteTextExtractionFromAssembly(compiled_script, source_text);
                // The script's list replaces field_values directly; no text ranges are recorded
                // for script results.
                result.field_values = matches;

                // E.g. a script returning three strings gives MultipleMatches, and an empty list
                // gives NoMatches.
                if (matches.Count == 0) result.result_type = FieldParsingResults.ResultType.NoMatches;
                else if (matches.Count == 1) result.result_type = FieldParsingResults.ResultType.SingleMatch;
                else result.result_type = FieldParsingResults.ResultType.MultipleMatches;

            }
            catch (Exception exc)
            {
                result.result_type = FieldParsingResults.ResultType.Error;
                result.error_message = exc.Message;
            }
            finally
            {
                // A new delegate over the same instance method compares equal to the attached one,
                // so this removes the handler added above even when parsing failed.
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            }

            return result;
        }
        /// <summary>
        /// Resolves an assembly by the simple name at the front of the requested full name, e.g.
        /// "Foo.Bar, Version=..." becomes "FOO.BAR". Loaded assemblies are searched first, then
        /// each referenced path in list order. The test is an upper-case prefix comparison, so the
        /// first full name beginning with those characters wins. Returning null tells the runtime
        /// the name could not be resolved.
        /// </summary>
        public static Assembly MyResolveEventHandler(object sender, ResolveEventArgs args, List<string> referenced_assemblies)
        {
            Assembly[] all_loaded_assemblies = AppDomain.CurrentDomain.GetAssemblies();

            String trimmed_assembly_name = args.Name.IndexOf(",") >= 0 ? args.Name.ToUpper().Substring(0, args.Name.IndexOf(",")) : args.Name.ToUpper();

            // Names starting with SAController, compared case-sensitively, are answered with the
            // executing assembly without any search.
            if (args.Name.StartsWith("SAController"))
            {
                return Assembly.GetExecutingAssembly();
            }

            for (int i = 0; i < all_loaded_assemblies.Count(); i++)
            {
                Assembly next_assembly = all_loaded_assemblies[i];
                if (next_assembly.FullName.ToUpper().StartsWith(trimmed_assembly_name) == true)
                {
                    return next_assembly;
                }
            }

            // this didn't work: let's try to load the necessary assemblies from the specified directory
            foreach (String path_to_next_assembly in referenced_assemblies)
            {
                // LoadFrom runs for each path until one matches, so earlier non-matching files are
                // loaded too; a path that cannot be loaded throws out of the handler.
                Assembly qq = Assembly.LoadFrom(path_to_next_assembly);
                if (qq.FullName.ToUpper().StartsWith(trimmed_assembly_name) == true)
                {
                    return qq;
                }
            }

            return null;
        }

        /// <summary>
        /// Compiles the source in memory as a library and returns the assembly, or throws an
        /// exception whose message lists every compiler error.
        /// </summary>
        private Assembly CompileAssemblyForScript(string text_of_plugin_in_c_sharp)
        {

            CSharpCodeProvider compiler = new CSharpCodeProvider();
            System.CodeDom.Compiler.CompilerParameters compile_parameters = new System.CodeDom.Compiler.CompilerParameters();

            compile_parameters.GenerateExecutable = false;
            compile_parameters.GenerateInMemory = true;
            // /lib adds the Facades folder under the runtime directory to the compiler's reference
            // search path.
            compile_parameters.CompilerOptions = "/lib:\"" + System.IO.Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "Facades") + "\""; // where Mono keeps System.Linq.dll

            // add assemblies that will be referenced by the dynamically compiled assembly
            int something = compile_parameters.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);
            // Together with this assembly's own location above, these names form the fixed
            // reference set every script compiles against.
            int something2 = compile_parameters.ReferencedAssemblies.Add("System.dll");
            int something3 = compile_parameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            int something4 = compile_parameters.ReferencedAssemblies.Add("System.Xml.dll");
            int something5 = compile_parameters.ReferencedAssemblies.Add("System.Data.dll");
            int something6 = compile_parameters.ReferencedAssemblies.Add("System.Web.dll");
            int something7 = compile_parameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            int something8 = compile_parameters.ReferencedAssemblies.Add("System.Linq.dll");
            int something9 = compile_parameters.ReferencedAssemblies.Add("System.Core.dll");

            // User-supplied paths are added last, exactly as given.
            foreach (string path_to_next_assembly in referenced_assemblies)
            {
                compile_parameters.ReferencedAssemblies.Add(path_to_next_assembly);
            }

            CompilerResults compiled_code = compiler.CompileAssemblyFromSource(compile_parameters, new string[] { text_of_plugin_in_c_sharp });
            if (compiled_code.Errors.HasErrors)
            {
                string errorMessage = "Compilation errors:" + "\r\n";

                foreach (CompilerError error in compiled_code.Errors)
                {
                    errorMessage = errorMessage + " Line " + error.Line.ToString() + ": " + error.ErrorText + "\r\n";
                }


                // Caught by ParseSpecific, which copies this message into the result's
                // error_message.
                throw new Exception(errorMessage);
            }
            else
            {
                return compiled_code.CompiledAssembly;
            }
        }

        /// <summary>
        /// Scans exported types in the order GetExportedTypes returns them and runs the first one
        /// whose BaseType is exactly ScriptBasedParser and that has a public parameterless
        /// constructor. A class deriving through an intermediate class is not picked. Exceptions
        /// from the script's ExtractTextFrom propagate to ParseSpecific.
        /// </summary>
        private List<String> LoadAndExecuteTextExtractionFromAssembly(Assembly assembly_file, String email_body_text)
        {
            List<String> results = new List<string>();

            Type[] exportedTypes = assembly_file.GetExportedTypes();
            foreach (Type foundType in exportedTypes)
            {
                if (foundType.BaseType == typeof(ScriptBasedParser))
                {
                    //try to get a constructor
                    ConstructorInfo constructor = foundType.GetConstructor(Type.EmptyTypes);
                    if (constructor != null)
                    {
                        if (constructor.IsPublic)
                        {
                            ScriptBasedParser instance = constructor.Invoke(null) as ScriptBasedParser;
                            if (instance != null)
                            {
                                try
                                {
                                    results = instance.ExtractTextFrom(email_body_text);
                                }
                                catch
                                {
                                    throw;
                                }

                                return results; // done: return the first one found
                            }
                        }
                    }
                }
            }
            return results; // this assembly does not have a script
        }

        /// <summary>
        /// Drops the compiled assembly so the next parse compiles the script again, e.g. after its
        /// text changed; an assembly already loaded stays in the application domain.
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

        /// <summary>
        /// Instance wrapper so the static resolver receives this field's referenced_assemblies.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return MyResolveEventHandler(sender, args, this.referenced_assemblies);
        }
    }
}
