/*
 * Drives each engine type through Terminal: a value is put in front of the reader, the trigger is
 * pressed and released, and the engine's events and barcode properties are checked.
 * DLScanner.pressSoftTrigger sends START, then GOOD_READ and STOP at once when something is in
 * front. Otherwise it arms a timer that sends TIMEOUT and STOP, unless releaseSoftTrigger sends
 * STOP first. Other tests check engine properties against the shared DLScannerSetup table, the
 * trigger settings restored by a finalized engine, and the imager's saved pictures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using velrara.pdc;
using Xunit;

namespace velrara.datacapture.tests
{
    public class EngineTests
    {
        /// <summary>
        /// Reads the same static table the engines write.
        /// </summary>
        private readonly DLScannerSetup setup = new DLScannerSetup();

        [Fact]
        public void LaserReadsWhatIsInFrontOfItWhileEnabled()
        {
            using (new OnDevice()) {
                Laser laser = new Laser();
                Assert.NotNull(laser.DLScanner);
                List<string> events = OnDevice.Record(laser);

                laser.ScannerEnabled = true;
                Assert.True(laser.DLScanner.isScanEnabled());
                Assert.True(laser.ScannerEnabled);
                OnDevice.Scan(laser, "4006381333931", BARCODE_Identifier.EAN13);
                // The release after a good read adds nothing: finish has already cleared scanning,
                // so only one stopped comes.
                Assert.Equal(new[] { "started", "goodread:4006381333931", "stopped" }, events);
                // The UTF-8 bytes of these digits equal their ASCII bytes.
                Assert.Equal(Encoding.ASCII.GetBytes("4006381333931"), laser.BarcodeDataAsByteArray);
                Assert.Equal(BARCODE_Identifier.EAN13, laser.BarcodeTypeAsIdentifier);
                // AIM identifier and text come from tables indexed by BARCODE_Identifier: EAN13 is
                // 0, giving ]E0 and EAN-13, and CODE128 below is 4, giving ]C0 and Code 128.
                Assert.Equal("]E0", laser.BarcodeTypeAsAIMIdentifier);
                Assert.Equal("EAN-13", laser.BarcodeTypeAsText);

                OnDevice.Scan(laser, "ABC-123", BARCODE_Identifier.CODE128);
                Assert.Equal("ABC-123", laser.BarcodeDataAsText);
                Assert.Equal("]C0", laser.BarcodeTypeAsAIMIdentifier);
                Assert.Equal("Code 128", laser.BarcodeTypeAsText);

                laser.ScannerEnabled = false;
                Assert.False(laser.DLScanner.isScanEnabled());
                Assert.False(laser.ScannerEnabled);
                events.Clear();
                // With the reader disabled, pressSoftTrigger returns before START and leaves the
                // data in front. OnDevice.Dispose clears it so the next test cannot read it.
                OnDevice.Scan(laser, "96385074", BARCODE_Identifier.EAN8);
                Assert.Empty(events);
                Assert.Equal("Laser - 2.0.0.0 -  Dec 2008", laser.About);
            }
        }

        [Fact]
        public void ScanTimeoutKeepsTheLastValueInRangeAndEndsAHeldTrigger()
        {
            using (new OnDevice()) {
                Laser laser = new Laser();
                laser.ScanTimeout = 1000;
                Assert.Equal(1000u, setup.getParameter(SCAN_Parameters.SCAN_PARAM_TIMEOUT));
                laser.ScanTimeout = 6000;
                Assert.Equal(1000, laser.ScanTimeout);

                laser.ScannerEnabled = true;
                List<string> events = OnDevice.Record(laser);
                // Nothing is in front: the press arms a 1000 ms timer and the release disposes it,
                // so no timeout comes.
                laser.PressTrigger();
                laser.ReleaseTrigger();
                Assert.Equal(new[] { "started", "stopped" }, events);

                events.Clear();
                ManualResetEvent stopped = new ManualResetEvent(false);
                // The timeout arrives on a timer thread, so the test waits on this event instead
                // of asserting at once.
                laser.EngineStoppedEvent += sender => stopped.Set();
                Stopwatch held = Stopwatch.StartNew();
                laser.PressTrigger();
                Assert.True(stopped.WaitOne(5000));
                // The timer is set to 1000 ms; the range leaves room for scheduling.
                Assert.InRange(held.ElapsedMilliseconds, 900, 4000);
                Assert.Equal(new[] { "started", "timeout", "stopped" }, events);
            }
        }

        [Fact]
        public void DeInitStopsTheReaderAndInitBringsItBack()
        {
            using (new OnDevice()) {
                Laser laser = new Laser();
                laser.ScannerEnabled = true;
                List<string> events = OnDevice.Record(laser);
                // After DeInit the test expects no event, as an uninitialised DLScanner returns
                // from pressSoftTrigger before START.
                laser.DeInit();
                OnDevice.Scan(laser, "ABC-123", BARCODE_Identifier.CODE39);
                Assert.Empty(events);

                Assert.True(laser.Init());
                OnDevice.Scan(laser, "ABC-123", BARCODE_Identifier.CODE39);
                Assert.Equal(new[] { "started", "goodread:ABC-123", "stopped" }, events);
            }
        }

        [Fact]
        public void FinalizingTheEngineRestoresTheTriggerSettingsOfItsFirstInit()
        {
            using (new OnDevice()) {
                // Finalizers of engines left by earlier tests run first, so none of them writes
                // its own saved trigger settings during this test.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                setup.setParameter(SCAN_Parameters.SCAN_PARAM_SOFT_TRIGGER, 0);
                setup.setParameter(SCAN_Parameters.SCAN_PARAM_SCAN_ALWAYS_ENABLED, 1);
                // The engine is created while soft trigger is 0 and always-enabled is 1. After the
                // later 5 and 6, the test expects its finalizer to restore 0 and 1.
                CreateAndDropEngine();
                setup.setParameter(SCAN_Parameters.SCAN_PARAM_SOFT_TRIGGER, 5);
                setup.setParameter(SCAN_Parameters.SCAN_PARAM_SCAN_ALWAYS_ENABLED, 6);

                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.Equal(0u, setup.getParameter(SCAN_Parameters.SCAN_PARAM_SOFT_TRIGGER));
                Assert.Equal(1u, setup.getParameter(SCAN_Parameters.SCAN_PARAM_SCAN_ALWAYS_ENABLED));
            }
        }

        /// <summary>
        /// Kept out of line so that no reference to the Laser lives in the test's frame when it
        /// collects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateAndDropEngine()
        {
            new Laser();
        }

        [Fact]
        public void ImagerWritesItsParametersCapturesAndSavesTheLastImage()
        {
            Form form = new Form();
            TextBox window = new TextBox();
            form.Controls.Add(window);
            // Shown before OnDevice switches the process, as OnDevice requires.
            form.Show();
            string path = Path.GetTempFileName();
            try {
                using (new OnDevice()) {
                    Imager imager = new Imager();
                    imager.AutoCapture = true;
                    // AutoCapture writes aim mode 2, the autocapture value, or 0; the 1 written
                    // below reads back as false.
                    Assert.Equal(IMAGER_Parameters.IMAGER_PARAM_AIM_AUTOCAPTURE, setup.getParameter(IMAGER_Parameters.IMAGER_PARAM_AIM_MODE));
                    Assert.True(imager.AutoCapture);
                    imager.AutoCapture = false;
                    Assert.Equal(0u, setup.getParameter(IMAGER_Parameters.IMAGER_PARAM_AIM_MODE));
                    Assert.False(imager.AutoCapture);
                    setup.setParameter(IMAGER_Parameters.IMAGER_PARAM_AIM_MODE, 1);
                    Assert.False(imager.AutoCapture);

                    imager.Decoding = true;
                    Assert.Equal(1u, setup.getParameter(IMAGER_Parameters.IMAGER_PARAM_BARCODELIB_ENABLE));
                    Assert.True(imager.Decoding);
                    imager.Decoding = false;
                    Assert.Equal(0u, setup.getParameter(IMAGER_Parameters.IMAGER_PARAM_BARCODELIB_ENABLE));
                    Assert.False(imager.Decoding);
                    // A 2 in the table reads as false, not as true.
                    setup.setParameter(IMAGER_Parameters.IMAGER_PARAM_BARCODELIB_ENABLE, 2);
                    Assert.False(imager.Decoding);

                    imager.ScannerEnabled = true;
                    // DLIMAGER.capture runs on each press that starts a scan, before looking in
                    // front, so a frame exists with nothing to read. Without one, SaveLastImage
                    // throws InvalidOperationException.
                    imager.PressTrigger();
                    imager.ReleaseTrigger();
                    imager.ImgType = Imager.ImageType.JPEG;
                    Assert.Equal(DLIMAGER.FileFormat.JPG, imager.DLIMAGER.LastImageFormat);
                    Assert.Equal(Imager.ImageType.JPEG, imager.ImgType);
                    imager.SaveLastImage(path);
                    // JPEG files start with FF D8 and BMP files with BM, so the first two bytes
                    // show which format was written over the same path.
                    Assert.Equal(new byte[] { 0xFF, 0xD8 }, FirstBytes(path));
                    imager.ImgType = Imager.ImageType.BMP;
                    Assert.Equal(Imager.ImageType.BMP, imager.ImgType);
                    imager.SaveLastImage(path);
                    Assert.Equal(Encoding.ASCII.GetBytes("BM"), FirstBytes(path));

                    imager.Control = window;
                    Assert.Same(window, imager.DLIMAGER.CaptureWindow);
                }
            } finally {
                File.Delete(path);
                form.Dispose();
            }
        }

        private static byte[] FirstBytes(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            // Throws IndexOutOfRangeException for a file under two bytes.
            return new[] { bytes[0], bytes[1] };
        }

        [Fact]
        public void RfidReadsATagThroughItsReader()
        {
            using (new OnDevice()) {
                RFID rfid = new RFID();
                Assert.IsType<DLRFID>(rfid.DLScanner);
                rfid.ScannerEnabled = true;
                List<string> events = OnDevice.Record(rfid);
                // Terminal hands out a tag like a barcode, with a BARCODE_Identifier as its type.
                OnDevice.Scan(rfid, "E2003412DC03011922", BARCODE_Identifier.DATAMATRIX);
                Assert.Equal(new[] { "started", "goodread:E2003412DC03011922", "stopped" }, events);
            }
        }

        [Fact]
        public void RedirectorReadsThroughAPlainReader()
        {
            using (new OnDevice()) {
                Redirector redirector = new Redirector();
                redirector.ScannerEnabled = true;
                List<string> events = OnDevice.Record(redirector);
                OnDevice.Scan(redirector, "https://example.org", BARCODE_Identifier.QRCODE);
                Assert.Equal(new[] { "started", "goodread:https://example.org", "stopped" }, events);
                // QRCODE is index 5 in the AIM table, giving ]Q1.
                Assert.Equal("]Q1", redirector.BarcodeTypeAsAIMIdentifier);
            }
        }
    }
}
