/*
 * Tests licence activation against a StandIn server, and browser sign-in through a
 * LocalOAuthServer on a free port for both the success and the error case.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Akuru.Services;
using Xunit;

namespace Akuru.Tests;

public class LicenseTests
{
    [Fact]
    public async Task RefusedActivationGivesServerMessageAndStoresNothing()
    {
        using var standIn = new StandIn();
        using var folder = new TempFolder();
        var settings = folder.Settings();
        settings.Settings.LicenseServerUrl = standIn.Url;
        var license = new LicenseService(settings);

        // The StandIn server refuses every POST under /api/ with status 403 and its Refusal
        // message.
        var result = await license.ActivateAsync("user@example.com", "secret");

        Assert.False(result.Success);
        Assert.Equal(StandIns.StandInServer.Refusal, result.Message);
        // A second service built on the same settings shows what was stored. There is no licence
        // type and no email, but the machine id stays the same.
        var reloaded = new LicenseService(settings);
        Assert.Null(reloaded.LicenseType);
        Assert.Null(reloaded.Email);
        Assert.Equal(license.MachineId, reloaded.MachineId);
    }

    [Fact]
    public async Task BrowserSignInCallsBack()
    {
        // This goes five folders up from the test output to the repository's stubs folder and puts
        // it first on PATH. The change lasts for the rest of the test process.
        var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs"));
        Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

        var success = await SignInAsync();
        Assert.True(success.Success);
        Assert.False(string.IsNullOrEmpty(success.Token));
        Assert.Equal("user@example.com", success.Email);
        Assert.Equal("trial", success.LicenseType);

        // With this variable set, the same sign-in must fail and report the variable's value as
        // its error.
        Environment.SetEnvironmentVariable("AKURU_SIGNIN_ERROR", "access_denied");
        try
        {
            var failure = await SignInAsync();
            Assert.False(failure.Success);
            Assert.Equal("access_denied", failure.Error);
        }
        finally
        {
            // Clearing the variable in finally keeps a failed assert from leaving it set for other
            // tests.
            Environment.SetEnvironmentVariable("AKURU_SIGNIN_ERROR", null);
        }
    }

    private static async Task<OAuthResult> SignInAsync()
    {
        var port = StandIn.FreePort();
        using var server = new LocalOAuthServer(port);
        var callback = Uri.EscapeDataString($"http://127.0.0.1:{port}/callback");
        return await server.StartAsync($"https://licensing.example/app-oauth.php?start&callback={callback}");
    }
}
