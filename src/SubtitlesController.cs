/*
 * Shows seven localized subtitle lines in a fixed timed sequence from Start, then clears the text.
 * The font is set from the current language index before the first wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubtitlesController : MonoBehaviour
{
    [SerializeField] private Text text;
    
    IEnumerator Start()
    {
        text.font = LocalizationManager.instance.GetFont(PausePanel.LanguageIndex, true);
        
        // Waits add up: Subtitles1 appears at 5 s, Subtitles2 at 13 s, Subtitles3 at 16.5 s,
        // Subtitles7 at 34.5 s, and the text clears at 44.5 s.
        yield return new WaitForSeconds(5f);
        text.text = LocalizationManager.instance.GetLocalizedString("Subtitles1");
        
        yield return new WaitForSeconds(8f);
        text.text = LocalizationManager.instance.GetLocalizedString("Subtitles2");
        
        yield return new WaitForSeconds(3.5f);
        text.text = LocalizationManager.instance.GetLocalizedString("Subtitles3");
        
        yield return new WaitForSeconds(4f);
        text.text = LocalizationManager.instance.GetLocalizedString("Subtitles4");
        
        yield return new WaitForSeconds(4);
        text.text = LocalizationManager.instance.GetLocalizedString("Subtitles5");
        
        yield return new WaitForSeconds(3);
        text.text = LocalizationManager.instance.GetLocalizedString("Subtitles6");
        
        yield return new WaitForSeconds(7);
        text.text = LocalizationManager.instance.GetLocalizedString("Subtitles7");
        
        yield return new WaitForSeconds(10);
        text.text = string.Empty;
    }
}
