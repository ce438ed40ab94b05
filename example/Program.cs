// The start: does the engine's part. Builds the game's scene, runs its frames and plays the inputs
// in order, printing after each one what a player sees change.
//   PATH       clicks the button at that path, e.g. Canvas/ShopButton
//   SECONDS    runs frames for that many seconds of game time, e.g. 3.5
//   OBJ>TRIG   puts OBJ into the trigger TRIG (OnTriggerEnter), e.g. Ball>Vacuum
using System;
using System.Collections.Generic;
using System.Linq;

var scene = new GameScene();
var seen = new Dictionary<string, string>();
Show();
foreach (string input in args)
{
    Console.WriteLine($"> {input}");
    scene.Play(input);
    Show();
}

void Show()
{
    var now = scene.State();
    foreach (var line in now.Where(l => !seen.TryGetValue(l.Key, out string old) || old != l.Value))
        Console.WriteLine($"  {line.Key}: {line.Value}");
    seen = now;
}
