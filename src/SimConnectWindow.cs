using System;
using System.Windows.Forms;

namespace fs_tracker_neo
{
    // Gorunmez pencere: SimConnect veri hazir oldugunda buraya mesaj gonderir.
    internal sealed class SimConnectWindow : NativeWindow, IDisposable
    {
        private readonly Action _onMessage;

        public SimConnectWindow(Action onMessage)
        {
            _onMessage = onMessage;
            // Mono needs a caption to create the handle.
            CreateHandle(new CreateParams { Caption = "FS Tracker SimConnect" });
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

        public void Dispose()
        {
            DestroyHandle();
        }
    }
}
