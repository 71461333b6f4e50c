/*
 * Shows a borderless installer window and, once the user confirms, installs a launcher executable
 * into a chosen folder. The constructor works out a default folder under the user's local
 * application data and builds the whole visual tree in code. Clicking install disables the footer
 * buttons and reads the form values on the UI thread. It then runs the directory, copy and
 * shortcut steps on a thread-pool thread. That worker reports progress through UpdateProgress and
 * sends its finish or error handling back to the UI thread with Dispatcher.Invoke, so the worker
 * never touches a control directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Reflection;

namespace CallaNix {
    public class SetupWindow : Window {
        private TextBox txtInstallDir;
        private CheckBox chkDesktop;
        private CheckBox chkStartMenu;
        private CheckBox chkRunAfter;
        private ProgressBar prgInstall;
        private TextBlock txtStatus;
        private Button btnInstall;
        private Button btnCancel;
        /// <summary>
        /// Per-user install location, set in the constructor before BuildUI runs; BuildUI uses it
        /// as the initial text of the folder box.
        /// </summary>
        private string defaultPath;

        // Premium Dark Glassmorphism colors
        private readonly SolidColorBrush bgDark = new SolidColorBrush(Color.FromRgb(10, 12, 20));
        private readonly SolidColorBrush bgCard = new SolidColorBrush(Color.FromRgb(18, 22, 36));
        private readonly SolidColorBrush bgCardHover = new SolidColorBrush(Color.FromRgb(28, 34, 55));
        /// <summary>
        /// An alpha of 40 out of 255 gives a faint, see-through white edge for the card and the
        /// input borders.
        /// </summary>
        private readonly SolidColorBrush borderGlass = new SolidColorBrush(Color.FromArgb(40, 255, 255, 255));
        private readonly SolidColorBrush textLight = new SolidColorBrush(Color.FromRgb(240, 244, 248));
        private readonly SolidColorBrush textMuted = new SolidColorBrush(Color.FromRgb(148, 163, 184));
        private readonly SolidColorBrush primaryCyan = new SolidColorBrush(Color.FromRgb(0, 242, 254));
        private readonly SolidColorBrush accentGreen = new SolidColorBrush(Color.FromRgb(0, 230, 118));

        public SetupWindow() {
            Title = "Melvotro Fortnite Launcher - Telepítő";
            Width = 620;
            Height = 460;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = bgDark;
            Foreground = textLight;
            FontFamily = new FontFamily("Segoe UI, Inter, Arial");
            // Without system chrome the window has no caption or close box of its own, so BuildUI
            // adds a title bar that drags the window and a close button.
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            
            // Glass border
            BorderBrush = new SolidColorBrush(Color.FromArgb(80, 0, 242, 254));
            BorderThickness = new Thickness(1);

            // The default folder sits inside the per-user local application data folder, for
            // example ending in Programs under that folder, rather than a machine-wide location.
            defaultPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Programs",
                "Melvotro Fortnite Launcher"
            );

            // BuildUI must run after defaultPath is set, because the folder text box copies that
            // value as its starting text.
            BuildUI();
        }

        private void BuildUI() {
            Grid mainGrid = new Grid();
            // Three rows: a fixed 45-pixel title bar, a star row for the content card, and a fixed
            // 65-pixel footer. With the window 460 high, the card row gets roughly 460 - 45 - 65 =
            // 350 pixels.
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });

            // Custom Title Bar
            Grid titleBar = new Grid { Background = new SolidColorBrush(Color.FromRgb(14, 18, 30)) };
            titleBar.MouseLeftButtonDown += delegate(object s, MouseButtonEventArgs e) {
                // DragMove throws unless the left mouse button is down, so the handler checks the
                // button state before calling it.
                if (e.ButtonState == MouseButtonState.Pressed) this.DragMove();
            };

            StackPanel titlePanel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(15, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
            titlePanel.Children.Add(new TextBlock { Text = "⚡", FontSize = 18, Foreground = primaryCyan, Margin = new Thickness(0, 0, 8, 0) });
            titlePanel.Children.Add(new TextBlock { Text = "Melvotro Fortnite Launcher Telepítő", FontWeight = FontWeights.Bold, FontSize = 14, Foreground = textLight, VerticalAlignment = VerticalAlignment.Center });
            titleBar.Children.Add(titlePanel);

            Button closeBtn = new Button {
                Content = "✕", Width = 30, Height = 28,
                Background = Brushes.Transparent, Foreground = textLight,
                BorderThickness = new Thickness(0), Cursor = Cursors.Hand,
                HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 0, 10, 0)
            };
            // This window is the one passed to Run, so closing it here also ends the application.
            closeBtn.Click += delegate(object s, RoutedEventArgs e) { this.Close(); };
            titleBar.Children.Add(closeBtn);

            Grid.SetRow(titleBar, 0);
            mainGrid.Children.Add(titleBar);

            // Content Card
            Border contentBorder = new Border {
                Background = bgCard,
                BorderBrush = borderGlass,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(10),
                Padding = new Thickness(25),
                Margin = new Thickness(15, 10, 15, 10)
            };

            StackPanel contentPanel = new StackPanel();

            // Welcome Text
            TextBlock welcomeTitle = new TextBlock {
                Text = "Üdvözlünk a Melvotro Fortnite Launcher Telepítőjében!",
                FontSize = 18, FontWeight = FontWeights.Bold,
                Foreground = textLight, Margin = new Thickness(0, 0, 0, 8)
            };
            contentPanel.Children.Add(welcomeTitle);

            TextBlock welcomeDesc = new TextBlock {
                Text = "Ez a program telepíti a Melvotro Launchert a számítógépedre. A launcher segítségével letöltheted a Fortnite v12.41 klienst és közvetlenül csatlakozhatsz a szerverhez.",
                FontSize = 12, Foreground = textMuted, TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 0, 0, 20)
            };
            contentPanel.Children.Add(welcomeDesc);

            // Install Directory Selector
            contentPanel.Children.Add(new TextBlock { Text = "Telepítési Mappa:", FontSize = 12, Foreground = textMuted, Margin = new Thickness(0, 0, 0, 4) });
            Grid dirGrid = new Grid { Margin = new Thickness(0, 0, 0, 15) };
            // The text box column takes whatever width is left after the fixed 100-pixel browse
            // column.
            dirGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            dirGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });

            // Editable path field; DoInstall trims and uses whatever is typed here, so browsing is
            // optional.
            txtInstallDir = new TextBox {
                Text = defaultPath, Height = 34,
                Background = new SolidColorBrush(Color.FromRgb(12, 14, 22)),
                Foreground = textLight, BorderBrush = borderGlass,
                FontSize = 12, Padding = new Thickness(8, 6, 8, 6)
            };
            Grid.SetColumn(txtInstallDir, 0);
            dirGrid.Children.Add(txtInstallDir);

            Button btnBrowse = new Button {
                Content = "Tallózás...", Height = 34,
                Background = bgCardHover, Foreground = textLight,
                BorderThickness = new Thickness(0), Cursor = Cursors.Hand,
                Margin = new Thickness(8, 0, 0, 0)
            };
            // The Browse button only changes the path through BrowseFolder, which writes back to
            // txtInstallDir.
            btnBrowse.Click += delegate(object s, RoutedEventArgs e) { BrowseFolder(); };
            Grid.SetColumn(btnBrowse, 1);
            dirGrid.Children.Add(btnBrowse);

            contentPanel.Children.Add(dirGrid);

            // Shortcuts Options
            chkDesktop = new CheckBox { Content = "Asztali parancsikon létrehozása (Desktop Shortcut)", Foreground = textLight, FontSize = 12, IsChecked = true, Margin = new Thickness(0, 0, 0, 8) };
            contentPanel.Children.Add(chkDesktop);

            chkStartMenu = new CheckBox { Content = "Start menü parancsikon létrehozása", Foreground = textLight, FontSize = 12, IsChecked = true, Margin = new Thickness(0, 0, 0, 8) };
            contentPanel.Children.Add(chkStartMenu);

            chkRunAfter = new CheckBox { Content = "A Melvotro Fortnite Launcher elindítása a telepítés után", Foreground = primaryCyan, FontSize = 12, IsChecked = true, Margin = new Thickness(0, 0, 0, 15) };
            contentPanel.Children.Add(chkRunAfter);

            // Progress bar
            prgInstall = new ProgressBar {
                Height = 12, Value = 0, Maximum = 100,
                Foreground = primaryCyan,
                Background = new SolidColorBrush(Color.FromRgb(12, 14, 22)),
                BorderBrush = borderGlass,
                Margin = new Thickness(0, 0, 0, 6),
                Visibility = Visibility.Hidden
            };
            contentPanel.Children.Add(prgInstall);

            // Starts empty; UpdateProgress and the error handler fill it in during the install.
            txtStatus = new TextBlock { Text = "", FontSize = 11, Foreground = textMuted, Margin = new Thickness(0, 0, 0, 0) };
            contentPanel.Children.Add(txtStatus);

            contentBorder.Child = contentPanel;
            Grid.SetRow(contentBorder, 1);
            mainGrid.Children.Add(contentBorder);

            // Footer buttons
            Grid footer = new Grid { Background = new SolidColorBrush(Color.FromRgb(14, 18, 30)) };
            StackPanel footerRight = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 20, 0) };

            btnCancel = new Button {
                Content = "Mégse", Width = 100, Height = 36,
                Background = bgCardHover, Foreground = textLight,
                BorderThickness = new Thickness(0), Cursor = Cursors.Hand,
                Margin = new Thickness(0, 0, 12, 0)
            };
            // Cancel only closes the window; DoInstall disables it while the worker runs.
            btnCancel.Click += delegate(object s, RoutedEventArgs e) { this.Close(); };
            footerRight.Children.Add(btnCancel);

            btnInstall = new Button {
                Content = "Telepítés", Width = 130, Height = 36,
                Background = new LinearGradientBrush(Color.FromRgb(0, 242, 254), Color.FromRgb(79, 172, 254), 0.0),
                Foreground = Brushes.Black, FontWeight = FontWeights.Bold,
                BorderThickness = new Thickness(0), Cursor = Cursors.Hand
            };
            btnInstall.Click += delegate(object s, RoutedEventArgs e) { DoInstall(); };
            footerRight.Children.Add(btnInstall);

            footer.Children.Add(footerRight);
            Grid.SetRow(footer, 2);
            mainGrid.Children.Add(footer);

            this.Content = mainGrid;
        }

        private void BrowseFolder() {
            // Uses the Windows Forms folder dialog, starting at the path currently in the text
            // box. The text box only changes when the dialog returns OK, so cancelling keeps any
            // typed path.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "Válaszd ki a telepítés helyét:";
            dialog.SelectedPath = txtInstallDir.Text;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                txtInstallDir.Text = dialog.SelectedPath;
            }
        }

        private void DoInstall() {
            // Both buttons stay disabled for the whole run. Only the error path enables them
            // again, because on success the window closes.
            btnInstall.IsEnabled = false;
            btnCancel.IsEnabled = false;
            prgInstall.Visibility = Visibility.Visible;
            prgInstall.Value = 10;
            txtStatus.Text = "Telepítési mappa előkészítése...";

            // The path and checkbox states are copied into locals here because WPF controls may
            // only be read on the UI thread. The worker lambda captures these copies instead.
            string targetDir = txtInstallDir.Text.Trim();
            bool makeDesktop = chkDesktop.IsChecked == true;
            bool makeStartMenu = chkStartMenu.IsChecked == true;
            bool runAfter = chkRunAfter.IsChecked == true;

            ThreadPool.QueueUserWorkItem(state => {
                try {
                    // Create target directory
                    if (!Directory.Exists(targetDir)) {
                        // CreateDirectory also creates any missing parent folders in the path.
                        Directory.CreateDirectory(targetDir);
                    }

                    UpdateProgress(30, "MelvotroLauncher.exe kibontása...");

                    string targetExe = Path.Combine(targetDir, "MelvotroLauncher.exe");
                    Assembly asm = Assembly.GetExecutingAssembly();
                    // The embedded resource is looked up by this exact name. If it is absent, the
                    // code falls back to a file next to the setup. If neither exists, nothing is
                    // copied and the install carries on; the run-after step checks File.Exists
                    // before starting anything.
                    using (Stream stream = asm.GetManifestResourceStream("MelvotroLauncher.exe")) {
                        if (stream != null) {
                            // FileMode.Create overwrites an existing launcher at the target, so
                            // running setup again replaces the executable.
                            using (FileStream fs = new FileStream(targetExe, FileMode.Create, FileAccess.Write)) {
                                stream.CopyTo(fs);
                            }
                        } else {
                            // Fallback: copy from the setup's own directory if available
                            string localExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MelvotroLauncher.exe");
                            if (File.Exists(localExe)) {
                                // The true argument lets the copy overwrite an existing file,
                                // matching the FileMode.Create behaviour of the resource path.
                                File.Copy(localExe, targetExe, true);
                            }
                        }
                    }

                    UpdateProgress(60, "Parancsikonok létrehozása...");

                    // Desktop Shortcut
                    if (makeDesktop) {
                        string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                        string shortcutPath = Path.Combine(desktopPath, "Melvotro Fortnite Launcher.lnk");
                        // The shortcut targets the install folder's executable and uses that
                        // folder as its working directory.
                        CreateShortcut(shortcutPath, targetExe, targetDir);
                    }

                    // Start Menu Shortcut
                    if (makeStartMenu) {
                        // SpecialFolder.Programs is the current user's Start menu Programs folder;
                        // the shortcut goes into its own subfolder, which is created if needed.
                        string startMenuDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), "Melvotro Fortnite");
                        if (!Directory.Exists(startMenuDir)) {
                            Directory.CreateDirectory(startMenuDir);
                        }
                        string shortcutPath = Path.Combine(startMenuDir, "Melvotro Fortnite Launcher.lnk");
                        CreateShortcut(shortcutPath, targetExe, targetDir);
                    }

                    UpdateProgress(90, "Konfiguráció inicializálása...");
                    // The half-second pause keeps the 90 percent status on screen before the final
                    // step.
                    Thread.Sleep(500);

                    UpdateProgress(100, "✓ A telepítés sikeresen befejeződött!");

                    // Invoke is synchronous, so the worker waits here until the message box is
                    // dismissed, the optional launch is done and the window has closed.
                    this.Dispatcher.Invoke(delegate {
                        MessageBox.Show("A Melvotro Fortnite Launcher sikeresen telepítve lett a számítógépedre!", "Telepítés Kész", MessageBoxButton.OK, MessageBoxImage.Information);
                        
                        // The File.Exists check covers the case where neither the resource nor the
                        // local copy existed.
                        if (runAfter && File.Exists(targetExe)) {
                            // UseShellExecute set to true starts the executable through the shell,
                            // with the install folder as its working directory.
                            Process.Start(new ProcessStartInfo {
                                FileName = targetExe,
                                WorkingDirectory = targetDir,
                                UseShellExecute = true
                            });
                        }
                        this.Close();
                    });
                } catch (Exception ex) {
                    this.Dispatcher.Invoke(delegate {
                        // The buttons are enabled again so the user can change the folder and
                        // retry; the progress bar keeps its last value.
                        txtStatus.Text = "Hiba történt a telepítés során: " + ex.Message;
                        btnInstall.IsEnabled = true;
                        btnCancel.IsEnabled = true;
                        MessageBox.Show("Telepítési hiba: " + ex.Message, "Hiba", MessageBoxButton.OK, MessageBoxImage.Error);
                    });
                }
            });
        }

        /// <summary>
        /// Called from the worker thread. The synchronous Invoke means each progress step is shown
        /// before the worker moves on.
        /// </summary>
        private void UpdateProgress(int percent, string text) {
            this.Dispatcher.Invoke(delegate {
                prgInstall.Value = percent;
                txtStatus.Text = text;
            });
        }

        /// <summary>
        /// Creates a .lnk file through the WScript.Shell COM object, late-bound with dynamic so no
        /// interop reference is needed. If the ProgID is not registered the method returns without
        /// doing anything. Any COM error is caught and ignored, so a missing shortcut never stops
        /// the install.
        /// </summary>
        private void CreateShortcut(string shortcutPath, string targetPath, string workingDir) {
            try {
                Type shellType = Type.GetTypeFromProgID("WScript.Shell");
                if (shellType != null) {
                    dynamic shell = Activator.CreateInstance(shellType);
                    // CreateShortcut only builds the shortcut object in memory; nothing is written
                    // to disk until Save is called with the properties set.
                    dynamic shortcut = shell.CreateShortcut(shortcutPath);
                    shortcut.TargetPath = targetPath;
                    shortcut.WorkingDirectory = workingDir;
                    shortcut.Description = "Melvotro Fortnite Launcher - Chapter 2 Season 2 (v12.41)";
                    shortcut.Save();
                }
            } catch { }
        }
    }
}
