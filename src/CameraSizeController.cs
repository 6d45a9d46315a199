/*
 * Each frame sets the camera size from the integer division of height by width: 1080/1920 gives 0
 * and size 11, while taller or square screens give 9.
 */
using UnityEngine;

public class CameraSizeController : MonoBehaviour {
    [SerializeField]
    private new Camera camera;

    private void Update() {
        camera.orthographicSize = Screen.height / Screen.width == 0 ? 11 : 9;
    }
}
