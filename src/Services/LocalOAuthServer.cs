using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Akuru.Services;

public class OAuthResult
{
    public bool Success { get; init; }
    public string Error { get; init; } = string.Empty;
    public string? Token { get; init; }
    public string? Email { get; init; }
    public string? LicenseType { get; init; }
    public DateTime? ExpiresAt { get; init; }
}

/// <summary>
/// Waits on http://127.0.0.1:port/callback for the browser sign-in to come back.
/// </summary>
public class LocalOAuthServer : IDisposable
{
    private static readonly TimeSpan SignInTimeout = TimeSpan.FromMinutes(5);
    private static readonly byte[] DonePage = Encoding.UTF8.GetBytes(
        "<html><body><h3>Akuru</h3><p>Sign-in is done. You can close this window.</p></body></html>");

    private readonly HttpListener _listener = new();

    public LocalOAuthServer(int port)
    {
        _listener.Prefixes.Add($"http://127.0.0.1:{port}/callback/");
    }

    /// <summary>
    /// Opens authUrl in the default browser and returns when /callback is called, or with a
    /// failure when it is not called within a few minutes.
    /// </summary>
    public async Task<OAuthResult> StartAsync(string authUrl)
    {
        _listener.Start();
        Process.Start(new ProcessStartInfo(authUrl) { UseShellExecute = true });

        var callback = _listener.GetContextAsync();
        if (await Task.WhenAny(callback, Task.Delay(SignInTimeout)) != callback)
            return new OAuthResult { Error = "Sign-in timed out. Please try again." };

        var context = await callback;
        var query = context.Request.QueryString;
        context.Response.ContentType = "text/html; charset=utf-8";
        await context.Response.OutputStream.WriteAsync(DonePage);
        context.Response.Close();

        if (query["error"] is { } error)
            return new OAuthResult { Error = error };
        return new OAuthResult
        {
            Success = true,
            Token = query["token"],
            Email = query["email"],
            LicenseType = query["license_type"],
            ExpiresAt = DateTime.TryParse(query["expires_at"], out var expires) ? expires : null,
        };
    }

    public void Dispose() => _listener.Close();
}
