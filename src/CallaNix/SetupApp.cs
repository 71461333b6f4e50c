/*
 * Starts the WPF app on an STA thread and shows the setup window as its main window.
 */
using System;
using System.Windows;

namespace CallaNix {
    public class SetupApp : Application {
        [STAThread]
        public static void Main() {
            SetupApp app = new SetupApp();
            app.Run(new SetupWindow());
        }
    }
}
