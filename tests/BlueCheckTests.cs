using System.IO;
using StandIn;
using Xunit;

namespace Stuff.Tests
{
    public class BlueCheckTests
    {
        [Theory]
        [InlineData("bluetooth=on", "blueCHECK-0412", "", "dialog: Stuff App: Init success")]
        [InlineData("bluetooth=on", "Scanner-9", "", "dialog: Error: Unable to find configured BlueCheck device: Scanner-9")]
        [InlineData("bluetooth=none", "BlueCheck-0412", "", "dialog: Error: Device does not support Bluetooth.")]
        [InlineData("bluetooth=off", "BlueCheck-0412", "press Allow", "dialog: Stuff App: Init success")]
        [InlineData("bluetooth=off", "BlueCheck-0412", "press Deny", "dialog: Stuff App: Bluetooth is required for this app.")]
        public void Init(string sBluetooth, string sName, string sPress, string sExpected)
        {
            // The Bluetooth line is appended after the sample's lines, so it replaces the sample's
            // value. The first row types the name in another letter case yet expects success, so
            // the name match is expected to ignore case.
            Device.Start(sBluetooth);
            string sOutput = Device.Run("type txtDeviceID " + sName, "tap btnBCA");
            if (sPress != "")
            {
                // With Bluetooth off, tapping btnBCA is expected to stop at a dialog offering
                // Allow and Deny, and the init result only appears once one of them is pressed.
                Assert.Contains("[Allow] [Deny]", sOutput);
                sOutput = Device.Run(sPress);
            }
            Assert.Contains(sExpected, sOutput);
        }

        [Fact]
        public void InitForgetsTheDeviceOfAnEarlierMatch()
        {
            Device.Start();
            BlueCheckCamera oCamera = new BlueCheckCamera();
            Assert.Equal(0, oCamera.Init(true));
            Assert.Equal(0, oCamera.InitBCDevice("BlueCheck-0412"));
            // After a match, a second InitBCDevice with an unknown name must fail and also drop
            // the earlier device, so StartReceiving then fails instead of using BlueCheck-0412.
            Assert.Equal(1, oCamera.InitBCDevice("Nobody"));
            Assert.Equal("Unable to find configured BlueCheck device: Nobody", oCamera.getLastError());
            Assert.Equal(1, oCamera.StartReceiving(null));
        }

        [Fact]
        public void CaptureWritesTheFirstFinger()
        {
            Device.Start();
            byte[] abFinger1 = { 0xFF, 0xA0, 0xFF, 0xA2, 0x00, 0x0B, 0x00, 0xFF, 0x00, 0x03, 0x00, 0x05, 0x42 };
            byte[] abFinger2 = { 0xFF, 0xA0, 0xFF, 0xA2, 0x00, 0x0B, 0x00, 0xFF, 0x00, 0x01, 0x00, 0x01 };
            File.WriteAllBytes(Path.Combine(Device.Folder, "f1.wsq"), abFinger1);
            File.WriteAllBytes(Path.Combine(Device.Folder, "f2.wsq"), abFinger2);
            Device.Run("type txtDeviceID BlueCheck-0412", "tap btnBCA", "press OK");
            Assert.Contains("toast: BlueCheck connection open", Device.Run("tap btnBCB"));
            Device.Run("scan " + Path.Combine(Device.Folder, "f1.wsq") + " " + Path.Combine(Device.Folder, "f2.wsq"));
            string sFiles = Path.Combine(Device.Folder, "data", "files");
            Assert.Equal(abFinger1, File.ReadAllBytes(Path.Combine(sFiles, "fp1.wsq")));
            byte[] abBMP = File.ReadAllBytes(Path.Combine(sFiles, "fp1.bmp"));
            Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(abBMP, 0, 2));
            // Offsets 18 and 22 of a BMP hold width and height, so the image is 5 by 3. Its size
            // of 54 + 16 * 3 is the 54-byte header plus three rows of 16 bytes each: five 3-byte
            // pixels padded to a multiple of four. The first row's 15 pixel bytes must all be
            // 0xFF.
            Assert.Equal(5, System.BitConverter.ToInt32(abBMP, 18));
            Assert.Equal(3, System.BitConverter.ToInt32(abBMP, 22));
            Assert.Equal(54 + 16 * 3, abBMP.Length);
            Assert.All(abBMP[54..69], b => Assert.Equal(0xFF, b));
        }

        [Fact]
        public void CaptureBeforeInitGivesAnError()
        {
            Device.Start();
            Assert.Contains("dialog: Error: Error (StartCaptureBC.a): ", Device.Run("tap btnBCB"));
        }

        [Fact]
        public void CaptureConnectsAgainAfterAFailedConnection()
        {
            Device.Start("bluetooth=on");
            Device.Run("type txtDeviceID BlueCheck-0412", "tap btnBCA", "press OK", "tap btnFillStatus", "tap txtBluetoothStatus");
            // Getting the same failure twice shows that a failed connection leaves nothing behind
            // to block a later try. The assertions show that each tap on txtBluetoothStatus flips
            // Bluetooth, so the later tap turns it back on.
            Assert.Contains("dialog: Error: Error (BlueCheckCamera.StartReceiving): Bluetooth is off", Device.Run("tap btnBCB", "press OK"));
            Assert.Contains("dialog: Error: Error (BlueCheckCamera.StartReceiving): Bluetooth is off", Device.Run("tap btnBCB", "press OK"));
            Device.Run("tap txtBluetoothStatus");
            Assert.Contains("toast: BlueCheck connection open", Device.Run("tap btnBCB"));
            File.WriteAllBytes(Path.Combine(Device.Folder, "f.wsq"), new byte[] { 0xFF, 0xA0, 0xFF, 0xA2, 0x00, 0x0B, 0x00, 0xFF, 0x00, 0x01, 0x00, 0x01 });
            // Phone prints that message when BlueCheck.Current is null or not started, so its
            // absence shows the new connection started the scanner.
            Assert.DoesNotContain("no BlueCheck started", Device.Run("scan " + Path.Combine(Device.Folder, "f.wsq")));
        }

        [Fact]
        public void CameraCallsBeforeInitFail()
        {
            // Loads the device file but launches no activity, so the camera is used with nothing
            // initialized. Every call is expected to give 1 except IsConnected, which gives 0 and
            // reports false, and abImage stays null.
            Phone.Load(Path.Combine(Path.GetDirectoryName(typeof(Device).Assembly.Location), "device.properties"));
            BlueCheckCamera oCamera = new BlueCheckCamera();
            string sFirmware = "";
            byte[] abImage = null;
            bool bFlag = true;
            bool[] abConfig = new bool[10];
            Assert.Equal(1, oCamera.IsBluetoothEnabled(ref bFlag));
            Assert.Equal("Bluetooth not inited (IsBluetoothEnabled).", oCamera.getLastError());
            Assert.Equal(1, oCamera.InitBCDevice("BlueCheck-0412"));
            Assert.Equal(1, oCamera.StartReceiving(null));
            Assert.Equal("Camera has not been initialized.", oCamera.getLastError());
            Assert.Equal(1, oCamera.GetFingerCaptureConfig(ref abConfig));
            Assert.Equal(1, oCamera.SetFingerCaptureConfig(abConfig));
            Assert.Equal(1, oCamera.GetFirmwareVersion(ref sFirmware));
            Assert.Equal("BlueCheck not inited.", oCamera.getLastError());
            Assert.Equal(1, oCamera.GetImage(ref abImage));
            Assert.Equal(1, oCamera.IsCancelled(ref bFlag));
            Assert.Equal(1, oCamera.Reset());
            Assert.Equal(0, oCamera.IsConnected(ref bFlag));
            Assert.False(bFlag);
            Assert.Null(abImage);
        }
    }
}
