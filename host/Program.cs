/*
 * The start of the game on this machine: builds the player, loads scene 0 and runs the typed
 * commands from standard input (or from the file named as the first argument), one a line.
 */
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            var session = new Session();
            session.Start();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string output = session.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
                if (session.Ended) break;
            }
            return 0;
        }
    }
}
