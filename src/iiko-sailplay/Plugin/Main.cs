/*
 * Entry point that iiko loads as a front plugin. The constructor configures a global Serilog
 * logger that writes to an HTTP endpoint, Sentry and the iiko log, then initializes ViewSession
 * and starts SailPlayPlugin.Plugin, handing it a shared stack of subscriptions. Dispose tears down
 * in reverse: it stops the plugin, disposes the subscriptions last-pushed first, shuts down
 * ViewSession and flushes Serilog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Serilog.Sinks.Http;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Handed to SailPlayPlugin.Plugin.Run; Dispose pops and disposes whatever it holds.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            // A failure here is only logged, so the plugin object is still constructed, but later
            // steps are skipped; for example, if logger setup throws, Run never executes.
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                SailPlayPlugin.Plugin.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
            }
            catch (Exception e)
            {
                // Logged through iiko's own log, which does not depend on the Serilog setup that
                // may have failed.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            // Runs after InitializeLogger, so Serilog.Log.Logger is already assigned.
            SailPlayPlugin.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Every event gets the four project properties and goes to all three sinks. The HTTP
            // sink sends batches of up to 1000 events, and a null queueLimitBytes leaves its
            // buffer unbounded.
            Serilog.Log.Logger = new Serilog.LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)

                .WriteTo.Http(
                    requestUri: Consts.ElkUrl,
                    queueLimitBytes: null,
                    logEventsInBatchLimit: 1000)

                .WriteTo.Sentry(options =>
                {
                    options.Dsn = Consts.SentryDsn;
                    options.SendDefaultPii = true;
                    options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    // Information-level events become breadcrumbs, and only Warning and above are
                    // sent as Sentry events, each carrying up to 100 earlier breadcrumbs.
                    options.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    options.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    options.MaxBreadcrumbs = 100;
                    options.Environment = Consts.ReleaseType;
                    options.Release = Consts.ReleaseVersion;

                    options.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    options.DefaultTags.Add("SourceName", Consts.SourceName);
                    options.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    options.DefaultTags.Add("ReleaseType", Consts.ReleaseType);

                    AddIikoTags(options);
                })

                .WriteTo.IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// Adds the host terminal and restaurant to the default Sentry tags. The terminal id is
        /// converted to a string because tag values are text.
        /// </summary>
        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions options)
        {
            var hostTerminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", hostTerminal.Id.ToString());
            options.DefaultTags.Add("TerminalName", hostTerminal.Name);

            var hostRestaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", hostRestaurant.Name);
            options.DefaultTags.Add("DepartmentCode", hostRestaurant.DepartmentCode);
        }

        public void Dispose()
        {
            // InvalidComObjectException is swallowed silently here and in the loop below. Other
            // errors are logged, and teardown continues.
            try
            {
                SailPlayPlugin.Plugin.Stop();
            }
            catch (InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
            
            // The stack is drained even when a Dispose throws, because each Pop happens before its
            // Dispose call.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }
            
            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Serilog is closed after teardown, so the final message goes to iiko's log directly.
            Serilog.Log.CloseAndFlush();
            PluginContext.Log.Info(@"Plugin stopped.");
        }
    }
}
