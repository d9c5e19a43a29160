/*
 * A modal warning. Each button's DialogResult closes a form shown with ShowDialog and becomes its
 * result, so the caller gets OK or Cancel. AcceptButton and CancelButton map Enter to OK and Esc
 * to Cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalraNo;

namespace SC_Controller
{
    /// <summary>
    /// Warns before a firmware update; OK goes on to the file choice.
    /// </summary>
    public class WarningFirmwareUpgrade : Form
    {
        public WarningFirmwareUpgrade()
        {
            Text = AppTextsCalrevel.UPDATE_FIRMWARE;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(340, 130);

            Label text = new Label();
            text.Text = AppTexts_SC.W_FIRMWARE_UPDATE;
            text.Location = new Point(12, 12);
            text.Size = new Size(316, 70);

            Button ok = new Button();
            ok.Text = AppTextsCalrevel.OK;
            // No click handler is needed; setting DialogResult is enough to close the dialog.
            ok.DialogResult = DialogResult.OK;
            ok.Location = new Point(172, 95);
            Button cancel = new Button();
            cancel.Text = AppTextsCalrevel.CANCEL;
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = new Point(254, 95);

            Controls.AddRange(new Control[] { text, ok, cancel });
            AcceptButton = ok;
            // Esc and the close box both give DialogResult.Cancel, so every way out other than OK
            // stops the update.
            CancelButton = cancel;
        }
    }
}
