/*
 * Speech contract: speak text, stop speaking, start listening and switch language. Events report
 * partial and full transcriptions and the end of spoken output.
 */
namespace Caffeine.Runtime.Voice
{
	public interface IVoiceFlow
	{
		public delegate void TranscriptionEvent(string transcription);
		public delegate void FinishedTTSEvent();

		void Speak(string textToSpeak);
		void StopSpeaking();
		void StartListening();
		void ChangeLanguage(string language);

		event TranscriptionEvent OnPartialTranscription;
		event TranscriptionEvent OnFullTranscription;
		event FinishedTTSEvent OnFinishTTS;
	}
}
