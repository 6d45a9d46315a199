/*
 * Wraps save, load and new-game calls around one fixed save slot, ID 1, and offers coroutines that
 * save after a delay or repeatedly. The last AutoSave to run Awake becomes the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using AC;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoSave : MonoBehaviour {
    public static AutoSave instance;

    private static int _saveID = 1;

    private void Awake() {
        instance = this;
    }

    /// <summary>
    /// The caller must run this with StartCoroutine; it saves once after delay seconds.
    /// </summary>
    public IEnumerator SaveAfterDelay(float delay) {
        yield return new WaitForSeconds(delay);
        SaveGame();
    }

    private IEnumerator StartAutoSaveWithDelay(float delay) {
        // After a 2-second start, saves whenever the "InventoryUp" menu is off and then waits
        // delay. While that menu is open, or if no such menu exists, it checks again every frame
        // without saving.
        Menu inventory = PlayerMenus.GetMenuWithName("InventoryUp");

        yield return new WaitForSeconds(2f);

        while (true) {
            if (inventory!=null && inventory.IsOff()) {
                SaveGame();
                yield return new WaitForSeconds(delay);
            }

            yield return null;
        }
    }

    public static void StartNewGame() {
        Debug.Log("StartNewGame");

        IntroVideoPlayerController.IntroWasShowed = false;

        // Music and effects are muted before the intro scene loads.
        AC.KickStarter.options.SetVolume(SoundType.Music, 0f);
        AC.KickStarter.options.SetVolume(SoundType.SFX, 0f);

        KickStarter.sceneChanger.ChangeScene(new SceneInfo("IntroVideo", 2), false, true);

        MainMenuController.shouldStartNewGame = false;
    }

    public static void LoadGame() {
        Debug.Log("LoadGame");

        SaveSystem.LoadGame(_saveID);
    }

    public static void SaveGame() {
        Debug.Log("SaveGame");

        SaveSystem.SaveGame(_saveID, true, string.Empty);
    }

    public static bool HasSavedGame() {
        Debug.Log("HasSavedGame");

        // Looks for the slot's file in persistentDataPath, with the name built from the save ID.
        return System.IO.File.Exists(Application.persistentDataPath + "/AntVentor_" + _saveID + "_0.save");
    }
}
