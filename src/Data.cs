/*
 * Loads the operating system list from the server and keeps a local icon cache under the Data
 * folder. It also saves and restores user settings in a fixed line-ordered text file, plays the
 * startup and download-complete sounds, checks the server and reconnects, and replaces the running
 * executable with a newer release. All methods are static and work directly on the shared form
 * instances (Main, Settings, Debug, Splash), writing timestamped lines to the Debug action log as
 * they go. OSL_List fills the list view, the image list and the shared autocomplete collection
 * together, and Clean_Icons later relies on that collection, so the list must be loaded before
 * icons are cleaned. Load_Settings falls back to Default_Settings on any malformed line or
 * exception.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace Get_Linux
{
    public class Data
    {
        /// <summary>
        /// Holds the OS names from the last OSL_List run. It is the search box's autocomplete
        /// source and the keep-list Clean_Icons uses when deleting icons. It is cleared and
        /// refilled in place on every load, so the search box and Clean_Icons always see the latest
        /// list.
        /// </summary>
        private static AutoCompleteStringCollection AutoComplete_Operating_Systems = new AutoCompleteStringCollection();

        /// <summary>
        /// Reads OSL.cfg from the server one line at a time, each line being an OS name. For every
        /// name it makes sure a PNG icon is cached locally, then adds the icon to ImageList_Main
        /// under that name, adds a list item whose image key is the same name, and records the name
        /// for autocomplete. A WebException shows a tray balloon and logs the error; any other
        /// exception shows a critical message box.
        /// </summary>
        public static void OSL_List()
        {
            try
            {
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Action: Loading Operating System List" + Environment.NewLine);
                // Both folders are created before any download, because DownloadFile and later
                // File.ReadAllBytes need Data\Icons to exist.
                if (!Directory.Exists(Application.StartupPath + "\\Data\\"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\Data\\");
                }
                if (!Directory.Exists(Application.StartupPath + "\\Data\\Icons\\"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\Data\\Icons\\");
                }
                // The list, the images and the autocomplete names are cleared together so the
                // three stay aligned by name. If the server read fails after this point, the list
                // is left empty or only partly filled.
                My.MyProject.Forms.Main.ListView1.Items.Clear();
                My.MyProject.Forms.Main.ImageList_Main.Images.Clear();
                AutoComplete_Operating_Systems.Clear();
                // Each line of the config names one OS, and that name is reused as the icon file
                // name, the image key, the item text and the autocomplete entry.
                var stream = My.MyProject.Forms.Main.CFG_WebClient.OpenRead(My.MyProject.Server + "/svn/trunk/Data/Operating Systems/OSL.cfg");
                var streamReader = new StreamReader(stream);
                while (!streamReader.EndOfStream)
                {
                    string text = streamReader.ReadLine();
                    // An icon is downloaded only when no cached file exists yet, so a name that
                    // was seen before costs no network request. An icon that changes on the server
                    // is not fetched again while the old file remains.
                    if (!File.Exists(Application.StartupPath + "\\Data\\Icons\\" + text + ".png"))
                    {
                        // The splash text is set before Loading_AccessControl is called, so the
                        // splash shows which icon is being fetched.
                        My.MyProject.Forms.Splash.Loading = "Downloading:" + text + ".png";
                        My.MyProject.Forms.Splash.Loading_AccessControl();
                        My.MyProject.Forms.Main.CFG_WebClient.DownloadFile(new Uri(My.MyProject.Server + "/svn/trunk/Data/Operating Systems/" + text + "/Icon.png"), Application.StartupPath + "\\Data\\Icons\\" + text + ".png");
                    }
                    My.MyProject.Forms.Splash.Loading = "Loading: " + text;
                    My.MyProject.Forms.Splash.Loading_AccessControl();
                    // The bytes are read into memory and the image is built from a MemoryStream,
                    // so the image does not hold the PNG file open and Clean_Icons can delete it
                    // later.
                    My.MyProject.Forms.Main.ImageList_Main.Images.Add(text, Image.FromStream(new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\Data\\Icons\\" + text + ".png"))));
                    // The second argument is the image key. It matches the key used in
                    // ImageList_Main just above, and that is how the item shows its icon.
                    My.MyProject.Forms.Main.ListView1.Items.Add(text, text);
                    AutoComplete_Operating_Systems.Add(text);
                }
                streamReader.Close();
                stream.Close();
                // The collection is assigned only after it is fully filled, so the search box gets
                // the complete name set.
                My.MyProject.Forms.Main.TextBox_Search_For_OS.AutoCompleteCustomSource = AutoComplete_Operating_Systems;
                // The title shows the loaded count. For example, 42 names with the form text "Get
                // Linux" give "Get Linux - 42 Operating Systems".
                My.MyProject.Forms.Main.Label_Title.Text = My.MyProject.Forms.Main.Text + " - " + Conversions.ToString(My.MyProject.Forms.Main.ListView1.Items.Count) + " Operating Systems";
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: Operating System List Loaded" + Environment.NewLine);
            }
            catch (WebException ex)
            {
                ProjectData.SetProjectError(ex);
                My.MyProject.Forms.Main.NotifyIcon_Main.BalloonTipText = "Connection Failed: " + ex.Message;
                My.MyProject.Forms.Main.NotifyIcon_Main.ShowBalloonTip(1500);
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Error: Connection Failed (" + ex.Message + ")" + Environment.NewLine);
                // After a connection failure the Debug form's Variables method is called as well
                // as writing to the log.
                My.MyProject.Forms.Debug.Variables();
                ProjectData.ClearProjectError();
            }
            catch (Exception projectError )
            {
                ProjectData.SetProjectError(projectError);

                Interaction.MsgBox(projectError.Message, MsgBoxStyle.Critical);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Plays the startup sound according to the Settings form. When the user option is chosen
        /// but its file no longer exists, the method only switches the choice to the default sound
        /// and plays nothing on this call. Any exception is logged and the default choice is
        /// selected.
        /// </summary>
        public static void Play_Startup_Sound()
        {
            try
            {
                if (My.MyProject.Forms.Settings.CheckBox_Startup_Sound_Enabled.Checked == true)
                {
                    if (My.MyProject.Forms.Settings.RadioButton_Startup_Sound_User.Checked == true)
                    {
                        if (File.Exists(My.MyProject.Forms.Settings.TextBox_Startup_Sound_Path.Text))
                        {
                            // This overload of My.Computer.Audio.Play takes a file path. The
                            // built-in resource in the other branch is played in background mode,
                            // so the call returns while the sound plays.
                            My.MyProject.Computer.Audio.Play(My.MyProject.Forms.Settings.TextBox_Startup_Sound_Path.Text);
                        }
                        else
                        {
                            My.MyProject.Forms.Settings.RadioButton_Startup_Sound_Default.Checked = true;
                        }
                    }
                    else if (My.MyProject.Forms.Settings.RadioButton_Startup_Sound_Default.Checked == true)
                    {
                        My.MyProject.Computer.Audio.Play(My.Resources.Resources.Startup, AudioPlayMode.Background);
                    }
                }
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);

                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Error: Default startup sound settings will be loaded." + Environment.NewLine);
                My.MyProject.Forms.Settings.RadioButton_Startup_Sound_Default.Checked = true;
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Mirrors Play_Startup_Sound for the download-complete sound. It uses the same enabled,
        /// user-file, missing-file and exception rules, but reads the download-complete controls
        /// and plays the Complete resource as the default.
        /// </summary>
        public static void Play_Completed_Sound()
        {
            try
            {
                if (My.MyProject.Forms.Settings.CheckBox_Download_Complete_Sound_Enabled.Checked == true)
                {
                    if (My.MyProject.Forms.Settings.RadioButton_Download_Complete_Sound_User.Checked == true)
                    {
                        if (File.Exists(My.MyProject.Forms.Settings.TextBox_Download_Complete_Sound_Path.Text))
                        {
                            My.MyProject.Computer.Audio.Play(My.MyProject.Forms.Settings.TextBox_Download_Complete_Sound_Path.Text);
                        }
                        else
                        {
                            // A missing user file only flips the radio to the default; the sound
                            // plays on the next call, not this one.
                            My.MyProject.Forms.Settings.RadioButton_Download_Complete_Sound_Default.Checked = true;
                        }
                    }
                    else if (My.MyProject.Forms.Settings.RadioButton_Download_Complete_Sound_Default.Checked == true)
                    {
                        My.MyProject.Computer.Audio.Play(My.Resources.Resources.Complete, AudioPlayMode.Background);
                    }
                }
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);

                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Error: Default download complete sound settings will be loaded." + Environment.NewLine);
                My.MyProject.Forms.Settings.RadioButton_Download_Complete_Sound_Default.Checked = true;
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Selects one random item in the OS list and scrolls it into view.
        /// </summary>
        public static void Auto_Select_OS()
        {
            My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Action: Selecting Random OS" + Environment.NewLine);
            var random = new Random();
            // Random.Next(n) returns a value from 0 to n-1, so for 5 items the index is 0 to 4.
            // For 0 items Next(0) returns 0 without throwing, which is why the count can be
            // checked after this line.
            int index = random.Next(My.MyProject.Forms.Main.ListView1.Items.Count);
            // An empty list is skipped here, so no item is indexed and nothing is selected or
            // logged.
            if (My.MyProject.Forms.Main.ListView1.Items.Count != 0)
            {
                My.MyProject.Forms.Main.ListView1.Items[index].Selected = true;
                My.MyProject.Forms.Main.ListView1.Items[index].EnsureVisible();
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: Random OS Selected (" + My.MyProject.Forms.Main.ListView1.Items[index].Text + ")" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Writes Settings.cfg as seven "Key:Value" lines in a fixed order. Load_Settings reads
        /// these lines by position and checks each prefix, so the order of these WriteLine calls is
        /// the file format. Any change here must be matched there.
        /// </summary>
        public static void Save_Settings()
        {
            My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("HH:mm:ss.fff tt")) + "> Action: Saving Settings" + Environment.NewLine);
            if (!Directory.Exists(Application.StartupPath + "\\Data\\"))
            {
                Directory.CreateDirectory(Application.StartupPath + "\\Data\\");
            }
            var streamWriter = new StreamWriter(Application.StartupPath + "\\Data\\Settings.cfg");
            // Only one completion option line is written. If none of the four radio buttons is
            // checked, no line is written, every later line moves up by one, and Load_Settings
            // then fails the prefix check and applies defaults.
            if (My.MyProject.Forms.Settings.RadioButton_Do_Nothing.Checked == true)
            {
                streamWriter.WriteLine("DownloadCompletedOption:1");
            }
            else if (My.MyProject.Forms.Settings.RadioButton_Open_Download_File.Checked == true)
            {
                streamWriter.WriteLine("DownloadCompletedOption:2");
            }
            else if (My.MyProject.Forms.Settings.RadioButton_Open_Download_Folder.Checked == true)
            {
                streamWriter.WriteLine("DownloadCompletedOption:3");
            }
            else if (My.MyProject.Forms.Settings.RadioButton_Burn_ISO.Checked == true)
            {
                streamWriter.WriteLine("DownloadCompletedOption:4");
            }
            // Conversions.ToString on a Boolean gives "True" or "False", which are exactly the
            // strings Load_Settings compares against.
            streamWriter.WriteLine("DownloadEnabled:" + Conversions.ToString(My.MyProject.Forms.Settings.CheckBox_Download_Enabled.Checked));
            // A user download path is saved only when the user option is chosen and the folder
            // exists. Otherwise an empty value is written, and Load_Settings reads an empty value
            // as the default download location.
            if (My.MyProject.Forms.Settings.RadioButton_Download_User.Checked == true)
            {
                if (Directory.Exists(My.MyProject.Forms.Settings.TextBox_Download_Path.Text))
                {
                    streamWriter.WriteLine("DownloadPath:" + My.MyProject.Forms.Settings.TextBox_Download_Path.Text);
                }
                else
                {
                    streamWriter.WriteLine("DownloadPath:");
                }
            }
            else
            {
                streamWriter.WriteLine("DownloadPath:");
            }
            streamWriter.WriteLine("StartupSoundEnabled:" + Conversions.ToString(My.MyProject.Forms.Settings.CheckBox_Startup_Sound_Enabled.Checked));
            // A sound path is saved only if the file exists, whatever the radio choice. An empty
            // value makes Load_Settings leave the sound radio buttons unchanged.
            if (File.Exists(My.MyProject.Forms.Settings.TextBox_Startup_Sound_Path.Text))
            {
                streamWriter.WriteLine("StartupSoundPath:" + My.MyProject.Forms.Settings.TextBox_Startup_Sound_Path.Text);
            }
            else
            {
                streamWriter.WriteLine("StartupSoundPath:");
            }
            streamWriter.WriteLine("DownloadCompleteSoundEnabled:" + Conversions.ToString(My.MyProject.Forms.Settings.CheckBox_Download_Complete_Sound_Enabled.Checked));
            if (File.Exists(My.MyProject.Forms.Settings.TextBox_Download_Complete_Sound_Path.Text))
            {
                streamWriter.WriteLine("DownloadCompleteSoundPath:" + My.MyProject.Forms.Settings.TextBox_Download_Complete_Sound_Path.Text);
            }
            else
            {
                streamWriter.WriteLine("DownloadCompleteSoundPath:");
            }
            streamWriter.Close();
            My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("HH:mm:ss.fff tt")) + "> Information: Settings Saved" + Environment.NewLine);
        }

        /// <summary>
        /// Restores the Settings form from Settings.cfg, expecting exactly the seven lines
        /// Save_Settings writes, in the same order. Each line is checked for its key prefix; the
        /// prefix is cut off by a fixed Substring length, and the value is applied to the matching
        /// controls. A wrong prefix or an unknown value calls Default_Settings and stops, leaving
        /// any values already applied to be overwritten by the defaults. A missing file also leads
        /// to defaults.
        /// </summary>
        public static void Load_Settings()
        {
            if (File.Exists(Application.StartupPath + "\\Data\\Settings.cfg"))
            {
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Action: Loading Settings" + Environment.NewLine);
                try
                {
                    // The root of the drive the application runs from, such as "D:\" when it runs
                    // from "D:\Apps\Get Linux". It is used to move saved paths onto the current
                    // drive when the original drive is no longer there.
                    string directoryRoot = Directory.GetDirectoryRoot(Application.StartupPath);
                    // A file with fewer than seven lines throws IndexOutOfRangeException at the
                    // first missing index. The catch below turns that into Default_Settings.
                    string[] array = File.ReadAllLines(Application.StartupPath + "\\Data\\Settings.cfg");
                    if (array[0].StartsWith("DownloadCompletedOption:"))
                    {
                        // 24 is the length of "DownloadCompletedOption:", so
                        // "DownloadCompletedOption:3" leaves "3".
                        array[0] = array[0].Substring(24);
                        // Only a numeric value is matched against 1 to 4. A non-numeric value
                        // changes no radio button, and parsing goes on to the next line.
                        if (Versioned.IsNumeric(array[0]))
                        {
                            // Operators.CompareString with false is an ordinal, case-sensitive
                            // comparison that returns 0 on equality.
                            if (Operators.CompareString(array[0], "1", false) == 0)
                            {
                                My.MyProject.Forms.Settings.RadioButton_Do_Nothing.Checked = true;
                            }
                            else if (Operators.CompareString(array[0], "2", false) == 0)
                            {
                                My.MyProject.Forms.Settings.RadioButton_Open_Download_File.Checked = true;
                            }
                            else if (Operators.CompareString(array[0], "3", false) == 0)
                            {
                                My.MyProject.Forms.Settings.RadioButton_Open_Download_Folder.Checked = true;
                            }
                            else if (Operators.CompareString(array[0], "4", false) == 0)
                            {
                                My.MyProject.Forms.Settings.RadioButton_Burn_ISO.Checked = true;
                            }
                            else
                            {
                                Default_Settings();
                                return;
                            }
                        }
                    }
                    else
                    {
                        Default_Settings();
                        return;
                    }
                    if (array[1].StartsWith("DownloadEnabled:"))
                    {
                        // 16 is the length of "DownloadEnabled:". Only the exact strings "True"
                        // and "False" are accepted.
                        array[1] = array[1].Substring(16);
                        if (Operators.CompareString(array[1], "True", false) == 0)
                        {
                            My.MyProject.Forms.Settings.CheckBox_Download_Enabled.Checked = true;
                        }
                        else if (Operators.CompareString(array[1], "False", false) == 0)
                        {
                            My.MyProject.Forms.Settings.CheckBox_Download_Enabled.Checked = false;
                        }
                        else
                        {
                            Default_Settings();
                            return;
                        }
                    }
                    else
                    {
                        Default_Settings();
                        return;
                    }
                    if (array[2].StartsWith("DownloadPath:"))
                    {
                        // 13 is the length of "DownloadPath:".
                        array[2] = array[2].Substring(13);
                        if (Directory.Exists(array[2]))
                        {
                            My.MyProject.Forms.Settings.RadioButton_Download_User.Checked = true;
                            My.MyProject.Forms.Settings.TextBox_Download_Path.Text = array[2];
                            My.MyProject.Forms.Main.OS_Download_Path = My.MyProject.Forms.Settings.TextBox_Download_Path.Text;
                        }
                        else if (Operators.CompareString(array[2], null, false) != 0)
                        {
                            // The first three characters, taken to be a drive root such as "E:\",
                            // are replaced with the current drive root. For example, "E:\ISOs"
                            // saved earlier, read while running from "F:\Apps", becomes "F:\ISOs".
                            // If that folder is also missing, neither radio is set. A value
                            // shorter than three characters throws, and the catch applies
                            // defaults.
                            if (Directory.Exists(directoryRoot + array[2].Substring(3)))
                            {
                                My.MyProject.Forms.Settings.RadioButton_Download_User.Checked = true;
                                My.MyProject.Forms.Settings.TextBox_Download_Path.Text = directoryRoot + array[2].Substring(3);
                                My.MyProject.Forms.Main.OS_Download_Path = My.MyProject.Forms.Settings.TextBox_Download_Path.Text;
                            }
                        }
                        else
                        {
                            // An empty saved path means the default download location was in use.
                            My.MyProject.Forms.Settings.RadioButton_Download_Default.Checked = true;
                        }
                    }
                    else
                    {
                        Default_Settings();
                        return;
                    }
                    if (array[3].StartsWith("StartupSoundEnabled:"))
                    {
                        // 20 is the length of "StartupSoundEnabled:".
                        array[3] = array[3].Substring(20);
                        if (Operators.CompareString(array[3], "True", false) == 0)
                        {
                            My.MyProject.Forms.Settings.CheckBox_Startup_Sound_Enabled.Checked = true;
                        }
                        else if (Operators.CompareString(array[3], "False", false) == 0)
                        {
                            My.MyProject.Forms.Settings.CheckBox_Startup_Sound_Enabled.Checked = false;
                        }
                        else
                        {
                            Default_Settings();
                            return;
                        }
                    }
                    else
                    {
                        Default_Settings();
                        return;
                    }
                    if (array[4].StartsWith("StartupSoundPath:"))
                    {
                        // 17 is the length of "StartupSoundPath:". When neither the saved path nor
                        // its current-drive version exists, including an empty value, the sound
                        // radio buttons are left as they are.
                        array[4] = array[4].Substring(17);
                        if (File.Exists(array[4]))
                        {
                            My.MyProject.Forms.Settings.TextBox_Startup_Sound_Path.Text = array[4];
                            My.MyProject.Forms.Settings.RadioButton_Startup_Sound_User.Checked = true;
                        }
                        else if (Operators.CompareString(array[4], null, false) != 0 && File.Exists(directoryRoot + array[4].Substring(3)))
                        {
                            My.MyProject.Forms.Settings.TextBox_Startup_Sound_Path.Text = directoryRoot + array[4].Substring(3);
                            My.MyProject.Forms.Settings.RadioButton_Startup_Sound_User.Checked = true;
                        }
                    }
                    else
                    {
                        Default_Settings();
                        return;
                    }
                    if (array[5].StartsWith("DownloadCompleteSoundEnabled:"))
                    {
                        // 29 is the length of "DownloadCompleteSoundEnabled:".
                        array[5] = array[5].Substring(29);
                        if (Operators.CompareString(array[5], "True", false) == 0)
                        {
                            My.MyProject.Forms.Settings.CheckBox_Download_Complete_Sound_Enabled.Checked = true;
                        }
                        else if (Operators.CompareString(array[5], "False", false) == 0)
                        {
                            My.MyProject.Forms.Settings.CheckBox_Download_Complete_Sound_Enabled.Checked = false;
                        }
                        else
                        {
                            Default_Settings();
                            return;
                        }
                    }
                    else
                    {
                        Default_Settings();
                        return;
                    }
                    if (array[6].StartsWith("DownloadCompleteSoundPath:"))
                    {
                        // 26 is the length of "DownloadCompleteSoundPath:". The same current-drive
                        // fallback as the startup sound path applies.
                        array[6] = array[6].Substring(26);
                        if (File.Exists(array[6]))
                        {
                            My.MyProject.Forms.Settings.TextBox_Download_Complete_Sound_Path.Text = array[6];
                            My.MyProject.Forms.Settings.RadioButton_Download_Complete_Sound_User.Checked = true;
                        }
                        else if (Operators.CompareString(array[6], null, false) != 0 && File.Exists(directoryRoot + array[6].Substring(3)))
                        {
                            My.MyProject.Forms.Settings.TextBox_Download_Complete_Sound_Path.Text = directoryRoot + array[6].Substring(3);
                            My.MyProject.Forms.Settings.RadioButton_Download_Complete_Sound_User.Checked = true;
                        }
                    }
                    else
                    {
                        Default_Settings();
                        return;
                    }
                    My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: Settings Loaded" + Environment.NewLine);
                }
                catch (Exception projectError)
                {
                    // Any exception while reading or applying, such as too few lines, a short path
                    // or an I/O error, ends in the default settings.
                    ProjectData.SetProjectError(projectError);
                    Default_Settings();
                    ProjectData.ClearProjectError();
                }
            }
            else
            {
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: No Settings Found" + Environment.NewLine);
                Default_Settings();
            }
        }

        /// <summary>
        /// Removes the currently selected OS from the list after its data was found invalid, and
        /// tells the user through a tray balloon and the log. The details panel is cleared first.
        /// The list item is removed by Selected_Index and its icon by the Selected_Item key.
        /// Selected_OS is used in the messages and only then set to null, so the message must be
        /// built before that last line.
        /// </summary>
        public static void Bad_OS_CFG()
        {
            Clear_GUI_And_Data();
            My.MyProject.Forms.Main.ListView1.Items.Remove(My.MyProject.Forms.Main.ListView1.Items[My.MyProject.Forms.Main.Selected_Index]);
            My.MyProject.Forms.Main.ImageList_Main.Images.RemoveByKey(My.MyProject.Forms.Main.Selected_Item);
            My.MyProject.Forms.Main.NotifyIcon_Main.BalloonTipText = My.MyProject.Forms.Main.Selected_OS + " contains invalid data and has been removed from the list.";
            My.MyProject.Forms.Main.NotifyIcon_Main.ShowBalloonTip(1500);
            My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: Bad OS CFG:" + My.MyProject.Forms.Main.Selected_OS + Environment.NewLine);
            My.MyProject.Forms.Main.Selected_OS = null;
        }

        /// <summary>
        /// Checks the server's Version.cfg against this executable's file version and, when the
        /// user accepts, replaces the executable on disk. To do that it renames the running file to
        /// Get Linux_OLD.exe, downloads the new release under the original name, starts it and
        /// exits. A failed download restores the old file and rethrows to the outer handlers. The
        /// check runs only while no downloads are in progress.
        /// </summary>
        public static void Check_For_Updates()
        {
            try
            {
                // Updating ends with Application.Exit, so any download still running would be cut
                // off. The check is refused while OSs_Downloading holds any entry.
                if (My.MyProject.Forms.Main.OSs_Downloading.Count < 1)
                {
                    My.MyProject.Forms.Main.NotifyIcon_Requesting.Visible = true;
                    My.MyProject.Forms.Main.NotifyIcon_Requesting.BalloonTipText = "Checking for updates.";
                    My.MyProject.Forms.Main.NotifyIcon_Requesting.ShowBalloonTip(1500);
                    My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Action: Checking for updates" + Environment.NewLine);
                    var stream = My.MyProject.Forms.Main.CFG_WebClient.OpenRead(My.MyProject.Server + "/svn/trunk/Data/Version.cfg");
                    var streamReader = new StreamReader(stream);
                    // Only the first line of Version.cfg is read, and it must parse as
                    // System.Version. A missing or malformed line throws inside new Version, and
                    // the general catch shows it in a message box.
                    string text = streamReader.ReadLine();
                    streamReader.Close();
                    My.MyProject.Forms.Main.NotifyIcon_Requesting.Visible = false;
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
                    if (new Version(versionInfo.FileVersion) < new Version(text))
                    {
                        My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: Update is available version " + text + " Download update now?" + Environment.NewLine);
                        MsgBoxResult msgBoxResult = Interaction.MsgBox("Update is available version " + text + "\r\nDownload update now?", MsgBoxStyle.YesNo, "Get Linux");
                        if (msgBoxResult == MsgBoxResult.Yes)
                        {
                            My.MyProject.Forms.Main.NotifyIcon_Main.Visible = false;
                            My.MyProject.Forms.Main.Hide();
                            My.MyProject.Forms.Main.NotifyIcon_Requesting.Visible = true;
                            My.MyProject.Forms.Main.NotifyIcon_Requesting.BalloonTipText = "Updating...";
                            My.MyProject.Forms.Main.NotifyIcon_Requesting.ShowBalloonTip(1500);
                            My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Action: Updating..." + Environment.NewLine);
                            // Any backup left from an earlier update is removed first so the
                            // rename below has a free target name. File.Delete does not throw when
                            // the file is absent.
                            File.Delete(Application.StartupPath + "\\Get Linux_OLD.exe");
                            // Windows lets a running executable be renamed though not overwritten.
                            // Renaming it first frees the original name for the download.
                            My.MyProject.Computer.FileSystem.RenameFile(Application.ExecutablePath, "Get Linux_OLD.exe");
                            try
                            {
                                My.MyProject.Forms.Main.CFG_WebClient.DownloadFile(new Uri(My.MyProject.Server + "/svn/trunk/Data/New Release/Get Linux.exe"), Application.StartupPath + "\\Get Linux.exe");
                            }
                            catch (Exception)
                            {
                                // A partly written download is deleted and the renamed original is
                                // moved back, so the application is still on disk under its own
                                // path. The window and tray icon are shown again before the
                                // rethrow reaches the outer catch blocks.
                                File.Delete(Application.StartupPath + "\\Get Linux.exe");
                                File.Move(Application.StartupPath + "\\Get Linux_OLD.exe", Application.ExecutablePath);
                                My.MyProject.Forms.Main.NotifyIcon_Main.Visible = true;
                                My.MyProject.Forms.Main.Show();
                                throw;
                            }
                            // The new executable is started before this process exits. The old
                            // copy stays as Get Linux_OLD.exe until the next update deletes it.
                            Process.Start(Application.StartupPath + "\\Get Linux.exe");
                            Application.Exit();
                        }
                    }
                    else
                    {
                        My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: You have the latest version." + Environment.NewLine);
                        Interaction.MsgBox("You have the latest version.", MsgBoxStyle.Information, "Get Linux");
                    }
                    return;
                }
                // Reached only when downloads are active, because every path through the branch
                // above ends in return, exit or an exception.
                Interaction.MsgBox("Please close any downloads before trying to update.", MsgBoxStyle.Information);
            }
            catch (WebException ex)
            {
                ProjectData.SetProjectError(ex);
                // The Requesting icon is hidden in both catch blocks so it does not stay in the
                // tray after a failure partway through the check.
                My.MyProject.Forms.Main.NotifyIcon_Requesting.Visible = false;
                My.MyProject.Forms.Main.NotifyIcon_Main.BalloonTipText = "Connection Failed: " + ex.Message;
                My.MyProject.Forms.Main.NotifyIcon_Main.ShowBalloonTip(1500);
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Error: Connection Failed (" + ex.Message + ")" + Environment.NewLine);
                My.MyProject.Forms.Debug.Variables();
                ProjectData.ClearProjectError();
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                My.MyProject.Forms.Main.NotifyIcon_Requesting.Visible = false;
                Interaction.MsgBox(projectError.Message, MsgBoxStyle.Critical);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Toggles the main window between visible and hidden in the tray. Only
        /// FormWindowState.Normal counts as shown, so a maximized window is restored to Normal
        /// rather than hidden.
        /// </summary>
        public static void Show_Hide_Main_Window()
        {
            if (My.MyProject.Forms.Main.WindowState == FormWindowState.Normal)
            {
                // The window is minimized before it is hidden, so the next call sees a non-Normal
                // state and takes the restore branch.
                My.MyProject.Forms.Main.WindowState = FormWindowState.Minimized;
                My.MyProject.Forms.Main.Hide();
                My.MyProject.Forms.Main.NotifyIcon_Main.BalloonTipText = "Minimized to tray.";
                My.MyProject.Forms.Main.NotifyIcon_Main.ShowBalloonTip(1500);
            }
            else
            {
                // The form is shown before WindowState is set to Normal, so the restore applies to
                // a visible window; BringToFront and Activate then give it focus.
                My.MyProject.Forms.Main.Show();
                My.MyProject.Forms.Main.WindowState = FormWindowState.Normal;
                My.MyProject.Forms.Main.BringToFront();
                My.MyProject.Forms.Main.Activate();
            }
        }

        /// <summary>
        /// Resets the selected-OS details: the image, the website and download fields, the text
        /// boxes and two tooltips. The work and its two log lines happen only when at least one of
        /// these holds a value.
        /// </summary>
        public static void Clear_GUI_And_Data()
        {
            // CompareString treats null and an empty string as equal, so each test is true only
            // for non-empty content. The single | evaluates every operand, and the condition is
            // true if any one field is non-empty.
            if (Operators.CompareString(My.MyProject.Forms.Main.PictureBox_OS_Image.ImageLocation, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.Website, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.Download_32, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.File_Size_32, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.Download_64, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.File_Size_64, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.TextBox_About.Text, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.TextBox_Origin.Text, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.TextBox_Version.Text, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.TextBox_Desktop.Text, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.TextBox_File_Size.Text, null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.ToolTip_Main.GetToolTip(My.MyProject.Forms.Main.PictureBox_OS_Image), null, false) != 0 | Operators.CompareString(My.MyProject.Forms.Main.ToolTip_Main.GetToolTip(My.MyProject.Forms.Main.Button_Download), null, false) != 0)
            {
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Action: Clearing GUI And Data" + Environment.NewLine);
                My.MyProject.Forms.Main.PictureBox_OS_Image.ImageLocation = null;
                My.MyProject.Forms.Main.Website = null;
                My.MyProject.Forms.Main.Download_32 = null;
                My.MyProject.Forms.Main.File_Size_32 = null;
                My.MyProject.Forms.Main.Download_64 = null;
                My.MyProject.Forms.Main.File_Size_64 = null;
                My.MyProject.Forms.Main.TextBox_About.Clear();
                My.MyProject.Forms.Main.TextBox_Origin.Clear();
                My.MyProject.Forms.Main.TextBox_Version.Clear();
                My.MyProject.Forms.Main.TextBox_Desktop.Clear();
                My.MyProject.Forms.Main.TextBox_File_Size.Clear();
                My.MyProject.Forms.Main.ToolTip_Main.SetToolTip(My.MyProject.Forms.Main.PictureBox_OS_Image, null);
                My.MyProject.Forms.Main.ToolTip_Main.SetToolTip(My.MyProject.Forms.Main.Button_Download, null);
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: GUI And Data Cleared" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Hides the main window, rechecks the server, and on success reloads the OS list and picks
        /// a random entry before showing the window again. The tray icons are swapped so only the
        /// Requesting icon shows during the check. Both outcomes restore the main icon and window.
        /// </summary>
        public static void Reconnect()
        {
            My.MyProject.Forms.Main.NotifyIcon_Main.Visible = false;
            My.MyProject.Forms.Main.NotifyIcon_Requesting.Visible = true;
            My.MyProject.Forms.Main.Hide();
            My.MyProject.Forms.Main.NotifyIcon_Requesting.BalloonTipText = "Reconnecting...";
            My.MyProject.Forms.Main.NotifyIcon_Requesting.ShowBalloonTip(1500);
            My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Action: Reconnecting" + Environment.NewLine);
            My.MyProject.Forms.Main.NotifyIcon_Main.BalloonTipText = "Checking Server Connection...";
            My.MyProject.Forms.Main.NotifyIcon_Main.ShowBalloonTip(1500);
            My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: Checking Server Connection" + Environment.NewLine);
            // Check_Connection runs synchronously and sets Main.Connection, which the test below
            // reads.
            Check_Connection();
            My.MyProject.Forms.Main.NotifyIcon_Main.BalloonTipText = "Verifying Server Connection...";
            My.MyProject.Forms.Main.NotifyIcon_Main.ShowBalloonTip(1500);
            My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: Verifying Server Connection" + Environment.NewLine);
            if (My.MyProject.Forms.Main.Connection)
            {
                // OSL_List handles its own exceptions, so the code below it still runs even if the
                // list fails to load. Auto_Select_OS then works on whatever items were loaded,
                // including none.
                OSL_List();
                Auto_Select_OS();
                My.MyProject.Forms.Main.NotifyIcon_Requesting.Visible = false;
                My.MyProject.Forms.Main.NotifyIcon_Main.Visible = true;
                My.MyProject.Forms.Main.Show();
                My.MyProject.Forms.Main.NotifyIcon_Main.BalloonTipText = "Connected";
                My.MyProject.Forms.Main.NotifyIcon_Main.ShowBalloonTip(1500);
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: Connected" + Environment.NewLine);
            }
            else
            {
                My.MyProject.Forms.Main.NotifyIcon_Requesting.Visible = false;
                My.MyProject.Forms.Main.NotifyIcon_Main.Visible = true;
                My.MyProject.Forms.Main.Show();
                My.MyProject.Forms.Main.NotifyIcon_Main.BalloonTipText = "Connection: Failed...";
                My.MyProject.Forms.Main.NotifyIcon_Main.ShowBalloonTip(1500);
                My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Error: Connection Failed" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Sets every Settings control group to its default: the do-nothing completion option,
        /// downloads enabled with the default location, and both sounds enabled with their built-in
        /// defaults. The path text boxes are not changed, so a previously loaded path text can
        /// remain while the default radio is selected.
        /// </summary>
        public static void Default_Settings()
        {
            My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Action: Loading Default Settings" + Environment.NewLine);
            My.MyProject.Forms.Settings.RadioButton_Do_Nothing.Checked = true;
            My.MyProject.Forms.Settings.CheckBox_Download_Enabled.Checked = true;
            My.MyProject.Forms.Settings.RadioButton_Download_Default.Checked = true;
            My.MyProject.Forms.Settings.CheckBox_Startup_Sound_Enabled.Checked = true;
            My.MyProject.Forms.Settings.RadioButton_Startup_Sound_Default.Checked = true;
            My.MyProject.Forms.Settings.CheckBox_Download_Complete_Sound_Enabled.Checked = true;
            My.MyProject.Forms.Settings.RadioButton_Download_Complete_Sound_Default.Checked = true;
            My.MyProject.Forms.Debug.TextBox_Action_Log.AppendText("<" + Conversions.ToString(DateAndTime.Now.ToString("hh:mm:ss.fff tt")) + "> Information: Default Settings Loaded" + Environment.NewLine);
        }

        /// <summary>
        /// Probes the server root with one request and records the result in Main.Connection. True
        /// means a response was received and closed. Any exception, including the WebException that
        /// GetResponse throws for error status codes such as 404, sets false.
        /// </summary>
        public static void Check_Connection()
        {
            try
            {
                var uri = new Uri(My.MyProject.Server);
                My.MyProject.Forms.Main.Request = WebRequest.Create(uri);
                // A null Proxy sends the request straight to the server, skipping any system proxy
                // settings.
                My.MyProject.Forms.Main.Request.Proxy = null;
                My.MyProject.Forms.Main.Response = My.MyProject.Forms.Main.Request.GetResponse();
                // The response is closed right away to free the connection, since only reaching
                // the server matters here.
                My.MyProject.Forms.Main.Response.Close();
                // Request is set to null on both paths, so it never keeps a finished request after
                // this method returns.
                My.MyProject.Forms.Main.Request = null;
                My.MyProject.Forms.Main.Connection = true;
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                My.MyProject.Forms.Main.Request = null;
                My.MyProject.Forms.Main.Connection = false;
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Opens the downloaded image in isoburn.exe when the file exists. The path is the plain
        /// concatenation of OS_Download_Path and OS_Download, with no separator added, and it is
        /// wrapped in quotes so paths with spaces reach the program as one argument. With Wait set
        /// to false, Shell returns as soon as the process starts, and the -1 timeout has no effect.
        /// </summary>
        public static void isoburn()
        {
            if (File.Exists(My.MyProject.Forms.Main.OS_Download_Path + My.MyProject.Forms.Main.OS_Download))
            {
                Interaction.Shell("isoburn.exe \"" + My.MyProject.Forms.Main.OS_Download_Path + My.MyProject.Forms.Main.OS_Download + "\"", AppWinStyle.MinimizedFocus, false, -1);
            }
        }

        /// <summary>
        /// Deletes cached PNG icons whose names are not in the current autocomplete list, so icons
        /// for operating systems the server no longer lists are removed. The keep-list is whatever
        /// the last OSL_List loaded. If the collection is empty, for example when no list was
        /// loaded, every PNG in the folder is deleted. GetFiles throws if the Icons folder does not
        /// exist; OSL_List creates it.
        /// </summary>
        public static void Clean_Icons()
        {
            var array = Directory.GetFiles(Application.StartupPath + "\\Data\\Icons\\");
            foreach (string text in array)
            {
                // Only files with the exact lowercase ".png" extension are considered, so other
                // files in the folder are never deleted. Names are matched without their
                // extension, so "Debian.png" is kept when "Debian" is in the list.
                if (!AutoComplete_Operating_Systems.Contains(Path.GetFileNameWithoutExtension(text)) && Operators.CompareString(Path.GetExtension(text), ".png", false) == 0)
                {
                    File.Delete(text);
                }
            }
        }
    }
}
