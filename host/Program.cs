/*
 * The start of the game on this machine: builds the player, loads the first scene (0, or the one
 * named by --scene N) and runs the typed commands from standard input (or from the file named as
 * an argument), one a line.
 */
using System;
using System.Globalization;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int scene = 0;
            string file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--scene") scene = int.Parse(args[++i], CultureInfo.InvariantCulture);
                else file = args[i];
            }
            TextReader input = file != null ? new StreamReader(file) : Console.In;
            var session = new Session();
            session.Start(scene);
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
