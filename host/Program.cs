using System;

// The start: loads the scene, then plays what the player types, one command a line.
Scene.Load();
Console.WriteLine(Scene.Status());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine(Scene.Run(line));
}
