// Stand-in of the terminal's scanner SDK (a device, not rebuilt here): the device's parameters.
using System;
using System.Collections.Generic;

namespace velrara.pdc
{
    public static class SCAN_Parameters
    {
        public const uint SCAN_PARAM_TIMEOUT = 1;
        public const uint SCAN_PARAM_SOFT_TRIGGER = 2;
        public const uint SCAN_PARAM_SCAN_ALWAYS_ENABLED = 3;
    }

    public static class IMAGER_Parameters
    {
        public const uint IMAGER_PARAM_AIM_MODE = 100;
        public const uint IMAGER_PARAM_BARCODELIB_ENABLE = 101;
        /// <summary>A value of IMAGER_PARAM_AIM_MODE, not a parameter id.</summary>
        public const uint IMAGER_PARAM_AIM_AUTOCAPTURE = 2;
    }

    public class DLScannerSetupException : Exception
    {
        public DLScannerSetupException(string message) : base(message) { }
    }

    /// <summary>
    /// One parameter table for the whole device: every DLScannerSetup sees the same values,
    /// starting at the device's defaults.
    /// </summary>
    public class DLScannerSetup
    {
        private static readonly Dictionary<uint, uint> numbers = new Dictionary<uint, uint> {
            { SCAN_Parameters.SCAN_PARAM_TIMEOUT, 2500 },
            { SCAN_Parameters.SCAN_PARAM_SOFT_TRIGGER, 1 },
            { SCAN_Parameters.SCAN_PARAM_SCAN_ALWAYS_ENABLED, 0 },
            { IMAGER_Parameters.IMAGER_PARAM_AIM_MODE, 0 },
            { IMAGER_Parameters.IMAGER_PARAM_BARCODELIB_ENABLE, 1 },
        };
        // The device's one string parameter, id 200: the label prefix.
        private static readonly Dictionary<uint, string> strings = new Dictionary<uint, string> { { 200, "" } };

        public uint getParameter(uint id)
        {
            lock (numbers) {
                check(numbers.ContainsKey(id), id);
                return numbers[id];
            }
        }

        public void setParameter(uint id, uint value)
        {
            lock (numbers) {
                check(numbers.ContainsKey(id), id);
                numbers[id] = value;
            }
        }

        public void setParameterString(uint id, string value)
        {
            lock (numbers) {
                check(strings.ContainsKey(id), id);
                strings[id] = value;
            }
        }

        private static void check(bool known, uint id)
        {
            if (!known) {
                throw new DLScannerSetupException("Unknown parameter " + id);
            }
        }
    }
}
