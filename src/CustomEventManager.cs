/*
 * Holds a static pause event; disabling any CustomEventManager removes every listener from it.
 */
using UnityEngine;
using UnityEngine.Events;

public class CustomEventManager : MonoBehaviour {
    
    public static UnityEvent OnPause = new UnityEvent();

    private void OnDisable() {
        OnPause.RemoveAllListeners();
    }
}
