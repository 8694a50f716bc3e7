/*
 * Checks an engine's Configuration, an XML tree of PARAM elements inside FOLDERs. Off the device,
 * the tests expect ScanConfig's default tree and properties that only hold their values. On the
 * device with ApplyDesignTimeConfiguration set, each PARAM is written to the parameter table: a
 * failing one is printed and skipped, and one missing its value throws and stops the rest.
 */
using System;
using System.IO;
using velrara.pdc;
using Xunit;

namespace velrara.datacapture.tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// DLScannerSetup has one static table, so this instance sees what the engines write. The
        /// table is never reset, so each test sets any value it later checks.
        /// </summary>
        private readonly DLScannerSetup setup = new DLScannerSetup();

        [Fact]
        public void AtDesignTimeTheEditorGivesTheDefaultAndPropertiesKeepWhatIsSet()
        {
            // The expected string is what ScanConfig.GetConfigString builds for the scanner type:
            // a ROOT with one empty FOLDER named after it.
            Assert.Equal("<ROOT><FOLDER strName=\"SE1200\" /></ROOT>", new Laser().Configuration);
            Imager imager = new Imager();
            Assert.Equal("<ROOT><FOLDER strName=\"IMAGER\" /></ROOT>", imager.Configuration);
            imager.Configuration = "<ROOT />";
            Assert.Equal("<ROOT />", imager.Configuration);

            imager.ScannerEnabled = true;
            Assert.True(imager.ScannerEnabled);
            imager.ScanTimeout = 1000;
            // 400 is refused, so the earlier 1000 stays.
            imager.ScanTimeout = 400;
            Assert.Equal(1000, imager.ScanTimeout);
            imager.AutoCapture = true;
            Assert.True(imager.AutoCapture);
            imager.Decoding = true;
            Assert.True(imager.Decoding);
            imager.ImgType = Imager.ImageType.JPEG;
            Assert.Equal(Imager.ImageType.JPEG, imager.ImgType);
            Assert.Null(imager.DLIMAGER);
        }

        [Fact]
        public void ASavedConfigurationIsWrittenToTheDevice()
        {
            // Id 1 sets the timeout to 1500. Ids 101 (decoding) and 100 (aim mode, where 2 is
            // autocapture) sit in nested FOLDERs beside an XML comment, and id 200 is a STRING
            // parameter. strChecked="False" keeps id 2 from being written.
            const string cfg = "<ROOT><PARAM strId=\"1\" strValueNum=\"1500\" />"
                + "<FOLDER strName=\"IMAGER\"><!-- imager --><FOLDER><PARAM strId=\"101\" strValueNum=\"0\" strChecked=\"True\" /></FOLDER>"
                + "<PARAM strId=\"100\" strValueNum=\"2\" /><PARAM strId=\"200\" strParType=\"STRING\" strValue=\"&gt;\" /></FOLDER>"
                + "<PARAM strId=\"2\" strValueNum=\"7\" strChecked=\"False\" /></ROOT>";
            using (new OnDevice()) {
                Imager imager = new Imager();
                // Decoding, AutoCapture and the soft trigger are set first, so each assert below
                // shows a change made by the configuration. For the soft trigger, reading back 1
                // shows that the unchecked 7 was skipped.
                imager.Decoding = true;
                imager.AutoCapture = false;
                setup.setParameter(SCAN_Parameters.SCAN_PARAM_SOFT_TRIGGER, 1);
                imager.ApplyDesignTimeConfiguration = true;
                imager.Configuration = cfg;

                Assert.Equal(1500, imager.ScanTimeout);
                Assert.False(imager.Decoding);
                Assert.True(imager.AutoCapture);
                Assert.Equal(1u, setup.getParameter(SCAN_Parameters.SCAN_PARAM_SOFT_TRIGGER));
                Assert.Equal(cfg, imager.Configuration);
            }
        }

        [Fact]
        public void AParameterThatCannotBeWrittenIsReportedAndTheRestApplied()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            using (new OnDevice()) {
                Laser laser = new Laser();
                laser.ScanTimeout = 2000;
                laser.ApplyDesignTimeConfiguration = true;
                Console.SetOut(output);
                try {
                    // "fast" is not a number, and id 999 makes DLScannerSetup.check throw
                    // DLScannerSetupException. Both are reported, and the last PARAM still sets
                    // the timeout to 3000.
                    laser.Configuration = "<ROOT><PARAM strId=\"1\" strValueNum=\"fast\" /><PARAM strId=\"999\" strValueNum=\"1\" />"
                        + "<PARAM strId=\"1\" strValueNum=\"3000\" /></ROOT>";
                } finally {
                    // Restored in finally so that a throwing assignment cannot leave later output
                    // going into the StringWriter.
                    Console.SetOut(console);
                }
                Assert.Contains("id[1] valuenum[fast]", output.ToString());
                Assert.Contains("DLScannerSetupException", output.ToString());
                Assert.Equal(3000, laser.ScanTimeout);
            }
        }

        [Fact]
        public void AParameterMissingItsValueStopsTheParse()
        {
            using (new OnDevice()) {
                Laser laser = new Laser();
                laser.ScanTimeout = 2000;
                setup.setParameter(SCAN_Parameters.SCAN_PARAM_SOFT_TRIGGER, 1);
                laser.ApplyDesignTimeConfiguration = true;
                // The STRING PARAM has no strValue, and Assert.Throws wants exactly Exception. The
                // 1200 written before it stays, and the 0 for id 2 after it is never written.
                Assert.Throws<Exception>(() => laser.Configuration = "<ROOT><PARAM strId=\"1\" strValueNum=\"1200\" />"
                    + "<PARAM strId=\"200\" strParType=\"STRING\" strValueNum=\"1\" /><PARAM strId=\"2\" strValueNum=\"0\" /></ROOT>");
                Assert.Equal(1200, laser.ScanTimeout);
                Assert.Equal(1u, setup.getParameter(SCAN_Parameters.SCAN_PARAM_SOFT_TRIGGER));
            }
        }

        [Fact]
        public void WithoutApplyingNothingIsWritten()
        {
            using (new OnDevice()) {
                Laser laser = new Laser();
                laser.ScanTimeout = 2000;
                laser.Configuration = "<ROOT><PARAM strId=\"1\" strValueNum=\"1200\" /></ROOT>";
                // Without the flag the table keeps 2000, and on the device Configuration then
                // reads empty.
                Assert.Equal(2000, laser.ScanTimeout);
                Assert.Equal("", laser.Configuration);
            }
        }
    }
}
