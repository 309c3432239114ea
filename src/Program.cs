/*
 * Runs the WinForms message loop with CMainframe as the main window; closing that window ends the
 * program.
 */
using System;
using System.Windows.Forms;

namespace COMPUTERGRAPHICS3D
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new CMainframe());
        }
    }
}
