using System;
using System.Runtime.InteropServices;

namespace Torritix.DordeTor.Client.SecurityHelper
{
    /// <summary>
    /// Windows' QUERY_USER_NOTIFICATION_STATE, as SHQueryUserNotificationState reports it
    /// </summary>
    public enum QueryUserNotificationState
    {
        QUNS_NOT_PRESENT = 1,
        QUNS_BUSY = 2,
        QUNS_RUNNING_D3D_FULL_SCREEN = 3,
        QUNS_PRESENTATION_MODE = 4,
        QUNS_ACCEPTS_NOTIFICATIONS = 5,
        QUNS_QUIET_TIME = 6,
        QUNS_APP = 7
    }

    /// <summary>
    /// SystemAcceptNotifications : Whether the user can take notifications now, and how long the user is idle
    /// </summary>
    public static class SystemAcceptNotifications
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("shell32.dll")]
        private static extern int SHQueryUserNotificationState(out QueryUserNotificationState pquns);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Get the current notification state of the user
        /// </summary>
        /// <returns>The state; a failed HRESULT throws</returns>
        public static QueryUserNotificationState GetCurrentNotificationState()
        {
            Marshal.ThrowExceptionForHR(SHQueryUserNotificationState(out QueryUserNotificationState state));
            return state;
        }

        /// <summary>
        /// Get the milliseconds since the last input of the user
        /// </summary>
        /// <returns>Milliseconds, wrapping with the system's tick count</returns>
        public static uint GetIdleTime()
        {
            LASTINPUTINFO _lastInputInfo = new LASTINPUTINFO();
            _lastInputInfo.cbSize = (uint)Marshal.SizeOf(_lastInputInfo);
            GetLastInputInfo(ref _lastInputInfo);
            return unchecked((uint)Environment.TickCount - _lastInputInfo.dwTime);
        }
    }
}
