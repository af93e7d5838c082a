namespace Telbeno.Zalsatia.UsaService
{
    using System.ServiceModel;
    using Telbeno.Zalsatia.Common;

    /// <summary>
    /// The per-user storage service, from which the add-ins read what the user entered.
    /// </summary>
    [ServiceContract]
    public interface IUsaBusinessService
    {
        [OperationContract]
        string GetClientId();

        [OperationContract]
        ClientIdState GetClientIdState();

        [OperationContract]
        string GetResearchDescription();
    }

    /// <summary>
    /// Returns what <see cref="ClientIdManager"/> keeps.
    /// </summary>
    public class UsaBusinessService : IUsaBusinessService
    {
        /// <summary>
        /// Reads the static ClientIdManager, so every instance and caller sees the same values.
        /// </summary>
        public string GetClientId()
        {
            return ClientIdManager.ClientId;
        }

        public ClientIdState GetClientIdState()
        {
            // None until SetState has been called.
            return ClientIdManager.State;
        }

        public string GetResearchDescription()
        {
            return ClientIdManager.ResearchDescription;
        }
    }
}
