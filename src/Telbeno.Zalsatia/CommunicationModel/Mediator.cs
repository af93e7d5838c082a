namespace Telbeno.Zalsatia.CommunicationModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.Services;

    /// <summary>
    /// Joins the pane service to the add-ins over named pipes.
    /// </summary>
    public class Mediator
    {
        private const string PipeBase = "net.pipe://localhost/";
        /// <summary>
        /// Keyed by the add-in's pipe name.
        /// </summary>
        private readonly Dictionary<string, IOfficePaneService> m_Providers = new Dictionary<string, IOfficePaneService>();
        private readonly Dictionary<string, ApplicationType> m_ViewerTypes = new Dictionary<string, ApplicationType>();
        private string m_MyPipeName;
        private ServiceHost m_Host;

        public static Mediator Current { get; } = new Mediator();

        /// <summary>
        /// Raised when the last add-in is gone.
        /// </summary>
        public event EventHandler<EventArgs> OnAllProvidersExited;

        /// <summary>
        /// Gets or sets the pipe name on which the add-ins reach this service; setting it opens the service.
        /// </summary>
        public string MyPipeName
        {
            get
            {
                return m_MyPipeName;
            }
            set
            {
                m_MyPipeName = value;
                m_Host = new ServiceHost(typeof(OfficePaneService));
                m_Host.AddServiceEndpoint(typeof(IOfficePaneService), new NetNamedPipeBinding(), PipeBase + value);
                // m_MyPipeName is written before Open, so it keeps the new name even where Open
                // throws.
                m_Host.Open();
            }
        }

        /// <summary>
        /// Keeps a client for the add-in's own pipe, once per name.
        /// </summary>
        /// <param name="pipeName">the add-in's pipe name</param>
        public void RegisterServiceProvider(string pipeName)
        {
            // A second registration of the same name keeps the first client.
            if (!m_Providers.ContainsKey(pipeName))
            {
                m_Providers.Add(pipeName, ChannelFactory<IOfficePaneService>.CreateChannel(new NetNamedPipeBinding(), new EndpointAddress(PipeBase + pipeName)));
            }
        }

        /// <summary>
        /// Remembers the application type of an add-in.
        /// </summary>
        public void RegisterViewerType(string pipeName, ApplicationType appType)
        {
            // Indexer, so registering a name again replaces its earlier type.
            m_ViewerTypes[pipeName] = appType;
        }

        /// <summary>
        /// Executes a method on every add-in and drops those that are gone.
        /// </summary>
        /// <param name="methodName">the method name</param>
        /// <param name="args">the arguments</param>
        public void Broadcast(string methodName, object[] args)
        {
            // ToList copies the pairs, so removing a provider inside the loop does not break the
            // enumeration.
            foreach (KeyValuePair<string, IOfficePaneService> provider in m_Providers.ToList())
            {
                try
                {
                    // Window 0 and no source; Execute is one-way, so the call does not wait for
                    // the add-in.
                    provider.Value.Execute(0, methodName, null, args);
                }
                catch (CommunicationException)
                {
                    // Only a CommunicationException drops the add-in; any other exception leaves
                    // the loop and skips the rest.
                    m_Providers.Remove(provider.Key);
                    // Fires only when this removal leaves none, so once for each emptying.
                    if (m_Providers.Count == 0)
                    {
                        OnAllProvidersExited?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
