/*
 * Starts the app by configuring rendering, creating the main window and running the message loop.
 */
namespace NotificationPortal
{
    internal static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            ApplicationConfiguration.Initialize();
            new MainForm();
            // Run without a form argument does not end when a window closes; the loop stops only
            // on Application.Exit.
            Application.Run();
        }
    }
}
