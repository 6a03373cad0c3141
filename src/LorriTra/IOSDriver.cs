/*
 * Read-only device and OS information: advertising identifier, locale codes, device generation, OS
 * type and version, a unique device id and OpenURL, all as properties.
 */
namespace LorriTra
{
    public interface IOSDriver
    {
        bool IsAdvertistingIDAppRunPersistant { get; }
        string AdvertisingId { get; }
        string CurrentLocaleCountryCode { get; }
        string CurrentLocaleLanguageCode { get; }
        string CurrentLocale { get; }
        string DeviceGeneration { get; }
        string OSType { get; }
        string OSVersion { get; }
        string UniqueDeviceId { get; }
        string OpenURL { get; }
    }
}
