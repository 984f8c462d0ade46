/*
 * Starts the host from the command-line flags, then hands it each console line until input ends or
 * Engine.QuitRequested is set.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Gives null when the flag is absent or is the last argument.
string Option(string name) => Array.IndexOf(args, name) is int i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
Host.Start(args.Contains("--offline"), Option("--name"), Option("--data") ?? Path.Combine(Path.GetTempPath(), "Tilemania"));
var host = new Host(Console.Out);
string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) host.Run(line);
