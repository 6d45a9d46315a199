/*
 * Makes the ant's hotspot follow the ant's local rotation, copied every frame.
 */
using UnityEngine;

public class AntHotspot : MonoBehaviour {

    [SerializeField]
    private Transform antTransform;
    [SerializeField]
    private Transform antHotspotTransform;

    private void Update()
    {
        antHotspotTransform.localRotation = antTransform.localRotation;
    }
}
