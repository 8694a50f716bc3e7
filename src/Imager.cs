/*
 * Imager engine: creates a DLIMAGER device object and exposes its aim mode, barcode decoding
 * switch, image file format, capture window and last-image saving. The settable properties call
 * init and then, at run time, write to scannerSetup or the DLIMAGER object, while in design mode
 * they only keep the value in a private field so the getters can return it.
 */
using System;

using velrara.pdc;
using System.Windows.Forms;

namespace velrara.datacapture
{
    public class Imager: ScannerEngine
    {
        public enum ImageType { BMP, JPEG };

        /// <summary>
        /// Values written to IMAGER_PARAM_BARCODELIB_ENABLE; when reading, anything other than the
        /// enable value counts as disabled.
        /// </summary>
        private const uint DECODING_ENABLE_VALUE = 1;
        private const uint DECODING_DISABLE_VALUE = 0;

        /// <summary>
        /// Design-time copies of the settings, returned by the getters when myDesignMode is true.
        /// </summary>
        private bool aim_autocapture = false;
        private bool enable_decoding = false;


        private ImageType imgType = ImageType.BMP;

        // windows form control
        private Control control = null;

        #region Init
        protected override void initScannerObject() 
        {
            if (!myDesignMode) {
                // creo un DLIMAGER object.
                scanner = new DLIMAGER();
            }
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Parameter ids this engine lists as hidden: scan timeout, aim mode and barcode library
        /// enable, which are the ones ScanTimeout, AutoCapture and Decoding set directly.
        /// </summary>
        protected override int[] getHiddenItems()
        {
            int[] toHide = new int[3];
            toHide[0] = (int)SCAN_Parameters.SCAN_PARAM_TIMEOUT;
            toHide[1] = (int)IMAGER_Parameters.IMAGER_PARAM_AIM_MODE;
            toHide[2] = (int)IMAGER_Parameters.IMAGER_PARAM_BARCODELIB_ENABLE;
            return toHide;
        }

        /// <summary>
        /// Scanner type name handed to the configuration object when the design-time default
        /// Configuration is built.
        /// </summary>
        protected override string getScannerType() {
            return "IMAGER";
        }


        #endregion

        public bool AutoCapture
        {
            get
            {
                init();
                if (myDesignMode == true) {
                    return aim_autocapture;
                }

                // At run time the device decides the answer; any aim mode other than autocapture,
                // not just 0, reads as false.
                uint result = scannerSetup.getParameter(IMAGER_Parameters.IMAGER_PARAM_AIM_MODE);

                if (result == IMAGER_Parameters.IMAGER_PARAM_AIM_AUTOCAPTURE) {
                    return true;
                }

                return false;
            }
            set
            {
                // Turning autocapture off writes 0 to the aim mode rather than restoring an
                // earlier mode.
                init();
                aim_autocapture = value;
                if (myDesignMode == false) {
                    if (aim_autocapture)
                    {
                        scannerSetup.setParameter(IMAGER_Parameters.IMAGER_PARAM_AIM_MODE, IMAGER_Parameters.IMAGER_PARAM_AIM_AUTOCAPTURE);
                    }
                    else
                    {
                        scannerSetup.setParameter(IMAGER_Parameters.IMAGER_PARAM_AIM_MODE, 0);
                    }
                }
            }
        }

        public bool Decoding
        {
            get {
                init();
                if (myDesignMode == true) {
                    return enable_decoding;
                }
                uint result = scannerSetup.getParameter(IMAGER_Parameters.IMAGER_PARAM_BARCODELIB_ENABLE);

                if (result != DECODING_ENABLE_VALUE) {
                    return false;
                }else {
                    return true;
                }
            }

            set {
                // The field is updated before init, so the value is kept at design time even
                // though nothing is sent to the device.
                enable_decoding = value;
                init();                
                if (myDesignMode == false) {                        
                    scannerSetup.setParameter(IMAGER_Parameters.IMAGER_PARAM_BARCODELIB_ENABLE,(enable_decoding == true) ? DECODING_ENABLE_VALUE : DECODING_DISABLE_VALUE);
                }
            }
        }

        #region image save
        /// <summary>
        /// Converts the device file format to this class's enum; any format other than BMP or JPG
        /// throws.
        /// </summary>
        private ImageType getImageType(DLIMAGER.FileFormat f){

            switch (f) {
                case DLIMAGER.FileFormat.BMP:
                    return ImageType.BMP;
                case DLIMAGER.FileFormat.JPG:
                    return ImageType.JPEG;
                default:
                    throw new Exception("Unknown file format: " + f);                    
            }
        }

        /// <summary>
        /// Inverse of getImageType, used by the ImgType setter.
        /// </summary>
        private DLIMAGER.FileFormat getFileFormat(ImageType t) {

            switch (t) {
                case ImageType.BMP:
                    return DLIMAGER.FileFormat.BMP;
                case ImageType.JPEG:
                    return DLIMAGER.FileFormat.JPG;

                default:
                    throw new Exception("Unknown image type: " + t);
            }
        }

        //Summary:
        //Gets/sets the File Format used for the saved lastImage.
        public ImageType ImgType {
            get {
                init();
                if (myDesignMode == true) {
                    return imgType;
                }
                // At run time the format is read back from the device object rather than from
                // imgType.
                return getImageType(getImager().LastImageFormat);
            }
            set {
                imgType = value;
                init();
                if (myDesignMode == false) {
                    getImager().LastImageFormat = getFileFormat(value);
                }                
            }
        }
        #endregion

        /// <summary>
        /// Returns null when scanner is not a DLIMAGER, which includes design mode, where scanner
        /// is never created.
        /// </summary>
        private DLIMAGER getImager(){
            return (scanner as DLIMAGER);
        }

        /// <summary>
        /// Assigns filename to the device object's LastImage, then calls its SaveLastImage.
        /// </summary>
        public void SaveLastImage(string filename)
        {            
            ((DLIMAGER)scanner).LastImage = filename;
            ((DLIMAGER)scanner).SaveLastImage();
        }

        public System.Windows.Forms.Control Control {
            get {
                return control;
            }

            // init runs before the cast below so that the DLIMAGER exists; at run time the control
            // becomes the device's CaptureWindow.
            set {
                init();
                control = value;
                if (myDesignMode == false) {
                    ((DLIMAGER)scanner).CaptureWindow = value;
                }                
            }
        }
        
        /// <summary>
        /// Direct access to the device object; null in design mode.
        /// </summary>
        public DLIMAGER DLIMAGER
        {
            get
            {
                return scanner as DLIMAGER;
            }
        }
    }
}
