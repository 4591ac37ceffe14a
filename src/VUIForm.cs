/*
 * Builds a fixed-size window with no control box whose only control is a docked, read-only,
 * scrolling text box.
 */
namespace VoiceBrowser
{
	/// <summary>
	/// The voice user interface's window: a read-only log of the dialog's prompts.
	/// </summary>
	public class VUIForm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox txtVUI;

		//	생성자
		public VUIForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.txtVUI = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			this.txtVUI.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtVUI.Multiline = true;
			this.txtVUI.Name = "txtVUI";
			this.txtVUI.ReadOnly = true;
			this.txtVUI.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.ClientSize = new System.Drawing.Size(480, 320);
			this.ControlBox = false;
			this.Controls.Add(this.txtVUI);
			this.Name = "VUIForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "VUI";
			this.ResumeLayout(false);
		}
	}
}
