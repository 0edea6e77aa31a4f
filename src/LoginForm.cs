/*
 * Collects a device key in a small fixed-size modal dialog. Connect trims the text, warns and
 * stays open when nothing is left, and otherwise hands the key to Credentials.Save and closes with
 * OK. Cancel or Esc closes with Cancel and saves nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using fs_tracker_neo.Server;

namespace fs_tracker_neo
{
    // Cihaz anahtarinin girildigi kucuk pencere.
    internal sealed class LoginForm : Form
    {
        private readonly TextBox txtKey;

        public LoginForm()
        {
            Label lblKey = new Label
            {
                AutoSize = true,
                Location = new Point(12, 15),
                Text = "Cihaz anahtarı:",
            };
            txtKey = new TextBox { Location = new Point(12, 36), Size = new Size(336, 23) };
            // Unlike btnCancel, this button has no DialogResult of its own, so only
            // btnConnect_Click can close the form, and an empty key leaves it open.
            Button btnConnect = new Button { Location = new Point(192, 72), Size = new Size(75, 26), Text = "Bağlan" };
            Button btnCancel = new Button
            {
                Location = new Point(273, 72), Size = new Size(75, 26), Text = "Vazgeç",
                DialogResult = DialogResult.Cancel,
            };
            btnConnect.Click += btnConnect_Click;

            // Enter clicks Connect and Esc clicks Cancel, so the keyboard goes through the same
            // checks as the mouse.
            AcceptButton = btnConnect;
            CancelButton = btnCancel;
            ClientSize = new Size(360, 110);
            Controls.Add(lblKey);
            Controls.Add(txtKey);
            Controls.Add(btnConnect);
            Controls.Add(btnCancel);
            Font = new Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Sunucuya bağlan";
            AppIcon.Apply(this);
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            // A key made only of spaces trims to empty and is refused.
            string key = txtKey.Text.Trim();
            if (key.Length == 0)
            {
                MessageBox.Show(this, "Cihaz anahtarını girin.", "FS Tracker", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Save swallows every error, so OK means a save was attempted, not that the file was
            // written.
            Credentials.Save(key);
            DialogResult = DialogResult.OK;
        }
    }
}
