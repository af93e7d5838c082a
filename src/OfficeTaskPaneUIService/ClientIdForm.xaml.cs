namespace Telbeno.Zalsatia.Pane
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.Pane.Properties;
    using Telbeno.Zalsatia.Helper;

    /// <summary>
    /// Interaction logic for ClientId form.
    /// </summary>
    public partial class ClientIdForm : System.Windows.Window
    {
        #region Properties

        public string ClientId { get; set; }
        public string ResearchDescriptionValue { get; set; }
        #endregion

        #region Constructor

        public ClientIdForm()
        {
            this.InitializeComponent();
        }

        #endregion
        /// <summary>
        /// Register the web browser document completed event and navigate to the target url.
        /// </summary>
        /// <param name="sender">Window object which raises the load event.</param>
        /// <param name="e">Passes parameters related to window.</param>
        private void ClientIdForm_Load(object sender,EventArgs e)
        {
            string url = TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("EnterClientIdUrl");
            // DocumentCompleted can fire for each page or frame that finishes loading. The handler
            // therefore checks again on every load until a client id appears.
            wbClientID.Navigate(url);
            wbClientID.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(wbClientID_DocumentCompleted);
        }

        /// <summary>
        /// This function is raised when the web browser loads the document and the document completes loading.
        /// </summary>
        /// <param name="sender">Web browser object which raises document completed event.</param>
        /// <param name="e">Passes parameters related to document.</param>
        private void wbClientID_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Check for value of Client Id    
            string matterValue = CheckForClientIDValue();
            // The description is read here, but it is stored only when a client id is also found.
            string reserchDesc = CheckForResearchDescriptionValue();

            // A null result (document unavailable) or an empty one (element or attribute absent)
            // keeps the dialog open for the next load.
            if (string.IsNullOrEmpty(matterValue))
                return;

            // Store the Client Id and mark the State as low risk
            ClientIdManager.SetClientIdValue(matterValue);
            // The state is set to LowRisk whenever a non-empty client id is found.
            ClientIdManager.SetState(ClientIdState.LowRisk);
            ClientIdManager.SetResearchDescriptionValue(reserchDesc);
            this.ClientId = matterValue;
            this.ResearchDescriptionValue = reserchDesc;
            // Setting DialogResult closes the window and returns from ShowDialog in
            // Application_Startup.
            DialogResult = true;
        }

        /// <summary>
        /// Get the client id element value and return it.
        /// </summary>
        private string CheckForClientIDValue()
        {
            string clientIDValue = string.Empty;
            try
            {
                // The value comes from the element's "content" attribute. A missing element leaves
                // string.Empty.
                HtmlElement maintainClientId = wbClientID.Document.GetElementById("ZALSATIA_CLIENT_ID_VAL");
                if (maintainClientId != null)
                {
                    clientIDValue = maintainClientId.GetAttribute("content");
                }
                return clientIDValue;
            }
            catch (NullReferenceException)
            {
                // Nullreference occurs when user clicks continue button.
                // Since no client ID value provided, NullReferenceException comes.
                // So return null when nullreferenceexception occurs.
                return null;
            }
        }

        /// <summary>
        /// This is the same lookup for the research description element. It returns null when the
        /// document cannot be read.
        /// </summary>
        private string CheckForResearchDescriptionValue()
        {
            string researchDecsValue = string.Empty;
            try
            {
                HtmlElement ele = wbClientID.Document.GetElementById("ZALSATIA_RDF_KEY");
                if (ele != null)
                {
                    researchDecsValue = ele.GetAttribute("content");
                }
                return researchDecsValue;
            }
            catch (NullReferenceException)
            {
                // Nullreference occurs when user clicks continue button.
                // Since no research description value provided, NullReferenceException comes.
                // So return null when nullreferenceexception occurs.
                return null;
            }
        }
    }
}
