/*
 * Holds a single build flag, read through the scene's Singleton instance.
 */
using UnityEngine;

public class RuntimeSettings : Singleton<RuntimeSettings>
{
    public bool isAmazonBuild = false;
}
