using System.Windows.Forms;


namespace velrara.datacapture
{
    /// <summary>
    /// Text box that fills itself with each good read from the attached engine and can then move
    /// focus on.
    /// </summary>
    public class DLTextBox : System.Windows.Forms.TextBox
    {
        #region fields
        private ScannerEngine scanengine;
        private Control nextcontrolfocus;
        bool autoemptynetfocusedcontrol = false;

        ScannerEngine.LaserEventHandler lea;
        #endregion

        #region constructor
        public DLTextBox()
        {
            lea = new ScannerEngine.LaserEventHandler(scanengine_LaserEvent);
        }
        #endregion

        #region Properties


        public ScannerEngine ScanEngine
        {
            get
            {
                return scanengine;
            }
            set
            {
                // Unhooks from the previous engine first so reads from it no longer reach this
                // box.
                if (scanengine != null)
                {
                    scanengine.GoodReadEvent -= lea;
                }
                scanengine = value;
                if (value != null)
                {
                    scanengine.GoodReadEvent += lea;
                }
            }
        }

        public Control NextControlFocus
        {
            get
            {
                return nextcontrolfocus;
            }
            set
            {
                nextcontrolfocus = value;
            }
        }

        public bool AutoEmptyNextControl
        {
            get
            {
                return autoemptynetfocusedcontrol;
            }
            set
            {
                autoemptynetfocusedcontrol = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs on the engine's notification; the text is set before focus moves, and the next
        /// control is cleared only after it gains focus.
        /// </summary>
        void scanengine_LaserEvent(ScannerEngine sender)
        {
            Text = sender.BarcodeDataAsText;            
            if (nextcontrolfocus != null)
            {
                nextcontrolfocus.Focus();
                if (autoemptynetfocusedcontrol == true)
                {
                    nextcontrolfocus.Text = "";
                }
            }
        }
        #endregion
    }
}
