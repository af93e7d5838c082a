namespace Telbeno.Zalsatia.Helper
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Win32 window styles.
    /// </summary>
    [Flags]
    public enum WS
    {
        WS_CLIPSIBLINGS = 0x04000000,
        WS_VISIBLE = 0x10000000,
        WS_CHILD = 0x40000000,
        /// <summary>
        /// unchecked because 0x80000000 exceeds int.MaxValue; as an int the value is negative.
        /// </summary>
        WS_POPUP = unchecked((int)0x80000000)
    }

    /// <summary>
    /// The user32 functions.
    /// </summary>
    public static class NativeMethods
    {
        public const int GWL_STYLE = -16;

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr handle);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr handle, int index);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr handle, int index, int value);
    }

    /// <summary>
    /// Window helpers.
    /// </summary>
    public static class WindowApi
    {
        /// <summary>
        /// Gives the window a child's style, so that the add-in can make its task pane the parent.
        /// </summary>
        /// <param name="handle">the window handle</param>
        public static void ConvertToChildWindow(IntPtr handle)
        {
            int style = NativeMethods.GetWindowLong(handle, NativeMethods.GWL_STYLE);
            // Sets WS_CHILD, clears WS_POPUP and keeps all other bits, e.g. 0x90000000 (popup,
            // visible) becomes 0x50000000 (child, visible).
            NativeMethods.SetWindowLong(handle, NativeMethods.GWL_STYLE, (style | (int)WS.WS_CHILD) & ~(int)WS.WS_POPUP);
        }
    }
}
