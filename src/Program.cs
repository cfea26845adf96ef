/*
 * Starts the Windows Forms application with visual styles enabled and Form1 as its main window.
 */
using System;
using System.Windows.Forms;
using System.Deployment.Application;

namespace Pololu {
    static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Only a network-deployed run catches an exception from the form's message loop and
            // shows its message in a message box; otherwise the exception propagates.
            if (ApplicationDeployment.IsNetworkDeployed) {
                try {
                    Application.Run(new Form1());
                } catch (Exception e) {
                    MessageBox.Show(e.Message);
                }
            } else {
                Application.Run(new Form1());
            }
        }
    }
}
