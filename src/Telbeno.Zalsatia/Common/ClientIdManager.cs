namespace Telbeno.Zalsatia.Common
{
    /// <summary>
    /// The state of the client ID that the user entered.
    /// </summary>
    public enum ClientIdState
    {
        /// <summary>
        /// None is zero, so State reads None until SetState is called.
        /// </summary>
        None,
        LowRisk
    }

    /// <summary>
    /// Keeps the client ID, its state and the research description for this user's session.
    /// </summary>
    public static class ClientIdManager
    {
        /// <summary>
        /// Static, so one value is shared by the whole process; null until set.
        /// </summary>
        public static string ClientId { get; private set; }
        public static ClientIdState State { get; private set; }
        public static string ResearchDescription { get; private set; }

        public static void SetClientIdValue(string clientId)
        {
            ClientId = clientId;
        }

        public static void SetState(ClientIdState state)
        {
            State = state;
        }

        public static void SetResearchDescriptionValue(string researchDescription)
        {
            ResearchDescription = researchDescription;
        }
    }
}
