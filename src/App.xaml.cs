/*
 * Starts the WPF application as a single instance across all sessions on the machine and opens the
 * window that matches the saved target model. OnStartUp claims a named global mutex, publishes a
 * Handler object over an IPC channel, logs environment details, upgrades and checks the database,
 * and handles command-line switches. Only after that does it test whether the mutex was obtained.
 * A later instance that failed to get it calls Handler.Handle in the running instance over IPC to
 * bring that window forward, then shuts down. OnExit releases the mutex and unregisters the
 * channel that OnStartUp set up, and both unhandled-exception handlers log, show a message and end
 * the process.
 */
using System;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using FTPContentDistributor.Control;
using FTPContentDistributor.Log;
using FTPContentDistributor.Model;
using FTPContentDistributor.Properties;
using FTPContentDistributor.Util;
using FTPContentDistributor.View;

namespace FTPContentDistributor
{
    public partial class App : Application
    {
        /// <summary>
        /// Kept in a static field for the whole process so the named mutex stays open after
        /// OnStartUp returns; OnExit closes it.
        /// </summary>
        private static Mutex mutex;
        /// <summary>
        /// True only when WaitOne in OnStartUp gave this process ownership; OnExit reads it to
        /// decide whether ReleaseMutex may be called, since releasing a mutex the thread does not
        /// own throws.
        /// </summary>
        private static bool mutexGot; 
        /// <summary>
        /// Set only when the IPC server channel was created; OnExit unregisters it only if it is
        /// not null.
        /// </summary>
        private static IpcServerChannel ServerChannel;

        public App()
        {
            // Attached in the constructor so both handlers are in place before the Startup event
            // runs OnStartUp.
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(TaskScheduler_UnobservedTaskException);
        }

        /// <summary>
        /// Object published by the running instance under the URI "handler"; a later instance gets
        /// a proxy to it and calls Handle across processes, which works because it derives from
        /// MarshalByRefObject.
        /// </summary>
        private class Handler : MarshalByRefObject
        {
            public void Handle()
            {
                // Handle is called on a remoting thread, not the UI thread, so the window lookup
                // is wrapped in a delegate and run through the dispatcher.
                Action brought_to_front = delegate
                {
                    // Reads Application.Current.MainWindow at call time, so it targets whichever
                    // window is current: the version window before a model is chosen, or the
                    // MainWindow that VersionSettingWindow installs afterwards.
                    var source = (HwndSource)PresentationSource.FromVisual(Application.Current.MainWindow);

                    var handle = source.Handle;
                    ViewUtility.ActiveWindow(handle);
                };

                // Invoke blocks until the delegate finishes on the UI thread, so the remote Handle
                // call returns to the other instance only after the activation attempt.
                App.Current.Dispatcher.Invoke(brought_to_front);
            }

            public override object InitializeLifetimeService()
            {
                // Returning null gives the object an unlimited lease, so the remoting runtime does
                // not disconnect it while this instance runs, and later instances can still reach
                // it.
                return null;
            }
        }

        /// <summary>
        /// This method is handles the unobserved task exception event.
        /// </summary>
        /// <param name="sender">The sender of the diaglog.</param>
        /// <param name="e">The event arguments.</param>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Logs with an empty message, shows a generic error box, then ends the process at once
            // with exit code 0.
            DeveloperLogger.ErrorException("", e.Exception);
            MessageBox.Show(FTPContentDistributor.Properties.Resources.MESSAGE_UNEXPECTED_ERROR);
            Environment.Exit(0);
        }

        /// <summary>
        /// This event handles the error sent by the user control
        /// </summary>
        /// <param name="sender">The sender of the dialog.</param>
        /// <param name="e">The dispatcher of the exception event.</param>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Same sequence as the task handler; e.Handled is never set, because Environment.Exit
            // ends the process before the dispatcher would continue.
            DeveloperLogger.ErrorException("", e.Exception);
            MessageBox.Show(FTPContentDistributor.Properties.Resources.MESSAGE_UNEXPECTED_ERROR);
            Environment.Exit(0);
        }

        /// <summary>
        /// Set culture.
        /// If culture is empty, current culture(os culture) will be set.
        /// </summary>
        /// <param name="culture">culture name.</param>
        public static void SetCulture(string culture)
        {
            // A null or empty name leaves the cultures unchanged; otherwise both the formatting
            // culture and the UI resource culture switch, and only for the calling thread.
            if (!string.IsNullOrEmpty(culture))
            {
                // An unknown culture name throws from the CultureInfo constructor, and that
                // exception is not caught here.
                System.Globalization.CultureInfo currentCulture = new System.Globalization.CultureInfo(culture);
                Thread.CurrentThread.CurrentCulture = currentCulture;
                Thread.CurrentThread.CurrentUICulture = currentCulture;
            }
        }

        private void OnStartUp(object sender, StartupEventArgs e)
        {
            // Grants the Everyone SID synchronize and modify rights so processes running under
            // other user accounts can open and wait on the same global mutex.
            MutexSecurity mutexSecurity = new MutexSecurity();
            MutexAccessRule accessRule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.Synchronize | MutexRights.Modify, AccessControlType.Allow);
            mutexSecurity.AddAccessRule(accessRule);

            // The Global\ prefix makes the name visible across all sessions, and the assembly name
            // keeps it identical for every copy of this program, so a second user's launch finds
            // the first user's mutex.
            string mutexName = @"Global\" + this.GetType().Assembly.GetName().Name;
            // With initiallyOwned false, the out value from the constructor only reports whether
            // the mutex was newly created; the next line overwrites it.
            mutex = new Mutex(false, mutexName, out mutexGot, mutexSecurity);

            // A zero timeout polls without blocking: the result is true when this process now owns
            // the mutex and false when another process holds it.
            mutexGot = mutex.WaitOne(TimeSpan.Zero, false);

            // Check IPC Registory
            try
            {
                // Every instance tries to open the server channel, including one that will later
                // find the mutex taken; a failure here is only logged, and startup continues.
                ServerChannel = new IpcServerChannel("E38C5875-9C54-4e2c-BFDC-6656A4120577");
                // The true argument turns on channel security; the client channel registration for
                // a second instance passes true as well.
                ChannelServices.RegisterChannel(ServerChannel, true);
                // Publishes one Handler instance under the URI "handler", the same name that the
                // client-side Activator.GetObject address ends with.
                RemotingServices.Marshal(new Handler(), "handler", typeof(Handler));
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException("Failed to IPC Channel registry.", ex);
            }

            try
            {
                // A failure to create the folders is logged and startup continues, so the later
                // steps run even if the folders are missing.
                ApplicationConfig.CreateApplicationFolders();
            }
            catch (Exception ex)
            {
                DeveloperLogger.ErrorException("Failed to make application folder.", ex);
            }

            // Check Application Versions
            try
            {
                FileVersionInfo loFVI = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

                DeveloperLogger.Debug(string.Format("Application Start : {0}", loFVI.FileVersion));

                // Check Machine Name
                String MachineName = System.Environment.MachineName;
                DeveloperLogger.Debug(string.Format("Machine Name : {0}", MachineName));

                // Check User Name
                String UserName = System.Environment.UserName;
                DeveloperLogger.Debug(string.Format("User Name : {0}", UserName));

                // Check IP Address
                string hostName = System.Net.Dns.GetHostName();
                System.Net.IPAddress[] IpAddress = System.Net.Dns.GetHostAddresses(hostName);
                // Only IPv4 addresses are logged; IPv6 and other families returned by the lookup
                // are skipped.
                foreach (System.Net.IPAddress address in IpAddress)
                {
                    if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        DeveloperLogger.Debug(string.Format("IP Address : {0}", address.ToString()));
                    }
                }
            }
            catch
            {
                //just ignore!
            }

            // After the catch, so a failure in the host name or address lookup above does not
            // skip the switch to software rendering.
            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;

            // Default mode before settings are read; the final switch overrides it for models 1
            // and 2, while its default case leaves Topaz, which makes VersionSettingWindow
            // preselect index 0.
            ApplicationConfig.CurrentModeType = ApplicationConfig.ModeType.Topaz;

            //Update Database 
            if (!DatabaseUtility.UpgradeDatabase())
            {
                // Shutdown only schedules the application to end and does not stop this method, so
                // each failure branch returns to keep the later steps from opening a window.
                MessageBox.Show(FTPContentDistributor.Properties.Resources.MESSAGE_ERROR_DB, "ERROR", MessageBoxButton.OK, MessageBoxImage.Warning);
                this.Shutdown();
                return;
            }

            //Check Database
            if (!DatabaseUtility.CheckDatabase())
            {
                // Reached only after a successful upgrade; either step failing shows the same
                // database error and exits.
                MessageBox.Show(FTPContentDistributor.Properties.Resources.MESSAGE_ERROR_DB, "ERROR", MessageBoxButton.OK, MessageBoxImage.Warning);
                this.Shutdown();
                return;
            }

            //Check arguments
            foreach (string arg in e.Args)
            {
                //Reset: to display first time
                if (arg == "-Reset")
                {
                    // -Reset clears the notice flag and sets the target model to 0, the value that
                    // sends the next launch to the default case and the version window. It exits
                    // without opening a window and ignores any later arguments, and because it
                    // runs before the mutex check it takes effect even while another instance is
                    // running.
                    SettingData data = SettingManager.GetInstance().GetData(false);
                    data.StartupNoticeWindowNotDisplay = false;
                    data.CurrentTargetModel = 0;
                    SettingManager.GetInstance().Update(data);
                    this.Shutdown();
                    return;
                }
                //Startup: Reboot without ContentDistributor or when "LogON".
                if (arg == "-Startup")
                {
                    // -Startup lets the launch continue only when StartupWhenLogOn is set; both
                    // switches match exactly and case-sensitively, so "-startup" is ignored.
                    bool startupwhenlogon = SettingManager.GetInstance().GetData(false).StartupWhenLogOn;
                    if (!startupwhenlogon)
                    {
                        this.Shutdown();
                        return;
                    }
                }
            }

            // Tested only after the database and argument steps, so a second instance still runs
            // those steps before it hands off and exits.
            if (!mutexGot)
            {
                // Communicate with service process to bring my main window to front.
                try
                {
                    // Registers a client channel so Activator.GetObject can return a proxy; the
                    // address is the server channel name followed by the "handler" object URI
                    // published above.
                    ChannelServices.RegisterChannel(new IpcClientChannel(), true);
                    Handler handler = (Handler)Activator.GetObject(typeof(Handler),
                      "ipc://E38C5875-9C54-4e2c-BFDC-6656A4120577/handler");
                    // Runs in the first instance and brings its window to the front; any failure,
                    // including no instance listening on the channel, leads to the
                    // duplicate-launch message instead.
                    handler.Handle();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(FTPContentDistributor.Properties.Resources.MESSAGE_DUPLICATE_LAUNCH,
                    FTPContentDistributor.Properties.Resources.MESSAGE_DUPLICATE_LAUNCH_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                    DeveloperLogger.ErrorException("Failed to IPC Connection.", ex);
                }

                // Reached after either outcome, so a second instance never opens its own window.
                this.Shutdown();
                return;
            }

            // The target model file must exist before any window opens; if it is missing, the
            // application logs this and stops.
            if (!System.IO.File.Exists(ApplicationConfig.ModelTypePath))
            {
                MessageBox.Show(FTPContentDistributor.Properties.Resources.FILE_DOESNOTEXIST_TARGETMODEL, "ERROR", MessageBoxButton.OK, MessageBoxImage.Warning);

                DeveloperLogger.Debug("Application Start Lost Files : Targetmodel.xml");

                this.Shutdown();
                return;
            }
           
            ApplicationConfig.XmlVersion();

            // Runs once per startup, and only in the instance that passed all the early exits
            // above.
            DeliverLogger.GetInstance().DeleteOldLog();

            //handle OnStartup
            SettingManager settingManager = SettingManager.GetInstance();
            SettingData settingData = settingManager.GetData(false);

            // Codes 1 and 2 are the same values that VersionSettingWindow saves, paired with the
            // same mode and FileNameUri casing ("autoplay" for Colorado2, "AutoPlay" for Topaz);
            // any other value, such as 0 after -Reset, shows the version window instead.
            switch (settingData.CurrentTargetModel)
            {
                case 1:
                    ApplicationConfig.CurrentModeType = ApplicationConfig.ModeType.Colorado2;
                    FTPContentDistributor.View.DeliverSettingDialog.FileNameUri = "autoplay";

                    MainWindow colorado2Window = new MainWindow();
                    colorado2Window.SetSize(settingData.WindowWidth, settingData.WindowHeight);
                    colorado2Window.WindowState = MainWindowState(settingData.WindowResize);
                    colorado2Window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    colorado2Window.Show();
                    break;
                case 2:
                    ApplicationConfig.CurrentModeType = ApplicationConfig.ModeType.Topaz;
                    FTPContentDistributor.View.DeliverSettingDialog.FileNameUri = "AutoPlay";

                    MainWindow topazWindow = new MainWindow();
                    topazWindow.SetSize(settingData.WindowWidth, settingData.WindowHeight);
                    topazWindow.WindowState = MainWindowState(settingData.WindowResize);
                    topazWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    topazWindow.Show();
                    break;
                default:
                    // Only the saved size is passed on; the version window forwards it to the
                    // MainWindow it opens.
                    VersionSettingWindow versionWindow = new VersionSettingWindow(settingData.WindowWidth, settingData.WindowHeight);
                    versionWindow.Show();
                    break;
            }
        }

        private System.Windows.WindowState MainWindowState(string windowsState)
        {
            // Exact, case-sensitive match: "Maximized" and "Minimized" map to those states, and
            // any other text, such as "maximized" or an empty string, gives Normal. The argument
            // must not be null, since Equals is called on it.
            if (windowsState.Equals("Maximized")) return System.Windows.WindowState.Maximized;
            else if (windowsState.Equals("Minimized")) return System.Windows.WindowState.Minimized;
            else return System.Windows.WindowState.Normal;
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            try
            {
                // ReleaseMutex is called only when this process owns the mutex, and from the UI
                // thread that acquired it in OnStartUp, as ownership requires; Close then frees
                // the handle.
                if (mutex != null)
                {
                    if (mutexGot)
                    {
                        mutex.ReleaseMutex();
                    }
                    mutex.Close();
                }
                if (ServerChannel != null)
                {
                    // Unregisters the server channel so this instance stops listening on it.
                    ChannelServices.UnregisterChannel(ServerChannel);
                }
            }
            catch
            {
                // hush! if running app is latest one then mutex has been released.
                // if running task was not the latest mutex has not been released.
            }
        }
    }
}
