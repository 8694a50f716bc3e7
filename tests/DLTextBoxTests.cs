/*
 * Checks that a DLTextBox bound to an engine takes each good read as its text and moves focus to
 * NextControlFocus. That control is emptied only when AutoEmptyNextControl is set, and only the
 * currently bound engine feeds the box.
 */
using System.Windows.Forms;
using velrara.pdc;
using Xunit;

namespace velrara.datacapture.tests
{
    public class DLTextBoxTests
    {
        [Fact]
        public void EachGoodReadFillsTheBoxAndMovesFocusOn()
        {
            Form form = new Form();
            DLTextBox box = new DLTextBox();
            TextBox next = new TextBox();
            next.Text = "typed";
            form.Controls.Add(box);
            form.Controls.Add(next);
            // The form is shown before OnDevice switches the process, as OnDevice requires.
            form.Show();
            try {
                using (new OnDevice()) {
                    Laser laser = new Laser();
                    laser.ScannerEnabled = true;
                    box.ScanEngine = laser;
                    box.NextControlFocus = next;

                    OnDevice.Scan(laser, "4006381333931", BARCODE_Identifier.EAN13);
                    Assert.Equal("4006381333931", box.Text);
                    Assert.True(next.Focused);
                    Assert.Equal("typed", next.Text);

                    // Focus is put back so that the assert below shows this scan moved it.
                    box.Focus();
                    box.AutoEmptyNextControl = true;
                    OnDevice.Scan(laser, "ABC-123", BARCODE_Identifier.CODE128);
                    Assert.Equal("ABC-123", box.Text);
                    Assert.True(next.Focused);
                    Assert.Equal("", next.Text);

                    Laser other = new Laser();
                    other.ScannerEnabled = true;
                    box.ScanEngine = other;
                    // The old laser is still enabled and reads, but its read no longer reaches the
                    // box.
                    OnDevice.Scan(laser, "96385074", BARCODE_Identifier.EAN8);
                    Assert.Equal("ABC-123", box.Text);
                    OnDevice.Scan(other, "96385074", BARCODE_Identifier.EAN8);
                    Assert.Equal("96385074", box.Text);
                }
            } finally {
                form.Dispose();
            }
        }
    }
}
