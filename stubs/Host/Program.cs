// Stand-in for the phone: starts the app, then reads one command a line from standard input and
// prints the screen after each. See README.md for the commands.
using System;
using System.IO;

namespace Host
{
    static class Program
    {
        static void Main()
        {
            var data = Environment.GetEnvironmentVariable("SOLNEDEX_DATA");
            if (string.IsNullOrEmpty(data))
                data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SolneDex");
            using (var screen = Screen.Start(data))
            {
                Console.WriteLine(screen.Render());
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length == 0)
                        continue;
                    Console.WriteLine("> " + line);
                    Console.WriteLine(screen.Run(line));
                }
            }
        }
    }
}
