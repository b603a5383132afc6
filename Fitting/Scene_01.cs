/*
 * Lets touch drags turn the 3D scene camera about its Y axis. It registers with TouchHandle on
 * Start and unregisters on destroy.
 */
using UnityEngine;

public class Scene_01 : MonoBehaviour
{
    public Transform sceneCamera;
    void Start()
    {
        TouchHandle.Instance.AddMonthdTolist3dScene(TouchHandleCamera);
    }

    void Update()
    {
        // Clamps the yaw to 160–200 degrees every frame, undoing any rotation past those limits.
        sceneCamera.localEulerAngles = new Vector3(sceneCamera.localEulerAngles.x,
            Mathf.Clamp(sceneCamera.localEulerAngles.y, 160, 200), sceneCamera.localEulerAngles.z);
    }

    public void TouchHandleCamera(float value)
    {
        sceneCamera.Rotate(new Vector3(0, value, 0));
    }

    void OnDestroy()
    {
        TouchHandle.Instance.RemoveMonthdToList3dScene(TouchHandleCamera);
    }

}
