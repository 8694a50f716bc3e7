// Stand-in of the terminal's scanner SDK (a device, not rebuilt here): its own two controls that
// play the world outside the device, for tests and the example; the library never calls them.
using System;
using System.Reflection;

namespace velrara.pdc
{
    public static class Terminal
    {
        private static string frontData;
        private static BARCODE_Identifier frontType;

        /// <summary>
        /// Makes this process report Windows CE (true) or its own platform again (false). Under
        /// Mono, Environment keeps the value in its private static field "os". Load Windows Forms,
        /// show forms and draw some text before switching on.
        /// </summary>
        public static void RunAsDevice(bool on)
        {
            typeof(Environment).GetField("os", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, on ? new OperatingSystem(PlatformID.WinCE, new Version(5, 0)) : null);
        }

        /// <summary>Puts a barcode or tag in front of the reader; the next read takes it.</summary>
        public static void PutInFrontOfReader(string data, BARCODE_Identifier type)
        {
            lock (typeof(Terminal)) {
                frontData = data;
                frontType = type;
            }
        }

        internal static bool takeFromFront(out string data, out BARCODE_Identifier type)
        {
            lock (typeof(Terminal)) {
                data = frontData;
                type = frontType;
                frontData = null;
                return data != null;
            }
        }
    }
}
