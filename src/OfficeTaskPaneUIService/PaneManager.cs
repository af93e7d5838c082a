namespace Telbeno.Zalsatia.Pane
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using Telbeno.Zalsatia.CommunicationModel;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.Helper;
    using Telbeno.Zalsatia.Logger;
    using Telbeno.Zalsatia.Server;
    using Media = System.Windows.Media;
    using System.Windows.Threading;
    using Telbeno.Zalsatia.Services;
    using Telbeno.Zalsatia.ExceptionHandler;


    /// <summary>
    /// Maps each host parent window to the pane created for it. It routes OfficePaneService calls
    /// either to that pane's notifier or, for a zero handle, to the server facade.
    /// </summary>
    public class PaneManager : IPaneManager
    {
        #region Fields 
        DispatcherTimer m_VersionUpdateTimer;
        Facade m_ServerFacade;
        public static Action OnRBLoadComplete;
        /// <summary>
        /// The key is the host parent handle. The value's ParentHandle is the pane's own HwndSource
        /// handle.
        /// </summary>
        private Dictionary<IntPtr, RightPane> m_Panes;
        #endregion Fields 

        public Mediator Commuter
        {
            get
            {
                return Mediator.Current;
            }
        }

        public IntPtr GetPaneHandle(IntPtr parent)
        {
            // Returns the pane's child handle, not the parent. An unknown parent throws
            // KeyNotFoundException.
            return m_Panes[parent].ParentHandle;
        }
        
        public Dispatcher PaneDispatcher { get; set; }

        #region Constructors 

        public PaneManager()
        {
            // This is created outside the try so it exists even if setup below throws part-way.
            m_Panes = new Dictionary<IntPtr, RightPane>();
            // Any setup failure is swallowed. Later members, including PaneDispatcher and the
            // service handlers, may then be left unset.
            try
            {
                m_ServerFacade = Facade.Current;
                Commuter.MyPipeName = "enhancedPane";

                TelbenoVcmConfiguration.Current.VersionUpdateTimerChanged += Current_VersionUpdateTimerChanged;

                // Route queues all work onto the dispatcher of the thread that constructs this
                // manager.
                PaneDispatcher = Dispatcher.CurrentDispatcher;

                OfficePaneService.onGetWindow += CreateWindow;
                OfficePaneService.OnExecuteHandler += Route;
                OfficePaneService.OnSyncExecuteHandler += SyncRoute;
            }
            catch
            {
            }
        }


        #endregion Constructors 

        #region Methods 

        // Private Methods 
        /// <summary>
        /// This method is to reset the timer to fetch the version.
        /// </summary>
        private void ResetVersionUpdateTimer()
        {
            // The timer is created lazily on the first change notification. SystemIdle priority
            // lets ticks run only when the dispatcher has nothing else queued. The timer binds to
            // the dispatcher of whichever thread raises the change.
            if (m_VersionUpdateTimer == null)
            {
                m_VersionUpdateTimer = new DispatcherTimer(DispatcherPriority.SystemIdle);
                m_VersionUpdateTimer.Tick += new EventHandler(RetrieveConfigTimer_Tick);
                m_VersionUpdateTimer.Interval = TimeSpan.FromSeconds(TelbenoVcmConfiguration.Current.VersionUpdateTimer);
                AddInTrace.WriteLine("ResetVersionUpdateTimer: Initializing version update timer. Frequency - " + TelbenoVcmConfiguration.Current.VersionUpdateTimer);
            }
            
            // Intervals are compared in whole seconds. For example, running at 300 with a
            // configured 300 leaves the timer alone, so its countdown is not reset.
            int oldsec = (int)m_VersionUpdateTimer.Interval.TotalSeconds;
            int newsec =TelbenoVcmConfiguration.Current.VersionUpdateTimer;

            if (m_VersionUpdateTimer.IsEnabled)
            {
                if (oldsec  != newsec)
                {
                    // Stopping here lets the block below restart the timer, so the new interval
                    // counts from now.
                    m_VersionUpdateTimer.Stop();
                    m_VersionUpdateTimer.Interval = TimeSpan.FromSeconds(TelbenoVcmConfiguration.Current.VersionUpdateTimer);
                    AddInTrace.WriteLine("ResetVersionUpdateTimer: Reseting version update timer. New Frequency - " + TelbenoVcmConfiguration.Current.VersionUpdateTimer);
                }
            }

            if (!m_VersionUpdateTimer.IsEnabled)
            {
                m_VersionUpdateTimer.Start();
                AddInTrace.WriteLine("ResetDialogFrequencyTimer: Started version update timer");
            }
        }

        /// <summary>
        /// This method is called when the version update timer is changed.
        /// </summary>
        /// <param name="obj">the version update timer initial value.</param>
        private void Current_VersionUpdateTimerChanged(object obj)
        {
            ResetVersionUpdateTimer();
        }

        /// <summary>
        /// This method is to create a window which in task pane.
        /// </summary>
        /// <param name="parent">the ribbon window pointer</param>
        /// <param name="pipeName">the pipename for communication</param>
        /// <param name="appType">the application type</param>
        /// <returns>the intptr pointer of the task pane window.</returns>
        private IntPtr CreateWindow(IntPtr parent, string pipeName, ApplicationType appType)
        {
            // Pruning runs first, so a parent whose earlier pane was orphaned can be recorded
            // again below.
            RemoveOrphanedPanes();

            HwndSourceParameters handleParams = new HwndSourceParameters("AddIn")
            {
                WindowStyle = (int)(WS.WS_CHILD | WS.WS_VISIBLE | WS.WS_CLIPSIBLINGS)
            };
            HwndSource handleSource = new HwndSource(handleParams);
            WindowApi.ConvertToChildWindow(handleSource.Handle);
            handleSource.CompositionTarget.BackgroundColor = Media.Colors.White;
            handleSource.SizeToContent = SizeToContent.Manual;

            RightPaneNotifier notifier = new RightPaneNotifier(parent, pipeName, this);

            Commuter.RegisterViewerType(pipeName, appType);

            RightPane paneControl = new RightPane(notifier, appType)
            {
                BorderBrush = new Media.SolidColorBrush(Media.Colors.Red),
            };

            handleSource.RootVisual = paneControl;
            // RemoveOrphanedPanes tests whether this child handle still has a parent window.
            paneControl.ParentHandle = handleSource.Handle;

            // If the parent still has a live pane, the new pane is returned to the caller but not
            // recorded. Routing by that parent keeps reaching the earlier pane.
            if (!m_Panes.ContainsKey(parent))
            {
                m_Panes.Add(parent, paneControl);
            }

            return handleSource.Handle;
        }

        /// <summary>
        /// This method is to retrieve the telbeno version updated value.
        /// </summary>
        /// <param name="sender">the timer</param>
        /// <param name="e">the event</param>
        void RetrieveConfigTimer_Tick(object sender, EventArgs e)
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
        /// This method is to remove Orphaned panes or remove the closed window.
        /// </summary>
        private void RemoveOrphanedPanes()
        {
            // A pane is orphaned once its HwndSource window has no parent, since GetParent returns
            // zero. Keys are copied to a list first because removing entries while enumerating the
            // dictionary throws.
            List<IntPtr> toRemove = m_Panes.Keys
                .Where(handle => NativeMethods.GetParent(m_Panes[handle].ParentHandle) == IntPtr.Zero)
                .ToList();

            foreach (var windowHandle in toRemove)
            {
                m_Panes.Remove(windowHandle);
            }
        }

        /// <summary>
        /// This method is route method for executing specific method
        /// </summary>
        /// <param name="window">the intptr pointer of window</param>
        /// <param name="methodName">the method name to be execute</param>
        /// <param name="source">the object from which to execute</param>
        /// <param name="args">the arguments</param>
        private void Route(IntPtr window, string methodName, object source, object[] args)
        {
            // This is fire-and-forget: the call is queued at Loaded priority and returns at once,
            // and failures are only logged. Unknown handles are dropped silently. An unknown
            // method name makes GetMethod return null, and an overloaded name makes it throw; both
            // are logged.
            PaneDispatcher.BeginInvoke
            (
                new Action
                (
                    () =>
                    {
                        try
                        {
                            if (window == IntPtr.Zero)
                            {
                                m_ServerFacade.Execute(window, methodName, source, args);
                            }
                            else if (m_Panes.Keys.Contains(window))
                            {
                                System.Reflection.MethodInfo methodInfo = m_Panes[window].Notifier.GetType().GetMethod(methodName);
                                methodInfo.Invoke(m_Panes[window].Notifier, args);
                            }
                        }
                        catch (FaultException ex)
                        {
                            AddInTrace.WriteException(ex);
                        }
                        catch (System.Exception ex)
                        {
                            AddInTrace.WriteException(ex);
                        }
                    }
                ),
                DispatcherPriority.Loaded
            );
        }
        /// <summary>
        /// This method is for synchronous route method for executing specific method
        /// </summary>
        /// <param name="window">the intptr pointer of window</param>
        /// <param name="methodName">the method name to be execute</param>
        /// <param name="source">the object from which to execute</param>
        /// <param name="args">the arguments</param>
        private object SyncRoute(IntPtr window, string methodName, object source, object[] args)
        {
            // This runs on the caller's thread with no dispatcher marshalling, and exceptions
            // reach the caller. Unlike Route, a zero handle reflects directly on the facade
            // instead of calling Execute.
            if (window == IntPtr.Zero)
            {
                System.Reflection.MethodInfo methodInfo = m_ServerFacade.GetType().GetMethod(methodName);
                return methodInfo.Invoke(m_ServerFacade, args);
            }
            else if (m_Panes.Keys.Contains(window))
            {
                System.Reflection.MethodInfo methodInfo = m_Panes[window].Notifier.GetType().GetMethod(methodName);
                return methodInfo.Invoke(m_Panes[window].Notifier, args);
            }
            // An unknown handle returns null, which callers cannot tell apart from a method that
            // returned null.
            return null;
        }

        #endregion Methods 

        #region IPaneManager Members

        /// <summary>
        /// This method notifies to synchornize the pin of documents.
        /// </summary>
        /// <param name="docId">the document id</param>
        /// <param name="synchRibbonPinCount">the flag to denote to synchornize the ribbon pin count </param>
        public void NotifyPinSync(Guid docId, bool synchRibbonPinCount = false)
        {
            // An empty id is ignored entirely, including the ribbon broadcast.
            if (docId != Guid.Empty)
            {
                foreach (KeyValuePair<IntPtr, RightPane> item in m_Panes)
                {
                    RightPane temp = item.Value;
                    if (temp.Notifier != null && temp.GadgetContainer != null)
                    {
                        // Undefine viewers resync only when their current document matches. Other
                        // viewer types receive docId and do their own filtering.
                        if (temp.GadgetContainer.ViewerType == ApplicationType.Undefine)
                        {
                            if (temp.Notifier.Document != null && temp.Notifier.Document.DocumentId != Guid.Empty)
                            {
                                if (temp.Notifier.Document.DocumentId.Equals(docId))
                                {
                                    temp.GadgetContainer.ReSyncPins();
                                }
                            }
                        }
                        else
                        {
                            temp.GadgetContainer.SyncDRBPins(docId);
                        }
                    }
                }

                // The broadcast is sent once after all panes are updated, and only on request.
                if (synchRibbonPinCount)
                    Facade.Current.Commuter.Broadcast("ExecuteUpdateRibbonPinnedItem", null);
            }
        }

        /// <summary>
        /// This method notifies to synchornize the notes of documents.
        /// </summary>
        /// <param name="docId">the document id</param>
        /// <param name="noteId">the note id</param>
        /// <param name="notePreview">the note preview</param>
        public void NotifyNoteSync(Guid docId, string noteId, string notePreview)
        {
            if (docId != Guid.Empty)
            {
                foreach (KeyValuePair<IntPtr, RightPane> item in m_Panes)
                {
                    RightPane temp = item.Value;
                    if (temp.Notifier != null && temp.GadgetContainer != null)
                    {
                        // Matching follows NotifyPinSync: Undefine viewers must hold the document,
                        // while other types receive docId.
                        if (temp.GadgetContainer.ViewerType == ApplicationType.Undefine)
                        {
                            if (temp.Notifier.Document != null && temp.Notifier.Document.DocumentId != Guid.Empty)
                            {
                                if (temp.Notifier.Document.DocumentId.Equals(docId))
                                {
                                    temp.GadgetContainer.ReSyncNotes(noteId, notePreview);
                                }
                            }
                        }
                        else
                        {
                            temp.GadgetContainer.ReSyncNotes(noteId, notePreview, docId);
                        }
                    }
                }
            }
        }
        #endregion
        #region "IPaneManager Members"

        /// <summary>
        /// This method notifies that the RB has been loaded and completed
        /// </summary>
        public void NotifyRBLoadComplete()
        {
            Facade.Current.NotifyRBLoadComplete();
        }
        #endregion 

    }
}
