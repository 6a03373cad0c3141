// Stand-in for Unity's UnityEngine.iOS.Device: not an iOS device, so its facts are empty values.
namespace UnityEngine.iOS
{
    public enum DeviceGeneration
    {
        Unknown = 0
    }

    public static class Device
    {
        public static string advertisingIdentifier
        {
            get { return string.Empty; }
        }

        public static DeviceGeneration generation
        {
            get { return DeviceGeneration.Unknown; }
        }

        public static string systemVersion
        {
            get { return string.Empty; }
        }
    }
}
