/*
 * Starts the program: with no command-line arguments it prepares Windows Forms visual styles, and
 * in every case passes the arguments on to the JsonToCSV Launch method. The class also offers
 * static helpers to run the main form, end the process and show message boxes.
 */
using System;
using System.Windows.Forms;
using JsonToCSVDevice = JsonToCSV.JsonToCSV;

namespace JsonToCSV
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Any argument at all selects command-line mode; the commented examples below show an
            // input URL or file path followed by an output CSV path.
            bool fullGui = (args.Length == 0);

            if (fullGui)
            {
                // SetCompatibleTextRenderingDefault must run before any window is created, or
                // Windows Forms throws.
                Application.SetCompatibleTextRenderingDefault(false);
                Application.EnableVisualStyles();
            }
            else
            {
                //jsonToCSV.exe "url1" "c:\output.csv"
                //jsonToCSV.exe "path to file" "c:\output.csv"
            }

            JsonToCSVDevice.Launch(args);
        }

        public static void RunFormCode()
        {
            // Blocks the calling thread until the main form closes.
            System.Windows.Forms.Application.Run(new frmMain());
        }

        public static bool IsLinux
        {
            get
            {
                return false;
            }
        }

        public static void Exit()
        {
            System.Environment.Exit(0);
        }

        public static void MessageBox(string message, bool informationOnly, Control parent)
        {
            System.Windows.Forms.MessageBox.Show(parent, message, "", MessageBoxButtons.OK,
                        (informationOnly ? MessageBoxIcon.Information : MessageBoxIcon.Warning));
        }

        public static bool RetryCancelBox(string message, string title, Control parent)
        {
            // Returns true unless the user picks Cancel.
            return (System.Windows.Forms.MessageBox.Show(parent, message, title,
                                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) != DialogResult.Cancel);
        }

        public static bool OKCancelBox(string message, string title, Control parent)
        {
            return (System.Windows.Forms.MessageBox.Show(parent, message, title,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.Cancel);
        }


    }
}
