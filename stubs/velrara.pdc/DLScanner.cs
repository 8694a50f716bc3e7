// Stand-in of the terminal's scanner SDK (a device, not rebuilt here): the readers.
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Threading;
using Control = System.Windows.Forms.Control;

namespace velrara.pdc
{
    public enum DLScannerEvent { DLSCANNER_EVENT_START, DLSCANNER_EVENT_STOP, DLSCANNER_EVENT_GOOD_READ, DLSCANNER_EVENT_TIMEOUT }

    public delegate void DLScannerListener(DLScannerEvent scannerEvent, DLScanner sender);

    public enum BARCODE_Identifier { EAN13, EAN8, UPCA, CODE39, CODE128, QRCODE, DATAMATRIX }

    /// <summary>
    /// A reader: with it initialised and enabled, a trigger press reads what is in front of it
    /// (see Terminal), or times out after SCAN_PARAM_TIMEOUT ms while the trigger is held.
    /// </summary>
    public class DLScanner
    {
        // Indexed by BARCODE_Identifier.
        private static readonly string[] aimIdentifiers = { "]E0", "]E4", "]E0", "]A0", "]C0", "]Q1", "]d1" };
        private static readonly string[] typeTexts = { "EAN-13", "EAN-8", "UPC-A", "Code 39", "Code 128", "QR Code", "Data Matrix" };

        public event DLScannerListener Listeners;

        private bool initialised = true;
        private bool enabled = false;
        private bool scanning = false;
        private Timer timeout;
        private string lastData;
        private BARCODE_Identifier lastType;

        public bool init() { initialised = true; return true; }
        public void deinit() { initialised = false; }
        public void scanEnable() { enabled = true; }
        public void scanDisable() { enabled = false; }
        public bool isScanEnabled() { return enabled; }

        public void pressSoftTrigger()
        {
            lock (this) {
                if (!initialised || !enabled || scanning) {
                    return;
                }
                scanning = true;
            }
            notify(DLScannerEvent.DLSCANNER_EVENT_START);
            capture();
            string data;
            BARCODE_Identifier type;
            if (Terminal.takeFromFront(out data, out type)) {
                lastData = data;
                lastType = type;
                finish(DLScannerEvent.DLSCANNER_EVENT_GOOD_READ);
                return;
            }
            lock (this) {
                if (scanning) {
                    int ms = (int)new DLScannerSetup().getParameter(SCAN_Parameters.SCAN_PARAM_TIMEOUT);
                    timeout = new Timer(state => finish(DLScannerEvent.DLSCANNER_EVENT_TIMEOUT), null, ms, Timeout.Infinite);
                }
            }
        }

        public void releaseSoftTrigger()
        {
            finish(null);
        }

        /// <summary>Ends a running scan: the given event, if any, then STOP.</summary>
        private void finish(DLScannerEvent? first)
        {
            lock (this) {
                if (!scanning) {
                    return;
                }
                scanning = false;
                if (timeout != null) {
                    timeout.Dispose();
                    timeout = null;
                }
            }
            if (first != null) {
                notify(first.Value);
            }
            notify(DLScannerEvent.DLSCANNER_EVENT_STOP);
        }

        private void notify(DLScannerEvent e)
        {
            DLScannerListener listeners = Listeners;
            if (listeners != null) {
                listeners(e, this);
            }
        }

        /// <summary>Called at each trigger press that starts a scan.</summary>
        protected virtual void capture() { }

        public string BarcodeDataAsText { get { return lastData; } }

        public byte[] BarcodeDataAsByteArray { get { return lastData == null ? null : Encoding.UTF8.GetBytes(lastData); } }

        public BARCODE_Identifier BarcodeTypeAsIdentifier { get { return lastType; } }

        public string BarcodeTypeAsAIMIdentifier { get { return lastData == null ? null : aimIdentifiers[(int)lastType]; } }

        public string BarcodeTypeAsText { get { return lastData == null ? null : typeTexts[(int)lastType]; } }
    }

    /// <summary>An imager: each trigger press also captures a frame, a blank placeholder picture.</summary>
    public class DLIMAGER : DLScanner
    {
        public enum FileFormat { BMP, JPG }

        private Bitmap lastFrame;

        public FileFormat LastImageFormat { get; set; }

        public string LastImage { get; set; }

        public Control CaptureWindow { get; set; }

        protected override void capture()
        {
            lastFrame = new Bitmap(320, 240);
        }

        public void SaveLastImage()
        {
            if (lastFrame == null) {
                throw new System.InvalidOperationException("No image captured yet");
            }
            lastFrame.Save(LastImage, LastImageFormat == FileFormat.JPG ? ImageFormat.Jpeg : ImageFormat.Bmp);
        }
    }

    /// <summary>An RFID reader: a tag in front of it is read like a barcode.</summary>
    public class DLRFID : DLScanner
    {
    }
}
