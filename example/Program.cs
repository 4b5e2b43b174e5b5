using System;
using UnityEngine;

// Builds the scene, then does one typed command a line until the input ends or the game quits.
MixerScene scene = new MixerScene();
string line;
while (PlayerLoop.running && (line = Console.ReadLine()) != null)
{
    try
    {
        scene.Command(line);
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("bad numbers in: " + line);
    }
}
