using System;
using System.Diagnostics;
using System.IO;

namespace EmailParserBackend
{
    /// <summary>
    /// Finds the process that started this one, so that the backend can end with the program that
    /// spawned it.
    /// </summary>
    public static class ParentProcessUtilities
    {
        public static Process GetParentProcess()
        {
            return Process.GetProcessById(GetParentProcessId(Process.GetCurrentProcess().Id));
        }

        // The fourth field of /proc/<pid>/stat is the parent's id; the second, the command name in
        // parentheses, may itself hold spaces, so the fields are counted after its closing parenthesis.
        static int GetParentProcessId(int pid)
        {
            string stat = File.ReadAllText("/proc/" + pid + "/stat");
            string[] after_name = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
            return int.Parse(after_name[1]);
        }
    }
}
