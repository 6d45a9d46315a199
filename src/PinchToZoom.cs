/*
 * Lets the player zoom the AC camera in with a two-finger pinch, or with the Alt keys in the
 * editor. The zoom never goes past the size the camera had when it became attached. Update skips
 * all input while global boolean 36 is set, an inventory item is being dragged, or the inventory
 * helper reports the inventory visible. When the attached camera changes, the previous camera gets
 * its cached size back and the new camera's size becomes the zoom-out limit.
 */
using UnityEngine;

public class PinchToZoom : MonoBehaviour
{
    [SerializeField] AC.MainCamera mainCamera;
    AC._Camera previousAttachedCamera;
    Vector3 lastMousePosition;
    Vector2 lastTouchPosition;

    [Header("Zoom")]
    float orthoZoomSpeed = 0.01f;
    /// <summary>
    /// Zoom-out limit; replaced by the attached camera's own size on the first Update.
    /// </summary>
    float cachedCameraSize = 6;
    /// <summary>
    /// Smallest orthographic size, the zoom-in limit.
    /// </summary>
    float minCameraSize = 3;

    [Header("Move")]
    float cameraMoveSpeed = 1.0f;

    void Awake()
    {
        lastMousePosition = Input.mousePosition;
        lastTouchPosition = Vector2.zero;
    }

    void Update()
    {
        if (AC.GlobalVariables.GetBooleanValue(36, true) || AC.KickStarter.playerInput.GetDragState() == AC.DragState.Inventory)
        {
            return;
        }

        if(Singleton<ShowInventoryHelper>.Instance && Singleton<ShowInventoryHelper>.Instance.isInventoryVisible)
        {
            return;
        }

        if (previousAttachedCamera != mainCamera.attachedCamera)
        {
            if (previousAttachedCamera != null)
            {
                previousAttachedCamera._camera.orthographicSize = cachedCameraSize;
            }
            cachedCameraSize = mainCamera.attachedCamera._camera.orthographicSize;
            previousAttachedCamera = mainCamera.attachedCamera;
        }

        if (Application.isEditor)
        {
            // Right Alt shrinks the size (zooms in) and Left Alt grows it (zooms out), by one size
            // unit per second.
            float zoomDelta = Input.GetKey(KeyCode.RightAlt) ? -Time.deltaTime : Input.GetKey(KeyCode.LeftAlt) ? Time.deltaTime : 0;
            mainCamera.attachedCamera._camera.orthographicSize = Mathf.Clamp(mainCamera.attachedCamera._camera.orthographicSize + zoomDelta, minCameraSize, cachedCameraSize);
        }
        else if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPosition = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPosition = touchOne.position - touchOne.deltaPosition;

            // Positive when the fingers move together, which grows the size and zooms out; e.g.
            // fingers going from 300 to 200 pixels apart give 100, adding 1 to the size at speed
            // 0.01.
            float deltaMagnitudeDiff = (touchZeroPrevPosition - touchOnePrevPosition).magnitude - (touchZero.position - touchOne.position).magnitude;

            mainCamera.attachedCamera._camera.orthographicSize = Mathf.Clamp(mainCamera.attachedCamera._camera.orthographicSize + deltaMagnitudeDiff * orthoZoomSpeed, minCameraSize, cachedCameraSize);
        }
    }
}
