/*
 * Text box that fills itself with barcode text when the attached ScannerEngine reports a good
 * read, then optionally moves focus to another control and clears that control.
 */
using System.Windows.Forms;


namespace velrara.datacapture
{
    public class DLTextBox : System.Windows.Forms.TextBox
    {
        #region fields
        private ScannerEngine scanengine;
        private Control nextcontrolfocus;
        bool autoemptynextfocusedcontrol = false;

        /// <summary>
        /// Kept in a field so the same delegate instance is used both to subscribe and to
        /// unsubscribe in ScanEngine.
        /// </summary>
        ScannerEngine.LaserEventHandler goodreadhandler;
        #endregion

        #region constructor
        public DLTextBox()
        {
            goodreadhandler = new ScannerEngine.LaserEventHandler(scanengine_LaserEvent);
        }
        #endregion

        #region Properties


        public ScannerEngine ScanEngine
        {
            get
            {
                return scanengine;
            }
            // Unhooks from the previous engine before hooking the new one, so only the current
            // engine writes into this box; setting null just detaches.
            set
            {
                if (scanengine != null)
                {
                    scanengine.GoodReadEvent -= goodreadhandler;
                }
                scanengine = value;
                if (value != null)
                {
                    scanengine.GoodReadEvent += goodreadhandler;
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
                return autoemptynextfocusedcontrol;
            }
            set
            {
                autoemptynextfocusedcontrol = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs on each GoodReadEvent. The control that gets emptied is NextControlFocus, not this
        /// box, and only when AutoEmptyNextControl is true; without a NextControlFocus neither the
        /// focus change nor the clearing happens.
        /// </summary>
        void scanengine_LaserEvent(ScannerEngine sender)
        {
            Text = sender.BarcodeDataAsText;            
            if (nextcontrolfocus != null)
            {
                nextcontrolfocus.Focus();
                if (autoemptynextfocusedcontrol == true)
                {
                    nextcontrolfocus.Text = "";
                }
            }
        }
        #endregion
    }
}
