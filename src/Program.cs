/*
 * Entry point: turns on visual styles and runs Form_main as the main window on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace ToolConnect
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form_main());
        }
    }
}
