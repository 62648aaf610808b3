using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Data = Get_Linux.Data;
using Xunit;
using static Tests.App;

namespace Tests
{
    [Collection("App")]
    public class Program_Tests
    {
        private static readonly string Served = Path.Combine(Stubs, "server", "svn", "trunk", "Data", "Operating Systems");
        private static readonly Get_Linux.Settings Settings = Get_Linux.My.MyProject.Forms.Settings;
        private readonly App app;

        public Program_Tests(App app)
        {
            this.app = app;
        }

        private static string[] Listed() => Main.ListView1.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();

        private static void Choose(string os)
        {
            Main.ListView1.SelectedItems.Clear();
            Main.ListView1.Items.Cast<ListViewItem>().First(item => item.Text == os).Selected = true;
        }

        private static string Log => Get_Linux.My.MyProject.Forms.Debug.TextBox_Action_Log.Text;

        [Fact]
        public void Start_up_lists_the_served_OSs_with_their_icons()
        {
            Ui(() =>
            {
                Assert.Equal(new[] { "Debian", "Fedora", "Mint" }, Main.TextBox_Search_For_OS.AutoCompleteCustomSource.Cast<string>());
                Assert.Subset(new[] { "Debian", "Fedora", "Mint" }.ToHashSet(), Listed().ToHashSet());
                Assert.Contains("Debian", Listed());
                Assert.EndsWith("- 3 Operating Systems", Main.Label_Title.Text);
            });
            foreach (string os in new[] { "Debian", "Fedora", "Mint" })
            {
                Assert.True(File.Exists(Path.Combine(Application.StartupPath, "Data", "Icons", os + ".png")));
            }
        }

        [Fact]
        public void Saved_settings_load_back()
        {
            string folder = Path.GetTempPath().TrimEnd('/');
            Ui(() =>
            {
                Settings.RadioButton_Open_Download_Folder.Checked = true;
                Settings.RadioButton_Download_User.Checked = true;
                Settings.TextBox_Download_Path.Text = folder;
                Settings.CheckBox_Startup_Sound_Enabled.Checked = false;
                Data.Save_Settings();
                Data.Default_Settings();
                Data.Load_Settings();
                Assert.True(Settings.RadioButton_Open_Download_Folder.Checked);
                Assert.True(Settings.RadioButton_Download_User.Checked);
                Assert.Equal(folder, Settings.TextBox_Download_Path.Text);
                Assert.Equal(folder, Main.OS_Download_Path);
                Assert.False(Settings.CheckBox_Startup_Sound_Enabled.Checked);
                Assert.True(Settings.CheckBox_Download_Complete_Sound_Enabled.Checked);
            });
        }

        [Theory]
        [InlineData("DownloadCompletedOption:7")]
        [InlineData("DownloadCompletedOption:4\nDownloadEnabled:False")]
        public void Damaged_settings_give_the_defaults(string settings)
        {
            File.WriteAllText(Path.Combine(Application.StartupPath, "Data", "Settings.cfg"), settings);
            Ui(() =>
            {
                Settings.RadioButton_Burn_ISO.Checked = true;
                Settings.CheckBox_Download_Enabled.Checked = false;
                Settings.CheckBox_Startup_Sound_Enabled.Checked = false;
                Data.Load_Settings();
                Assert.True(Settings.RadioButton_Do_Nothing.Checked);
                Assert.True(Settings.CheckBox_Download_Enabled.Checked);
                Assert.True(Settings.CheckBox_Startup_Sound_Enabled.Checked);
            });
        }

        [Fact]
        public void Choosing_an_OS_shows_its_details()
        {
            Ui(() =>
            {
                Choose("Debian");
            });
            Ui(() =>
            {
                Assert.Equal("Debian", Main.Selected_OS);
                Assert.Equal("Worldwide", Main.TextBox_Origin.Text);
                Assert.Equal("GNOME", Main.TextBox_Desktop.Text);
                Assert.EndsWith("/Screenshot.png", Main.PictureBox_OS_Image.ImageLocation);
                Assert.Equal(Environment.Is64BitOperatingSystem ? "4 KB" : "2 KB", Main.TextBox_File_Size.Text);
                Assert.Equal(Main.Website, Main.ToolTip_Main.GetToolTip(Main.PictureBox_OS_Image));
                Choose("Fedora");
            });
            Ui(() =>
            {
                Assert.Equal("3 KB", Main.TextBox_File_Size.Text);
                Assert.EndsWith("/fedora-i386.iso", Main.ToolTip_Main.GetToolTip(Main.Button_Download));
            });
        }

        [Fact]
        public void Choosing_the_damaged_OS_drops_it()
        {
            Ui(() =>
            {
                Data.OSL_List();
                Choose("Mint");
            });
            Ui(() =>
            {
                Assert.DoesNotContain("Mint", Listed());
                Assert.DoesNotContain("Mint", Main.ImageList_Main.Images.Keys.Cast<string>());
                Assert.Null(Main.Website);
                Assert.StartsWith("Mint contains invalid data", Main.NotifyIcon_Main.BalloonTipText);
            });
        }

        [Fact]
        public void Auto_select_and_search_choose_one_OS()
        {
            Ui(() =>
            {
                Data.OSL_List();
                Main.ListView1.Items.Remove(Main.ListView1.Items.Cast<ListViewItem>().First(item => item.Text == "Mint"));
                Data.Auto_Select_OS();
            });
            Ui(() =>
            {
                Assert.Single(Main.ListView1.SelectedItems);
                Assert.Equal(Main.ListView1.SelectedItems[0].Text, Main.Selected_OS);
                Assert.NotNull(Main.Website);
            });
            string first = Main.Selected_OS, other = first == "Debian" ? "Fedora" : "Debian";
            Ui(() =>
            {
                Search(other);
                Search(first.Substring(0, 3));
                Assert.Equal(new[] { other }, Main.ListView1.SelectedItems.Cast<ListViewItem>().Select(item => item.Text));
            });
        }

        // Types a name into the search box and presses Enter.
        private static void Search(string name)
        {
            Main.TextBox_Search_For_OS.Text = name;
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Main.TextBox_Search_For_OS, new object[] { new KeyEventArgs(Keys.Enter) });
        }

        [Fact]
        public void A_download_arrives_and_the_burn_option_burns_it()
        {
            string folder = Path.Combine(Path.GetTempPath(), "Get Linux " + Guid.NewGuid());
            string burned = Path.Combine(Stubs, "isoburn.log");
            File.Delete(burned);
            Ui(() => Choose("Debian"));
            Ui(() =>
            {
                Settings.CheckBox_Download_Enabled.Checked = true;
                Settings.RadioButton_Burn_ISO.Checked = true;
                Main.OS_Download_Path = folder;
                Main.Button_Download.PerformClick();
                Assert.Equal(new[] { "Debian" }, Main.OSs_Downloading);
            });
            Wait_Until(() => File.Exists(burned));
            string file = Path.Combine(folder, Main.OS_Download);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Served, "Debian", Main.OS_Download)), File.ReadAllBytes(file));
            Assert.Empty(Main.OSs_Downloading);
            Assert.Contains(file, File.ReadAllText(burned));
        }

        [Fact]
        public void A_failed_download_says_so()
        {
            Ui(() => Choose("Fedora"));
            Ui(() =>
            {
                Settings.CheckBox_Download_Enabled.Checked = true;
                Main.Download_32 += ".missing";
                Main.Button_Download.PerformClick();
            });
            Wait_Until(() => Main.OSs_Downloading.Count == 0);
            Assert.StartsWith("Fedora download failed", Main.NotifyIcon_Main.BalloonTipText);
            Assert.Contains("Error: Download Failed (Fedora", Log);
        }

        [Fact]
        public void Saving_a_missing_user_folder_keeps_the_default_one()
        {
            Ui(() => Main.BeginInvoke(new Action(() => Settings.ShowDialog(Main))));
            Ui(() =>
            {
                Settings.RadioButton_Download_User.Checked = true;
                Settings.TextBox_Download_Path.Text = Path.Combine(Path.GetTempPath(), "no such folder");
                Settings.Button_Save.PerformClick();
            });
            Ui(() =>
            {
                Assert.False(Settings.Visible);
                Assert.False(Settings.IsDisposed);
                Assert.Equal(Get_Linux.Main.Default_Download_Path, Main.OS_Download_Path);
            });
        }

        [Fact]
        public void Reconnect_lists_the_OSs_only_while_the_server_answers()
        {
            app.Stop_Server();
            try
            {
                Ui(() =>
                {
                    Main.ListView1.Items.Clear();
                    Data.Reconnect();
                    Assert.Empty(Main.ListView1.Items);
                    Assert.EndsWith("Error: Connection Failed" + Environment.NewLine, Log);
                });
            }
            finally
            {
                app.Start_Server();
            }
            Ui(() => Data.Reconnect());
            Ui(() => Assert.Contains("Debian", Listed()));
        }

        [Fact]
        public void Checking_for_updates_compares_versions_as_numbers()
        {
            string served = Path.Combine(Stubs, "server", "svn", "trunk", "Data", "Version.cfg");
            string kept = File.ReadAllText(served);
            // Older than the test host's own version (18.x), though "9" sorts after "18" as text.
            File.WriteAllText(served, "9.0.0.0");
            try
            {
                Ui(() => Main.BeginInvoke(new Action(Data.Check_For_Updates)));
                Ui(() => Application.OpenForms.Cast<Form>().Last().DialogResult = DialogResult.No);
            }
            finally
            {
                File.WriteAllText(served, kept);
            }
            Assert.EndsWith("Information: You have the latest version." + Environment.NewLine, Log);
        }

        [Fact]
        public void Variables_shows_the_chosen_OS()
        {
            Ui(() => Choose("Debian"));
            Ui(() =>
            {
                Get_Linux.My.MyProject.Forms.Debug.Variables();
                string[] lines = Get_Linux.My.MyProject.Forms.Debug.TextBox_Variables.Lines;
                Assert.Contains("Selected_OS: Debian", lines);
                Assert.Contains("Download_64: " + Main.Download_64, lines);
                Assert.Contains("OSs_Downloading: 0", lines);
            });
        }
    }
}
