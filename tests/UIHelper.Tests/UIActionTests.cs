using System;
using System.IO;
using Torritix.DordeTor.Client.UIHelper;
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
        private static readonly string LogPath = Path.Combine(AppContext.BaseDirectory, "UIAction.log");

        /// <summary>
        /// Run UIAction.Main and return what it printed and what it added to the log
        /// </summary>
        private static (string Output, string Log) Run(params string[] args)
        {
            long _logStart = File.Exists(LogPath) ? new FileInfo(LogPath).Length : 0;
            TextWriter _console = Console.Out;
            StringWriter _output = new StringWriter();
            Console.SetOut(_output);
            try
            {
                UIAction.Main(args);
            }
            finally
            {
                Console.SetOut(_console);
            }
            using (FileStream _log = File.OpenRead(LogPath))
            {
                _log.Seek(_logStart, SeekOrigin.Begin);
                return (_output.ToString(), new StreamReader(_log).ReadToEnd());
            }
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
            Environment.SetEnvironmentVariable("NETWORK_COST_TYPE", costType);
            try
            {
                Assert.Equal(expected, Run("IsSystemisNotInMeteredConnection").Output);
            }
            finally
            {
                Environment.SetEnvironmentVariable("NETWORK_COST_TYPE", null);
            }
        }
    }
}
