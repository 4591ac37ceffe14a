/*
 * Builds a window with no control box that shows text in one docked, read-only, scrolling box.
 */
namespace VoiceBrowser
{
	/// <summary>
	/// The loaded VoiceXML document, shown read-only.
	/// </summary>
	public class VoiceXMLForm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox txtVoiceXml;

		//	생성자
		public VoiceXMLForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.txtVoiceXml = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			this.txtVoiceXml.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtVoiceXml.Multiline = true;
			this.txtVoiceXml.Name = "txtVoiceXml";
			this.txtVoiceXml.ReadOnly = true;
			this.txtVoiceXml.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.ClientSize = new System.Drawing.Size(400, 400);
			this.ControlBox = false;
			this.Controls.Add(this.txtVoiceXml);
			this.Name = "VoiceXMLForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "VoiceXML";
			this.ResumeLayout(false);
		}
	}
}
