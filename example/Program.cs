using System;
using System.Linq;

// The start: the game's scenes run through the stand-in engine, one status line for each input line.
Scenes.Start(args.Contains("classic"));
string line;
while ((line = Console.ReadLine()) != null)
{
    Scenes.Play(line);
    Console.WriteLine(Scenes.Status());
}
