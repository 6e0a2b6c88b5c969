// Stands in for Syncfusion's licensing package, which the registry does not serve. It keeps the
// key it is given and validates nothing; nothing here reports the app as licensed.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    private static string licenseKey;

    public static void RegisterLicense(string key) => licenseKey = key;
}
