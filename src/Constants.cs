/*
 * Compile-time settings shared across the app: the log tag used by Common.logMsg, and flags
 * including the one that sets how many generations Common's garbage collection covers.
 */
using System;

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
    class Constants
    {
        public const String LOG = "pelleto.stuff";
        public const bool m_bLog = true;
        public const bool m_bGC = true;
        public const bool m_bUnbindViews = true;
    }
}
