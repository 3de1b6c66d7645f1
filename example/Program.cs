// The host's part of the game: Unity loads the first scene, whose object carries First, and runs
// its frames. Here the scene object is made by hand and the engine stand-in steps one second of
// frames; what the game and its stand-ins log is printed as it goes.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Scene: creating the object that carries First");
        new GameObject("First").AddComponent<First>();
        for (int frame = 1; frame <= 60; frame++)
        {
            Engine.Step();
        }
        Console.WriteLine("Ran 60 frames, game time " + Time.time.ToString("0.00") + " s");
    }
}
