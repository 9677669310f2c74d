/*
 * Starts the program: enables visual styles and runs the Cadastre form until it closes.
 */
using System;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SuiteTests")]

namespace MyCadastre
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Cadastre());
        }
    }
}
