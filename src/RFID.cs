/*
 * RFID engine: builds a DLRFID as the device object at run time and reuses ScannerEngine for
 * setup, events and properties.
 */
using System.Windows.Forms;

using velrara.pdc;

namespace velrara.datacapture
{
    public class RFID: ScannerEngine
    {

        #region Init
        protected override void initScannerObject() {
            if (!myDesignMode) {
                scanner = new DLRFID();
            }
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
            return "RFID2005";
        }

        #endregion

        #region Get/Set

        /// <summary>
        /// Named DLScanner but typed DLRFID; the direct cast returns null in design mode, when
        /// scanner is null.
        /// </summary>
        public DLRFID DLScanner
        {
            get{
                return (DLRFID)scanner;
            }
        }
        #endregion
    }
}
