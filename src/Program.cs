using System;
using System.Windows.Forms;

namespace Get_Linux
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(My.MyProject.Forms.Main);
        }
    }
}
