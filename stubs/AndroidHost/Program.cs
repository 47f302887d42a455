// Stand-in for the phone that runs the app: starts TechnicianTool.Droid's launcher activity on the Android stand-in
// and lets a user (or a script piped in) read the screen and tap, type and go back on standard input.
using System;

namespace AndroidHost
{
    public static class Program
    {
        // dotnet run --project stubs/AndroidHost [-- data-folder]; without a folder the app starts as newly installed.
        public static void Main(string[] args)
        {
            var runner = Runner.Launch(typeof(TechnicianTool.Droid.Setup).Assembly, args.Length > 0 ? args[0] : null);
            runner.Run(Console.In, Console.Out);
        }
    }
}
