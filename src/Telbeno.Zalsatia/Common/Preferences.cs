namespace Telbeno.Zalsatia.Common
{
    /// <summary>
    /// The user's preferences that the retrieved configuration sets.
    /// </summary>
    public class Preferences
    {
        public static Preferences Current { get; } = new Preferences();

        public bool ShowClientId
        {
            get
            {
                // Case-sensitive compare: "True", a missing key or no retrieval yet all give
                // false.
                return TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("ShowClientId") == "true";
            }
        }
    }
}
