// The start: builds the start's level for each design, plays it at 60 frames a second with the
// player's drag as input, and prints what a player would see.
using System;
using System.Linq;
using UnityEngine;

Play("Move, WaterFlow, GoActive and WaterSource", false);
Play("WaterFlowController", true);

static void Play(string design, bool controller)
{
    var (first, dragged, finish) = Level.Example(controller);
    Console.WriteLine($"Design: {design}");
    PlayerLoop.Frame(120);
    Console.WriteLine($"  before the drag, the finish shows water: {Shows(finish)}");
    Console.WriteLine($"  the player drags {dragged.name} from {dragged.transform.position} into the gap");
    Level.Drag(dragged, 0.5f, 0.5f);
    Level.Release();
    PlayerLoop.Frame(120);
    Console.WriteLine($"  {dragged.name} stands at {dragged.transform.position}");
    Console.WriteLine($"  holding water: {string.Join(", ", new[] { first, dragged }.Where(Level.Wet).Select(p => p.name))}");
    Console.WriteLine($"  after the drag, the finish shows water: {Shows(finish)}");
}

static bool Shows(GameObject finish) => finish.transform.GetChild(0).gameObject.activeSelf;
