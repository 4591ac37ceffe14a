/*
 * Starts one HttpListener per class on a free loopback port and serves pages encoded in code page
 * 949. /menu is a menu page that links to the base address, /weather holds a one-field document,
 * and any other path has no XML element. Each test builds a new main window, captures Console
 * output to record what is spoken, and clicks buttons found by name in Controls. The assertions
 * check the prompt log, the spoken text, the offered phrases and the loaded document.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace VoiceBrowser.Tests
{
	/// <summary>
	/// Drives the generator window as a user does, against pages that the test serves on
	/// 127.0.0.1 in code page 949. Needs a display (xvfb-run).
	/// </summary>
	public class generatorTests
	{
		static string strBase;
		static HttpListener oListener = new HttpListener();

		const string strMenu = "<html><body><p>메뉴</p><XML id=\"menu\"><vxml version=\"2.0\"><form>"
			+ "<prompt>음성 포털입니다.</prompt>"
			+ "<field name=\"menu\"><prompt>news 또는 weather 라고 말씀하세요.</prompt>"
			+ "<grammar root=\"menus\"><rule id=\"menus\"><one-of><item>news</item><item>weather</item></one-of></rule></grammar>"
			+ "<grammar root=\"news\">sports</grammar>"
			+ "<filled><if cond=\"menu=='news'\"><prompt>뉴스로 갑니다.</prompt><goto nextitem=\"news\"/>"
			+ "<elseif cond=\"menu=='help'\"><prompt>도움말입니다.</prompt></elseif>"
			+ "<elseif cond=\"menu=='weather'\"><prompt>날씨로 갑니다.</prompt></elseif><link next=\"{0}weather\"/>"
			+ "<else><prompt>다시 말씀하세요.</prompt></else></if><!-- 끝 --></filled></field>"
			+ "<field name=\"news\"><prompt>오늘의 뉴스입니다.</prompt><grammar root=\"news\">headlines</grammar></field>"
			+ "</form></vxml></XML></body></html>";
		const string strWeather = "<XML id=\"weather\"><vxml><form><field name=\"weather\"><prompt>맑습니다.</prompt></field></form></vxml></XML>";

		generator oGenerator = new generator();
		StringWriter oSpoken = new StringWriter();

		static generatorTests()
		{
			// Port 0 lets the system pick a free port; stopping the TcpListener frees that port
			// for the HttpListener.
			TcpListener oPort = new TcpListener(IPAddress.Loopback, 0);
			oPort.Start();
			strBase = "http://127.0.0.1:" + ((IPEndPoint)oPort.LocalEndpoint).Port + "/";
			oPort.Stop();
			oListener.Prefixes.Add(strBase);
			oListener.Start();
			oListener.BeginGetContext(new AsyncCallback(Serve), null);
		}

		//	/menu, /weather, 그 밖에는 보이스XML이 없는 페이지
		static void Serve(IAsyncResult ar)
		{
			HttpListenerContext oContext = oListener.EndGetContext(ar);
			// Re-arms the listener before answering, so each callback serves one request and the
			// next one is still accepted.
			oListener.BeginGetContext(new AsyncCallback(Serve), null);
			string strPath = oContext.Request.Url.AbsolutePath;
			// string.Format puts strBase into the menu's {0}, so the weather link is an absolute
			// address.
			string strPage = strPath == "/menu" ? string.Format(strMenu, strBase) : strPath == "/weather" ? strWeather : "<html>없음</html>";
			byte[] arrBody = Encoding.GetEncoding(949).GetBytes(strPage);
			oContext.Response.OutputStream.Write(arrBody, 0, arrBody.Length);
			oContext.Response.Close();
		}

		public generatorTests()
		{
			// SpVoice.Speak in this build writes to standard output, so the captured text is what
			// was spoken.
			Console.SetOut(oSpoken);
			oGenerator.Show();
		}

		void Go(string strPath)
		{
			oGenerator.Controls["txtAddress"].Text = strBase + strPath;
			((Button)oGenerator.Controls["btnGo"]).PerformClick();
		}

		void Say(string strAnswer)
		{
			oGenerator.Controls["cboAnswer"].Text = strAnswer;
			((Button)oGenerator.Controls["btnSay"]).PerformClick();
		}

		string VUI()
		{
			return generator.oVUIForm.txtVUI.Text;
		}

		object[] Phrases()
		{
			// Copying the items into an array lets Assert.Equal compare them element by element.
			ComboBox cboAnswer = (ComboBox)oGenerator.Controls["cboAnswer"];
			object[] arrPhrases = new object[cboAnswer.Items.Count];
			cboAnswer.Items.CopyTo(arrPhrases, 0);
			return arrPhrases;
		}

		[Fact]
		public void GoShowsVoiceXmlAndSpeaksFirstPrompts()
		{
			Go("menu");
			Assert.Equal("vxml", generator.oVoiceXml.DocumentElement.FirstChild.Name);
			Assert.StartsWith("<XML id=\"menu\"><vxml", generator.oVoiceXMLForm.txtVoiceXml.Text);
			Assert.Equal("음성 포털입니다.\r\nnews 또는 weather 라고 말씀하세요.\r\n", VUI());
			// The spoken text must equal the log exactly, so each logged message is also spoken.
			Assert.Equal(VUI(), oSpoken.ToString());
			Assert.Equal(new object[] { "news", "weather" }, Phrases());
		}

		[Fact]
		public void AnswerMovesToGotoFieldWithItsPromptAndPhrases()
		{
			Go("menu");
			// The expected log shows that the capitalised answer still takes the news branch and
			// its goto.
			Say("News");
			Assert.Equal("음성 포털입니다.\r\nnews 또는 weather 라고 말씀하세요.\r\n오늘의 뉴스입니다.\r\n", VUI());
			Assert.Equal(new object[] { "headlines" }, Phrases());
			Go("menu");
			Assert.EndsWith("오늘의 뉴스입니다.\r\n음성 포털입니다.\r\nnews 또는 weather 라고 말씀하세요.\r\n", VUI());
		}

		[Fact]
		public void EmptyAnswerRepeatsCurrentFieldPrompts()
		{
			Go("menu");
			Say("news");
			// The empty answer replays the form prompt and then the prompt of the news field that
			// the goto entered.
			Say("");
			Assert.EndsWith("오늘의 뉴스입니다.\r\n음성 포털입니다.\r\n오늘의 뉴스입니다.\r\n", VUI());
		}

		[Fact]
		public void BranchWithLinkOpensLinkedPage()
		{
			Go("menu");
			Say("weather");
			// The branch prompt is followed directly by the weather page's prompt, because the
			// link is opened within the same answer.
			Assert.EndsWith("날씨로 갑니다.\r\n맑습니다.\r\n", VUI());
			Assert.Equal(strBase + "weather", oGenerator.Controls["txtAddress"].Text);
			Assert.Equal("weather", generator.oVoiceXml.DocumentElement.Attributes["id"].Value);
		}

		[Fact]
		public void BranchWithoutGotoOrLinkStaysInField()
		{
			Go("menu");
			Say("help");
			Assert.EndsWith("도움말입니다.\r\n", VUI());
			// The expected log shows that "sports" ends in the else branch and that the following
			// empty answer repeats the menu field.
			Say("sports");
			Say("");
			Assert.EndsWith("다시 말씀하세요.\r\n음성 포털입니다.\r\nnews 또는 weather 라고 말씀하세요.\r\n", VUI());
			Assert.Equal(new object[] { "news", "weather" }, Phrases());
		}

		[Fact]
		public void PageWithoutVoiceXmlLoadsNothing()
		{
			Go("menu");
			System.Xml.XmlDocument xmlMenu = generator.oVoiceXml;
			string strShown = VUI();
			Go("plain");
			// Assert.Same shows that the page without XML left the earlier document object in
			// place.
			Assert.Same(xmlMenu, generator.oVoiceXml);
			Assert.Equal(strShown, VUI());

			//	주소가 URI가 아니면 GetWebPage의 메시지 박스가 뜬다: 타이머로 닫는다.
			Timer oTimer = new Timer();
			// Copying OpenForms lets forms close while the loop runs; closing each modal form lets
			// PerformClick return.
			oTimer.Tick += delegate { foreach (Form oForm in new System.Collections.ArrayList(Application.OpenForms)) if (oForm.Modal) oForm.Close(); };
			oTimer.Start();
			oGenerator.Controls["txtAddress"].Text = "menu";
			((Button)oGenerator.Controls["btnGo"]).PerformClick();
			oTimer.Stop();
			// An address that is not an absolute URI also leaves the menu document loaded.
			Assert.Same(xmlMenu, generator.oVoiceXml);
		}
	}
}
