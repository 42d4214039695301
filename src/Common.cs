/*
 * Static helpers shared across the app. They cover connectivity and battery checks; feedback
 * through vibration, the notification tone or a generated beep; toasts and alert dialogs;
 * soft-keyboard control; file and asset reading and writing, including a BMP encoder; finger code
 * and label mappings; and view setters callable from any thread. The file and asset helpers return
 * 0 on success and 1 on failure, passing the message back through a ref string, while the feedback
 * helpers swallow their exceptions. The view setters update a view directly when it is not
 * attached to a window and otherwise post the change to the UI thread. Garbage collection depth
 * follows Constants.m_bGC.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Util;

namespace Stuff
{
    partial class Common
    {
        /// <summary>
        /// Ignores the context and always returns the same fixed name.
        /// </summary>
        public static String getAppName(Android.Content.Context oContext)
        {
            return "Stuff App";
        }

        public static void doGC()
        {
            // With Constants.m_bGC set this collects generations 0 and 1; otherwise only
            // generation 0.
            System.GC.Collect(Constants.m_bGC ? 1 : 0);
        }

        public static void logMsg(String sMsg)
        {
            // Logs at debug level under the shared tag from Constants.
            Android.Util.Log.Debug(Constants.LOG, sMsg);
        }

        public static bool IsNetworkConnected(Android.Content.Context oContext)
        {
            ConnectivityManager connectivityManager = (ConnectivityManager)oContext.GetSystemService (Context.ConnectivityService);
            // Only the currently active network is checked; with none active the result is false.
            NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
            return (activeConnection != null) && activeConnection.IsConnected;
        }

        public static bool IsWifiConnected(Android.Content.Context oContext)
        {
            ConnectivityManager connectivityManager = (ConnectivityManager)oContext.GetSystemService(Context.ConnectivityService);
            // Asks for the Wi-Fi network specifically, whether or not it is the active one.
            NetworkInfo activeConnection = connectivityManager.GetNetworkInfo(ConnectivityType.Wifi);
            return (activeConnection != null) && activeConnection.IsConnected;
        }

        public static bool IsCharging()
        {
            try
            {
                using (IntentFilter filter = new IntentFilter(Intent.ActionBatteryChanged))
                {
                    // Passing a null receiver returns the current sticky battery broadcast without
                    // registering anything, so nothing has to be unregistered.
                    using (Intent intent = Android.App.Application.Context.RegisterReceiver(null, filter))
                    {
                        int status = intent.GetIntExtra(BatteryManager.ExtraStatus, -1);
                        bool isCharging = status == (int)BatteryStatus.Charging ||
                            status == (int)BatteryStatus.Full;
                        // How are we charging?
                        int chargePlug = intent.GetIntExtra(BatteryManager.ExtraPlugged, -1);
                        bool usbCharge = chargePlug == (int)BatteryPlugged.Usb;
                        bool acCharge = chargePlug == (int)BatteryPlugged.Ac;
                        bool wirelessCharge = chargePlug == (int)BatteryPlugged.Wireless;
                        // The returned value depends only on the plug source: USB, AC or wireless
                        // give true, and a missing extra (-1) or any other value gives false.
                        isCharging = usbCharge || acCharge || wirelessCharge;
                        if (!isCharging)
                        {
                            return (false);
                        }
                        if (usbCharge)
                        {
                            return (true);
                        }
                        if (acCharge)
                        {
                            return (true);
                        }
                        if (wirelessCharge)
                        {
                            return (true);
                        }
                        return (false);
                    }
                }
            }
            catch
            {
                // Exceptions are rethrown unchanged, so callers see them exactly as they would
                // without the try block.
                throw;
            }
        }

        public static void doVibrate(Android.Content.Context oContext, long lMilliseconds)
        {
            try
            {
                // Any failure, such as a missing vibrator service or permission, is swallowed, so
                // the call never throws.
                Vibrator v = (Vibrator)oContext.GetSystemService(Context.VibratorService);
                v.Vibrate(lMilliseconds);
            }
            catch (System.Exception ex)
            {
            }
        }
        public static void doNotificationSound(Android.Content.Context oContext)
        {
            try
            {
                Android.Net.Uri oToneUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                // Plays the user's default notification tone; any error while fetching or playing
                // it is ignored.
                Android.Media.Ringtone oRingtone = RingtoneManager.GetRingtone(oContext, oToneUri);
                oRingtone.Play();
            }
            catch (System.Exception ex)
            {
            }
        }
        public static void doBeepSound(Android.Content.Context oContext)
        {
            try
            {
                int iDurationSec = 1;
                int iSampleRate = 8000;
                // One second at 8000 Hz gives 8000 samples. Each sample takes two bytes, so the
                // byte buffer is 16000 long.
                int iNumSamples = iDurationSec * iSampleRate;
                double[] adSample = new double[iNumSamples];
                int iFreqHz = 880;
                byte[] generatedSnd = new byte[2 * iNumSamples];
                for (int i = 0; i < iNumSamples; i++)
                {
                    // Each sample is sin(2π·i·880/8000). One cycle spans 8000/880 ≈ 9.09 samples,
                    // which gives a full-scale 880 Hz tone.
                    adSample[i] = Math.Sin(2 * Java.Lang.Math.Pi * i / ((double)iSampleRate / iFreqHz));
                }
                int idx = 0;
                foreach (double dVal in adSample)
                {
                    // scale to maximum amplitude 
                    short val = (short)(dVal * 32767);
                    // in 16 bit wav PCM, first byte is the low order byte 
                    generatedSnd[idx++] = (byte)(val & 0x00ff);
                    generatedSnd[idx++] = (byte)((val & 0xff00) >> 8);
                } 
                // Static mode needs the whole clip written before Play, so the buffer size given
                // here must hold all 16000 bytes.
                AudioTrack audioTrack = new AudioTrack(
                    // Stream type
                    Android.Media.Stream.Music,
                    // Frequency
                    iSampleRate,
                    // Mono or stereo
                    ChannelOut.Mono,
                    // Audio encoding
                    Android.Media.Encoding.Pcm16bit,
                    // Length of the audio clip.
                    generatedSnd.Length,
                    // Mode. Static.
                    AudioTrackMode.Static);
                audioTrack.Write(generatedSnd, 0, generatedSnd.Length);
                // The track is released once the last frame has played.
                audioTrack.SetNotificationMarkerPosition(iNumSamples);
                audioTrack.MarkerReached += (sender, e) => audioTrack.Release();
                audioTrack.Play();
            }
            catch (System.Exception ex)
            {
            }
        }
        public static void makeToast(Android.App.Activity oActivity, string _text)
        {
            makeToast(oActivity, _text, ToastLength.Short);
        }
        public static void makeToast(Android.App.Activity oActivity, string _text, ToastLength _duration)
        {
            // Null, empty or whitespace-only text shows nothing.
            if (string.IsNullOrEmpty(_text) || string.IsNullOrWhiteSpace(_text))
            {
                return;
            }
            // Posted to the UI thread so the helper can be called from background threads; the
            // toast uses the application context.
            oActivity.RunOnUiThread(() =>
            {
                Android.Widget.Toast.MakeText(oActivity.ApplicationContext, _text, _duration).Show();
            });
        }

        /// <summary>
        /// Builds and shows the dialog on the calling thread with no UI-thread hop, unlike
        /// makeToast, so callers must already be on the UI thread.
        /// </summary>
        static public void makeAlert(Android.App.Activity a, string title, string msg, params object[] args)
        {
            Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(a);
            // The message is a composite format string: literal braces must be doubled, and a
            // placeholder with no matching argument throws FormatException.
            dialog.SetMessage(string.Format(msg, args));
            dialog.SetTitle(title);
            // The OK handler is empty, so the button only dismisses the dialog; the back key can
            // also close it because it is cancelable.
            dialog.SetPositiveButton("OK", delegate(object senderAlert, DialogClickEventArgs args0)
            {
            });
            dialog.SetCancelable(true);
            dialog.Create().Show();
        }

        /// <summary>
        /// Same as the Activity overload but accepts any Context; it also makes no thread switch.
        /// </summary>
        static public void makeAlert(Android.Content.Context a, string title, string msg, params object[] args)
        {
            Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(a);
            dialog.SetMessage(string.Format(msg, args));
            dialog.SetTitle(title);
            dialog.SetPositiveButton("OK", delegate(object senderAlert, DialogClickEventArgs args0)
            {
            });
            dialog.SetCancelable(true);
            dialog.Create().Show();
        }

        static public void showKeyboard(Android.App.Activity oActivity, Android.Views.View pView)
        {
            // Focus is requested first so the keyboard targets this view; the forced show is then
            // followed by a forced toggle.
            pView.RequestFocus();
            Android.Views.InputMethods.InputMethodManager imm = oActivity.GetSystemService(
            Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            imm.ShowSoftInput(pView, Android.Views.InputMethods.ShowFlags.Forced);
            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced,
            Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
        }

        static public void hideKeyboard(Android.App.Activity oActivity, Android.Views.View pView)
        {
            Android.Views.InputMethods.InputMethodManager imm = oActivity.GetSystemService(
            Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            // Uses the view's window token, so the view must be attached for the hide to take
            // effect.
            imm.HideSoftInputFromWindow(pView.WindowToken,
            Android.Views.InputMethods.HideSoftInputFlags.None);
        }

        public static int writeFile(String fileName, byte[] data, ref string sError)
        {
            try
            {
                // A FileOutputStream opened on a path creates the file, or truncates it if it
                // already exists.
                Java.IO.FileOutputStream stream = new Java.IO.FileOutputStream(fileName);
                try
                {
                    stream.Write(data);
                }
                finally
                {
                    // Closing in finally releases the handle even when Write throws. The exception
                    // then reaches the catch and becomes return code 1.
                    stream.Close();
                }
                stream.Dispose();stream = null;
            }
            catch (System.Exception ex)
            {
                sError = "Error (writeFile): " + ex.Message;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Writes the bitmap as a 24-bit BMP file, rows bottom-up and each padded to 4 bytes.
        /// </summary>
        public static int writeBitmapFile(String fileName, Android.Graphics.Bitmap oBitmap, ref string sError)
        {
            byte[] data;
            try
            {
                int iWidth = oBitmap.Width;
                int iHeight = oBitmap.Height;
                // Each BMP row is padded to a multiple of 4 bytes. For width 5: 5*3=15, plus 3 is
                // 18, masked with ~3 gives 16, so each row gets one padding byte.
                int iRowSize = (iWidth * 3 + 3) & ~3;
                int[] aiPixels = new int[iWidth * iHeight];
                oBitmap.GetPixels(aiPixels, 0, iWidth, 0, 0, iWidth, iHeight);
                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // The 14-byte file header holds the signature, the total size (54 header bytes
                    // plus pixel data), two reserved shorts written as one zero int, and the pixel
                    // data offset 54.
                    bw.Write(System.Text.Encoding.ASCII.GetBytes("BM"));
                    bw.Write(54 + iRowSize * iHeight);
                    bw.Write(0);
                    bw.Write(54);
                    // The 40-byte info header holds its own size, the width, a positive height
                    // meaning bottom-up rows, one plane, 24 bits per pixel, compression 0 and the
                    // image size. The 16 zero bytes cover the resolution and palette counts.
                    bw.Write(40);
                    bw.Write(iWidth);
                    bw.Write(iHeight);
                    bw.Write((short)1);
                    bw.Write((short)24);
                    bw.Write(0);
                    bw.Write(iRowSize * iHeight);
                    bw.Write(new byte[16]);
                    // Rows are written from the last bitmap row up to the first, matching the
                    // positive height.
                    for (int y = iHeight - 1; y >= 0; y--)
                    {
                        for (int x = 0; x < iWidth; x++)
                        {
                            int iPixel = aiPixels[y * iWidth + x];
                            // Android pixels are ARGB ints, so the low three bytes are blue, green
                            // and red, the order BMP stores; alpha is dropped.
                            bw.Write(new byte[] { (byte)iPixel, (byte)(iPixel >> 8), (byte)(iPixel >> 16) });
                        }
                        bw.Write(new byte[iRowSize - iWidth * 3]);
                    }
                    bw.Flush();
                    data = ms.ToArray();
                }
            }
            catch (System.Exception ex)
            {
                sError = "Error (writeBitmapFile): " + ex.Message;
                return 1;
            }
            // The whole file is built in memory first, then written through writeFile, which sets
            // its own error text on failure.
            return writeFile(fileName, data, ref sError);
        }

        public static int readFile(String sFileName, ref byte[] data, ref string sError)
        {
            try
            {
                Java.IO.File file = new Java.IO.File(sFileName);
                Java.IO.RandomAccessFile stream = new Java.IO.RandomAccessFile(file, "r");
                try
                {
                    long length = stream.Length();
                    // Casting to int truncates lengths of 2 GB and above, so a mismatch means the
                    // file cannot fit in a byte array.
                    int iLength = (int)length;
                    if (iLength != length)
                    {
                        // File is too large
                        throw new Java.IO.IOException("File size >= 2 GB");
                    }
                    data = new byte[iLength];
                    // ReadFully fills the whole buffer or throws, so a short read becomes an
                    // error.
                    stream.ReadFully(data);
                }
                finally
                {
                    stream.Close();
                }
                file.Dispose(); file = null;
            }
            catch (System.Exception ex)
            {
                sError = "Error (readFile): " + ex.Message;
                return 1;
            }
            return 0;
        }
        public static int readAsset(Android.App.Activity oActivity, String sAssetName, ref byte[] data, ref string sError)
        {
            try
            {
                // The asset is copied in 16 KB chunks into a growing memory stream, so its length
                // never has to be known up front.
                byte[] buffer = new byte[16384];
                Android.Content.Res.AssetManager assets = oActivity.Assets;
                using (System.IO.Stream input = assets.Open(sAssetName))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, read);
                        }

                        data = ms.ToArray();
                    }
                }
            }
            catch (System.Exception ex)
            {
                sError = "Error (readAsset): " + ex.Message;
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Codes 1-5 run from right thumb to right little, 6-10 from left thumb to left little, 11
        /// is left slap and 14 right slap. Any other code, including 12 and 13, gives "Unknown".
        /// </summary>
        public static String getFingerLabel(int iFinger)
        {
            String sFinger = "Unknown";

            switch (iFinger)
            {
                case 1: sFinger = "Right Thumb"; break;
                case 2: sFinger = "Right Index"; break;
                case 3: sFinger = "Right Middle"; break;
                case 4: sFinger = "Right Ring"; break;
                case 5: sFinger = "Right Little"; break;
                case 6: sFinger = "Left Thumb"; break;
                case 7: sFinger = "Left Index"; break;
                case 8: sFinger = "Left Middle"; break;
                case 9: sFinger = "Left Ring"; break;
                case 10: sFinger = "Left Little"; break;
                case 11: sFinger = "Left Slap"; break;
                case 14: sFinger = "Right Slap"; break;
                default: break;
            }
            return sFinger;
        }
        /// <summary>
        /// Uses the same codes as getFingerLabel; unmatched codes give "XX".
        /// </summary>
        public static String getFingerLabelTwoCharacter(int iFinger)
        {
            String sFinger = "XX";

            switch (iFinger)
            {
                case 1: sFinger = "RT"; break;
                case 2: sFinger = "RI"; break;
                case 3: sFinger = "RM"; break;
                case 4: sFinger = "RR"; break;
                case 5: sFinger = "RL"; break;
                case 6: sFinger = "LT"; break;
                case 7: sFinger = "LI"; break;
                case 8: sFinger = "LM"; break;
                case 9: sFinger = "LR"; break;
                case 10: sFinger = "LL"; break;
                case 11: sFinger = "LS"; break;
                case 14: sFinger = "RS"; break;
                default: break;
            }
            return sFinger;
        }
        /// <summary>
        /// Inverse of getFingerLabelTwoCharacter. Matching is case-sensitive, and any other string,
        /// including "XX" or null, returns 0.
        /// </summary>
        public static int getFingerNumberByLabelTwoCharacter(String sFinger)
        {
            int iFinger = 0;

            switch (sFinger)
            {
                case "RT": iFinger = 1; break;
                case "RI": iFinger = 2; break;
                case "RM": iFinger = 3; break;
                case "RR": iFinger = 4; break;
                case "RL": iFinger = 5; break;
                case "LT": iFinger = 6; break;
                case "LI": iFinger = 7; break;
                case "LM": iFinger = 8; break;
                case "LR": iFinger = 9; break;
                case "LL": iFinger = 10; break;
                case "LS": iFinger = 11; break;
                case "RS": iFinger = 14; break;
                default: break;
            }
            return iFinger;
        }
        /// <summary>
        /// Inverse of getFingerLabel on exact, case-sensitive text. "Unknown" and any other string
        /// map to 0, so label-to-code round trips hold only for the listed codes.
        /// </summary>
        public static int getFingerNumberByLabel(String sFinger)
        {
            int iFinger = 0;

            switch (sFinger)
            {
                case "Right Thumb": iFinger = 1; break;
                case "Right Index": iFinger = 2; break;
                case "Right Middle": iFinger = 3; break;
                case "Right Ring": iFinger = 4; break;
                case "Right Little": iFinger = 5; break;
                case "Left Thumb": iFinger = 6; break;
                case "Left Index": iFinger = 7; break;
                case "Left Middle": iFinger = 8; break;
                case "Left Ring": iFinger = 9; break;
                case "Left Little": iFinger = 10; break;
                case "Left Slap": iFinger = 11; break;
                case "Right Slap": iFinger = 14; break;
                default: break;
            }
            return iFinger;
        }

        public static void setText(Android.App.Activity oActivity, Android.Views.View v, String sText)
        {
            if (v == null)
            {
                return;
            }
            // A view with no handler is not attached to a window, so it is updated directly;
            // otherwise the change is posted to the UI thread. The view must be a TextView or the
            // cast throws.
            if (v.Handler == null)
            {
                ((Android.Widget.TextView)v).Text = sText;
                return;
            }
            oActivity.RunOnUiThread(() =>
            {
                ((Android.Widget.TextView)v).Text = sText;
            });
        }
        /// <summary>
        /// An id that is not found makes FindViewById return null, which the overload above
        /// ignores.
        /// </summary>
        public static void setText(Android.App.Activity oActivity, int iId, String sText)
        {
            Android.Views.View v = oActivity.FindViewById(iId);
            setText(oActivity, v, sText);
        }

        public static void setEnabled(Android.App.Activity oActivity, Android.Views.View v, bool bEnabled)
        {
            if (v == null)
            {
                return;
            }
            if (v.Handler == null)
            {
                v.Enabled = bEnabled;
                return;
            }
            oActivity.RunOnUiThread(() =>
            {
                v.Enabled = bEnabled;
            });
        }
        public static void setEnabled(Android.App.Activity oActivity, int iId, bool bEnabled)
        {
            Android.Views.View v = oActivity.FindViewById(iId);
            setEnabled(oActivity, v, bEnabled);
        }


        /// <summary>
        /// Hiding uses Gone, so the view also stops taking layout space.
        /// </summary>
        public static void setVisible(Android.App.Activity oActivity, Android.Views.View v, bool bVisible)
        {
            if (v == null)
            {
                return;
            }
            if (v.Handler == null)
            {
                v.Visibility = bVisible ? ViewStates.Visible : ViewStates.Gone;
                return;
            }
            oActivity.RunOnUiThread(() =>
            {
                v.Visibility = bVisible ? ViewStates.Visible : ViewStates.Gone;
            });
        }
        public static void setVisible(Android.App.Activity oActivity, int iId, bool bVisible)
        {
            Android.Views.View v = oActivity.FindViewById(iId);
            setVisible(oActivity, v, bVisible);
        }

        public static void setProgress(Android.App.Activity oActivity, Android.Views.View v, int iProgress)
        {

            if (v == null)
            {
                return;
            }
            // The cast happens before the thread check, so a view that is not a ProgressBar throws
            // on the calling thread.
            Android.Widget.ProgressBar pb = (Android.Widget.ProgressBar)v;
            if (v.Handler == null)
            {
                pb.Progress = iProgress;
                return;
            }
            oActivity.RunOnUiThread(() =>
            {
                pb.Progress = iProgress;
            });
        }
        public static void setProgress(Android.App.Activity oActivity, int iId, int iProgress)
        {
            Android.Views.View v = oActivity.FindViewById(iId);
            setProgress(oActivity, v, iProgress);
        }

        public static void setBitmap(Android.App.Activity oActivity, Android.Widget.ImageView iv, Android.Graphics.Bitmap oBitmap)
        {

            if (iv == null)
            {
                return;
            }
            if (iv.Handler == null)
            {
                iv.SetImageBitmap(oBitmap);
                return;
            }
            oActivity.RunOnUiThread(() =>
            {
                iv.SetImageBitmap(oBitmap);
            });
        }
        public static void setBitmap(Android.App.Activity oActivity, int iId, Android.Graphics.Bitmap oBitmap)
        {
            // The id must resolve to an ImageView or to null; any other view type makes the cast
            // throw.
            Android.Widget.ImageView iv = (Android.Widget.ImageView)oActivity.FindViewById(iId);
            setBitmap(oActivity, iv, oBitmap);
        }
        /// <summary>
        /// Walks the view tree depth first, detaching background drawable callbacks and clearing
        /// ImageView bitmaps so they can be collected.
        /// </summary>
        static public void unbindDrawables(View v)
        {
            if (v.Background != null)
            {
                v.Background.SetCallback(null);
            }
            // The exact-type test skips ImageView subclasses, whose bitmaps are not cleared here.
            if (v.GetType() == typeof(Android.Widget.ImageView))
            {
                ((Android.Widget.ImageView)v).SetImageBitmap(null);
            }
            else if (v is ViewGroup)
            {
                for (int i = 0; i < ((ViewGroup)v).ChildCount; i++)
                {
                    unbindDrawables(((ViewGroup)v).GetChildAt(i));
                }
                // AdapterView does not support RemoveAllViews, so its children are only unbound,
                // not removed.
                if (!(v is Android.Widget.AdapterView))
                {
                    ((ViewGroup)v).RemoveAllViews();
                }
            }
            // Runs at every level of the recursion, so a tree of N views triggers N collections.
            System.GC.Collect(Constants.m_bGC ? 1 : 0);
        }
    }
}
