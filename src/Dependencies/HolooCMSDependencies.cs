/*
 * Registers the HoloocMS client with dependency injection. The caller's configure delegate fills a
 * fresh options object, which is validated and copied before being stored as a singleton. A single
 * typed HttpClient-backed service is then exposed under four narrower interfaces, each of which
 * resolves IHolooCMSService through its own registration.
 */
using Microsoft.Extensions.DependencyInjection;
using Store.BB.HolooCMS.Configuration;
using Store.BB.HolooCMS.Services;

namespace Store.BB.HolooCMS.Dependencies;

/// <summary>Dependency-injection registration for HoloocMS.</summary>
public static class HolooCMSDependencies
{
    extension(IServiceCollection services)
    {
        public IServiceCollection AddHolooCMS(Action<HolooCMSOptions> configure)
        {
            ArgumentNullException.ThrowIfNull(services);
            ArgumentNullException.ThrowIfNull(configure);

            var userOptions = new HolooCMSOptions();
            configure(userOptions);
            var validatedOptions = HolooCMSOptionsValidator.ValidateAndClone(userOptions);

            services.AddSingleton(validatedOptions);

            services
                .AddHttpClient<IHolooCMSService, HolooCMSService>(client =>
                {
                    // The HttpClient's own timeout is disabled, so the client itself never cancels
                    // a call because time has elapsed.
                    client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                });

            services.AddTransient<IHolooCMSReferenceService>(serviceProvider =>
                serviceProvider.GetRequiredService<IHolooCMSService>());

            services.AddTransient<IHolooCMSSalesService>(serviceProvider =>
                serviceProvider.GetRequiredService<IHolooCMSService>());

            services.AddTransient<IHolooCMSCatalogService>(serviceProvider =>
                serviceProvider.GetRequiredService<IHolooCMSService>());

            services.AddTransient<IHolooCMSPaymentService>(serviceProvider =>
                serviceProvider.GetRequiredService<IHolooCMSService>());

            return services;
        }
    }
}
