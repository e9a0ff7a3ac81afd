using System;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Serilog;

namespace Akuru.Services;

/// <summary>
/// Asks Akuru Online for a newer version and for notices; TrayIconService shows each as a balloon.
/// </summary>
public class NotificationService
{
    private static readonly Version CurrentVersion = new(1, 0);
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };
    private readonly SettingsService _settings;

    public NotificationService(SettingsService settings)
    {
        _settings = settings;
    }

    /// <summary>
    /// Raised with a title and a text for a newer version and for each notice.
    /// </summary>
    public event Action<string, string>? NoticeReceived;

    /// <summary>
    /// A failure (no server, a bad document) is logged, never thrown.
    /// </summary>
    public async Task CheckForUpdatesAndNotificationsAsync()
    {
        try
        {
            var url = new Uri(new Uri(_settings.Settings.OnlineUrl), "updates.json");
            var document = JsonNode.Parse(await Http.GetStringAsync(url))!;
            if (Version.TryParse((string?)document["latest_version"], out var latest) && latest > CurrentVersion)
                NoticeReceived?.Invoke("Update available",
                    $"Akuru {latest} is available: {(string?)document["download_url"]}");

            foreach (var notice in document["notices"]?.AsArray() ?? [])
                NoticeReceived?.Invoke((string?)notice?["title"] ?? "Akuru", (string?)notice?["message"] ?? "");
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "Update and notification check failed");
        }
    }
}
