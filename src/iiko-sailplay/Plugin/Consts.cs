/*
 * Constants shared across the plugin: the license module id read by the entry point's attribute,
 * the logging endpoints, and the project and release labels attached to log events.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 61040018;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/15";
        public const string ElkUrl = "https://logs.elk.example";
        public const string ReleaseVersion = "5.3.2.1";
        public const string ReleaseType = "market";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "SailPlayPlugin";
    }
}
