/*
 * A borderless WinForms dialog that binds an email address or phone number to an account or, in
 * third-party-login mode, signs in by phone with a verification code. The constructor flags choose
 * layout and title, Load fills the country list and localized texts through MultiLanguage, and the
 * two buttons validate input before handing it to the IBind or ILogin services on the thread pool.
 * Sending a code starts a 60-second background countdown, and every notice starts a 5-second
 * background thread that hides it; both marshal their UI changes back through Invoke. A successful
 * bind signs in with the saved credentials, and a successful sign-in closes the form before firing
 * the login-complete events.
 */
using DallaRex.Interface;
using DallaRex.Service;
using DallaRex.Utils;
using DallaRex.Xml;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DallaRex.UI
{
	public class FrmEmail : Form
	{
		/// <summary>
		/// Lets CountdownFunction re-invoke itself on the UI thread.
		/// </summary>
		private delegate void Countdown();

		/// <summary>
		/// Lets ThreadFunction re-invoke itself on the UI thread.
		/// </summary>
		private delegate void FlushClient();

		/// <summary>
		/// Display scale factor multiplied into every hard-coded pixel value, so at 1.5 a 20-pixel
		/// height becomes 30.
		/// </summary>
		private float WinScaling;

		private bool isMail;

		private bool isThirdLogin;

		private IContainer components;

		private TextBox txtName;

		private TextBox txtPassword;

		private Button btnBindAndLogin;

		private Button btnCode;

		private Panel panel2;

		private PictureBox pictureBox3;

		private Label label2;

		private PictureBox picPhone;

		private PictureBox pictureBox4;

		private Label label3;

		private Label label4;

		private Label lblVersion;

		private Panel panelNotice;

		private Label lblNotice;

		private Panel panel3;

		private ComboBox comboBox;

		private PictureBox pictureBox1;

		private PictureBox pictureBox5;

		private PictureBox picMail;

		private TableLayoutPanel tableLayoutPanel1;

		private Panel panel1;

		private LinkLabel llbPrivacy;

		private CheckBox cbxAgree;

		private ComboBox comboBoxPhone;

		private Label lblShow;

		/// <summary>
		/// Placeholder text kept in txtName; input equal to it counts as empty.
		/// </summary>
		private string strAccount;

		/// <summary>
		/// Placeholder text kept in txtPassword; input equal to it counts as empty.
		/// </summary>
		private string strCode;

		/// <summary>
		/// Credentials passed in by the caller and used by SignInAsync after a successful bind.
		/// </summary>
		private string saveName;

		private string savePwd;

		private ToolTip toolTip;

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// ORs one extra extended-style bit into the base parameters so the other style
				// bits stay set.
				createParams.ExStyle |= 33554432;
				return createParams;
			}
		}

		/// <summary>
		/// IsMail selects email binding; otherwise phone, where IsThirdLogin switches from binding
		/// to phone login and shows the agreement panel.
		/// </summary>
		public FrmEmail(bool IsMail, bool IsThirdLogin, string Name, string Pwd)
		{
			InitializeComponent();
			isMail = IsMail;
			isThirdLogin = IsThirdLogin;
			saveName = Name;
			savePwd = Pwd;
			WinScaling = SetWindow.WinScaling;
			if (isMail)
			{
				picMail.Visible = true;
				base.Text = LanguageInfo.BindEmail;
				comboBoxPhone.Visible = (lblShow.Visible = false);
				// No area-code prefix in email mode, so the name box starts further left and is
				// wider.
				txtName.Location = new Point((int)(59f * WinScaling), (int)(136f * WinScaling));
				txtName.Size = new Size((int)(381f * WinScaling), (int)(18f * WinScaling));
			}
			else
			{
				comboBoxPhone.Visible = (picPhone.Visible = (lblShow.Visible = true));
				txtName.Location = new Point((int)(134f * WinScaling), (int)(136f * WinScaling));
				txtName.Size = new Size((int)(321f * WinScaling), (int)(18f * WinScaling));
				if (isThirdLogin)
				{
					base.Text = LanguageInfo.Login;
					tableLayoutPanel1.Visible = true;
				}
				else
				{
					base.Text = LanguageInfo.BindPhon;
				}
			}
			// Centers label2 in its parent, e.g. parent 400 and label 200 gives x = 100, then puts
			// pictureBox3 56 scaled pixels left of it.
			int x = (int)(0.5 * (double)(label2.Parent.Width - label2.Width));
			int y = label2.Location.Y;
			label2.Location = new Point(x, y);
			pictureBox3.Location = new Point(label2.Location.X - (int)(56f * WinScaling), pictureBox3.Location.Y);
		}

		private void GetPrivacy()
		{
			cbxAgree.Text = LanguageInfo.SignUpClause;
			llbPrivacy.Text = LanguageInfo.UserAgreement;
			SizeF size = default(SizeF);
			MeasureLabelText(LanguageInfo.UserAgreement, out size);
			// When checkbox, margins and link text together are wider than the form, the link
			// drops to the next row, 14 px right and 20 px down.
			if (cbxAgree.Width + 2 * cbxAgree.Location.X + size.Width > base.Width)
			{
				llbPrivacy.Location = new Point(cbxAgree.Location.X + 14, cbxAgree.Location.Y + 20);
			}
			else
			{
				llbPrivacy.Location = new Point(cbxAgree.Location.X + cbxAgree.Size.Width, cbxAgree.Location.Y);
			}
			labelAgree(llbPrivacy, LanguageInfo.UserAgreement);
			// The designer subscribes the handler already; each call keeps it to one.
			llbPrivacy.LinkClicked -= llbPrivacy_LinkClicked;
			llbPrivacy.LinkClicked += llbPrivacy_LinkClicked;
		}

		private void llbPrivacy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Both placeholders are substituted before the address is handed to Process.Start.
			Process.Start(UrlInvariant.PrivacyUrl.Replace("{APPKEY}", ApplicationManager.AppKey).Replace("{TOKEN}", ApplicationManager.Token));
		}

		/// <summary>
		/// Also re-run by comboBox_SelectedIndexChanged; IsSecondEmail is then true, so
		/// MultiLanguage is skipped and cannot reset the language list again.
		/// </summary>
		private void FrmEmail_Load(object sender, EventArgs e)
		{
			if (!isMail)
			{
				InitCountry();
			}
			ActiveControl = null;
			SetWindow.SetWindowRegion(btnBindAndLogin);
			SetWindow.SetWindowRegion(btnCode);
			SetWindow.DrawLine(label3, this);
			SetWindow.DrawLine(label4, this);
			panelNotice.Visible = false;
			UserInfo.Instance.ReadLanguageXml();
			if (!UserInfo.Instance.IsSecondEmail)
			{
				MultiLanguage(LanguageInfo.IntLanguage());
			}
			// Height grows by the agreement panel's height, which only counts when that panel is
			// shown.
			base.Height = (int)(342f * WinScaling) + tableLayoutPanel1.Height;
			lblVersion.Text = "v" + ApplicationManager.Version;
			lblVersion.Location = new Point((int)(6f * WinScaling), base.Height - (int)(20f * WinScaling));
			SetWindow.SetWindowRegion(this);
			base.Left = 0;
			base.Top = 0;
		}

		/// <summary>
		/// Replaces the designer items with "Code  TelAreaCode  Country" entries and preselects the
		/// one whose Code equals ApplicationManager.Region, copying its area code to lblShow.
		/// </summary>
		private void InitCountry()
		{
			comboBoxPhone.Items.Clear();
			for (int i = 0; i < CountryConfig.DefaultCountryCodeList.Count; i++)
			{
				comboBoxPhone.Items.Add(CountryConfig.DefaultCountryCodeList[i].Code + "  " + CountryConfig.DefaultCountryCodeList[i].TelAreaCode + "  " + CountryConfig.DefaultCountryCodeList[i].Country);
				if (CountryConfig.DefaultCountryCodeList[i].Code == ApplicationManager.Region)
				{
					comboBoxPhone.SelectedIndex = i;
					lblShow.Text = CountryConfig.DefaultCountryCodeList[i].TelAreaCode;
				}
			}
			AdjustComboBoxDropDownListWidth(comboBoxPhone);
		}

		/// <summary>
		/// Accepts a ComboBox or a ToolStripComboBox and returns for anything else; the drop-down
		/// is widened to the widest item plus a scroll bar width when items exceed
		/// MaxDropDownItems, plus 8 px. Errors are swallowed; only the Graphics is disposed, since
		/// the font belongs to the control.
		/// </summary>
		private void AdjustComboBoxDropDownListWidth(object comboBox)
		{
			Graphics graphics = null;
			Font font = null;
			try
			{
				ComboBox comboBox2 = null;
				if (comboBox is ComboBox)
				{
					comboBox2 = (ComboBox)comboBox;
				}
				else
				{
					if (!(comboBox is ToolStripComboBox))
					{
						return;
					}
					comboBox2 = ((ToolStripComboBox)comboBox).ComboBox;
				}
				int dropDownWidth = comboBox2.Width;
				graphics = comboBox2.CreateGraphics();
				font = comboBox2.Font;
				int scrollBarWidth = (comboBox2.Items.Count > comboBox2.MaxDropDownItems) ? SystemInformation.VerticalScrollBarWidth : 0;
				foreach (object item in comboBox2.Items)
				{
					if (item != null)
					{
						int itemWidth = (int)graphics.MeasureString(item.ToString().Trim(), font).Width + scrollBarWidth;
						if (dropDownWidth < itemWidth)
						{
							dropDownWidth = itemWidth + 8;
						}
					}
				}
				comboBox2.DropDownWidth = dropDownWidth;
			}
			catch
			{
			}
			finally
			{
				if (graphics != null)
				{
					graphics.Dispose();
				}
			}
		}

		/// <summary>
		/// Measures with a 10-point Segoe UI font scaled by WinScaling, the same font labelAgree
		/// uses.
		/// </summary>
		private void MeasureLabelText(string text, out SizeF size)
		{
			size = default(SizeF);
			using (Graphics graphics = CreateGraphics())
			using (Font font = new Font("Segoe UI", 10f * WinScaling))
			{
				size = graphics.MeasureString(text, font);
			}
		}

		private void labelAgree(Control control, string text)
		{
			SizeF sizeF;
			using (Graphics graphics = CreateGraphics())
			using (Font font = new Font("Segoe UI", 10f * WinScaling))
			{
				sizeF = graphics.MeasureString(text, font);
			}
			int availableWidth = base.Width - llbPrivacy.Location.X - cbxAgree.Location.X;
			if (sizeF.Width > availableWidth)
			{
				control.Height = (int)(40f * WinScaling);
				control.Size = new Size(availableWidth, control.Height);
				return;
			}
			control.Height = (int)(20f * WinScaling);
			control.Size = new Size((int)sizeF.Width + (int)(1f * WinScaling), control.Height);
			if (text.Contains("<"))
			{
				control.Size = new Size(control.Size.Width + (int)(15f * WinScaling), control.Height);
			}
		}

		/// <summary>
		/// Loads the strings for the given language, rebuilds the language list with the neutral
		/// entry at index 0, stores and reports the choice, and resets both text boxes to their
		/// placeholders, discarding typed input.
		/// </summary>
		private void MultiLanguage(string language)
		{
			LanguageInfo.GetLanguage(language);
			comboBox.Items.Clear();
			comboBox.Items.Add(LanguageInfo.init);
			comboBox.Items.Add(LanguageInfo.zh);
			comboBox.Items.Add(LanguageInfo.en);
			comboBox.Items.Add(LanguageInfo.de);
			comboBox.Items.Add(LanguageInfo.fr);
			comboBox.Items.Add(LanguageInfo.it);
			comboBox.Items.Add(LanguageInfo.ru);
			comboBox.SelectedIndex = 0;
			if (isMail)
			{
				strAccount = LanguageInfo.BEInputEmail;
			}
			else
			{
				strAccount = LanguageInfo.BEMobile;
			}
			strCode = LanguageInfo.BEInputCode;
			UserInfo.Instance.ChooseLanguage = language;
			UserInfo.Instance.SaveLanguageXml();
			LoginService.LanAsync(language);
			btnCode.Text = LanguageInfo.GetCode;
			if (isThirdLogin)
			{
				GetPrivacy();
				btnBindAndLogin.Text = LanguageInfo.Login;
				// Third-party login overrides the account placeholder chosen above.
				strAccount = LanguageInfo.SignInMobile;
			}
			else
			{
				btnBindAndLogin.Text = LanguageInfo.BESLogin;
			}
			txtName.Text = strAccount;
			txtPassword.Text = strCode;
		}

		/// <summary>
		/// Measures with an unscaled font against a 421-scaled width and sets only the height: 40
		/// scaled when the text would wrap, else 20.
		/// </summary>
		private void LabelControl(Control control, string text)
		{
			SizeF sizeF;
			using (Graphics graphics = CreateGraphics())
			using (Font font = new Font("Segoe UI", 10f))
			{
				sizeF = graphics.MeasureString(text, font);
			}
			if (sizeF.Width > (int)(421f * WinScaling))
			{
				control.Height = (int)(40f * WinScaling);
			}
			else
			{
				control.Height = (int)(20f * WinScaling);
			}
		}

		/// <summary>
		/// Counts five one-second sleeps, then hides the notice.
		/// </summary>
		private void CrossThreadFlush()
		{
			int secondsLeft = 5;
			while (secondsLeft > 0)
			{
				secondsLeft--;
				Thread.Sleep(1000);
				if (secondsLeft == 0)
				{
					ThreadFunction();
				}
			}
		}

		private void ThreadFunction()
		{
			// A closed form has no handle: as on Windows, where InvokeRequired is then false,
			// the work runs here (Mono answers true and Invoke would throw on this thread).
			if (panelNotice.InvokeRequired && panelNotice.IsHandleCreated)
			{
				FlushClient method = ThreadFunction;
				Invoke(method);
			}
			else
			{
				panelNotice.Visible = false;
			}
		}

		/// <summary>
		/// Checks the account first, then the code; phone accounts are sent as "area code-number",
		/// e.g. "+44-7000", while email goes unchanged. The async calls are started without
		/// awaiting.
		/// </summary>
		private void btnBindAndLogin_Click(object sender, EventArgs e)
		{
			string account = txtName.Text;
			string code = txtPassword.Text;
			if (string.IsNullOrEmpty(account) || account == strAccount)
			{
				if (isMail)
				{
					NoticeOption(LanguageInfo.NoticeInfo020);
				}
				else
				{
					NoticeOption(LanguageInfo.NoticeInfo021);
				}
			}
			else if (string.IsNullOrEmpty(code) || code == strCode)
			{
				NoticeOption(LanguageInfo.NoticeInfo005);
			}
			else if (isThirdLogin)
			{
				account = lblShow.Text + "-" + account;
				PhoneLoginAsync(account, code);
			}
			else
			{
				if (!isMail)
				{
					account = lblShow.Text + "-" + account;
				}
				BindAccountAsync(account, code);
			}
		}

		/// <summary>
		/// Runs the service call on the thread pool; only the result "success" closes the form,
		/// which happens before the login events fire.
		/// </summary>
		private async Task SignInAsync(string account, string password)
		{
			SignIn result = await Task.Run(() => ILogin.SignInAsync(account, password));
			if (result.Result == "success")
			{
				Close();
				ApplicationManager.FireLoginCompleteEvents(result.convertLoginResult());
			}
			else
			{
				NoticeOption(LanguageInfo.NoticeInfo002);
			}
		}

		/// <summary>
		/// The bind call is chosen by isMail; on success email mode shows a notice, then sign-in
		/// follows with the credentials passed to the constructor.
		/// </summary>
		private async Task BindAccountAsync(string account, string code)
		{
			Bind result = new Bind();
			if (isMail)
			{
				result = await Task.Run(() => IBind.BindEmailAsync(account, code));
			}
			else
			{
				result = await Task.Run(() => IBind.BindTelAsync(account, code));
			}
			if (result.Result == "success")
			{
				if (isMail)
				{
					NoticeOption(LanguageInfo.NoticeInfo007);
				}
				// SignInAsync closes the form once signed in, or shows why not.
				await SignInAsync(saveName, savePwd);
			}
			else
			{
				NoticeOption(LanguageInfo.NoticeInfo024);
			}
		}

		/// <summary>
		/// On any result other than "success" the form stays open with a notice.
		/// </summary>
		private async Task PhoneLoginAsync(string account, string code)
		{
			PhoneSignIn result = await Task.Run(() => ILogin.PhoneLoginAsync(account, code));
			if (result.Result != "success")
			{
				NoticeOption(LanguageInfo.NoticeInfo024);
				return;
			}
			Close();
			ApplicationManager.FireLoginCompleteEvents(result.convertLoginResult());
		}

		private void CountdownOneMin()
		{
			// Shows "59s" down to "1s" at one-second steps, on the UI thread; a closed form is
			// left alone. At zero, CountdownFunction restores the button text on the UI thread.
			int secondsLeft = 60;
			while (secondsLeft > 0)
			{
				secondsLeft--;
				Thread.Sleep(1000);
				if (btnCode.IsHandleCreated)
				{
					try
					{
						// Invoke is synchronous, so the captured secondsLeft is read before the
						// loop changes it.
						Invoke(new Action(() => btnCode.Text = secondsLeft + "s"));
					}
					catch (InvalidOperationException)
					{
						// Closed while the call was on its way.
					}
				}
				if (secondsLeft == 0)
				{
					CountdownFunction();
				}
			}
		}

		/// <summary>
		/// Restoring the GetCode text is what re-enables btnCode_Click, which ignores clicks while
		/// a countdown label is shown.
		/// </summary>
		private void CountdownFunction()
		{
			if (btnCode.InvokeRequired && btnCode.IsHandleCreated)
			{
				Countdown method = CountdownFunction;
				Invoke(method);
			}
			else
			{
				btnCode.Text = LanguageInfo.GetCode;
				NoticeOption(LanguageInfo.BEClause);
			}
		}

		/// <summary>
		/// Clicks only act while the button shows the GetCode text. Email format is checked only in
		/// bind mode; phone numbers get the area-code prefix. The countdown starts after the send
		/// call is started, whatever its result.
		/// </summary>
		private void btnCode_Click(object sender, EventArgs e)
		{
			if ((sender as Button).Text != LanguageInfo.GetCode)
			{
				return;
			}
			string text = txtName.Text;
			if (string.IsNullOrEmpty(text) || text == strAccount)
			{
				if (isMail)
				{
					NoticeOption(LanguageInfo.NoticeInfo020);
				}
				else
				{
					NoticeOption(LanguageInfo.NoticeInfo021);
				}
			}
			else
			{
				if (isThirdLogin)
				{
					SendPhoneCodeAsync(lblShow.Text + "-" + text);
				}
				else
				{
					if (isMail)
					{
						if (!StrHelper.IsEmail(text))
						{
							NoticeOption(LanguageInfo.NoticeInfo023);
							return;
						}
					}
					else
					{
						text = lblShow.Text + "-" + text;
					}
					SendCodeAsync(text);
				}
				new Thread(CountdownOneMin)
				{
					IsBackground = true
				}.Start();
			}
		}

		/// <summary>
		/// Only a "success" result shows a notice; any other result shows nothing.
		/// </summary>
		private async Task SendCodeAsync(string account)
		{
			Bind result = new Bind();
			if (isMail)
			{
				result = await Task.Run(() => IBind.SendEmailAsync(account));
			}
			else
			{
				result = await Task.Run(() => IBind.SendTelAsync(account));
			}
			if (result.Result == "success")
			{
				NoticeOption(LanguageInfo.NoticeInfo006);
			}
		}

		/// <summary>
		/// This service reports success as the string "True", not "success".
		/// </summary>
		private async Task SendPhoneCodeAsync(string phonenumber)
		{
			PhoneSignIn result = await Task.Run(() => ILogin.PhoneSignInAsync(phonenumber));
			if (result.Result == "True")
			{
				NoticeOption(LanguageInfo.NoticeInfo006);
			}
		}

		/// <summary>
		/// Shows the notice only once the form exists and can take focus, sizes the panel to the
		/// label plus 10 scaled pixels, and starts its own 5-second hide thread.
		/// </summary>
		private void NoticeOption(string desc)
		{
			if (this != null && base.Created && base.CanFocus)
			{
				panelNotice.Visible = true;
				lblNotice.Text = desc;
				LabelControl(lblNotice, lblNotice.Text);
				panelNotice.Size = new Size(lblNotice.Size.Width, lblNotice.Size.Height + (int)(10f * WinScaling));
				new Thread(CrossThreadFlush)
				{
					IsBackground = true
				}.Start();
			}
		}

		/// <summary>
		/// Clears the placeholder on click; removing before adding keeps a single LostFocus handler
		/// however often this runs.
		/// </summary>
		private void txtName_MouseDown(object sender, MouseEventArgs e)
		{
			if (txtName.Text == strAccount)
			{
				txtName.Text = "";
			}
			txtName.LostFocus -= txtName_LostFocus;
			txtName.LostFocus += txtName_LostFocus;
		}

		/// <summary>
		/// Restores the placeholder when the box is left empty.
		/// </summary>
		private void txtName_LostFocus(object sender, EventArgs e)
		{
			if (txtName.Text == "")
			{
				txtName.Text = strAccount;
			}
		}

		private void txtPassword_MouseDown(object sender, MouseEventArgs e)
		{
			if (txtPassword.Text == strCode)
			{
				txtPassword.Text = "";
			}
			txtPassword.LostFocus -= txtPassword_LostFocus;
			txtPassword.LostFocus += txtPassword_LostFocus;
		}

		private void txtPassword_LostFocus(object sender, EventArgs e)
		{
			if (txtPassword.Text == "")
			{
				txtPassword.Text = strCode;
			}
		}

		/// <summary>
		/// Resetting IsSecondEmail lets the next instance run MultiLanguage on load.
		/// </summary>
		private void FrmEmail_FormClosing(object sender, FormClosingEventArgs e)
		{
			UserInfo.Instance.IsSecondEmail = false;
			UserInfo.Instance.SaveLanguageXml();
		}

		/// <summary>
		/// Closes this form and opens FrmRegistry in third-party-login mode or FrmSecondLogin
		/// otherwise, as a child of FormShow.frmMdi.
		/// </summary>
		private void pictureBox5_Click(object sender, EventArgs e)
		{
			Close();
			if (isThirdLogin)
			{
				new FrmRegistry
				{
					MdiParent = FormShow.frmMdi
				}.Show();
			}
			else
			{
				new FrmSecondLogin
				{
					MdiParent = FormShow.frmMdi
				}.Show();
			}
		}

		private void comboBoxPhone_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Moves focus away from the combo box onto a label.
			ActiveControl = label4;
		}

		private void FrmEmail_Resize(object sender, EventArgs e)
		{
			FormShow.SizeMdi(base.Size);
		}

		private void comboBoxPhone_DropDownClosed(object sender, EventArgs e)
		{
			// Keeps only the digits of the selected entry, so "GB  44  United Kingdom" becomes
			// "+44".
			lblShow.Text = "+" + Regex.Replace(comboBoxPhone.Text, "[^0-9]+", "");
		}

		private void pictureBox5_MouseHover(object sender, EventArgs e)
		{
			// One tooltip is created on first hover and reused; Dispose releases it.
			toolTip = toolTip ?? new ToolTip();
			toolTip.AutoPopDelay = 5000;
			toolTip.InitialDelay = 500;
			toolTip.ReshowDelay = 500;
			toolTip.ShowAlways = true;
			toolTip.SetToolTip(pictureBox5, LanguageInfo.NoticeInfo019);
		}

		/// <summary>
		/// Shared by both combo boxes; text is centered vertically, e.g. bounds 20 and text 15 give
		/// (20 - 15 + 1) / 2 = 3, clamped at zero.
		/// </summary>
		private void comboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index >= 0)
			{
				ComboBox comboBox = sender as ComboBox;
				Brush brush = new SolidBrush(comboBox.ForeColor);
				Font font = comboBox.Font;
				string itemText = comboBox.GetItemText(comboBox.Items[e.Index]);
				SizeF sizeF = e.Graphics.MeasureString(itemText, comboBox.Font);
				float leftOffset = 0f;
				if (leftOffset < 0f)
				{
					leftOffset = 0f;
				}
				float topOffset = (float)((double)((float)e.Bounds.Height - sizeF.Height + 1f) / 2.0);
				if (topOffset <= 0f)
				{
					topOffset = 0f;
				}
				e.DrawBackground();
				e.Graphics.DrawString(itemText, font, brush, new RectangleF((float)e.Bounds.X + leftOffset, (float)e.Bounds.Y + topOffset, e.Bounds.Width, e.Bounds.Height), StringFormat.GenericDefault);
				brush.Dispose();
				e.DrawFocusRectangle();
			}
		}

		/// <summary>
		/// Index 0, the neutral entry, selects no language; every change then re-runs Load with
		/// IsSecondEmail set so layout refreshes without rebuilding the list.
		/// </summary>
		private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch (comboBox.SelectedIndex)
			{
			case 1:
				MultiLanguage("zh");
				break;
			case 2:
				MultiLanguage("en");
				break;
			case 3:
				MultiLanguage("de");
				break;
			case 4:
				MultiLanguage("fr");
				break;
			case 5:
				MultiLanguage("it");
				break;
			case 6:
				MultiLanguage("ru");
				break;
			}
			UserInfo.Instance.IsSecondEmail = true;
			FrmEmail_Load(sender, e);
			ActiveControl = label4;
		}

		/// <summary>
		/// The tooltip is created outside the components container, so it is disposed separately.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing && toolTip != null)
			{
				toolTip.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: most positions and sizes come from the resource file, blue pixels
		/// become transparent through TransparencyKey, and the phone list's resource items are
		/// replaced by InitCountry in phone modes.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DallaRex.UI.FrmEmail));
			this.txtName = new System.Windows.Forms.TextBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.btnBindAndLogin = new System.Windows.Forms.Button();
			this.btnCode = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.picPhone = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.panelNotice = new System.Windows.Forms.Panel();
			this.lblNotice = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.comboBox = new System.Windows.Forms.ComboBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.picMail = new System.Windows.Forms.PictureBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.llbPrivacy = new System.Windows.Forms.LinkLabel();
			this.cbxAgree = new System.Windows.Forms.CheckBox();
			this.comboBoxPhone = new System.Windows.Forms.ComboBox();
			this.lblShow = new System.Windows.Forms.Label();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picPhone)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			this.panelNotice.SuspendLayout();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMail)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtName
			// 
			this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.ForeColor = System.Drawing.Color.DeepSkyBlue;
			this.txtName.Name = "txtName";
			this.txtName.TabStop = false;
			this.txtName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtName_MouseDown);
			// 
			// txtPassword
			// 
			this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.txtPassword, "txtPassword");
			this.txtPassword.ForeColor = System.Drawing.Color.DeepSkyBlue;
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.TabStop = false;
			this.txtPassword.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtPassword_MouseDown);
			// 
			// btnBindAndLogin
			// 
			resources.ApplyResources(this.btnBindAndLogin, "btnBindAndLogin");
			this.btnBindAndLogin.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.btnBindAndLogin.FlatAppearance.BorderSize = 0;
			this.btnBindAndLogin.ForeColor = System.Drawing.Color.White;
			this.btnBindAndLogin.Name = "btnBindAndLogin";
			this.btnBindAndLogin.UseVisualStyleBackColor = false;
			this.btnBindAndLogin.Click += new System.EventHandler(this.btnBindAndLogin_Click);
			// 
			// btnCode
			// 
			this.btnCode.BackColor = System.Drawing.Color.DeepSkyBlue;
			resources.ApplyResources(this.btnCode, "btnCode");
			this.btnCode.FlatAppearance.BorderSize = 0;
			this.btnCode.ForeColor = System.Drawing.Color.White;
			this.btnCode.Name = "btnCode";
			this.btnCode.UseVisualStyleBackColor = false;
			this.btnCode.Click += new System.EventHandler(this.btnCode_Click);
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.panel2.Controls.Add(this.pictureBox5);
			this.panel2.Controls.Add(this.pictureBox3);
			this.panel2.Controls.Add(this.label2);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// pictureBox5
			// 
			resources.ApplyResources(this.pictureBox5, "pictureBox5");
			this.pictureBox5.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.TabStop = false;
			this.pictureBox5.Click += new System.EventHandler(this.pictureBox5_Click);
			this.pictureBox5.MouseHover += new System.EventHandler(this.pictureBox5_MouseHover);
			// 
			// pictureBox3
			// 
			resources.ApplyResources(this.pictureBox3, "pictureBox3");
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.TabStop = false;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.ForeColor = System.Drawing.Color.White;
			this.label2.Name = "label2";
			// 
			// picPhone
			// 
			resources.ApplyResources(this.picPhone, "picPhone");
			this.picPhone.Name = "picPhone";
			this.picPhone.TabStop = false;
			// 
			// pictureBox4
			// 
			resources.ApplyResources(this.pictureBox4, "pictureBox4");
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.TabStop = false;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// lblVersion
			// 
			resources.ApplyResources(this.lblVersion, "lblVersion");
			this.lblVersion.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.lblVersion.Name = "lblVersion";
			// 
			// panelNotice
			// 
			this.panelNotice.BackColor = System.Drawing.Color.WhiteSmoke;
			this.panelNotice.Controls.Add(this.lblNotice);
			resources.ApplyResources(this.panelNotice, "panelNotice");
			this.panelNotice.Name = "panelNotice";
			// 
			// lblNotice
			// 
			this.lblNotice.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblNotice, "lblNotice");
			this.lblNotice.ForeColor = System.Drawing.Color.Orange;
			this.lblNotice.Name = "lblNotice";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.comboBox);
			this.panel3.Controls.Add(this.pictureBox1);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// comboBox
			// 
			resources.ApplyResources(this.comboBox, "comboBox");
			this.comboBox.BackColor = System.Drawing.Color.White;
			this.comboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox.ForeColor = System.Drawing.Color.DeepSkyBlue;
			this.comboBox.FormattingEnabled = true;
			this.comboBox.Name = "comboBox";
			this.comboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBox_DrawItem);
			this.comboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.BackColor = System.Drawing.Color.White;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// picMail
			// 
			resources.ApplyResources(this.picMail, "picMail");
			this.picMail.Name = "picMail";
			this.picMail.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.llbPrivacy);
			this.panel1.Controls.Add(this.cbxAgree);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// llbPrivacy
			// 
			resources.ApplyResources(this.llbPrivacy, "llbPrivacy");
			this.llbPrivacy.ForeColor = System.Drawing.Color.White;
			this.llbPrivacy.LinkColor = System.Drawing.Color.Red;
			this.llbPrivacy.Name = "llbPrivacy";
			this.llbPrivacy.TabStop = true;
			this.llbPrivacy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llbPrivacy_LinkClicked);
			// 
			// cbxAgree
			// 
			resources.ApplyResources(this.cbxAgree, "cbxAgree");
			this.cbxAgree.Checked = true;
			this.cbxAgree.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbxAgree.ForeColor = System.Drawing.Color.Black;
			this.cbxAgree.Name = "cbxAgree";
			this.cbxAgree.UseVisualStyleBackColor = true;
			// 
			// comboBoxPhone
			// 
			resources.ApplyResources(this.comboBoxPhone, "comboBoxPhone");
			this.comboBoxPhone.BackColor = System.Drawing.Color.White;
			this.comboBoxPhone.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBoxPhone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPhone.ForeColor = System.Drawing.Color.DeepSkyBlue;
			this.comboBoxPhone.FormattingEnabled = true;
			this.comboBoxPhone.Items.AddRange(new object[] {
            resources.GetString("comboBoxPhone.Items"),
            resources.GetString("comboBoxPhone.Items1"),
            resources.GetString("comboBoxPhone.Items2")});
			this.comboBoxPhone.Name = "comboBoxPhone";
			this.comboBoxPhone.Sorted = true;
			this.comboBoxPhone.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBox_DrawItem);
			this.comboBoxPhone.SelectedIndexChanged += new System.EventHandler(this.comboBoxPhone_SelectedIndexChanged);
			this.comboBoxPhone.DropDownClosed += new System.EventHandler(this.comboBoxPhone_DropDownClosed);
			// 
			// lblShow
			// 
			resources.ApplyResources(this.lblShow, "lblShow");
			this.lblShow.ForeColor = System.Drawing.Color.DeepSkyBlue;
			this.lblShow.Name = "lblShow";
			// 
			// FrmEmail
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.ControlBox = false;
			this.Controls.Add(this.lblShow);
			this.Controls.Add(this.comboBoxPhone);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.picMail);
			this.Controls.Add(this.panelNotice);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.pictureBox4);
			this.Controls.Add(this.picPhone);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.btnCode);
			this.Controls.Add(this.btnBindAndLogin);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.txtName);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FrmEmail";
			this.TransparencyKey = System.Drawing.Color.Blue;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmEmail_FormClosing);
			this.Load += new System.EventHandler(this.FrmEmail_Load);
			this.Resize += new System.EventHandler(this.FrmEmail_Resize);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picPhone)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			this.panelNotice.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMail)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
