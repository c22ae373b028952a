/*
 * Holds one service provider, built from the registrations a caller adds. ConfigureServices must
 * run before GetService, and each call replaces the provider.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace Talritra
{
    /// <summary>
    /// The program's one service provider.
    /// </summary>
    public static class ServiceLocator
    {
        private static IServiceProvider provider;

        public static void ConfigureServices(Action<ServiceCollection> configure)
        {
            ServiceCollection services = new ServiceCollection();
            configure(services);
            provider = services.BuildServiceProvider();
        }

        public static T GetService<T>()
        {
            // Throws until ConfigureServices has run; a type with no registration gives its
            // default.
            return provider.GetService<T>();
        }
    }
}
