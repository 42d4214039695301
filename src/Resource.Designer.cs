#pragma warning disable 1591

namespace Stuff
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
			global::FIO.Resource.String.ApplicationName = global::Stuff.Resource.String.ApplicationName;
			global::FIO.Resource.String.Hello = global::Stuff.Resource.String.Hello;
			global::FPS.Resource.String.ApplicationName = global::Stuff.Resource.String.ApplicationName;
			global::FPS.Resource.String.Hello = global::Stuff.Resource.String.Hello;
		}
		
		public class Attribute
		{
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int ic_launcher = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int Icon = 2130837505;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Id
		{
			
			// aapt resource value: 0x7f060000
			public const int btnFillStatus = 2131099648;
			
			// aapt resource value: 0x7f060009
			public const int btnBCA = 2131099657;
			
			// aapt resource value: 0x7f06000b
			public const int btnBCB = 2131099659;
			
			// aapt resource value: 0x7f06000c
			public const int btnDownloadTest = 2131099660;
			
			// aapt resource value: 0x7f06000d
			public const int btnADFSLogin = 2131099661;
			
			// aapt resource value: 0x7f06000e
			public const int btnADFSLogout = 2131099662;
			
			// aapt resource value: 0x7f060002
			public const int txtBatteryStatus = 2131099650;
			
			// aapt resource value: 0x7f060001
			public const int txtCellStrengths = 2131099649;
			
			// aapt resource value: 0x7f060003
			public const int txtCellStrength = 2131099651;
			
			// aapt resource value: 0x7f06000a
			public const int txtDeviceID = 2131099658;
			
			// aapt resource value: 0x7f060005
			public const int txtBluetoothStatus = 2131099653;
			
			// aapt resource value: 0x7f060004
			public const int txtWifiStatus = 2131099652;
			
			// aapt resource value: 0x7f060006
			public const int txtAirplaneMode = 2131099654;
			
			// aapt resource value: 0x7f060007
			public const int txtPowersavingMode = 2131099655;
			
			// aapt resource value: 0x7f060008
			public const int txtMobileDataStatus = 2131099656;
			
			// aapt resource value: 0x7f06000f
			public const int wvADFSLogin = 2131099663;
			
			// aapt resource value: 0x7f060010
			public const int wvADFSLogout = 2131099664;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int Main = 2130903040;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class String
		{
			
			// aapt resource value: 0x7f040001
			public const int ApplicationName = 2130968577;
			
			// aapt resource value: 0x7f040000
			public const int Hello = 2130968576;
			
			// aapt resource value: 0x7f040002
			public const int ok = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int cancel = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int yes = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int no = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int FillStatus = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int CaptureIB = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int BCA = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int BCB = 2130968585;
			
			// aapt resource value: 0x7f04000a
			public const int deviceid = 2130968586;
			
			// aapt resource value: 0x7f04000b
			public const int bc2u = 2130968587;
			
			// aapt resource value: 0x7f04000c
			public const int DownloadTest = 2130968588;
			
			// aapt resource value: 0x7f04000d
			public const int ADFSLogin = 2130968589;
			
			// aapt resource value: 0x7f04000e
			public const int ADFSLogout = 2130968590;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public class Style
		{
			
			// aapt resource value: 0x7f050000
			public const int AppTheme = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int DividerHorizontal = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int DividerVertical = 2131034114;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
