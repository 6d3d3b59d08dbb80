// The game's start: it loads the scene's objects and runs frames, as the engine would. Each line
// read is a number, which clicks the object with that number, or `wait S`, which lets S seconds
// of game time pass. It ends on Quit's Yes or at the end of its input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

GameObject root = Scene.Build();
EngineHost.Load(root);
List<GameObject> clickable = Scene.Print(root);
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
	int number;
	float seconds;
	if (line.StartsWith("wait ") && float.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
		EngineHost.Run(seconds);
	else if (int.TryParse(line, out number) && number >= 1 && number <= clickable.Count)
		Scene.Click(clickable[number - 1]);
	else
		Console.WriteLine("nothing to click: " + line);
	Console.WriteLine("--");
	clickable = Scene.Print(root);
}
