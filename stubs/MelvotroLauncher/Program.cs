// Stand-in for the Melvotro Fortnite Launcher, the separate program that the setup installs.
// The real launcher (fetching the game client, joining a game server) is not rebuilt here.
using System;
using System.IO;

namespace MelvotroLauncher {
    public static class Program {
        public static void Main() {
            Console.WriteLine("Melvotro Fortnite Launcher stand-in started in " + Directory.GetCurrentDirectory());
        }
    }
}
