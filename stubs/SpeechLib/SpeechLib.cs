// Stand-in for the SAPI 5 automation library (SpeechLib): this machine has no speech engine.
// Only what DialogManager.CallTTS calls; Speak writes the text to standard output instead of
// speaking it. On Windows the real library takes its place.
using System;

namespace SpeechLib
{
	public enum SpeechVoiceSpeakFlags
	{
		SVSFlagsAsync = 1
	}

	public class SpVoice
	{
		public void Speak(string Text, SpeechVoiceSpeakFlags Flags)
		{
			Console.Out.Write(Text);
			Console.Out.Flush();
		}
	}
}
