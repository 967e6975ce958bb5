/*
 * Holds the host's operation service, which stays null until Initialize copies it from
 * Resto.Front.Api.
 */
using Resto.Front.Api;

namespace SailPlayPlugin
{
    public static class PluginContext
    {
        public static IOperationService Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
