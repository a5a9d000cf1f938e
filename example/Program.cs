/*
 * Reads option pairs from the command line, starts a Session that writes to standard output, then
 * passes it one typed line at a time. A bad or incomplete option prints the usage and returns 2
 * before anything starts; a normal run returns 0.
 */
using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the game and reads one command a line from standard input until quit or the end of
    /// input, which closes the game as quitting does.
    /// </summary>
    public static class Program
    {
        const string Usage = "usage: Example [--seed N] [--platform Android] [--data FOLDER]";

        public static int Main(string[] args)
        {
            string dataPath = Session.DefaultDataPath;
            int? seed = null;
            RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
            // Options come in pairs, so the index steps by two. A trailing option with no value
            // gets null, which fails every branch and prints the usage. For example, "--seed 7
            // --data saves" sets seed 7 and the data folder "saves".
            for (int i = 0; i < args.Length; i += 2)
            {
                string option = args[i], value = i + 1 < args.Length ? args[i + 1] : null;
                if (option == "--seed" && int.TryParse(value, out int number))
                {
                    seed = number;
                }
                else if (option == "--platform" && Enum.TryParse(value, true, out RuntimePlatform chosen))
                {
                    platform = chosen;
                }
                else if (option == "--data" && value != null)
                {
                    dataPath = value;
                }
                else
                {
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
            }

            Session session = new Session(Console.Out);
            session.Start(dataPath, seed, platform);
            Console.WriteLine(Session.Commands);
            string line;
            // HasQuit is tested before reading, so a quit command ends the loop without waiting
            // for another line.
            while (!session.HasQuit && (line = Console.ReadLine()) != null)
            {
                session.Execute(line);
            }
            if (!session.HasQuit)
            {
                session.Execute("quit");
            }
            return 0;
        }
    }
}
