/*
 * Keeps a continuous shake running on the Adventure Creator main camera and restarts it whenever
 * the attached camera changes. Awake starts the shake. Update spots a change by comparing against
 * cachedCamera and launches ChangeCamera. ChangeCamera stops the shake, waits for the orthographic
 * size to settle, and then starts the shake again.
 */
using System.Collections;

using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    public static MoveCamera instance;

    [SerializeField]
    private AC.CameraShakeEffect effect = AC.CameraShakeEffect.UpDownSlowly;

    [SerializeField]
    private float moveSpeed = 5;

    public float maxMoveSpeed = 0.25f;
    public float amplituda = 1f;
    public float pauseSpeed = 0.1f;

    private float defaultMoveSpeed, defaultMaxSpeed, defaultAmplituda, defaultPauseSpeed;
    private AC.CameraShakeEffect defaultEffect;
    private AC.MainCamera mainCamera;
    private AC._Camera cachedCamera;

    private void Awake()
    {
        instance = this;
        mainCamera = GetComponent<AC.MainCamera>();

        MoveCameraWithEffect();
    }

    private void Update()
    {
        // cachedCamera is updated at once, so a single change starts the coroutine only once.
        if (cachedCamera != mainCamera.attachedCamera)
        {
            StartCoroutine(ChangeCamera());
            cachedCamera = mainCamera.attachedCamera;
        }
            
    }

    private void MoveCameraWithEffect()
    {
        mainCamera.StopShaking();
        // Intensity is moveSpeed scaled down by 100, so the default 5 gives 0.05.
        mainCamera.Shake(moveSpeed/100, 100000, effect);
        defaultMoveSpeed = moveSpeed;
        defaultEffect = effect;
        defaultAmplituda = amplituda;
        defaultPauseSpeed = pauseSpeed;
        defaultMaxSpeed = maxMoveSpeed;
        cachedCamera = mainCamera.attachedCamera;
    }

    private IEnumerator ChangeCamera()
    {
        mainCamera.StopShaking();
        Camera _camera = mainCamera.GetComponent<Camera>();

        var size = _camera.orthographicSize;
        yield return new WaitForSeconds(0.2f);

        // Exits only when the size is equal on two checks one frame apart, so a size still
        // animating from a camera transition delays the restart.
        while (size != _camera.orthographicSize)
        {
            size = _camera.orthographicSize;
            yield return null;
        }

        Debug.Log("CameraChanged");

        MoveCameraWithEffect();
    }
}
