/*
 * Starts a WCF host for UsaBusinessService and then runs the WPF task pane app as a single
 * instance. Main opens the host first, then hands control to SingleInstanceManager, whose
 * OnStartup builds and runs App on the calling thread. Command-line arguments from the first
 * launch go through Application_Startup. Arguments from later launches reach the running App
 * through OnStartupNextInstance. Both paths register the first argument as a service provider with
 * its viewer type. The app shuts down when the Commuter reports that all providers have exited, or
 * when a timer finds no host process still running.
 */
namespace Telbeno.Zalsatia.Pane
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Configuration;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.ExceptionHandler;
    using Telbeno.Zalsatia.Helper;
    using Telbeno.Zalsatia.Logger;
    using Telbeno.Zalsatia.Services;
    using Telbeno.Zalsatia.UsaService;
    using Microsoft.VisualBasic.ApplicationServices;
    using Timer = System.Timers.Timer;

    public class EntryPoint
    {
        static ServiceHost serviceHost;

        [STAThread]
        public static void Main(string[] args)
        {
            // The host is opened before the single-instance check, so a second launch also tries
            // to open it before it forwards its arguments.
            StartOfficeUserStorageService();
            SingleInstanceManager manager = new SingleInstanceManager();
            manager.Run(args);
        }

        private static void StartOfficeUserStorageService() 
        {
            // The lock and null check allow at most one host per process, even if this method were
            // called again.
            lock (lockObj)
            {
                if (serviceHost == null)
                {
                    try
                    {
                        StringBuilder endpointAddress = new StringBuilder();
                        List<Uri> baseAddresses = new List<Uri>();
                        ServicesSection servicesSection = ConfigurationManager.GetSection("system.serviceModel/services") as ServicesSection;
                        foreach (ServiceElement service in servicesSection.Services)
                        {
                            foreach (ServiceEndpointElement endpoint in service.Endpoints)
                            {
                                // Every configured endpoint except the named net pipe one supplies
                                // a base address for the host.
                                if (endpoint.Name != "ZalsatiaUsaNetPipe")
                                {
                                    baseAddresses.Add(new Uri(endpoint.Address.ToString()));
                                }
                            }
                        }

                        if (ConfigurationManager.AppSettings["UsaBusinessServiceBaseAddress"] != null)
                        {
                            endpointAddress.Append(ConfigurationManager.AppSettings["UsaBusinessServiceBaseAddress"]);
                            // The base address gets the user's domain and name appended, so each
                            // signed-in user gets a distinct address. For example, a base B with
                            // domain D and user U becomes "B.D.U".
                            endpointAddress.AppendFormat(".{0}.{1}", Environment.UserDomainName, Environment.UserName);
                            baseAddresses.Add(new Uri(endpointAddress.ToString()));
                        }

                        serviceHost = new ServiceHost(typeof(UsaBusinessService), baseAddresses.ToArray());
                        // TimeSpan.MaxValue lets Open wait with no practical time limit.
                        serviceHost.Open(TimeSpan.MaxValue);
                    }
                    catch(Exception ex)
                    {
                        // On failure serviceHost stays null and the error only goes to the
                        // console.
                        Console.WriteLine(DateTime.Now.ToString() +" Error Message:"+ ex.Message);
                        Console.ReadLine();
                    }
                }
            }
        }
        private static object lockObj = new object();
    }

    public partial class App : Application
    {
        private Timer m_Timer;

        public PaneManager Manager { get; private set; }

        private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            Manager = new PaneManager();
            VersionCheck();
            if (Preferences.Current.ShowClientId)
            {
                new ClientIdForm().ShowDialog();
            }

            // With no arguments nothing is registered. With one argument the viewer type is
            // Undefine. With two or more, the second argument is parsed as an ApplicationType
            // name, ignoring case, and Enum.Parse throws if the name is unknown.
            if (e.Args.Count() == 1)
            {
                Manager.Commuter.RegisterServiceProvider(e.Args[0]);
                Manager.Commuter.RegisterViewerType(e.Args[0], ApplicationType.Undefine);
            }
            else if (e.Args.Count() > 1)
            {
                Manager.Commuter.RegisterServiceProvider(e.Args[0]);
                Manager.Commuter.RegisterViewerType(e.Args[0], (ApplicationType)Enum.Parse(typeof(ApplicationType), e.Args[1], true));
            }

            // The timer is created on a separate thread. Because System.Timers.Timer raises
            // Elapsed on the thread pool, the checks keep running after this thread ends.
            Thread timerThread = new Thread(new ParameterizedThreadStart(InitiateTimer));
            timerThread.Start();

            // The handler is attached after the first provider is registered.
            Manager.Commuter.OnAllProvidersExited += new EventHandler<EventArgs>(Commuter_OnAllProvidersExited);

            try
            {
                if (TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("EnableTrace") == "true")
                {
                    // When tracing is enabled, trace output is appended to OfficeTaskPaneLog.txt
                    // in the user folder, and AutoFlush writes each entry immediately.
                    FileStream logStream = new FileStream(TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoUserFolderPath + "OfficeTaskPaneLog.txt", FileMode.Append, FileAccess.Write);
                    TextWriterTraceListener listener = new TextWriterTraceListener(logStream);
                    Trace.Listeners.Add(listener);
                    Trace.AutoFlush = true;
                }
            }
            catch (Exception)
            {
                AddInTrace.WriteLine("Some Exception in log creation");
            }
        }

        /// <summary>
        /// Retrieves the configuration to check the version.
        /// </summary>
        private static void VersionCheck()
        {
            try
            {
                ServiceClient.Current.RetrieveConfig();
            }
            catch (TelbenoServiceException exp)
            {
                AddInTrace.WriteException(exp);
            }
        }

        /// <summary>
        /// Starts the timer which checks whether the host applications are still running.
        /// </summary>
        /// <param name="state">the thread state</param>
        private void InitiateTimer(object state)
        {
            m_Timer = new Timer();
            // TimerInterval is read from app settings in milliseconds.
            m_Timer.Interval = Convert.ToInt32(ConfigurationManager.AppSettings["TimerInterval"]);
            m_Timer.Enabled = true;
            m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
        }

        private void Commuter_OnAllProvidersExited(object sender, EventArgs args)
        {
            Shutdown();
        }

        /// <summary>
        /// Ends this process when none of the host applications is running.
        /// </summary>
        private void timer_Elapsed(object sender, EventArgs args)
        {
            try
            {
                List<string> hostProcesses = new List<string> { "outlook", "winword", "ResearchBrowser", "ResearchBrowser.vshost" };
                // The first call asks whether any Outlook, Word or ResearchBrowser process is
                // running. Only when it returns false is the second call made, which kills this
                // service's own process by name.
                bool isRunning = StateManager.CheckStatusOrKillProcess(hostProcesses, "CheckStatus");
                if (!isRunning)
                {
                    List<string> ownProcess = new List<string> { "OfficeTaskPaneUIService" };
                    StateManager.CheckStatusOrKillProcess(ownProcess, "KillProcess");
                }
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            AddInTrace.WriteException(e.Exception);
            // Marking the exception handled keeps the pane process alive after an unhandled
            // exception on the UI thread; the exception is only logged.
            e.Handled = true;
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (Preferences.Current.ShowClientId)
            {
                // When the client id prompt is in use, the stored client id is cleared on exit so
                // the next run starts without one.
                ClientIdManager.SetClientIdValue("");
            }
        }
    }

    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        private App m_App;

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleInstanceManager"/> class.
        /// </summary>
        public SingleInstanceManager()
        {
            // With this set, a later launch passes its command line to the running instance's
            // OnStartupNextInstance instead of starting a second app.
            IsSingleInstance = true;
        }

        /// <summary>
        /// Raises the <see cref="WindowsFormsApplicationBase.Startup"/> event.
        /// </summary>
        /// <param name="e">Provides data for the <see cref="WindowsFormsApplicationBase.Startup"/> event.</param>
        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
        {
            // App is created and run here, so the first instance's arguments reach
            // Application_Startup through Run.
            this.m_App = new App();
            this.m_App.InitializeComponent();
            this.m_App.Run();

            // Run blocks until the WPF app exits, and returning false then stops the base class
            // from continuing its own startup.
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            // Later launches use the same argument rules as Application_Startup. Their arguments
            // are registered on the App stored by OnStartup.
            if (eventArgs.CommandLine.Count != 0)
            {
                if (eventArgs.CommandLine.Count == 1)
                {
                    this.m_App.Manager.Commuter.RegisterServiceProvider(eventArgs.CommandLine[0]);
                    this.m_App.Manager.Commuter.RegisterViewerType(eventArgs.CommandLine[0], ApplicationType.Undefine);
                }
                else if (eventArgs.CommandLine.Count > 1)
                {
                    this.m_App.Manager.Commuter.RegisterServiceProvider(eventArgs.CommandLine[0]);
                    this.m_App.Manager.Commuter.RegisterViewerType(eventArgs.CommandLine[0], (ApplicationType)Enum.Parse(typeof(ApplicationType), eventArgs.CommandLine[1], true));
                }
            }
            base.OnStartupNextInstance(eventArgs);
        }
    }
}
