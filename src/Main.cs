using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace Get_Linux
{
    public class Main : Form
    {
        internal ListView ListView1;
        internal ImageList ImageList_Main;
        internal WebClient CFG_WebClient = new WebClient();
        internal TextBox TextBox_Search_For_OS;
        internal Label Label_Title;
        internal NotifyIcon NotifyIcon_Main, NotifyIcon_Requesting;
        internal PictureBox PictureBox_OS_Image;
        internal TextBox TextBox_About, TextBox_Origin, TextBox_Version, TextBox_Desktop, TextBox_File_Size;
        internal ToolTip ToolTip_Main;
        internal Button Button_Download;
        private IContainer components = new Container();

        internal int Selected_Index;
        internal string Selected_Item, Selected_OS, Website, Download_32, File_Size_32, Download_64, File_Size_64, OS_Download;
        internal string OS_Download_Path = Default_Download_Path;
        internal List<string> OSs_Downloading = new List<string>();
        internal bool Connection;
        internal WebRequest Request;
        internal WebResponse Response;

        internal static string Default_Download_Path => Path.Combine(Application.StartupPath, "Downloads") + Path.DirectorySeparatorChar;

        // The disc image this machine would download: 64-bit where the system is 64-bit and the OS has one.
        private bool Uses_64 => Environment.Is64BitOperatingSystem && !string.IsNullOrEmpty(Download_64);
        private string Download_Address => Uses_64 ? Download_64 : Download_32;

        public Main()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var MenuStrip_Main = new MenuStrip();
            MenuStrip_Main.Items.Add("Settings", null, (sender, e) => My.MyProject.Forms.Settings.ShowDialog(this));
            MenuStrip_Main.Items.Add("Debug", null, (sender, e) => My.MyProject.Forms.Debug.Show());
            MenuStrip_Main.Items.Add("Check for updates", null, (sender, e) => Data.Check_For_Updates());
            MenuStrip_Main.Items.Add("Reconnect", null, (sender, e) => Data.Reconnect());
            MenuStrip_Main.Items.Add("Minimize to tray", null, (sender, e) => Data.Show_Hide_Main_Window());
            MenuStrip_Main.Items.Add("Exit", null, Exit_Click);
            Label_Title = new Label { Location = new Point(10, 30), Size = new Size(740, 28), Font = new Font(Font.FontFamily, 14) };
            ImageList_Main = new ImageList(components) { ImageSize = new Size(32, 32), ColorDepth = ColorDepth.Depth32Bit };
            ListView1 = new ListView { Location = new Point(10, 95), Size = new Size(250, 400), LargeImageList = ImageList_Main, MultiSelect = false, HideSelection = false };
            TextBox_Search_For_OS = new TextBox { Location = new Point(60, 65), Width = 200, AutoCompleteMode = AutoCompleteMode.SuggestAppend, AutoCompleteSource = AutoCompleteSource.CustomSource };
            PictureBox_OS_Image = new PictureBox { Location = new Point(350, 65), Size = new Size(300, 180), SizeMode = PictureBoxSizeMode.Zoom, WaitOnLoad = true, BorderStyle = BorderStyle.FixedSingle, Cursor = Cursors.Hand };
            TextBox_About = Field("About:", 255, 90);
            TextBox_About.Multiline = true;
            TextBox_About.ScrollBars = ScrollBars.Vertical;
            TextBox_Origin = Field("Origin:", 350, 22);
            TextBox_Version = Field("Version:", 380, 22);
            TextBox_Desktop = Field("Desktop:", 410, 22);
            TextBox_File_Size = Field("File Size:", 440, 22);
            Button_Download = new Button { Text = "Download", Location = new Point(350, 470), Size = new Size(100, 28) };
            ToolTip_Main = new ToolTip(components);
            NotifyIcon_Main = new NotifyIcon(components) { Icon = Icon, Text = "Get Linux", Visible = true };
            NotifyIcon_Requesting = new NotifyIcon(components) { Icon = Icon, Text = "Get Linux" };
            Controls.Add(new Label { Text = "Search:", Location = new Point(10, 68), AutoSize = true });
            Controls.AddRange(new Control[] { MenuStrip_Main, Label_Title, TextBox_Search_For_OS, ListView1, PictureBox_OS_Image, Button_Download });
            MainMenuStrip = MenuStrip_Main;
            ListView1.SelectedIndexChanged += ListView1_SelectedIndexChanged;
            TextBox_Search_For_OS.KeyDown += TextBox_Search_For_OS_KeyDown;
            PictureBox_OS_Image.Click += PictureBox_OS_Image_Click;
            Button_Download.Click += Button_Download_Click;
            NotifyIcon_Main.Click += (sender, e) => Data.Show_Hide_Main_Window();
            Load += Main_Load;
            ClientSize = new Size(760, 510);
            Text = "Get Linux";
        }

        private TextBox Field(string label, int y, int height)
        {
            Controls.Add(new Label { Text = label, Location = new Point(270, y + 3), AutoSize = true });
            var textBox = new TextBox { Location = new Point(350, y), Size = new Size(400, height), ReadOnly = true };
            Controls.Add(textBox);
            return textBox;
        }

        private void Main_Load(object sender, EventArgs e)
        {
            My.MyProject.Forms.Splash.Show();
            Application.DoEvents();
            Data.Load_Settings();
            Data.Check_Connection();
            if (Connection)
            {
                Data.OSL_List();
                Data.Auto_Select_OS();
                Data.Clean_Icons();
            }
            else
            {
                NotifyIcon_Main.BalloonTipText = "Connection Failed";
                NotifyIcon_Main.ShowBalloonTip(1500);
                My.MyProject.Forms.Debug.Log("Error: Connection Failed");
            }
            Data.Play_Startup_Sound();
            My.MyProject.Forms.Splash.Close();
        }

        private void ListView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ListView1.SelectedItems.Count == 0)
            {
                return;
            }
            Selected_Index = ListView1.SelectedItems[0].Index;
            Selected_Item = ListView1.SelectedItems[0].ImageKey;
            Selected_OS = ListView1.SelectedItems[0].Text;
            // After the caller is done with the item: a bad OS.cfg removes it from the list.
            BeginInvoke(new Action(Load_OS_CFG));
        }

        private void Load_OS_CFG()
        {
            Data.Clear_GUI_And_Data();
            My.MyProject.Forms.Debug.Log("Action: Loading OS CFG (" + Selected_OS + ")");
            try
            {
                string[] keys = { "About", "Origin", "Version", "Desktop", "Website", "Image", "Download_32", "File_Size_32", "Download_64", "File_Size_64" };
                string[] lines = CFG_WebClient.DownloadString(My.MyProject.Server + "/svn/trunk/Data/Operating Systems/" + Selected_OS + "/OS.cfg").Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                var values = new string[keys.Length];
                for (int i = 0; i < keys.Length; i++)
                {
                    if (i >= lines.Length || !lines[i].StartsWith(keys[i] + ":"))
                    {
                        Data.Bad_OS_CFG();
                        return;
                    }
                    values[i] = lines[i].Substring(keys[i].Length + 1);
                }
                TextBox_About.Text = values[0];
                TextBox_Origin.Text = values[1];
                TextBox_Version.Text = values[2];
                TextBox_Desktop.Text = values[3];
                Website = values[4];
                PictureBox_OS_Image.ImageLocation = values[5];
                Download_32 = values[6];
                File_Size_32 = values[7];
                Download_64 = values[8];
                File_Size_64 = values[9];
                TextBox_File_Size.Text = Uses_64 ? File_Size_64 : File_Size_32;
                ToolTip_Main.SetToolTip(PictureBox_OS_Image, Website);
                ToolTip_Main.SetToolTip(Button_Download, Download_Address);
                My.MyProject.Forms.Debug.Log("Information: OS CFG Loaded (" + Selected_OS + ")");
            }
            catch (WebException ex)
            {
                NotifyIcon_Main.BalloonTipText = "Connection Failed: " + ex.Message;
                NotifyIcon_Main.ShowBalloonTip(1500);
                My.MyProject.Forms.Debug.Log("Error: Connection Failed (" + ex.Message + ")");
                My.MyProject.Forms.Debug.Variables();
            }
        }

        private void TextBox_Search_For_OS_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }
            foreach (ListViewItem item in ListView1.Items)
            {
                if (item.Text == TextBox_Search_For_OS.Text)
                {
                    item.Selected = true;
                    item.EnsureVisible();
                }
            }
        }

        private void PictureBox_OS_Image_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Website))
            {
                My.MyProject.Forms.Debug.Log("Action: Opening Website (" + Website + ")");
                Open(Website);
            }
        }

        private void Button_Download_Click(object sender, EventArgs e)
        {
            string address = Download_Address;
            if (string.IsNullOrEmpty(address))
            {
                return;
            }
            if (!My.MyProject.Forms.Settings.CheckBox_Download_Enabled.Checked)
            {
                My.MyProject.Forms.Debug.Log("Action: Opening Download (" + address + ")");
                Open(address);
                return;
            }
            if (!OS_Download_Path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                OS_Download_Path += Path.DirectorySeparatorChar;
            }
            Directory.CreateDirectory(OS_Download_Path);
            OS_Download = Path.GetFileName(new Uri(address).LocalPath);
            OSs_Downloading.Add(Selected_OS);
            My.MyProject.Forms.Debug.Log("Action: Downloading " + Selected_OS + " (" + address + ")");
            var client = new WebClient();
            client.DownloadFileCompleted += Download_Completed;
            client.DownloadFileAsync(new Uri(address), OS_Download_Path + OS_Download, new[] { Selected_OS, OS_Download });
        }

        private void Download_Completed(object sender, AsyncCompletedEventArgs e)
        {
            var download = (string[])e.UserState;
            ((WebClient)sender).Dispose();
            OSs_Downloading.Remove(download[0]);
            if (e.Error != null)
            {
                NotifyIcon_Main.BalloonTipText = download[0] + " download failed: " + e.Error.Message;
                NotifyIcon_Main.ShowBalloonTip(1500);
                My.MyProject.Forms.Debug.Log("Error: Download Failed (" + download[0] + ": " + e.Error.Message + ")");
                return;
            }
            OS_Download = download[1];
            NotifyIcon_Main.BalloonTipText = download[0] + " download completed.";
            NotifyIcon_Main.ShowBalloonTip(1500);
            My.MyProject.Forms.Debug.Log("Information: Download Completed (" + OS_Download_Path + OS_Download + ")");
            Data.Play_Completed_Sound();
            if (My.MyProject.Forms.Settings.RadioButton_Open_Download_File.Checked)
            {
                My.MyProject.Forms.Debug.Log("Action: Opening Download File");
                Open(OS_Download_Path + OS_Download);
            }
            else if (My.MyProject.Forms.Settings.RadioButton_Open_Download_Folder.Checked)
            {
                My.MyProject.Forms.Debug.Log("Action: Opening Download Folder");
                Open(OS_Download_Path);
            }
            else if (My.MyProject.Forms.Settings.RadioButton_Burn_ISO.Checked)
            {
                My.MyProject.Forms.Debug.Log("Action: Burning ISO");
                Data.isoburn();
            }
        }

        // Opens a file, folder or address with the desktop's opener: xdg-open where the system is not Windows.
        private static void Open(string target)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Process.Start("xdg-open", "\"" + target + "\"");
            }
            else
            {
                Process.Start(target);
            }
        }

        private void Exit_Click(object sender, EventArgs e)
        {
            NotifyIcon_Main.Visible = false;
            NotifyIcon_Requesting.Visible = false;
            Application.Exit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
