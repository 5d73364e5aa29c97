// Stands in for UnityEngine.SystemInfo: this machine's processor, memory, system and names, with a null graphics device.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return ProcLine("/proc/cpuinfo", "model name") ?? RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		/// <summary>
		/// Gives the machine name, where Unity gives the hardware model.
		/// </summary>
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier
		{
			get
			{
				foreach (string f in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
					if (File.Exists(f))
						return File.ReadAllText(f).Trim();
				return Environment.MachineName;
			}
		}

		/// <summary>
		/// These values are fixed, whatever the machine's graphics hardware, unlike Unity, which
		/// reports the real device.
		/// </summary>
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return "Unity Technologies"; } }
		public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static bool supportsImageEffects { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsVertexPrograms { get { return false; } }

		static string ProcLine(string file, string key)
		{
			if (!File.Exists(file))
				return null;
			foreach (string l in File.ReadAllLines(file))
				if (l.StartsWith(key))
					return l.Substring(l.IndexOf(':') + 1).Trim();
			return null;
		}
	}
}
