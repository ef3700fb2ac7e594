// Starts the game as the host (or as a client) and plays one frame for each line of standard input.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        string mode = Array.IndexOf(args, "tdm") >= 0 ? "tdm" : "ffa";
        Game game = Game.Start(mode, Array.IndexOf(args, "client") >= 0);
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            game.Line(line);
        }
    }
}
