// The stand-in phone: loads a device file, starts Stuff's launcher activity and reads commands
// from standard input (see README.md).
using System;

namespace StandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            Phone.Load(args.Length > 0 ? args[0] : "device.properties");
            Phone.Launch(typeof(Stuff.MainActivity).Assembly);
            Phone.Run(Console.In);
        }
    }
}
