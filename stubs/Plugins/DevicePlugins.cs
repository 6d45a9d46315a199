// Stand-ins for the device plug-ins: the iOS review prompt, the Android alert dialog and Android
// runtime permissions. The host (a test or the example) plays the device's part: it answers the
// alert by a button's label and chooses how the next permission request is answered.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativeReviewRequest
{
    /// <summary>How often the review prompt was asked for.</summary>
    public static int requests;

    public static void RequestReview()
    {
        requests++;
        Debug.Log("iOS review prompt requested");
    }
}

public static class AndroidNativeFunctions
{
    /// <summary>The alert on show: its message, title and button labels; null when none shows.</summary>
    public static string[] alert;
    internal static Action<string> onButton;

    public static void ShowAlert(string message, string title, string positiveButton, string negativeButton, string neutralButton, Action<string> onClickListener)
    {
        alert = new[] { message, title, positiveButton, negativeButton, neutralButton };
        onButton = onClickListener;
        Debug.Log("Android alert: " + title + " - " + message);
    }

    /// <summary>The device's user presses the button with this label.</summary>
    public static void Answer(string label)
    {
        Action<string> callback = onButton;
        alert = null;
        onButton = null;
        callback?.Invoke(label);
    }
}

public enum PermissionAnswer { Grant, Deny, DenyAndDontAskAgain }

public class AndroidPermissionCallback
{
    internal readonly Action<string> granted, denied, deniedAndDontAskAgain;

    public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied, Action<string> onDeniedAndDontAskAgain)
    {
        granted = onGranted;
        denied = onDenied;
        deniedAndDontAskAgain = onDeniedAndDontAskAgain;
    }
}

public static class AndroidPermissionsManager
{
    /// <summary>The permissions the device has granted.</summary>
    public static readonly HashSet<string> granted = new HashSet<string>();
    /// <summary>How the device's user answers the next request.</summary>
    public static PermissionAnswer nextAnswer;

    public static bool IsPermissionGranted(string permissionName) => granted.Contains(permissionName);

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string permission in permissionNames)
        {
            Debug.Log("Permission " + permission + " requested: " + nextAnswer);
            if (nextAnswer == PermissionAnswer.Grant) { granted.Add(permission); callback.granted(permission); }
            else if (nextAnswer == PermissionAnswer.Deny) callback.denied(permission);
            else callback.deniedAndDontAskAgain(permission);
        }
    }
}

static class DevicePlugins
{
    internal static void Reset()
    {
        NativeReviewRequest.requests = 0;
        AndroidNativeFunctions.alert = null;
        AndroidNativeFunctions.onButton = null;
        AndroidPermissionsManager.granted.Clear();
        AndroidPermissionsManager.nextAnswer = PermissionAnswer.Grant;
    }
}
