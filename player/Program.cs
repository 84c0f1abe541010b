// The player: does Unity's part for the game's scripts. It registers the scenes and prefabs that the code loads by
// name, loads the first scene, runs frames and feeds input, one command a line from standard input.
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public const string FirstScene = "Title";

        public static int Main(string[] args)
        {
            Commands.Start();
            string line;
            while (!UnityEngine.Application.QuitRequested && (line = Console.In.ReadLine()) != null)
                if (!Commands.Run(line, Console.Out)) break;
            return 0;
        }
    }
}
