using System;
using System.Windows.Forms;
using velrara.pdc;

namespace velrara.datacapture.example
{
    /// <summary>
    /// A DLTextBox bound to a Laser on the device stand-in: each argument SYMBOLOGY:DATA is put in
    /// front of the reader and scanned.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Form form = new Form();
            DLTextBox box = new DLTextBox();
            TextBox next = new TextBox();
            next.Top = 30;
            next.Text = "typed";
            form.Controls.Add(box);
            form.Controls.Add(next);
            form.Show();

            // Forms are shown, and text drawn, before the process switches to the device.
            Terminal.RunAsDevice(true);
            Laser laser = new Laser();
            laser.ScannerEnabled = true;
            box.ScanEngine = laser;
            box.NextControlFocus = next;
            box.AutoEmptyNextControl = true;

            foreach (string arg in args) {
                string[] parts = arg.Split(new[] { ':' }, 2);
                box.Focus();
                Terminal.PutInFrontOfReader(parts[1], (BARCODE_Identifier)Enum.Parse(typeof(BARCODE_Identifier), parts[0]));
                laser.PressTrigger();
                laser.ReleaseTrigger();
                Console.WriteLine("{0}  {1}  {2}  focus moved: {3}", box.Text, laser.BarcodeTypeAsText,
                    laser.BarcodeTypeAsAIMIdentifier, next.Focused);
            }
            Terminal.RunAsDevice(false);
            form.Dispose();
        }
    }
}
