namespace Akuru.Models;

public class AppSettings
{
    public bool IsEnabled { get; set; }
    public bool ShowWelcomeOnStartup { get; set; } = true;
    public string LicenseServerUrl { get; set; } = "https://licensing.example/";

    /// <summary>
    /// Akuru Online, which serves the dictionary words and the update and notice document.
    /// </summary>
    public string OnlineUrl { get; set; } = "https://akuru.example/";
}
