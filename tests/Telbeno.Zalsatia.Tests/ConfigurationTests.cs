/*
 * Tests configuration retrieval from a Configuration.xml beside the test binaries, the wrapping of
 * a failed retrieval, and finding and ending processes by name with a real child process.
 */
namespace Telbeno.Zalsatia.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.ExceptionHandler;
    using Telbeno.Zalsatia.Helper;
    using Telbeno.Zalsatia.Services;
    using Xunit;

    public class ConfigurationTests
    {
        [Fact]
        public void RetrieveConfigFillsTheConfigurationFromTheServersDocument()
        {
            List<object> changes = new List<object>();
            Action<object> changed = value => changes.Add(value);
            // Records each value VersionUpdateTimer is set to; the handler is removed in finally
            // so the shared singleton never calls into this list afterwards.
            TelbenoVcmConfiguration.Current.VersionUpdateTimerChanged += changed;
            ServiceClient.Current.ConfigServiceUrl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration.xml");
            try
            {
                ServiceClient.Current.RetrieveConfig();
            }
            finally
            {
                TelbenoVcmConfiguration.Current.VersionUpdateTimerChanged -= changed;
            }

            Assert.Equal("true", TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("EnableTrace"));
            Assert.Equal("http://localhost:8000/ClientId.html", TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("EnterClientIdUrl"));
            Assert.Null(TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("NoSuchKey"));
            Assert.True(Preferences.Current.ShowClientId);
            // RetrieveConfig sets the timer once, so exactly one change is expected, the 3600
            // parsed from the file.
            Assert.Equal(new object[] { 3600 }, changes);
        }

        [Fact]
        public void RetrieveConfigRaisesTelbenoServiceExceptionWhereNothingAnswers()
        {
            // A fresh client leaves the shared Current's URL untouched; with nothing on port 1,
            // Load fails and its exception becomes InnerException.
            ServiceClient client = new ServiceClient { ConfigServiceUrl = "http://localhost:1/Configuration.xml" };
            TelbenoServiceException exception = Assert.Throws<TelbenoServiceException>(() => client.RetrieveConfig());
            Assert.NotNull(exception.InnerException);
        }

        [Fact]
        public void CheckStatusOrKillProcessFindsAndEndsTheNamedProcesses()
        {
            string name = "zalsatia-sleep";
            // Copies sleep under a distinct file name so that GetProcessesByName matches only the
            // child started here; the test needs /bin/sleep.
            string path = Path.Combine(Path.GetTempPath(), name);
            File.Copy("/bin/sleep", path, true);
            using (Process child = Process.Start(path, "30"))
            {
                List<string> names = new List<string> { name };
                Assert.True(StateManager.CheckStatusOrKillProcess(names, "CheckStatus"));
                Assert.False(StateManager.CheckStatusOrKillProcess(new List<string> { "zalsatia-absent" }, "CheckStatus"));

                StateManager.CheckStatusOrKillProcess(names, "KillProcess");
                // Waits up to five seconds for the kill to take effect, so the next check must
                // find no process of that name.
                Assert.True(child.WaitForExit(5000));
                Assert.False(StateManager.CheckStatusOrKillProcess(names, "CheckStatus"));
            }
        }
    }
}
