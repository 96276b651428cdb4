// The start: runs the game on the engine stand-in and reads one command a line from standard input.
using System;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Launcher.Setup("playerprefs.json");
            Launcher.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                if (!Commands.Run(line)) break;
            }
        }
    }
}
