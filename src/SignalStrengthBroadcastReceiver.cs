using Android.Content;
using Android.Telephony;
using Java.Lang;
using Android.OS;
using Android.Runtime;

namespace Stuff
{
	/// <summary>
	/// Forwards Android signal strength callbacks as a .NET event, so subscribers need no
	/// PhoneStateListener of their own.
	/// </summary>
	public class SignalStrengthBroadcastReceiver : PhoneStateListener
	{
        public delegate void SignalStrengthsChangedDelegate(SignalStrength pStrength);
         
        public event SignalStrengthsChangedDelegate SignalStrengthsChanged;
 
        public override void OnSignalStrengthsChanged(SignalStrength pStrength)
        {
            // All we are going to do is send the signal strength
            // on to whoever has subscribed to the event.
             
            if (this.SignalStrengthsChanged != null)
            {
                // Runs on the thread Android delivers the callback on.
                this.SignalStrengthsChanged(pStrength);
            }
        }
	}
}
