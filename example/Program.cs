// The start: plays the game and the player. Usage: example <Android|IPhonePlayer|LinuxPlayer> <serverURL>
using System;
using brameren.SendLog;
using UnityEngine;

Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
SendLogKit.Initialize("SampleGame", "staging", "device-0001", args[1]);
SendLogKit.PostLog("stage", "cleared stage 3", "progress", LOGLEVEL.INFO);
SendLogKit.PostLog(new LogData { { "score", "1200" }, { "time", "95s" } }, "result", LOGLEVEL.WARNING);
