/*
 * Checks the finger-number mappings in Common, its file and asset helpers, the charging test for
 * each plug value and the beep. The last three run on a device started through Device.
 */
using System.IO;
using Xunit;

namespace Stuff.Tests
{
    public class CommonTests
    {
        [Fact]
        public void FingerMappingsStayInStep()
        {
            for (int iFinger = 0; iFinger <= 15; iFinger++)
            {
                string sLabel = Common.getFingerLabel(iFinger);
                string sCode = Common.getFingerLabelTwoCharacter(iFinger);
                // A finger whose label is Unknown must map back to 0 and have the code XX. The
                // last assert pins the known fingers to 1 through 11 and 14, so 12, for example,
                // must read back as 0.
                int iKnown = sLabel == "Unknown" ? 0 : iFinger;
                Assert.Equal(iKnown, Common.getFingerNumberByLabel(sLabel));
                Assert.Equal(iKnown, Common.getFingerNumberByLabelTwoCharacter(sCode));
                Assert.Equal(iKnown == 0, sCode == "XX");
                Assert.Equal(iKnown != 0, (iFinger >= 1 && iFinger <= 11) || iFinger == 14);
            }
        }

        [Fact]
        public void FilesAndAssets()
        {
            MainActivity oActivity = Device.Start();
            string sError = "";
            byte[] abData = null;
            string sFile = Path.Combine(Device.Folder, "data.bin");
            Assert.Equal(0, Common.writeFile(sFile, new byte[] { 1, 2, 3 }, ref sError));
            Assert.Equal(0, Common.readFile(sFile, ref abData, ref sError));
            Assert.Equal(new byte[] { 1, 2, 3 }, abData);
            Assert.Equal(1, Common.readFile(sFile + ".missing", ref abData, ref sError));
            Assert.StartsWith("Error (readFile): ", sError);
            Assert.Equal(1, Common.readAsset(oActivity, "missing.txt", ref abData, ref sError));
            Assert.StartsWith("Error (readAsset): ", sError);
        }

        [Theory]
        [InlineData("0", false)]
        [InlineData("1", true)]
        [InlineData("2", true)]
        [InlineData("4", true)]
        public void IsChargingByPlugType(string sPlugged, bool bCharging)
        {
            // Only the plug value changes between rows: with the same status, 0 is expected not to
            // charge, and 1, 2 and 4 are expected to charge.
            Device.Start("battery.status=5", "battery.plugged=" + sPlugged);
            Assert.Equal(bCharging, Common.IsCharging());
        }

        [Fact]
        public void BeepHandsOverTheWholeSound()
        {
            MainActivity oActivity = Device.Start();
            Common.doBeepSound(oActivity);
            Assert.Contains("audio: 16000 bytes at 8000 Hz", Device.Output.ToString());
            // The release is expected only after pumped time passes: sleep 1 keeps running queued
            // UI work for a second, and the released line must show up in that output.
            Assert.Contains("audio: released", Device.Run("sleep 1"));
        }
    }
}
