/*
 * Runs as a small command-line helper that performs one desktop operation, chosen by its first
 * argument, and writes any result to standard output. Main hands the arguments to ProcessAction,
 * which dispatches on the operation name. OpenFile checks its path or URL with ValidateValues,
 * then lets the shell launch it and raises the new window. The by-name BringWindowToFront switches
 * to a process that is already running. Failures are logged through the shared static Logger
 * rather than rethrown.
 */
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.SecurityHelper;
using Windows.Networking.Connectivity;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using NetworkCostTypeSDK = global::Windows.Networking.Connectivity.NetworkCostType;
using System.Diagnostics.CodeAnalysis;


namespace Torritix.DordeTor.Client.UIHelper
{
    /// <summary>
    /// UIAction : Action performed on UI
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class UIAction
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static ILogger Logger = LogManager.GetLogger(typeof(UIAction), null);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32.dll", SetLastError = true)]
        static extern void SwitchToThisWindow(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool fAltTab);

        [STAThread]
        public static void Main(string[] args)
        {
            // With no operation name there is nothing to dispatch, so the call is logged and
            // skipped.
            if (args == null || args.Length == 0)
            {
                Logger.Error("No arguments passed");
                return;
            }

            // Only args[0] and args[1] are ever read; any further arguments are ignored.
            ProcessAction(args, args[0]);

            return;
        }

        /// <summary>
        /// Perform action on Operation name
        /// </summary>
        /// <param name="args"></param>
        /// <param name="_operationName"></param>
        private static void ProcessAction(string[] args, string _operationName)
        {
            try
            {
                // Names are matched exactly and case-sensitively. OpenFile and BringWindowToFront
                // read args[1]; when it is missing, the IndexOutOfRangeException lands in the
                // catch below and is only logged.
                switch (_operationName)
                {
                    case "UserNotificationState":
                        Console.WriteLine(SystemAcceptNotifications.GetCurrentNotificationState());
                        break;
                    case "CheckIdleTime":
                        Console.WriteLine(SystemAcceptNotifications.GetIdleTime());
                        break;
                    case "OpenFile":
                        string _fileName = args[1];
                        // Input that fails validation is dropped without any log entry.
                        if (!ValidateValues(_fileName))
                            break;

                        OpenFile(_fileName);
                        break;
                    case "BringWindowToFront":
                        BringWindowToFront(args[1]);
                        break;
                    case "IsSystemisNotInMeteredConnection":
                        // Prints True or False with Console.Write, with no newline, unlike the two
                        // WriteLine cases above; True means metered or undetermined, as traced in
                        // IsSystemInMeteredConnection.
                        Console.Write(IsSystemInMeteredConnection());
                        break;
                    default:
                        Logger.Error("Invalid operation name in Args " + _operationName);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error occurred while processing action : " + ex.Message);
            }
        }

        private static bool ValidateValues(string input)
        {
            // Accepts either an http or https address or a .pdf path. For example, report.pdf
            // passes, report.PDF fails because the extension comparison is case-sensitive, and
            // report.docx fails.
            return (IsValidURL(input) || IsAllowExtension(input));
        }

        private static bool IsValidURL(string url)
        {
            // All three checks must pass: the text is an absolute URI, its scheme is http or
            // https, and the string is already well formed. The last check rejects text such as an
            // unescaped space, which TryCreate alone would accept.
            return (Uri.TryCreate(url, UriKind.Absolute, out Uri uriResult)
                && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps)
                && Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute));
        }

        private static bool IsAllowExtension(string input)
        {
            // GetExtension returns only the last dot segment, so report.pdf.exe yields .exe and is
            // rejected.
            return Path.GetExtension(input) == ".pdf";
        }

        /// <summary>
        /// Invoke operation to open file
        /// </summary>
        /// <param name="fileName"> file to be opened</param>
        private static void OpenFile(string fileName)
        {
            try
            {
                Logger.Info("Trying to open file : " + fileName);
                // UseShellExecute lets the shell open the path or URL with its registered handler
                // instead of running it as an executable.
                BringWindowToFront(new ProcessStartInfo(fileName) { UseShellExecute = true });  
            }
            catch (Exception ex)
            {
                Logger.Error("Exception while opening file : " + ex.Message);
            }
        }
        /// <summary>
        /// Brings the window to front.
        /// </summary>
        /// <param name="processstart">Start information of the process.</param>
        private static void BringWindowToFront(ProcessStartInfo processstart)
        {
            try
            {
                // Disposing only releases the Process handle; the launched application keeps
                // running. Start can return null when the shell reuses an existing process, and
                // then no window is raised.
                using (Process process = Process.Start(processstart))
                {
                    if (process != null)
                    {
                        SetForegroundWindow(process.MainWindowHandle);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error occurred while bringing window to front : " + ex.Message);
            }
        }
        /// <summary>
        /// Brings the window to front.
        /// </summary>
        private static void BringWindowToFront(string processName)
        {
            // Names are matched without the .exe extension. Only the first match is switched to,
            // and zero matches do nothing. Exceptions here are not caught locally and reach
            // ProcessAction's catch.
            var _processes = Process.GetProcessesByName(processName);
            Logger.Debug($"BringWindowToFront Process[{_processes.Length}]: {processName}");

            if (_processes.Length > 0)
            {
                Logger.Debug("SwitchToThisWindow ProcessName: "+_processes[0].ProcessName);
                SwitchToThisWindow(_processes[0].MainWindowHandle, true);
            }
        }
        /// <summary>
        /// Get the metered connection status of the system
        /// </summary>
        /// <returns></returns>
        private static bool IsSystemInMeteredConnection()
        {
            try
            {
                Logger.Info("Executing IsSystemisNotInMeteredConnection");
                // GetInternetConnectionProfile returns null when there is no internet profile, so
                // this line then throws and the catch below applies.
                ConnectionCost cost = NetworkInformation.GetInternetConnectionProfile().GetConnectionCost();
                // Unknown and Unrestricted count as not metered; Fixed and Variable fall through
                // to return true.
                if (cost.NetworkCostType == NetworkCostTypeSDK.Unknown || cost.NetworkCostType == NetworkCostTypeSDK.Unrestricted)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error occurred while determining  if there is a metered network connection : " + ex.Message);          
            }
            // Reached for metered cost types and also after any exception, so a failed lookup
            // reports True.
            return true;
        }
    }
}
