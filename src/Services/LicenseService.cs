using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Akuru.Models;

namespace Akuru.Services;

/// <summary>
/// The licence, kept in license.json with this machine's id. Only the licence server's yes stores
/// a licence.
/// </summary>
public class LicenseService
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };
    private readonly SettingsService _settings;
    private readonly string _path;
    private readonly LicenseFile _license;

    public LicenseService(SettingsService settings)
    {
        _settings = settings;
        _path = Path.Combine(settings.Folder, "license.json");
        _license = JsonFile.Read(_path, new LicenseFile());
        if (string.IsNullOrEmpty(_license.MachineId))
        {
            _license.MachineId = Guid.NewGuid().ToString("N");
            JsonFile.Write(_path, _license);
        }
    }

    public string MachineId => _license.MachineId;
    public string? Email => _license.Email;
    public string? LicenseType => _license.LicenseType;
    public DateTime? ExpiresAt => _license.ExpiresAt;

    public Task<LicenseResult> ActivateAsync(string email, string password) =>
        AskServerAsync("api/activate", new() { ["email"] = email, ["password"] = password });

    public Task<LicenseResult> StartTrialAsync(string email, string password) =>
        AskServerAsync("api/trial", new() { ["email"] = email, ["password"] = password });

    /// <summary>
    /// The token from the browser sign-in is checked by the licence server like a password.
    /// </summary>
    public Task<LicenseResult> ActivateWithTokenAsync(string token, string email, string licenseType, DateTime? expiresAt) =>
        AskServerAsync("api/token", new()
        {
            ["token"] = token, ["email"] = email, ["license_type"] = licenseType,
            ["expires_at"] = expiresAt?.ToString("yyyy-MM-dd"),
        });

    private async Task<LicenseResult> AskServerAsync(string path, Dictionary<string, string?> values)
    {
        values["machine_id"] = MachineId;
        values["machine_name"] = Environment.MachineName;
        var url = new Uri(new Uri(_settings.Settings.LicenseServerUrl), path);
        using var response = await Http.PostAsJsonAsync(url, values);
        var answer = JsonNode.Parse(await response.Content.ReadAsStringAsync());
        var message = (string?)answer?["message"] ?? response.ReasonPhrase ?? "No answer from the licence server.";
        if (!response.IsSuccessStatusCode || answer?["success"]?.GetValue<bool>() != true)
            return new LicenseResult(false, message);

        _license.Email = (string?)answer["email"] ?? values["email"];
        _license.LicenseType = (string?)answer["license_type"];
        _license.ExpiresAt = DateTime.TryParse((string?)answer["expires_at"], out var expires) ? expires : null;
        JsonFile.Write(_path, _license);
        return new LicenseResult(true, message);
    }

    private class LicenseFile
    {
        public string MachineId { get; set; } = string.Empty;
        public string? Email { get; set; }
        public string? LicenseType { get; set; }
        public DateTime? ExpiresAt { get; set; }
    }
}
