// The start: runs one action a line and prints the screen's changed lines; a line gone prints empty.
using System;
using System.Linq;
using UnityEngine;

bool quit = false;
Application.quitting += () => quit = true;
Scene.Load(args.Length > 0 ? args[0] : "data");
var shown = Scene.Lines();
shown.ForEach(Console.WriteLine);
string Name(string line) => line[..line.IndexOf(':')];

for (string action; !quit && (action = Console.ReadLine()) != null;)
{
  Scene.Act(action);
  var lines = Scene.Lines();
  lines.Except(shown).Concat(shown.Select(Name).Except(lines.Select(Name)).Select(n => n + ":")).ToList().ForEach(Console.WriteLine);
  shown = lines;
}

if (quit) Console.WriteLine("quit");
