namespace Telbeno.Zalsatia.Server
{
    using System;
    using Telbeno.Zalsatia.CommunicationModel;

    /// <summary>
    /// The server side of the pane service, which executes the add-ins' calls that name no window.
    /// </summary>
    public class Facade
    {
        public static Facade Current { get; } = new Facade();

        public Mediator Commuter
        {
            get
            {
                return Mediator.Current;
            }
        }

        /// <summary>
        /// Invokes the public method of this name with the arguments.
        /// </summary>
        public void Execute(IntPtr window, string methodName, object source, object[] args)
        {
            // window and source are ignored. An unknown name gives a null method and so a
            // NullReferenceException; overloads make GetMethod throw AmbiguousMatchException.
            GetType().GetMethod(methodName).Invoke(this, args);
        }

        /// <summary>
        /// Tells the add-ins that the Research Browser has been loaded.
        /// </summary>
        public void NotifyRBLoadComplete()
        {
            Commuter.Broadcast("ExecuteRBLoadComplete", null);
        }
    }
}
