/*
 * Laser scanner engine: builds a DLScanner at run time and otherwise relies on ScannerEngine for
 * setup, events and properties.
 */
using System.Windows.Forms;

using velrara.pdc;


namespace velrara.datacapture
{
    public class Laser: ScannerEngine
    {

        #region Init
        protected override void initScannerObject() {
            if (!myDesignMode) {
                scanner = new DLScanner();
            }
        }
        #endregion


        #region Utilities

        /// <summary>
        /// Only the scan timeout is listed as hidden; ScanTimeout sets it directly.
        /// </summary>
        protected override int[] getHiddenItems()
        {
            int[] toHide = new int[1];
            toHide[0] = (int)SCAN_Parameters.SCAN_PARAM_TIMEOUT;
            return toHide;
        }

        protected override string getScannerType() {
            return "SE1200";
        }

        #endregion

        #region Get/Set

        /// <summary>
        /// The device object as DLScanner, null in design mode.
        /// </summary>
        public DLScanner DLScanner
        {
            get{
                return scanner as DLScanner;
            }
        }
        #endregion
    }
}
