namespace Telbeno.Zalsatia.Common
{
    /// <summary>
    /// The host application of an add-in, as it names itself when it starts the pane service.
    /// </summary>
    public enum ApplicationType
    {
        /// <summary>
        /// Undefine is zero, so it is the value of a field never assigned.
        /// </summary>
        Undefine,
        Word,
        Outlook,
        ResearchBrowser
    }
}
