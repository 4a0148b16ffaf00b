/*
 * Real-name check form with two panels in the same place: the certification panel (name, card
 * type, card number) and the minority notice, only one visible at a time. Submitting sends the
 * entries to AntiAdditionService. A rejected check shows an error, an age of 18 or over closes the
 * MDI host and completes the login, and a younger age switches to the notice. Confirming the
 * notice closes the host and then, depending on ApplicationManager.AntiAdditionCloseGame, either
 * asks the game to close or completes the login.
 */
using DallaRex.Result;
using DallaRex.Service;
using DallaRex.Utils;
using DallaRex.Xml;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// The real-name check after a login: asks for name and identity card, then lets an adult in
    /// and shows a minor the minority notice.
    /// </summary>
    public class FrmAntiAddiction : Form
    {
        /// <summary>
        /// Kept from the login that opened this form and handed on unchanged to OnLoginComplete
        /// once the user is let in.
        /// </summary>
        private LoginResult loginResult;

        private Panel panelCert;

        private TextBox txtName;

        private ComboBox comboCardType;

        private TextBox txtCard;

        private Button btnSubmit;

        private Label lblNotice;

        private Panel panelMinority;

        private Button btnConfirm;

        public FrmAntiAddiction(LoginResult result, bool isMinor)
        {
            loginResult = result;
            // Loads the texts for the current language before the controls below read any
            // LanguageInfo string.
            LanguageInfo.GetLanguage(LanguageInfo.IntLanguage());
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.White;
            ClientSize = new Size(500, 320);
            Text = LanguageInfo.Anti_addition_title;
            Label lblTitle = new Label { Text = LanguageInfo.Anti_addition_title, Location = new Point(30, 15), Size = new Size(440, 24), TextAlign = ContentAlignment.MiddleCenter };

            panelCert = new Panel { Location = new Point(0, 45), Size = new Size(500, 270) };
            Label lblTips = new Label { Text = LanguageInfo.CertTipsTextBlock, Location = new Point(30, 0), Size = new Size(440, 36) };
            Label lblName = new Label { Text = LanguageInfo.CertRealNameLeftTextBlock, Location = new Point(30, 44), Size = new Size(120, 20) };
            txtName = new TextBox { Name = "txtName", Location = new Point(150, 42), Size = new Size(320, 20) };
            Label lblNameTips = new Label { Text = LanguageInfo.CertRealNameTextBlock, ForeColor = Color.Gray, Location = new Point(150, 64), Size = new Size(320, 18) };
            Label lblCardType = new Label { Text = LanguageInfo.ChoseCardIdType, Location = new Point(30, 92), Size = new Size(120, 20) };
            comboCardType = new ComboBox { Name = "comboCardType", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(150, 90), Size = new Size(320, 24) };
            // The item order fixes the card type that is sent: index 0 goes out as "1" and index 1
            // as "2" in btnSubmit_Click.
            comboCardType.Items.AddRange(new object[] { LanguageInfo.CardType_MainlandIdCard, LanguageInfo.CardType_CardIdNum });
            comboCardType.SelectedIndex = 0;
            Label lblCard = new Label { Text = LanguageInfo.CertCardIdTextBlock, Location = new Point(30, 130), Size = new Size(120, 20) };
            txtCard = new TextBox { Name = "txtCard", Location = new Point(150, 128), Size = new Size(320, 20) };
            btnSubmit = new Button { Name = "btnSubmit", Text = LanguageInfo.CertSubmitButton, Location = new Point(30, 170), Size = new Size(440, 36) };
            lblNotice = new Label { Name = "lblNotice", ForeColor = Color.Orange, Location = new Point(30, 214), Size = new Size(440, 20), Visible = false };
            panelCert.Controls.AddRange(new Control[] { lblTips, lblName, txtName, lblNameTips, lblCardType, comboCardType, lblCard, txtCard, btnSubmit, lblNotice });

            panelMinority = new Panel { Name = "panelMinority", Location = new Point(0, 45), Size = new Size(500, 270), Visible = false };
            Label lblMinority = new Label
            {
                Text = LanguageInfo.Card_IsMinority1 + Environment.NewLine + LanguageInfo.Card_IsMinority2 + Environment.NewLine + LanguageInfo.Card_IsMinority3,
                Location = new Point(30, 0),
                Size = new Size(440, 120)
            };
            btnConfirm = new Button { Name = "btnConfirm", Text = LanguageInfo.Confirm, Location = new Point(30, 170), Size = new Size(440, 36) };
            panelMinority.Controls.AddRange(new Control[] { lblMinority, btnConfirm });

            btnSubmit.Click += btnSubmit_Click;
            btnConfirm.Click += btnConfirm_Click;
            Controls.AddRange(new Control[] { lblTitle, panelCert, panelMinority });
            // On load the form moves to the origin of its MDI host and the host takes the form's
            // size, so the host fits the form exactly.
            Load += (sender, e) =>
            {
                Left = 0;
                Top = 0;
                FormShow.SizeMdi(Size);
            };
            // A caller that already knows the user is a minor skips the certification panel,
            // leaving only the notice to confirm.
            if (isMinor)
            {
                ShowMinority();
            }
        }

        private void ShowMinority()
        {
            panelCert.Visible = false;
            panelMinority.Visible = true;
        }

        private async void btnSubmit_Click(object sender, EventArgs e)
        {
            string type = (comboCardType.SelectedIndex + 1).ToString();
            string card = txtCard.Text.Trim();
            string name = txtName.Text.Trim();
            // The request runs on a pool thread and the handler resumes on the UI thread, so the
            // label and panel changes below happen there. Trimmed empty entries are sent as they
            // are, and only the server judges them.
            AntiAddition result = await Task.Run(() => AntiAdditionService.AntiAsync(type, card, name));
            // Any result other than exactly "success" counts as a rejected card, whatever age came
            // with it.
            if (result.Result != "success")
            {
                lblNotice.Text = LanguageInfo.Card_error;
                lblNotice.Visible = true;
            }
            else if (result.AntiAge >= 18)
            {
                // At 18 and above the host closes before the login event fires; AntiAge 17, for
                // example, falls through to the minority notice instead.
                FormShow.CloseMdi();
                ApplicationManager.OnLoginComplete(loginResult);
            }
            else
            {
                ShowMinority();
            }
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // The host is closed first in both branches, so this form is gone before the game or
            // login handlers run.
            FormShow.CloseMdi();
            // The game is told to close for a minor where the server asks for it; otherwise the
            // login goes on.
            if (ApplicationManager.AntiAdditionCloseGame == 1)
            {
                ApplicationManager.OnAntiAddictionCloseGame("1");
            }
            else
            {
                ApplicationManager.OnLoginComplete(loginResult);
            }
        }
    }
}
