/*
 * Drives UIAction.Main with each command word and checks what it prints and what it appends to
 * UIAction.log. Run swaps Console.Out for a StringWriter and notes the log's length first, so each
 * result holds only that call's text. Tests that depend on the host set NETWORK_COST_TYPE or PATH
 * and restore them in finally, and parallel runs are off so these process-wide swaps never
 * overlap.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Torritix.DordeTor.Client.SecurityHelper;
using Xunit;

// The tests swap Console.Out and environment variables, so none runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torritix.DordeTor.Client.UIHelper.Tests
{
    /// <summary>
    /// UIActionTests : Each command word through UIAction.Main, as the client passes it
    /// </summary>
    public class UIActionTests
    {
        /// <summary>
        /// Matches the default path LogManager gives a logger for a type named UIAction when no
        /// path is passed.
        /// </summary>
        private static readonly string LogPath = Path.Combine(AppContext.BaseDirectory, "UIAction.log");

        /// <summary>
        /// Run UIAction.Main and return what it printed and what it added to the log
        /// </summary>
        private static (string Output, string Log) Run(params string[] args)
        {
            // Creates the file when missing, so the read below cannot throw before any line is
            // logged.
            File.AppendAllText(LogPath, "");
            // Substring from this length keeps only what the call appended; a 120-character log
            // that grows to 180 yields the last 60.
            int _logStart = File.ReadAllText(LogPath).Length;
            TextWriter _console = Console.Out;
            StringWriter _output = new StringWriter();
            Console.SetOut(_output);
            try
            {
                UIAction.Main(args);
            }
            finally
            {
                // Restored in finally so a throwing Main does not leave later tests writing into
                // this StringWriter.
                Console.SetOut(_console);
            }
            return (_output.ToString(), File.ReadAllText(LogPath).Substring(_logStart));
        }

        [Fact]
        public void NoWordOrUnknownWord_PrintsNothingAndLogsTheError()
        {
            var _none = Run();
            Assert.Equal("", _none.Output);
            Assert.Contains("ERROR UIAction - No arguments passed", _none.Log);

            var _unknown = Run("userNotificationState");
            Assert.Equal("", _unknown.Output);
            Assert.Contains("Invalid operation name in Args userNotificationState", _unknown.Log);
        }

        [Theory]
        [InlineData("Unrestricted", "False")]
        [InlineData("Fixed", "True")]
        [InlineData("NoSuchCost", "True")]
        public void IsSystemisNotInMeteredConnection_PrintsBareAnswer(string costType, string expected)
        {
            // GetConnectionCost reads this; NoSuchCost names no NetworkCostType, so Enum.Parse
            // throws there, and that case expects True.
            Environment.SetEnvironmentVariable("NETWORK_COST_TYPE", costType);
            try
            {
                // Comparing the whole output means the answer is printed with no newline.
                Assert.Equal(expected, Run("IsSystemisNotInMeteredConnection").Output);
            }
            finally
            {
                Environment.SetEnvironmentVariable("NETWORK_COST_TYPE", null);
            }
        }

        [Fact]
        public void UserNotificationState_PrintsStateNameLine()
        {
            string _output = Run("UserNotificationState").Output;
            Assert.EndsWith(Environment.NewLine, _output);
            Assert.True(Enum.IsDefined(typeof(QueryUserNotificationState), _output.TrimEnd()), _output);
        }

        [Fact]
        public void CheckIdleTime_PrintsMilliseconds()
        {
            string _output = Run("CheckIdleTime").Output;
            // uint.TryParse allows trailing whitespace by default, so this passes with or without
            // a newline.
            Assert.True(uint.TryParse(_output, out _), _output);
        }

        [Fact]
        public void OpenFile_HandsOnlyUrlsAndPdfsToTheHandler()
        {
            string _folder = Directory.CreateTempSubdirectory().FullName;
            string _record = Path.Combine(_folder, "opened");
            string _handler = Path.Combine(_folder, "xdg-open");
            // A script named xdg-open appends its first argument to the record file; putting its
            // folder first on PATH makes it the handler found.
            File.WriteAllText(_handler, $"#!/bin/sh\necho \"$1\" >> '{_record}'\n");
            File.SetUnixFileMode(_handler, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            string _path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", _folder + ":" + _path);
            try
            {
                var _missing = Run("OpenFile");
                Assert.Equal("", _missing.Output);
                Assert.Contains("ERROR UIAction - Error occurred while processing action", _missing.Log);

                Run("OpenFile", "notes.txt");
                Run("OpenFile", "report.PDF");
                string _log = Run("OpenFile", "https://example.com/guide").Log + Run("OpenFile", "/tmp/guide.pdf").Log;
                Assert.DoesNotContain("ERROR", _log);
                // The handler runs as a separate process, so poll up to 100 times at 100 ms for
                // both lines.
                for (int i = 0; i < 100 && (!File.Exists(_record) || File.ReadAllLines(_record).Length < 2); i++)
                {
                    Thread.Sleep(100);
                }
                string[] _opened = File.ReadAllLines(_record);
                // Handlers may finish in either order; ordinal order puts '/' before 'h'.
                Array.Sort(_opened, StringComparer.Ordinal);
                // notes.txt and report.PDF must never reach the handler.
                Assert.Equal(new[] { "/tmp/guide.pdf", "https://example.com/guide" }, _opened);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", _path);
            }
        }

        [Fact]
        public void BringWindowToFront_SwitchesToTheNamedProcess()
        {
            // The test host's own name, so a process by that name is surely running.
            string _name = Process.GetCurrentProcess().ProcessName;
            string _log = Run("BringWindowToFront", _name).Log;
            Assert.Contains("SwitchToThisWindow ProcessName: " + _name, _log);
            Assert.DoesNotContain("ERROR", _log);
        }
    }
}
