using System;
using Renrebex.ColorSwitch;
using Renrebex.Logic;
using UnityEngine;

// The host's part, as the engine and the game's scene would do it: build the scene, wake it, run frames.
EngineLoop.Reset();
SceneStateManager stateManager = EngineLoop.Create<SceneStateManager>();
Main main = EngineLoop.Create<Main>();
Console.WriteLine("Main awake: " + (Main.Instance == main) + ", state manager awake: " + (SceneStateManager.Instance == stateManager));

main.MainExecutor.Post(() => Console.WriteLine("Posted work ran at frame " + EngineLoop.FrameCount));
EngineLoop.Frames(3);
Console.WriteLine("Frames run: " + EngineLoop.FrameCount + ", time: " + Time.time.ToString("0.000") + " s");
Console.WriteLine("Worlds: " + main.LevelManager.NrWorlds() + ", current level: " + main.LevelManager.CurrentLevel.DisplayLevel);
