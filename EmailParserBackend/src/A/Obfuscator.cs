/*
 * Loads a second assembly stored as a manifest resource of the executing assembly and answers the
 * app domain's assembly and resource resolve requests from it. The resource is named after the
 * executing assembly's simple name plus an ampersand. The static constructor registers both
 * handlers before calling Assembly.Load, so a load the runtime cannot satisfy on its own is served
 * by OnAssemblyResolve.
 */
using System;
using System.Reflection;
using System.Runtime;

#pragma warning disable 0436

namespace A
{
	#region Embedded Resources - Add these to your project.
	#region CmnHdr.cs
	/// <summary>
	/// Can be put on an assembly any number of times with one string, but the constructor discards
	/// that string, so the attribute carries no data.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Assembly, Inherited=false, AllowMultiple = true)]
	internal class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(System.String str)
		{
		}
	}
	#endregion CmnHdr.cs

	#region _Startup.cs
	internal class LS
	{
		static readonly System.Reflection.Assembly embeddedAssembly;
		static LS()
		{
			AppDomain d=AppDomain.CurrentDomain;
			d.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
			d.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
			Assembly a=Assembly.GetExecutingAssembly();
			System.String n=GetEmbeddedName(a);
			embeddedAssembly = Assembly.Load(n);
		}
		private static System.Reflection.Assembly OnAssemblyResolve(System.Object sender, System.ResolveEventArgs args)
		{
			Assembly e=Assembly.GetExecutingAssembly();
			System.String d=GetEmbeddedName(e);
			// Matching is by prefix, so any requested full name that begins with the resource name
			// is served from the resource bytes; all other names get null.
			if (args.Name.StartsWith(d))
			{
				System.IO.Stream stm=e.GetManifestResourceStream(d);
				byte[] block=WS.H(97, stm);
				return Assembly.Load(block);
			}
			return null;
		}
		/// <summary>
		/// Example: the full name "Core, Culture=neutral" becomes "Core&amp;"; a name with no comma
		/// keeps its whole text before the ampersand is added.
		/// </summary>
		private static System.String GetEmbeddedName(Assembly asm)
		{
			System.String result=asm.FullName;
			int n=result.IndexOf(',');
			if (n>=0)
				result=result.Substring(0, n);
			return result+"&";
		}
		/// <summary>
		/// Answers only for a resource name the loaded assembly actually declares; when no assembly
		/// was loaded it returns null.
		/// </summary>
		private static System.Reflection.Assembly OnResourceResolve(System.Object sender, ResolveEventArgs args)
		{
			if (embeddedAssembly!=null)
			{
				foreach (System.String nm in embeddedAssembly.GetManifestResourceNames())
					if (nm==args.Name)
						return embeddedAssembly;
				return null;
			}
			return embeddedAssembly;
		}
		/// <summary>
		/// The body is empty, but calling S still runs the static constructor first if it has not
		/// run yet.
		/// </summary>
		internal static void S()
		{
		}
	}
	#endregion _Startup.cs
	#endregion Embedded Resources - Add these to your project.
}
