// Stand-in for Unity's SystemInfo: values of this machine; there is no graphics device.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }

        public static int processorCount { get { return Environment.ProcessorCount; } }

        // In megabytes.
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + RuntimeInformation.OSDescription; } }

        /// <summary>
        /// Built from the machine and user names; Unity returns a hardware-derived hash.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }

        public static int graphicsMemorySize { get { return 0; } }

        public static string graphicsDeviceName { get { return "Null Device"; } }

        public static string graphicsDeviceVendor { get { return ""; } }

        public static int graphicsDeviceID { get { return 0; } }

        public static int graphicsDeviceVendorID { get { return 0; } }

        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }

        public static int graphicsShaderLevel { get { return 0; } }

        public static bool supportsShadows { get { return false; } }

        public static bool supportsRenderTextures { get { return false; } }

        public static bool supportsImageEffects { get { return false; } }
    }
}
