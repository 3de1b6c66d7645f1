// The host's part of the game: Unity loads the first scene, whose object carries First, and runs
// its frames. Here Scene hands in placeholder prefabs with blank art and makes the scene object;
// the engine stand-in steps one second of frames, then where the game stands is printed.
using System;
using Core;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Scene: handing in the prefabs and creating the object that carries First");
        Scene.Boot();
        for (int frame = 1; frame <= 60; frame++)
        {
            Engine.Step();
        }
        Console.WriteLine("Ran 60 frames, game time " + Time.time.ToString("0.00") + " s");
        Console.WriteLine("State: " + Game.State);
        Console.WriteLine("Screen: " + (Game.curUI == null ? "none" : Game.curUI.GetType().Name));
        Console.WriteLine("Gold: " + Game.Gold.GetValue() + ", gems: " + Game.Gem.GetValue());
    }
}
