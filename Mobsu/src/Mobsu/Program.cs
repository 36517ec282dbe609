/*
 * Runs the Windows Forms message loop with MobsuLib.FormMain as its window.
 */
using System;
using System.Windows.Forms;

namespace Mobsu
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MobsuLib.FormMain());
        }
    }
}
