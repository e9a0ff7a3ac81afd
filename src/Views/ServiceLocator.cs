/*
 * Static shortcut to App.Services, usable only after OnStartup has assigned it.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Akuru.Views;

public static class ServiceLocator
{
    public static T GetRequiredService<T>() => App.Services.GetRequiredService<T>();
}
