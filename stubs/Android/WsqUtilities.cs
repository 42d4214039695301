// Stand-in of the NBIS WSQ utilities (Com.Integratedbiometrics.NbisUtilities). No served package
// decodes WSQ, so Expand reads the size from the WSQ frame header (marker FF A2: length 2 bytes,
// black 1, white 1, height 2, width 2, big-endian) and returns a blank white bitmap of that size.
using System;
using Android.Graphics;

namespace Com.Integratedbiometrics.NbisUtilities
{
    public static class WsqUtilities
    {
        public static Bitmap Expand(byte[] wsq)
        {
            for (int i = 0; i + 9 < wsq.Length; i++)
            {
                if (wsq[i] == 0xFF && wsq[i + 1] == 0xA2)
                {
                    return Bitmap.CreateBitmap((wsq[i + 8] << 8) | wsq[i + 9], (wsq[i + 6] << 8) | wsq[i + 7], Bitmap.Config.Argb8888);
                }
            }
            throw new ArgumentException("No WSQ frame header");
        }
    }
}
