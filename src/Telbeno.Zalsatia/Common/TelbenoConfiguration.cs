namespace Telbeno.Zalsatia.Common
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// The configuration retrieved from the server.
    /// </summary>
    public class TelbenoConfiguration
    {
        /// <summary>
        /// A plain Dictionary with no lock; keys compare case-sensitively.
        /// </summary>
        private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();

        public static TelbenoConfiguration TelbenoConfigurationInstance { get; } = new TelbenoConfiguration();

        /// <summary>
        /// Gets the product's folder for this user, made when missing, ending in a separator.
        /// </summary>
        public string TelbenoUserFolderPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Telbeno", "Zalsatia");
                // Does nothing where the folder exists, so every get may call it.
                Directory.CreateDirectory(path);
                return path + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Returns the value of a key of the retrieved configuration, null where it has none.
        /// </summary>
        /// <param name="key">the key</param>
        public string GetSingleValue(string key)
        {
            string value;
            // A null key throws ArgumentNullException rather than giving null.
            return m_Values.TryGetValue(key, out value) ? value : null;
        }

        internal void SetValue(string key, string value)
        {
            // Indexer assignment, so a repeated key keeps its last value.
            m_Values[key] = value;
        }
    }
}
