// Stand-in for Sentry.Serilog, which is not served here: the Sentry sink that EntryPoint calls,
// over the served Sentry SDK.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        /// <summary>
        /// In this stub both levels default to Verbose, so when they are left unset every log event
        /// goes to Sentry as an event; Sentry.Serilog defaults to Information for breadcrumbs and
        /// Error for events.
        /// </summary>
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    public sealed class SentrySink : ILogEventSink, IDisposable
    {
        private static readonly SentryLevel[] Levels =
        {
            SentryLevel.Debug, SentryLevel.Debug, SentryLevel.Info, SentryLevel.Warning, SentryLevel.Error, SentryLevel.Fatal
        };

        private readonly SentrySerilogOptions options;
        private readonly IDisposable sdk;

        public SentrySink(SentrySerilogOptions options, IDisposable sdk)
        {
            this.options = options;
            this.sdk = sdk;
        }

        public void Emit(LogEvent logEvent)
        {
            var level = Levels[(int)logEvent.Level];
            if (logEvent.Level >= options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = logEvent.RenderMessage(), Level = level });
            }
            else if (logEvent.Level >= options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(logEvent.RenderMessage(), level: (BreadcrumbLevel)Enum.Parse(typeof(BreadcrumbLevel), level.ToString()));
            }
        }

        public void Dispose()
        {
            sdk.Dispose();
        }
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration sinkConfiguration, Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return sinkConfiguration.Sink(new SentrySink(options, SentrySdk.Init(options)));
        }
    }
}
