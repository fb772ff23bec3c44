// Stand-in for UriFormatServer.dll (not in the project and not served by any registry).
// The backend's script action adds it by name to the references of every script it compiles
// (ActionScript.CompileStringToAssembly), and a missing reference fails the whole compile.
// Nothing in the project calls a member of it, so it holds none; it only lets the scripts compile.
[assembly: System.Reflection.AssemblyTitle("UriFormatServer")]
