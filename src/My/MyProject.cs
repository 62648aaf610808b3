/*
 * Holds shared objects for the whole program: a Computer helper, the Server value read once from
 * the application config, one reusable instance per form, and sound streams taken from the
 * assembly's embedded resources. Each form property builds its form on first access and again
 * after that form is disposed.
 */
using System.Configuration;
using System.IO;
using System.Windows.Forms;

namespace Get_Linux.My
{
    internal static class MyProject
    {
        internal static readonly Microsoft.VisualBasic.Devices.Computer Computer = new Microsoft.VisualBasic.Devices.Computer();

        // The server that holds svn/trunk/Data/, from the Server setting of the program's config file.
        internal static readonly string Server = ConfigurationManager.AppSettings["Server"];

        // One lasting instance of each form, made anew only once disposed.
        internal static class Forms
        {
            private static Main m_Main;
            private static Splash m_Splash;
            private static Settings m_Settings;
            private static Debug m_Debug;

            internal static Main Main => Create_Instance(ref m_Main);
            internal static Splash Splash => Create_Instance(ref m_Splash);
            internal static Settings Settings => Create_Instance(ref m_Settings);
            internal static Debug Debug => Create_Instance(ref m_Debug);

            private static T Create_Instance<T>(ref T instance) where T : Form, new()
            {
                // A disposed form cannot be shown again, so a new one takes its place, and the ref
                // parameter stores it back into that property's own field.
                if (instance == null || instance.IsDisposed)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}

namespace Get_Linux.My.Resources
{
    internal static class Resources
    {
        // Blank (silent) WAV placeholders embedded in the assembly.
        internal static UnmanagedMemoryStream Startup => Sound("Startup.wav");
        internal static UnmanagedMemoryStream Complete => Sound("Complete.wav");

        /// <summary>
        /// GetManifestResourceStream returns null when no resource has exactly this name, and the
        /// cast lets null through, so callers get null rather than an exception.
        /// </summary>
        private static UnmanagedMemoryStream Sound(string name) => (UnmanagedMemoryStream)typeof(Resources).Assembly.GetManifestResourceStream(name);
    }
}
