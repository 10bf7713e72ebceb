// Plain stand-in of Android's part for this project (see README): `dotnet run --project stubs/Launcher [-- ACTIVITY]`,
// then one command a line on standard input; prints the screen after each.
using System;
using System.Linq;

namespace Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var device = new Device();
            device.Start(args.FirstOrDefault());
            Console.Write(device.Screen());
            for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            {
                if (line.Trim() == "") continue;
                Console.WriteLine("> " + line.Trim());
                try { Console.Write(device.Execute(line)); }
                catch (CommandException e) { Console.WriteLine("error: " + e.Message); }
            }
            return 0;
        }
    }
}
