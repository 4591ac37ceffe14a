/*
 * Carries one dialog step's result: the recognized text, the prompt text to send, the link, the
 * current and next field indexes as strings, and the accepted grammar phrases.
 */
using System.Collections;

namespace VoiceBrowser
{
	internal struct ProcessState
	{
		public string    strRecognitionMessage;
		public string    strNextMessage;
		public string    strLink;
		public string    strCurrentMessageIndex;
		/// <summary>
		/// Stays empty when FindNextMessage finds no field or no goto target.
		/// </summary>
		public string	 strNextMessageIndex;
		public ArrayList arrRule;

		public ProcessState(string strRecognitionMessage, string strNextMessage,
			string strLink, string strCurrentMessageIndex,
			string strNextMessageIndex, ArrayList arrRule)
		{
			this.strRecognitionMessage    = strRecognitionMessage;
			this.strNextMessage           = strNextMessage;
			this.strLink                  = strLink;
			this.strCurrentMessageIndex   = strCurrentMessageIndex;
			this.strNextMessageIndex      = strNextMessageIndex;
			this.arrRule                  = arrRule;
		}

		//  상태 초기화
		public void ProcessStateClear()
		{
			strRecognitionMessage  = string.Empty;
			strNextMessage         = string.Empty;
			strLink                = string.Empty;
			strCurrentMessageIndex = string.Empty;
			// arrRule is left as it is, not cleared.
			strNextMessageIndex    = string.Empty;

		}
	}
}
