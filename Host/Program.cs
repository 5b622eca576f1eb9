// The start of SpiderWay: builds the game, then reads the player's typed input line by line.
using System;

namespace SpiderWayHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = new Game(args.Length > 0 ? args[0] : "spiderway.prefs");
            game.Start();
            Console.WriteLine("Ready. Commands: tap NAME | tap X Y | drag X1 Y1 X2 Y2 | hold NAME SECONDS | hold X Y SECONDS | wait SECONDS | type TEXT | look | pause | resume | quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string answer = game.Do(line);
                if (answer == null) break;
                if (answer.Length > 0) Console.WriteLine(answer);
            }
            game.Quit();
            return 0;
        }
    }
}
