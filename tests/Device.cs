using System.IO;
using System.Linq;
using Android.Widget;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Stuff.Tests
{
    /// <summary>Starts Stuff on the stand-in phone with a device file made from the sample and overrides.</summary>
    static class Device
    {
        public static StringWriter Output;
        public static string Folder;
        public static MainActivity Activity;

        public static MainActivity Start(params string[] asOverrides)
        {
            Folder = Directory.CreateTempSubdirectory("stuff").FullName;
            string sSample = Path.Combine(Path.GetDirectoryName(typeof(Device).Assembly.Location), "device.properties");
            // Overrides go last, and Load lets a later line replace an earlier value for the same
            // key, so "battery.plugged=0" wins over the sample's value.
            File.WriteAllLines(Path.Combine(Folder, "device.properties"), File.ReadAllLines(sSample).Concat(asOverrides));
            Output = new StringWriter();
            Phone.Out = Output;
            Phone.Load(Path.Combine(Folder, "device.properties"));
            Activity = (MainActivity)Phone.Launch(typeof(MainActivity).Assembly);
            return Activity;
        }

        /// <summary>Plays the commands and returns what the phone printed meanwhile.</summary>
        public static string Run(params string[] asCommands)
        {
            int iStart = Output.ToString().Length;
            foreach (string sCommand in asCommands)
            {
                Phone.Command(sCommand);
            }
            return Output.ToString().Substring(iStart);
        }

        public static string Text(int iId)
        {
            return Activity.FindViewById<TextView>(iId).Text;
        }
    }
}
