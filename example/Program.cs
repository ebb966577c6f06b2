using System;
using System.IO;
using UnityEngine;

// The game's start: the mod loader loads the plug-ins, the host starts a session, a round comes up
// and runs for a while. The settings file lands in BepInEx/config beside this program.
Host.LoadPlugins(Path.Combine(AppContext.BaseDirectory, "BepInEx", "config"));
Host.StartSession();
Host.BringUpRound();
EngineLoop.Run(10f);
Console.WriteLine("The round ran for 10 seconds.");
