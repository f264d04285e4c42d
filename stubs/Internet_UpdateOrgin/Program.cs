// Stand-in for Internet_UpdateOrgin.exe, the real main program, which cannot be had here.
// It prints its name, its own file version and the arguments it received, and exits.
using System;
using System.Diagnostics;
using System.Reflection;

namespace Internet_UpdateOrgin
{
    static class Program
    {
        static void Main(string[] args)
        {
            string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            Console.WriteLine("Internet_UpdateOrgin " + version + " args: " + string.Join(" ", args));
        }
    }
}
