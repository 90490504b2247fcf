// Stand-in for Loadit.exe, the outside tool that runs the audiometer's automatic test and downloads
// its stored tests (arguments "S B", "R", "P"). There is no audiometer here: the test result the
// audiometer would deliver is the file named by the environment variable LOADIT_STANDIN_RESULT.
// Like the tool, the stand-in leaves it as Ampdata.tmp in its working folder. Without that
// variable no result comes, as when no test was taken.

using System;
using System.IO;

namespace Loadit
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Loadit stand-in: " + string.Join(" ", args));

            string result = Environment.GetEnvironmentVariable("LOADIT_STANDIN_RESULT");
            if (string.IsNullOrEmpty(result) || !File.Exists(result))
                return 1;

            File.Copy(result, Path.Combine(Environment.CurrentDirectory, "Ampdata.tmp"), true);
            return 0;
        }
    }
}
