namespace Akuru.Models;

public record LicenseResult(bool Success, string Message);
