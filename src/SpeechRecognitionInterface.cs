/// <summary>
/// Callback for a recognized speech phrase, given its tag and confidence.
/// </summary>
public interface SpeechRecognitionInterface
{
    bool SpeechPhraseRecognized(string phraseTag, float condidence);
}
