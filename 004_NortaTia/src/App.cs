using System;
using System.Windows;

namespace NortaTia
{
    /// <summary>
    /// The program's entry.
    /// </summary>
    public partial class App : Application
    {
        [STAThread]
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
