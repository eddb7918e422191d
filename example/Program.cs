// The start: what the Android launcher does. It starts the app's MainLauncher activity (with a
// group link as argument, the view intent that Android sends for that link), runs the main loop
// until the screen settles, and prints what the screen shows.
using System;
using System.Linq;
using Android.App;
using NordeTo.Droid.Activities;

Device.ExitOnKill = true;
Device.Launch(typeof(MainActivity), args.FirstOrDefault());
Console.WriteLine("--- screen ---");
foreach (var line in Device.Screen())
{
    Console.WriteLine(line);
}
