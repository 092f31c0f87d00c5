// Stand-in for Unity's UnityEngine.Screen and UnityEngine.SystemInfo: called members only, plain
// values a test or the start may set (default screen 1024x768 at 160 dpi, no gyroscope).
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static float dpi { get; set; } = 160f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope { get; set; } = false;
		/// <summary>In megabytes.</summary>
		public static int systemMemorySize { get; set; } = 2048;
		public static string deviceName { get; set; } = Environment.MachineName;
		public static string deviceModel { get; set; } = RuntimeInformation.OSArchitecture.ToString();
		public static string operatingSystem { get; set; } = RuntimeInformation.OSDescription;
		/// <summary>Stable for a machine: a hash of its name.</summary>
		public static string deviceUniqueIdentifier { get; set; } =
			Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}
}
