/*
 * Gives scene code a single RoleManager, found with FindObjectOfType on first access and cached,
 * which holds a reference to a body SkinnedMeshRenderer.
 */
using UnityEngine;

public class RoleManager : MonoBehaviour
{
    private static RoleManager _instance;
    public static RoleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RoleManager>();
            }
            return _instance;
        }
    }

    public SkinnedMeshRenderer w_BodyMesh;
}
