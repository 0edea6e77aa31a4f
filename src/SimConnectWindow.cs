using System;
using System.Windows.Forms;

namespace fs_tracker_neo
{
    // Gorunmez pencere: SimConnect veri hazir oldugunda buraya mesaj gonderir.
    // A hidden Control rather than a bare NativeWindow: Mono cannot destroy a bare NativeWindow's
    // handle, and Control.Dispose destroys this one.
    internal sealed class SimConnectWindow : Control
    {
        private readonly Action _onMessage;

        public SimConnectWindow(Action onMessage)
        {
            _onMessage = onMessage;
            // Mono needs a caption to create the handle.
            Text = "FS Tracker SimConnect";
            CreateHandle();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == SimConnectClient.WM_USER_SIMCONNECT)
            {
                _onMessage();
                return;
            }
            base.WndProc(ref m);
        }
    }
}
