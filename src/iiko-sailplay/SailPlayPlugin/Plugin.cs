/*
 * Logs the plug-in's start and stop through Serilog's static Log. The start message carries the
 * project, release type, version and host terminal name, which Run reads through PluginContext, so
 * PluginContext.Initialize has to run before Run.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlayPlugin
{
    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            // If the host returns no terminal, reading .Name here throws a NullReferenceException.
            Log.Information(
                "SailPlay plug-in {ProjectName} {ReleaseType} {ReleaseVersion} started on terminal {TerminalName}",
                projectName, releaseType, releaseVersion, PluginContext.Operations.GetHostTerminal().Name);
        }

        public static void Stop()
        {
            Log.Information("SailPlay plug-in stopped");
        }
    }
}
