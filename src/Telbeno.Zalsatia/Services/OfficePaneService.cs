/*
 * Exposes the pane contract over WCF and forwards each call to a static event that the host
 * subscribes to. Long handles from the pipe become IntPtr for the handler, and GetWindow's IntPtr
 * result goes back as a long. Because the events are static, every service instance WCF creates
 * reaches the same handlers.
 */
namespace Telbeno.Zalsatia.Services
{
    using System;
    using System.ServiceModel;
    using Telbeno.Zalsatia.Common;

    /// <summary>
    /// The contract between the pane service and the add-ins; window handles cross the pipe as numbers.
    /// </summary>
    [ServiceContract]
    public interface IOfficePaneService
    {
        [OperationContract]
        long GetWindow(long parent, string pipeName, ApplicationType appType);

        [OperationContract(IsOneWay = true)]
        void Execute(long window, string methodName, object source, object[] args);

        [OperationContract]
        object SyncExecute(long window, string methodName, object source, object[] args);
    }

    /// <summary>
    /// Hands the calls of the add-ins to the pane manager.
    /// </summary>
    public class OfficePaneService : IOfficePaneService
    {
        /// <summary>
        /// Each handler is invoked directly, so one must be subscribed before the first call or a
        /// NullReferenceException follows; with several Func subscribers, only the last one's
        /// result is returned.
        /// </summary>
        public static event Func<IntPtr, string, ApplicationType, IntPtr> onGetWindow;
        public static event Action<IntPtr, string, object, object[]> OnExecuteHandler;
        public static event Func<IntPtr, string, object, object[], object> OnSyncExecuteHandler;

        public long GetWindow(long parent, string pipeName, ApplicationType appType)
        {
            return onGetWindow(new IntPtr(parent), pipeName, appType).ToInt64();
        }

        public void Execute(long window, string methodName, object source, object[] args)
        {
            OnExecuteHandler(new IntPtr(window), methodName, source, args);
        }

        public object SyncExecute(long window, string methodName, object source, object[] args)
        {
            return OnSyncExecuteHandler(new IntPtr(window), methodName, source, args);
        }
    }
}
