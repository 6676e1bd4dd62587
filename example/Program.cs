using System;
using System.IO;

namespace Example
{
    /// <summary>Reads commands from the script file named on the command line, or from standard input.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.Register();
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            var commands = new Commands(Console.Out);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!commands.Execute(line)) break;
            }
            return 0;
        }
    }
}
