/*
 * Caches the Button on the same object in Awake; the field is null if the object has none.
 */
using UnityEngine;

public class CrossOutButton : MonoBehaviour {
    [HideInInspector]
    public UnityEngine.UI.Button button;

    private void Awake() {
        button = GetComponent<UnityEngine.UI.Button>();
    }
}
