/*
 * Engine registered under the REDIRECTOR type that drives a plain DLScanner device object.
 */
using System.Windows.Forms;

using velrara.pdc;

namespace velrara.datacapture
{
    public class Redirector: ScannerEngine
    {

        #region Init
        /// <summary>
        /// init returns before calling this when myDesignMode is true, so the object is only
        /// created on the device.
        /// </summary>
        protected override void initScannerObject() {
                 scanner = new DLScanner();
        }
        #endregion


        #region Utilities

        protected override int[] getHiddenItems()
        {
            int[] toHide = new int[1];
            toHide[0] = (int)SCAN_Parameters.SCAN_PARAM_TIMEOUT;
            return toHide;
        }

        protected override string getScannerType() {
            return "REDIRECTOR";
        }


        #endregion

    }
}
