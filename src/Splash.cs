using System;
using System.Drawing;
using System.Windows.Forms;

namespace Get_Linux
{
    public class Splash : Form
    {
        internal string Loading;
        internal Label Label_Loading;

        public Splash()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Label_Loading = new Label { Dock = DockStyle.Bottom, Height = 30, TextAlign = ContentAlignment.MiddleCenter };
            var Label_Name = new Label { Text = "Get Linux", Dock = DockStyle.Fill, Font = new Font(Font.FontFamily, 24), TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(Label_Name);
            Controls.Add(Label_Loading);
            ClientSize = new Size(380, 160);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }

        // Shows Loading on the splash, from any thread.
        internal void Loading_AccessControl()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(Loading_AccessControl));
                return;
            }
            Label_Loading.Text = Loading;
            Label_Loading.Refresh();
        }
    }
}
