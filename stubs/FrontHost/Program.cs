// The start, doing iikoFront's part: it starts a plug-in only when the licence server grants the module
// that the plug-in declares. That server can't be had here; its stand-in always refuses.
using System;
using System.Reflection;
using Resto.Front.Api.Attributes;

var moduleId = typeof(Plugin.EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
Console.WriteLine($"Licence for module {moduleId} refused: {typeof(Plugin.EntryPoint)} is not started.");
return 1;
