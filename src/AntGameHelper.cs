/*
 * Holds small helpers that fade the music, hide or restore the cutscene wait cursor, and ask the
 * player for a store review. A PlayerPrefs flag turns the Android review alert off once the player
 * gives a definite answer.
 */
using System;
using AC;
using UnityEngine;

public class AntGameHelper : MonoBehaviour {
    /// <summary>
    /// True while the key is unset; stored as 1 or 0.
    /// </summary>
    public static bool ShouldShowRateUs {
        get { return PlayerPrefs.GetInt("ShouldShowRateUs", 1) == 1; }
        set { PlayerPrefs.SetInt("ShouldShowRateUs", value ? 1 : 0); }
    }
    private void Awake() {
        Debug.LogError(Application.productName);
    }

    private void FadeOutMusic() {
        if (MusicManager.instance != null) {
            MusicManager.instance.FadeOutAll();
        }
    }

    private void FadeInMusic() {
        if (MusicManager.instance != null) {
            MusicManager.instance.FadeInCurrent();
        }
    }

    private void SetEmptyCutsceneCursor() {
        // A size of zero hides the wait icon during cutscenes, and SetNonEmptyCutsceneCursor
        // restores it by copying the walk icon's size.
        KickStarter.cursorManager.waitIcon.size = 0f;
    }

    private void SetNonEmptyCutsceneCursor() {
        KickStarter.cursorManager.waitIcon.size = KickStarter.cursorManager.walkIcon.size;
    }

    private void _UnlockRolyPoly() {
    }

    private void _UnlockDistractor() {
    }

    private void _UnlockSneaky() {
    }

    private void _UnlockExploiter() {
    }

    private void _UnlockDJ() {
    }

    private void _UnlockSycophant() {
    }
    
    private void _AddCoward() {
    }

    private void _AddStinky() {
    }

    private void _AddBully() {
    }

    private void _AddDelegator() {
    }

    private void ShowReviewDialog() {
        // iOS requests the native review on every call, while Android shows its own alert only
        // while ShouldShowRateUs is true.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            NativeReviewRequest.RequestReview();
        }
        else if (Application.platform == RuntimePlatform.Android && ShouldShowRateUs) {
            string clearString = "Later";
            string positiveString = "OK";
            string negativeString = "No, thank you";
            AndroidNativeFunctions.ShowAlert("Please tell us how much you loved AntVentor", "Rate AntVentor", positiveString, negativeString, clearString, (dialog) => {
                // The pressed button is matched by its label text, so these labels must stay the
                // same strings that are passed to ShowAlert.
                string buttonClicked = dialog.ToString();

                // A positive or a negative answer turns the prompt off for good. The third button
                // leaves the flag set, so the alert can appear again.
                if (buttonClicked.Equals(positiveString)) {
                    ShouldShowRateUs = false;

                    // Which store page opens depends on the RuntimeSettings build flag.
                    if (Singleton<RuntimeSettings>.Instance.isAmazonBuild) {
                        Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.RallaVik.AntVentor");
                    } else {
                        Application.OpenURL("market://details?q=pname:com.RallaVik.AntVentor/");
                    }
                }
                else if (buttonClicked.Equals(negativeString)) {
                    ShouldShowRateUs = false;
                }
            });
        }
    }
}
