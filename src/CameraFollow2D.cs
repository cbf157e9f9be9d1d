using UnityEngine;

// this camera tracks a target
public class CameraFollow2D : MonoBehaviour
{
    public Transform target;
    private Transform cam;
    void Start()
    {
        cam = transform;
    }


    // update the camera position every frame so it follows the target
    void Update()
    {
        // Keeps its own z so the camera's depth offset from the scene is kept while x and y follow
        // the target.
        cam.position = new Vector3(target.position.x, target.position.y,cam.position.z);
    }
}
