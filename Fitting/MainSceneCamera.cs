using UnityEngine;

/// <summary>
/// 主场景摄像机：可复位到初始位置
/// </summary>
public class MainSceneCamera : MonoBehaviour
{
    private static MainSceneCamera instance;
    public static MainSceneCamera Instance
    {
        get { return instance; }
    }

    private Vector3 startPosition;
    private Quaternion startRotation;

    void Awake()
    {
        instance = this;
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    public void SetCameraReset()
    {
        transform.position = startPosition;
        transform.rotation = startRotation;
    }
}
