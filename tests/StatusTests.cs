/*
 * Checks how the Fill Status button reports battery, mobile data, Wi-Fi, Bluetooth, airplane mode,
 * power saving and cell signal, and how tapping each status text toggles that setting.
 * Device.Start takes key=value lines describing the device, so each test fixes only the settings
 * it asserts on. A toggle shows its effect only after Fill Status is tapped again, which is why
 * most toggle taps are followed by one.
 */
using Xunit;

namespace Stuff.Tests
{
    public class StatusTests
    {
        [Fact]
        public void FillStatusShowsTheDevice()
        {
            Device.Start("bluetooth=off", "airplane=1", "powersave=false", "mobiledata=false", "wifi.state=Connecting");
            Device.Run("tap btnFillStatus");
            // No battery keys are passed, so the 28% and USB charging come from the device's
            // starting state.
            Assert.Equal("Battery (28%) is USB charging", Device.Text(Resource.Id.txtBatteryStatus));
            Assert.Equal("MobileData is turned off", Device.Text(Resource.Id.txtMobileDataStatus));
            Assert.Equal("Wifi is connecting", Device.Text(Resource.Id.txtWifiStatus));
            Assert.Equal("Bluetooth is disabled", Device.Text(Resource.Id.txtBluetoothStatus));
            Assert.Equal("Airplane mode is on", Device.Text(Resource.Id.txtAirplaneMode));
            Assert.Equal("Powersave mode is off", Device.Text(Resource.Id.txtPowersavingMode));
            // The cell strengths start with one recorded event, whose text is listed as numbered
            // parts.
            Assert.StartsWith("1 events", Device.Text(Resource.Id.txtCellStrengths));
            Assert.Contains("Part 10: gsm|lte", Device.Text(Resource.Id.txtCellStrengths));
            // After a new signal event the text counts two events but lists only the newest one's
            // parts, split on whitespace: "SignalStrength:", "20" and "1".
            Device.Run("signal SignalStrength: 20 1", "tap btnFillStatus");
            Assert.Matches(@"^2 events\s+Part 0: SignalStrength:\s+Part 1: 20\s+Part 2: 1$", Device.Text(Resource.Id.txtCellStrengths));
        }

        /// <summary>
        /// Whatever battery.status holds, the charging text follows battery.plugged: 0 gives not
        /// charging, 1 AC and 4 wireless. The percentage is level over scale, so 99 over 100 shows
        /// 99%.
        /// </summary>
        [Theory]
        [InlineData("battery.plugged=0", "Battery (28%) is not charging")]
        [InlineData("battery.status=5\nbattery.plugged=0", "Battery (28%) is not charging")]
        [InlineData("battery.status=3\nbattery.plugged=1", "Battery (28%) is AC charging")]
        [InlineData("battery.plugged=4\nbattery.level=99\nbattery.scale=100", "Battery (99%) is wireless charging")]
        public void BatteryChargingIsByPlugAndPercentageIsFloored(string sDevice, string sExpected)
        {
            // Each data row packs several settings into one string, which is split on line breaks
            // into Start's arguments.
            Device.Start(sDevice.Split('\n'));
            Device.Run("tap btnFillStatus");
            Assert.Equal(sExpected, Device.Text(Resource.Id.txtBatteryStatus));
        }

        [Fact]
        public void WifiToggleFollowsTheEnabledState()
        {
            Device.Start("wifi.enabled=true", "wifi.state=Disconnected");
            // With Wi-Fi enabled, the first tap turns it off and it reads disconnected. The second
            // tap turns it back on, and it then reads connected.
            Device.Run("tap txtWifiStatus", "tap btnFillStatus");
            Assert.Equal("Wifi is disconnected", Device.Text(Resource.Id.txtWifiStatus));
            Device.Run("tap txtWifiStatus", "tap btnFillStatus");
            Assert.Equal("Wifi is connected", Device.Text(Resource.Id.txtWifiStatus));
        }

        [Fact]
        public void BluetoothToggle()
        {
            Device.Start("bluetooth=on");
            // Starting from on, one tap on the status text turns Bluetooth off.
            Device.Run("tap btnFillStatus", "tap txtBluetoothStatus", "tap btnFillStatus");
            Assert.Equal("Bluetooth is disabled", Device.Text(Resource.Id.txtBluetoothStatus));
        }

        [Fact]
        public void BluetoothToggleWithoutAdapterReportsTheError()
        {
            Device.Start("bluetooth=none");
            Device.Run("tap btnFillStatus");
            Assert.Equal("Bluetooth is not available", Device.Text(Resource.Id.txtBluetoothStatus));
            // With no adapter, the tap writes its error message into the status text.
            Device.Run("tap txtBluetoothStatus");
            Assert.StartsWith("txtBluetooth_Click err: ", Device.Text(Resource.Id.txtBluetoothStatus));
        }

        [Fact]
        public void AirplaneModeToggleBroadcasts()
        {
            Device.Start("airplane=0");
            // Each tap flips airplane mode and broadcasts the new state, True and then False.
            Assert.Contains("broadcast: android.intent.action.AIRPLANE_MODE state=True", Device.Run("tap txtAirplaneMode"));
            Device.Run("tap btnFillStatus");
            Assert.Equal("Airplane mode is on", Device.Text(Resource.Id.txtAirplaneMode));
            Assert.Contains("state=False", Device.Run("tap txtAirplaneMode"));
        }

        /// <summary>
        /// At API levels 19 and 8 the tap really toggles mobile data, off and then back on.
        /// </summary>
        [Theory]
        [InlineData("19")]
        [InlineData("8")]
        public void MobileDataToggleByApiLevel(string sSdk)
        {
            Device.Start("sdk=" + sSdk, "mobiledata=true");
            Device.Run("tap txtMobileDataStatus", "tap btnFillStatus");
            Assert.Equal("MobileData is turned off", Device.Text(Resource.Id.txtMobileDataStatus));
            Device.Run("tap txtMobileDataStatus", "tap btnFillStatus");
            Assert.Equal("MobileData is turned on", Device.Text(Resource.Id.txtMobileDataStatus));
        }

        [Fact]
        public void MobileDataToggleAboveApi20IsNotSupported()
        {
            // From API 21 the tap only writes a notice into the view and leaves data on, as the
            // next Fill Status shows.
            Device.Start("sdk=21", "mobiledata=true");
            Device.Run("tap txtMobileDataStatus");
            Assert.Equal("Device does not support mobile data toggling.", Device.Text(Resource.Id.txtMobileDataStatus));
            Device.Run("tap btnFillStatus");
            Assert.Equal("MobileData is turned on", Device.Text(Resource.Id.txtMobileDataStatus));
        }
    }
}
