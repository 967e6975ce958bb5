/*
 * Checks EntryPoint's start and stop messages and how the iiko Serilog sink routes levels, with
 * the test class itself acting as the host's log, operation service, terminal and restaurant. The
 * constructor puts the instance into PluginContext before any test body runs. Each ILog method
 * appends a level-prefixed line to one list, and the asserts read that list back in order.
 */
using System;
using System.Collections.Generic;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    // Does iikoFront's part behind the licence check: the host's log, terminal and restaurant.
    public class EntryPointTests : ILog, IOperationService, ITerminal, IRestaurant
    {
        private readonly List<string> log = new List<string>();
        /// <summary>
        /// Set before EntryPoint is created, this makes GetHostTerminal return null, so the start
        /// fails.
        /// </summary>
        private bool noTerminal;

        public EntryPointTests()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        public Guid Id => Guid.Empty;
        public string Name => "Till 1";
        public string DepartmentCode => "D1";
        ITerminal IOperationService.GetHostTerminal() => noTerminal ? null : this;
        IRestaurant IOperationService.GetHostRestaurant() => this;
        void ILog.Info(string message) => log.Add("Info " + message);
        void ILog.Warn(string message) => log.Add("Warn " + message);
        void ILog.Error(string message) => log.Add("Error " + message);
        void ILog.Error(string message, Exception exception) => log.Add("Error " + message + " " + exception.GetType().Name);

        [Fact]
        public void StartsAndStops()
        {
            new EntryPoint().Dispose();

            // One start line, then the two stop lines, with SailPlay's before the plug-in's.
            Assert.Equal(3, log.Count);
            foreach (var part in new[] { "Info SailPlay", Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion, Name })
            {
                Assert.Contains(part, log[0]);
            }
            Assert.Equal("Info SailPlay plug-in stopped", log[1]);
            Assert.Equal("Info Plugin stopped.", log[2]);
        }

        [Fact]
        public void StartWithoutTerminalLogsTheError()
        {
            noTerminal = true;

            new EntryPoint();

            // Assert.Single also requires that the failed start logs nothing besides the error.
            Assert.EndsWith("NullReferenceException", Assert.Single(log));
            Assert.StartsWith("Error ", log[0]);
        }

        [Fact]
        public void IikoSinkWritesEachLevelToItsMethod()
        {
            var logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.IikoSink().CreateLogger();

            logger.Error(new InvalidOperationException(), "a");
            logger.Error("b");
            logger.Information("c");
            logger.Warning("d");
            logger.Debug("e");

            // An error with an exception goes through the two-argument Error and adds the
            // exception's type name, Information goes to Info, and Debug also ends up in Warn,
            // since ILog has no debug method.
            Assert.Equal(new[] { "Error a InvalidOperationException", "Error b", "Info c", "Warn d", "Warn e" }, log);
        }
    }
}
