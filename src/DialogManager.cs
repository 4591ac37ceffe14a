using System;
using System.Collections;
using System.Xml;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using SpeechLib;

namespace VoiceBrowser
{
	/// <summary>
	/// Turns a recognition result and the current field position into the next prompt, field index,
	/// link and accepted phrases, and publishes them through the static structProcessState.
	/// </summary>
	internal class DialogManager
	{
		//	 데이터 멤버
		private string strRecognitionResult = string.Empty;
		private SpVoice oSpVoice = new SpVoice();

		/// <summary>
		/// Static, so every DialogManager instance shares one state; FindGrammar also resets its
		/// arrRule directly.
		/// </summary>
		static private ProcessState sProcessState;

		//	구조체
		static public ProcessState structProcessState
		{
			get {return (DialogManager.sProcessState);}
			set{sProcessState = value;}
		}

		//	생성자
		public DialogManager()
		{
		}

		//	결과객체를 인자로 받고 각각 if문으로 비교해 다음 질문이 무얼하는지 검사해서 문자열에 대입한다.
		public void FindNextMessage(string strRecognitionResult, string strCurrentState)
		{
			if (generator.oVoiceXml != null) {
				XmlElement root = generator.oVoiceXml.DocumentElement;
				// Only forms under the first child of the root are searched, and only the first of
				// those forms is walked below.
				XmlNodeList xmlChildNodes = root.ChildNodes[0].SelectNodes("form");				

				XmlNodeList xmlFirstElementNodes;
				XmlNode[] xmlElementForSearching;

				string    strNextMessage			= string.Empty;
				string    strLink					= string.Empty;
				string    strNextMessageIndex		= string.Empty;
				string    strSendingMessage			= string.Empty;

				ArrayList arrRule					= new ArrayList();

				//음성과 인식된 문자를 소문자로 변환
				string strRecognitionMessage			= strRecognitionResult.ToLower();

				// strCurrentState must parse as an integer; it is a child index within the form,
				// and the search starts at that index and takes the first field at or after it.
				xmlFirstElementNodes = FindNodesOfField(xmlChildNodes[0].ChildNodes, 
					int.Parse(strCurrentState) , ref arrRule, strRecognitionMessage);				
				if (xmlFirstElementNodes != null && xmlFirstElementNodes.Count > 0)	// 다음에 무엇을 다룰것인지 검색
				{
					// An empty result means the field is being entered rather than answered, so
					// the form-level and field prompts are spoken instead of evaluating filled
					// branches.
					if(strRecognitionMessage != string.Empty)	//sr에서 인식된 문자가 있는 상황
					{							
						xmlElementForSearching = FindNodesOfFilled(xmlFirstElementNodes, strRecognitionMessage, ref strSendingMessage);

						if (xmlElementForSearching != null)
						{
							strNextMessage = FindNodesOfGoto(xmlElementForSearching);
							strLink = FindNodesOfLink(xmlElementForSearching);
						}					

						if (strNextMessage != string.Empty)
						{
							// SearchNextIndex returns 0 when no field has that name, so an unknown
							// goto target restarts the search from the top of the form.
							strNextMessageIndex = SearchNextIndex(strNextMessage, xmlChildNodes[0].ChildNodes).ToString();
						}

						if (strNextMessageIndex != string.Empty)
						{
							// The goto target's phrases replace those of the field just answered.
							arrRule.Clear();
							xmlFirstElementNodes = FindNodesOfField(xmlChildNodes[0].ChildNodes,
								int.Parse(strNextMessageIndex),	ref arrRule, strRecognitionMessage);
							// The prompt of the goto target replaces any prompt already taken from
							// the matched if branch.
							strSendingMessage = FindChildNodesOfPrompt(xmlFirstElementNodes);
						}
					}
					else
					{
						// Form-level prompts come first, then the field's own prompts.
						strSendingMessage = FindChildNodesOfPrompt(xmlChildNodes[0].ChildNodes);
						strSendingMessage += FindChildNodesOfPrompt(xmlFirstElementNodes);
						strNextMessageIndex = strCurrentState;
					}
				}

				// If no field was found, the state still gets replaced, with empty prompt and next
				// index.
				structProcessState      = new ProcessState(strRecognitionMessage, strSendingMessage,
					strLink, strCurrentState, strNextMessageIndex, arrRule);
			}
		}

		//	보이스 XML에서 루트의 자식 노드들중 form에 해당하는 노드들을 form 이름에 따라 분류.
		public void FindNodesOfClassify(XmlNodeList xmlChildNodes)
		{
		}

		//	여러개의 field에서 goto다음 항목이 현재 field의 왔는지 검사하는 함수. 
		public int SearchNextIndex(string strNextItem, XmlNodeList xmlChildNodes)
		{
			//  다음 항목을 검색할 인덱스
			int nIndex		= 0;
			for (int i = 0; i < xmlChildNodes.Count; i++)
			{
				// Every field child must carry a name attribute; the comparison with strNextItem
				// is case-sensitive.
				if (xmlChildNodes[i].Name.ToLower() == "field" && xmlChildNodes[i].Attributes["name"].Value == strNextItem)
				{					
					nIndex	= i;
					break;
				}
			}
			return nIndex;
		}

		//	grammar 항목 중 rule이면 true, item이면 false
		public bool SearchGrammarItemList(XmlNodeList xmlNodeList)
		{
			bool    bIsRule		= false;

			for (int j = 0; j < xmlNodeList.Count; j++)
			{
				// A grammar counts as a rule list as soon as any child of any node holds a one-of;
				// the break leaves only the inner loop.
				for (int i = 0; i < xmlNodeList[j].ChildNodes.Count; i++)
				{
					if (xmlNodeList[j].ChildNodes[i].Name.ToLower() == "one-of")					
					{
						bIsRule		= true;
						break;
					}
				}
			}
			return bIsRule;
		}
		
		//	grammar문서의 루트나 하위 노드를 검색해서 rule과 item을 찾는 함수
		//	인식문이 번호가 있는 항목이면 인식문 부에서, 아니면 첫 번째 grammar의 라우트에서 찾는다.
		public void FindGrammar(XmlNodeList xmlNodeList, ref ArrayList arrRule, string strRecognitionMessage)
		{
			bool    bIsRule		= false;

			int     nIndexOfChild           = 0;

			// An empty result selects the grammar whose root is "menus".
			if (strRecognitionMessage == string.Empty)
			{
				strRecognitionMessage		= "menus";
			}
			for (nIndexOfChild = 0; nIndexOfChild < xmlNodeList.Count; nIndexOfChild++)
			{
				if (xmlNodeList[nIndexOfChild].Name.ToLower() == "grammar" &&
					xmlNodeList[nIndexOfChild].Attributes["root"].Value == strRecognitionMessage)
				{
					sProcessState.arrRule	= new ArrayList();

					bIsRule                 = SearchGrammarItemList(xmlNodeList[nIndexOfChild].ChildNodes);

					if (!bIsRule)
					{
						// For a plain grammar the first child's text value is the single accepted
						// phrase.
						arrRule.Add(xmlNodeList[nIndexOfChild].FirstChild.Value);
					}
					else
					{
						// Assumes the one-of sits as the first child of the grammar's first child;
						// each item's text becomes an accepted phrase.
						FindGrammarItemList(xmlNodeList[nIndexOfChild].FirstChild.FirstChild.ChildNodes, ref arrRule);
					}					
					break;
				}
			}
		}

		//	item 리스트를 검색해서 현재 인식이 잘 되었는가 판단
		public void FindGrammarItemList(XmlNodeList xmlNodeList, ref ArrayList arrRule)
		{
			for (int i = 0; i < xmlNodeList.Count; i++)
			{
				arrRule.Add(xmlNodeList[i].InnerText);
			}
		}

		//	노드의 노드를 accumulate하여 다음에 볼 field가 있는지를 확인...
		//	입력 : xmlChildNodes
		//	출력 : element field만 나오는 노드
		public XmlNodeList FindNodesOfField(XmlNodeList xmlChildNodes, int nCurrentState, ref ArrayList arrRule, string strRecognitionMessage)
		{
			XmlNodeList xmlNodesOfField = null;

			for (int i = nCurrentState; i < xmlChildNodes.Count; i++)
			{
				if (xmlChildNodes[i].Name.ToLower() == "field")
				{
					xmlNodesOfField		= xmlChildNodes[i].ChildNodes;
					FindGrammar(xmlNodesOfField, ref arrRule, strRecognitionMessage);
					break;
				}			
			}
			return xmlNodesOfField;
		}

		//	prompt element 발견하면 strMessage에 덧 붙인다.
		//	입력 : 노드 리스트
		//	출력 : 현재 선택된 순서(index)
		public string FindChildNodesOfPrompt(XmlNodeList xmlChildNodes)
		{
			string strMessage           = string.Empty;
			for (int i = 0; i < xmlChildNodes.Count; i++)
			{
				if (xmlChildNodes[i].Name.ToLower() == "prompt")
				{					
					strMessage		+= xmlChildNodes[i].InnerText + "\r\n";
				}
			}
			return strMessage;
		}		

		//	if 항목 중 참인 조건의 노드의 배열을 반환			
		public XmlNode[] FindNodesOfIf(XmlNodeList xmlChildNodes, string strRecognitionMessage, ref string strNextMessage)
		{
			XmlNode[] xmlElementForSearching = null;

			for(int i = 0; i < xmlChildNodes.Count; i++)
			{
				// The array is reallocated on every if, so the result reflects only the last if
				// examined unless a match breaks the loop.
				if (xmlChildNodes[i].Name.ToLower() == "if")
				{
					xmlElementForSearching          = new XmlNode[xmlChildNodes[i].ChildNodes.Count];
					// The condition is expected to hold a quoted literal, for example
					// cond="x=='news'" splits to give "news" at index 1; no quote throws.
					string[] arrStr             = xmlChildNodes[i].Attributes[0].Value.Split( new char[] {'\''} );

					if (arrStr[1].ToLower() == strRecognitionMessage)
					{
						//	이 조건에 해당한 prompt를 만들기 위해
						strNextMessage          = FindChildNodesOfPrompt(xmlChildNodes[i].ChildNodes);
						//	이 조건에 해당한 자식 노드들을 배열에 넣기
						for (int j = 0; j < xmlChildNodes[i].ChildNodes.Count; j++)
						{
							//	정말로 else if결과 else 항목이면 빠져나간다.
							if (xmlChildNodes[i].ChildNodes[j].Name.ToLower() == "elseif" || xmlChildNodes[i].ChildNodes[j].Name.ToLower() == "else")
							{
								// The if branch ends at the first elseif or else; later slots stay
								// null, which the goto and link searches skip.
								break;
							}
							xmlElementForSearching[j]    = xmlChildNodes[i].ChildNodes[j];
						}
						break;
					}
					else
					{
						xmlElementForSearching    = FindNodesOfElseIf(xmlChildNodes[i].ChildNodes, 
							strRecognitionMessage, ref strNextMessage);
					}
				}
			}
			return xmlElementForSearching;
		}

		//	if을 판단뒤 else if의 참인 조건
		public XmlNode[] FindNodesOfElseIf(XmlNodeList xmlChildNodes, string strRecognitionMessage, ref string strNextMessage)
		{
			// Unlike the if branch, an elseif or else branch takes the siblings after it, not its
			// own children; an elseif branch ends at the next elseif or else.
			XmlNode[] xmlElementForSearching = new XmlNode[xmlChildNodes.Count];

			for(int i = 0; i < xmlChildNodes.Count; i++)
			{
				if (xmlChildNodes[i].Name.ToLower() == "elseif")
				{
					string[] arrStr             = xmlChildNodes[i].Attributes[0].Value.Split( new char[] {'\''} );
					if (arrStr[1].ToLower() == strRecognitionMessage)
					{
						strNextMessage			= FindChildNodesOfPrompt(xmlChildNodes[i].ChildNodes);						
						//	이 조건에 해당한 자식 노드들을 배열에 넣기
						for (int j = i + 1; j < xmlChildNodes.Count && xmlChildNodes[j].Name.ToLower() != "elseif" && xmlChildNodes[j].Name.ToLower() != "else"; j++)
						{
							xmlElementForSearching[j - (i + 1)]    = xmlChildNodes[j];
						}
						break;
					}
				}
				else if(xmlChildNodes[i].Name.ToLower() == "else")
				{
					strNextMessage			= FindChildNodesOfPrompt(xmlChildNodes[i].ChildNodes);
					// A later else overrides an earlier elseif match only if that match did not
					// break; the array has one spare slot, left null.
					xmlElementForSearching  = new XmlNode[xmlChildNodes.Count - i];

					//	이 조건에 해당한 자식 노드들을 배열에 넣기
					for (int j = i + 1; j < xmlChildNodes.Count; j++)
					{
						xmlElementForSearching[j - (i + 1)]    = xmlChildNodes[j];
					}
				}
			}
			return xmlElementForSearching;
		}

		//	filled 자식노드에서 입력된 응답을 검색하여 어떤 filled가 참인 조건인지 찾아낸다.
		//	참이면 strXmlElementForSearching을 해당 filled로 만든다.
		public XmlNode[] FindNodesOfFilled(XmlNodeList xmlChildNodes, string strRecognitionMessage, ref string strNextMessage)
		{
			XmlNode[] xmlElementForSearching = null;

			for(int i = 0; i < xmlChildNodes.Count; i++)
			{
				if (xmlChildNodes[i].Name.ToLower() == "filled")
				{
					xmlElementForSearching	= FindNodesOfIf(xmlChildNodes[i].ChildNodes, strRecognitionMessage, ref strNextMessage);
					break;
				}
			}
			return xmlElementForSearching;
		}

		//	goto노드의 nextitem를 참조하여 다음 항목 이름 얻기
		//	입력 : xmlChildNodes
		//	출력 : 다음항목
		public string FindNodesOfGoto(XmlNode[] xmlChildNodes)
		{
			string strNextMessage       = string.Empty;
			for(int i = 0; i < xmlChildNodes.Length; i++)
			{
				// Null checks are needed because branch arrays are sized to the child count and
				// may have unfilled slots.
				if (xmlChildNodes[i] != null && xmlChildNodes[i].Name != string.Empty && xmlChildNodes[i].Name.ToLower() == "goto")
				{
					strNextMessage      = xmlChildNodes[i].Attributes["nextitem"].Value;
					break;
				}
			}
			return strNextMessage;
		}

		//	link노드의 next 특성을 참조하여 다음 항목 이름 얻기
		//	입력 : xmlChildNodes
		//	출력 : 다음항목
		public string FindNodesOfLink(XmlNode[] xmlChildNodes)
		{
			string strLink              = string.Empty;
			for(int i = 0; i < xmlChildNodes.Length; i++)
			{
				if (xmlChildNodes[i] != null && xmlChildNodes[i].Name != string.Empty && xmlChildNodes[i].Name.ToLower() == "link")
				{
					strLink             = xmlChildNodes[i].Attributes["next"].Value;
					break;
				}
			}
			return strLink;
		}


		public string GetWebPage(string strUri)
		{
			//	페이지에서 다 받아내지 못했을 때를 대비해서...
			string strReceivedHtml		= strUri;

			// On any failure, a malformed address included, the URI itself is returned, so callers
			// always get a string.
			try
			{
				HttpWebRequest hWebRequest	= (HttpWebRequest)WebRequest.Create(strUri);
				// The body is always decoded with code page 949, whatever the response declares.
				using (HttpWebResponse hWebResponse = (HttpWebResponse)hWebRequest.GetResponse())
				using (StreamReader sReader    = new StreamReader(hWebResponse.GetResponseStream(), Encoding.GetEncoding(949)))
				{
					strReceivedHtml			= sReader.ReadToEnd();
				}
			}
			catch(System.Exception)
			{
				MessageBox.Show("페이지를 load하지 못했습니다.");
			}
			return strReceivedHtml;
		}

		public void CallTTS(string strMessage)
		{
			oSpVoice.Speak(strMessage, SpeechVoiceSpeakFlags.SVSFlagsAsync);
		}
		
		//	보이스XML 추출 함수
		public string ExtractVoiceXml(string strHTMLDocument)
		{
			//	html페이지에서 보이스XML을 추출합니다.

			// Regular expression for search.
			// 보이스XML의 시작부분과 끝부분
		
			string strStart             = "<XML ";
			Regex myStart               = new Regex(strStart, RegexOptions.Compiled | RegexOptions.IgnoreCase);
			Match matchStart            = myStart.Match(strHTMLDocument);
			
			string strEnd				= "</XML>";
			Regex myEnd                 = new Regex(strEnd, RegexOptions.Compiled | RegexOptions.IgnoreCase);
			Match matchEnd              = myEnd.Match(strHTMLDocument);

			// Assumes both tags exist with the start before the end; the closing tag is included,
			// and a missing tag gives index 0 and can make Substring throw.
			return strHTMLDocument.Substring(matchStart.Index, matchEnd.Index + matchEnd.Length - matchStart.Index);
		}
	
		//	보이스XML 전송 함수
		//	입력 : 보이스XML 객체
		//	출력 : 없음
		public void SendVoiceXmlToVoiceXMLForm(XmlDocument voiceXML)
		{
			generator.oVoiceXMLForm.txtVoiceXml.Text = voiceXML.OuterXml;
		}

		//	메시지 전송
		public void SendMessageToVUIForm(string strMessage)
		{
			generator.oVUIForm.txtVUI.AppendText(strMessage);
		}
	}
}
