// Starts the game as the engine would and plays it from commands read one a line from standard
// input: tap X Y, drag X1 Y1 X2 Y2 SECONDS, click BUTTON, type FIELD TEXT, tilt X Y Z, look YAW PITCH,
// wait SECONDS, show, quit. Screen pixels count from the bottom left, as in Unity.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : "playerprefs.txt");
        string line;
        while ((line = Console.ReadLine()) != null && Host.Run(line))
        {
        }
        Host.Quit();
    }
}
