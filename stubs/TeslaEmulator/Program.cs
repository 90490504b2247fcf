// Starts the Tesla audiometer stand-in (see TeslaEmulatorStandIn) until Ctrl+C.
// Arguments: --threshold SIDE:FREQUENCY=LEVEL (repeatable, e.g. Right:1000=25), --max L125,...,L8000,
// --serial N, --noise LEVEL, --reaction MS.

using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace TeslaEmulator
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var standIn = new TeslaEmulatorStandIn();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--threshold":
                        string[] sideAndRest = value.Split(':');
                        string[] frequencyAndLevel = sideAndRest[1].Split('=');
                        standIn.SetHearingThreshold(sideAndRest[0], int.Parse(frequencyAndLevel[0]), double.Parse(frequencyAndLevel[1], CultureInfo.InvariantCulture));
                        break;
                    case "--max":
                        standIn.MaxLevels = value.Split(',').Select(int.Parse).ToArray();
                        break;
                    case "--serial":
                        standIn.SerialNumber = ulong.Parse(value);
                        break;
                    case "--noise":
                        standIn.RoomNoise = double.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "--reaction":
                        standIn.ReactionTime = int.Parse(value);
                        break;
                    default:
                        Console.Error.WriteLine("Unknown argument " + args[i]);
                        return 1;
                }
            }

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            standIn.Start();
            Console.WriteLine("Tesla audiometer stand-in on pipes na2 (in) and na1 (out); Ctrl+C ends it.");
            stop.WaitOne();
            standIn.Stop();
            return 0;
        }
    }
}
