namespace Telbeno.Zalsatia.Helper
{
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Looks at the running processes.
    /// </summary>
    public static class StateManager
    {
        /// <summary>
        /// Answers whether a process of any of these names runs and, for "KillProcess", ends every one.
        /// </summary>
        /// <param name="processNames">the process names</param>
        /// <param name="action">"CheckStatus" or "KillProcess"</param>
        public static bool CheckStatusOrKillProcess(List<string> processNames, string action)
        {
            // An empty list, or no match, gives false.
            bool isRunning = false;
            foreach (string name in processNames)
            {
                foreach (Process process in Process.GetProcessesByName(name))
                {
                    isRunning = true;
                    // Any other action only checks; the comparison is case-sensitive.
                    if (action == "KillProcess")
                    {
                        // Kill does not wait for the exit, so the caller must wait, as the test
                        // does.
                        process.Kill();
                    }
                }
            }
            return isRunning;
        }
    }
}
