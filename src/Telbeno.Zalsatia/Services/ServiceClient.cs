namespace Telbeno.Zalsatia.Services
{
    using System;
    using System.Configuration;
    using System.Xml.Linq;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.ExceptionHandler;

    /// <summary>
    /// The client of the configuration server.
    /// </summary>
    public class ServiceClient
    {
        public static ServiceClient Current { get; } = new ServiceClient();

        /// <summary>
        /// Gets or sets the URL of the configuration document, by default App.config's ConfigServiceUrl.
        /// </summary>
        public string ConfigServiceUrl { get; set; } = ConfigurationManager.AppSettings["ConfigServiceUrl"];

        /// <summary>
        /// Loads the configuration document, keeps its values and sets the version update timer.
        /// </summary>
        public void RetrieveConfig()
        {
            try
            {
                // Only the root's direct children count; each element's name becomes a key and its
                // text the value.
                foreach (XElement setting in XDocument.Load(ConfigServiceUrl).Root.Elements())
                {
                    // LocalName drops any namespace from the key.
                    TelbenoConfiguration.TelbenoConfigurationInstance.SetValue(setting.Name.LocalName, setting.Value);
                }
                // A missing or non-numeric value throws here, after the values are already kept;
                // "3600" sets 3600.
                TelbenoVcmConfiguration.Current.VersionUpdateTimer = int.Parse(TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("VersionUpdateTimer"));
            }
            catch (Exception ex)
            {
                // Every failure, loading, parsing or a missing key, becomes this exception with
                // the cause inside.
                throw new TelbenoServiceException("Retrieving the configuration from " + ConfigServiceUrl + " failed.", ex);
            }
        }
    }
}
