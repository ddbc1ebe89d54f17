// The start: plays the Unity player's part. Boots the scene named on the command line (main_runtime by default),
// runs frames, and reads typed commands on stdin in place of the touch screen.
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Player player = Player.Boot(args.Length > 0 ? args[0] : Scenes.FirstScene);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (line == "quit")
                {
                    break;
                }
                Console.WriteLine("> " + line);
                string output = player.Command(line);
                if (output.Length > 0)
                {
                    Console.WriteLine(output);
                }
            }
            player.Quit();
            return 0;
        }
    }
}
