/*
 * Gates entry to scene 1 on the Android read-storage permission. Start loads scene 1 at once when
 * the permission is granted or the platform is not Android; otherwise it shows a message and a
 * button after one second. The button requests the permission, or opens the app's system settings
 * page once the user has chosen not to be asked again. Regaining focus rechecks and loads scene 1
 * if granted. The never-ask choice persists in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenController : MonoBehaviour
{
    private const string STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";

    [SerializeField] GameObject content;
    [SerializeField] Text message;
    [SerializeField] Button askForPermission;
    
    private string originalMessage = 
        "Oops! Your storage permission is denied.\nYou can change permissions in your Android application settings or click “Manage Permission” button.";

    /// <summary>
    /// Stored as an int, 1 for true, defaulting to 0.
    /// </summary>
    private bool NeverAskAgainForPermission
    {
        get => PlayerPrefs.GetInt("NeverAskAgainForPermission", 0) == 1;

        set => PlayerPrefs.SetInt("NeverAskAgainForPermission", value ? 1 : 0);
    }

    void Awake()
    {
        askForPermission.onClick.AddListener(OnManagePermissionClicked);
    }

    IEnumerator Start()
    {
        if (CheckPermissions())
        {
            SceneLoader.SLoadScene(1);
            yield break;
        }

        yield return new WaitForSeconds(1f);
        
        content.SetActive(true);
        message.text = originalMessage;
    }

    public void OnManagePermissionClicked()
    {
        if (NeverAskAgainForPermission)
        {
            OpenSettings();
        }
        else
        {
            RequestPermission();   
        }
    }

    bool CheckPermissions()
    {
        if (Application.platform != RuntimePlatform.Android) return true;
        
        return AndroidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION);
    }

    void RequestPermission()
    {
        AndroidPermissionsManager.RequestPermission(new[] { STORAGE_PERMISSION }, new AndroidPermissionCallback(
            grantedPermission =>
            {
                // Granting loads scene 1 directly; a plain denial changes nothing, so the button
                // can ask again.
                SceneLoader.SLoadScene(1);
            },
            deniedPermission =>
            {
            },
            deniedPermissionAndDontAskAgain =>
            {
                // From here on, the button opens settings instead of requesting the permission.
                NeverAskAgainForPermission = true;
            }));
    }
    
    void OpenSettings()
    {
        try
        {
            // Each Java object is wrapped in using, so its handle is released when done.
            using (var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var currentActivityObject = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The package name forms a package URI naming this app for the details settings
                // screen.
                var packageName = currentActivityObject.Call<string>("getPackageName");

                using (var uriClass = new AndroidJavaClass("android.net.Uri"))
                using (var uriObject = uriClass.CallStatic<AndroidJavaObject>(
                    "fromParts", "package", packageName, null))
                using (var intentObject =
                    new AndroidJavaObject("android.content.Intent",
                        "android.settings.APPLICATION_DETAILS_SETTINGS",
                        uriObject))
                {
                    intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                    intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                    
                    currentActivityObject.Call("startActivity", intentObject);
                }
            }
        }
        catch (Exception e)
        {
            // Any Java failure is logged rather than thrown.
            Debug.LogException(e);
        }
    }

    void OnApplicationFocus(bool focus)
    {
        // Also runs when focus returns from the settings screen, so a permission granted there
        // proceeds without another click.
        if (focus && CheckPermissions())
        {
            SceneLoader.SLoadScene(1);
        }
    }
}
