/*
 * Exercises the download-test button and the clsFIO client against a FioService.Service on a
 * loopback port that serves a fresh temp folder, and checks that AppPreferences values survive
 * being reopened. StartService is the shared setup. It writes the one file the tests read, picks a
 * port, creates the service and returns the address that the client and the preferences take. The
 * first two tests stop their service partway through, so that the later assertions see the failure
 * path.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using FIO;
using StandIn;
using Xunit;

namespace Stuff.Tests
{
    public class DownloadTests
    {
        /// <summary>
        /// Returns the address clients call, and hands back the service so the caller can stop it
        /// and the folder so local paths can be built.
        /// </summary>
        static string StartService(out FioService.Service oService, out string sFolder)
        {
            sFolder = Directory.CreateTempSubdirectory("fio").FullName;
            File.WriteAllText(Path.Combine(sFolder, "DownloadTest.txt"), "download me");
            // Binding to port 0 lets the OS choose a free port. The listener is stopped right away
            // so the service can bind that same port.
            TcpListener oPort = new TcpListener(IPAddress.Loopback, 0);
            oPort.Start();
            int iPort = ((IPEndPoint)oPort.LocalEndpoint).Port;
            oPort.Stop();
            oService = new FioService.Service(sFolder, "http://127.0.0.1:" + iPort + "/fio/");
            return "http://127.0.0.1:" + iPort + "/fio/fio.asmx";
        }

        [Fact]
        public void DownloadTestRepeatsUntilStopped()
        {
            FioService.Service oService;
            string sFolder;
            string sURL = StartService(out oService, out sFolder);
            MainActivity oActivity = Device.Start();
            new AppPreferences(oActivity).putURL(sURL);
            string sOutput = Device.Run("tap btnDownloadTest");
            Assert.Contains("toast: Starting test", sOutput);
            Assert.Equal("Stop Download Test", Device.Text(Resource.Id.btnDownloadTest));
            // At least one full download round must finish within three seconds of starting.
            Assert.Contains("toast: 1 download test(s) complete", Device.Run("sleep 3"));
            // Stopping the server while the test keeps repeating makes the later rounds fail
            // instead of completing.
            oService.Stop();
            sOutput = Device.Run("sleep 1.5");
            // A busy machine can hold the first failed round trip back a few seconds.
            for (int i = 0; i < 50 && !sOutput.Contains("toast: Error"); i++)
            {
                sOutput += Device.Run("sleep 0.1");
            }
            Assert.Contains("toast: Error reading server settings file (x): ", sOutput);
            Assert.DoesNotContain("complete", sOutput);
            // A second tap on the same button stops the loop and relabels the button for
            // restarting.
            Assert.Contains("toast: Stopping test", Device.Run("tap btnDownloadTest"));
            Assert.Equal("Restart Download Test", Device.Text(Resource.Id.btnDownloadTest));
        }

        [Fact]
        public void ClientRules()
        {
            FioService.Service oService;
            string sFolder;
            clsFIO oFIO = new clsFIO(StartService(out oService, out sFolder));
            bool bExists = false;
            byte[] abData = null;
            // A return of 0 means the call worked, and existence comes back through the ref flag.
            // A missing file therefore still returns 0, with bExists false.
            Assert.Equal(0, oFIO.Exists(true, "DownloadTest.txt", ref bExists));
            Assert.True(bExists);
            Assert.Equal(0, oFIO.Exists(true, "Missing.txt", ref bExists));
            Assert.False(bExists);
            Assert.Equal(0, oFIO.Read(true, "DownloadTest.txt", ref abData));
            Assert.Equal("download me", System.Text.Encoding.UTF8.GetString(abData));
            // Unlike Exists, reading a missing file returns 1 and leaves a message naming the file
            // in LastError.
            Assert.Equal(1, oFIO.Read(true, "Missing.txt", ref abData));
            Assert.Contains("Missing.txt", oFIO.LastError());
            // With the first argument false, a full local path is checked instead of a name on the
            // server.
            Assert.Equal(0, oFIO.Exists(false, Path.Combine(sFolder, "DownloadTest.txt"), ref bExists));
            Assert.True(bExists);
            oService.Stop();
            // Once the service is stopped, a remote call returns 1 with an error prefixed by the
            // class and method name.
            Assert.Equal(1, oFIO.Exists(true, "DownloadTest.txt", ref bExists));
            Assert.StartsWith("Error (clsFIO.Exists): ", oFIO.LastError());
        }

        [Fact]
        public void PreferencesPersistAndDefault()
        {
            MainActivity oActivity = Device.Start();
            AppPreferences oPreferences = new AppPreferences(oActivity);
            // A fresh activity reads these defaults before anything has been stored.
            Assert.Equal("10 Transactions", oPreferences.getRetention());
            Assert.Equal("UNKNOWN", oPreferences.getScannerSDK());
            Assert.Equal(14.0F, oPreferences.getTextBlobSize());
            Assert.True(oPreferences.getFPCaptureVibrate());
            Assert.False(oPreferences.getFPCaptureBeep());
            oPreferences.putURL("http://127.0.0.1/fio.asmx");
            oPreferences.putFPCaptureBeep(true);
            oPreferences.putTextBlobSize(9.5F);
            // A new AppPreferences over the same activity must read back what the first one wrote.
            AppPreferences oReopened = new AppPreferences(oActivity);
            Assert.Equal("http://127.0.0.1/fio.asmx", oReopened.getURL());
            Assert.True(oReopened.getFPCaptureBeep());
            Assert.Equal(9.5F, oReopened.getTextBlobSize());
        }
    }
}
