/*
 * Runs the main window. Go fetches the page at the typed address and, when text is extracted from
 * it, loads that text as XML, shows it, resets the state to "0" and sends an empty answer. Every
 * answer, whether empty or from Say, goes to the DialogManager with the current state. The result
 * it leaves in DialogManager.structProcessState supplies the message to show and speak, the next
 * state, the phrases to offer and an optional link. A link is followed by running Go again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace VoiceBrowser
{
	/// <summary>
	/// The browser's main window and the program's start: opens a page, loads its VoiceXML and
	/// walks its dialog through one DialogManager. The answer box stands in for the recogniser.
	/// </summary>
	public class generator : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtAddress;
		private System.Windows.Forms.Button btnGo;
		private System.Windows.Forms.ComboBox cboAnswer;
		private System.Windows.Forms.Button btnSay;

		//	보이스XML 문서와 보이스XML 폼, VUI 폼
		static public XmlDocument oVoiceXml;
		static public VoiceXMLForm oVoiceXMLForm;
		static public VUIForm oVUIForm;

		private DialogManager oDialogManager = new DialogManager();
		//	현재 field의 인덱스
		private string strCurrentState = "0";

		//	생성자
		public generator()
		{
			InitializeComponent();
			oVoiceXMLForm = new VoiceXMLForm();
			oVUIForm = new VUIForm();
		}

		private void InitializeComponent()
		{
			this.txtAddress = new System.Windows.Forms.TextBox();
			this.btnGo = new System.Windows.Forms.Button();
			this.cboAnswer = new System.Windows.Forms.ComboBox();
			this.btnSay = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.txtAddress.Location = new System.Drawing.Point(8, 8);
			this.txtAddress.Name = "txtAddress";
			this.txtAddress.Size = new System.Drawing.Size(384, 21);
			this.btnGo.Location = new System.Drawing.Point(400, 8);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(72, 23);
			this.btnGo.Text = "Go";
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			this.cboAnswer.Location = new System.Drawing.Point(8, 40);
			this.cboAnswer.Name = "cboAnswer";
			this.cboAnswer.Size = new System.Drawing.Size(384, 21);
			this.btnSay.Enabled = false;
			this.btnSay.Location = new System.Drawing.Point(400, 40);
			this.btnSay.Name = "btnSay";
			this.btnSay.Size = new System.Drawing.Size(72, 23);
			this.btnSay.Text = "Say";
			this.btnSay.Click += new System.EventHandler(this.btnSay_Click);
			this.ClientSize = new System.Drawing.Size(480, 72);
			this.Controls.Add(this.txtAddress);
			this.Controls.Add(this.btnGo);
			this.Controls.Add(this.cboAnswer);
			this.Controls.Add(this.btnSay);
			this.Name = "generator";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "VoiceBrowser";
			this.Load += new System.EventHandler(this.generator_Load);
			this.ResumeLayout(false);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new generator());
		}

		//	VUI 폼과 보이스XML 폼을 옆에 띄운다.
		private void generator_Load(object sender, System.EventArgs e)
		{
			// Puts the prompt log below this window and the document view to its right.
			oVUIForm.Location = new Point(this.Left, this.Bottom);
			oVoiceXMLForm.Location = new Point(this.Right, this.Top);
			oVUIForm.Show();
			oVoiceXMLForm.Show();
		}

		//	페이지를 받아 보이스XML을 읽고 첫 field로 들어간다.
		private void btnGo_Click(object sender, System.EventArgs e)
		{
			string strVoiceXml = oDialogManager.ExtractVoiceXml(oDialogManager.GetWebPage(txtAddress.Text));
			// If no text is extracted, the loaded document, the state and the Say button stay as
			// they were.
			if (strVoiceXml != string.Empty)
			{
				oVoiceXml = new XmlDocument();
				oVoiceXml.LoadXml(strVoiceXml);
				oDialogManager.SendVoiceXmlToVoiceXMLForm(oVoiceXml);
				strCurrentState = "0";
				btnSay.Enabled = true;
				SendAnswer(string.Empty);
			}
		}

		private void btnSay_Click(object sender, System.EventArgs e)
		{
			SendAnswer(cboAnswer.Text);
		}

		//	응답으로 다음 상태를 찾아 메시지를 보내고, 인덱스와 문법을 바꾸고, link가 있으면 따라간다.
		private void SendAnswer(string strAnswer)
		{
			oDialogManager.FindNextMessage(strAnswer, strCurrentState);
			ProcessState procState = DialogManager.structProcessState;

			oDialogManager.SendMessageToVUIForm(procState.strNextMessage);
			oDialogManager.CallTTS(procState.strNextMessage);
			// An empty next index leaves the current state unchanged.
			if (procState.strNextMessageIndex != string.Empty)
			{
				strCurrentState = procState.strNextMessageIndex;
			}
			cboAnswer.Text = string.Empty;
			// Phrases are replaced, not added to.
			cboAnswer.Items.Clear();
			cboAnswer.Items.AddRange(procState.arrRule.ToArray());

			if (procState.strLink != string.Empty)
			{
				txtAddress.Text = procState.strLink;
				// Calling Go from here resets the state to "0" for the linked page and runs its
				// first answer before this answer returns.
				btnGo_Click(btnGo, EventArgs.Empty);
			}
		}
	}
}
