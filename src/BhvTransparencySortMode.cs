/*
 * Applies the chosen transparency sort mode to the required Camera once at Start; later changes to
 * the field have no effect.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class BhvTransparencySortMode : MonoBehaviour
{
    public TransparencySortMode transparencySortMode = TransparencySortMode.Orthographic;

    void Start()
    {
        Camera camera = GetComponent<Camera>();

        camera.transparencySortMode = transparencySortMode;
    }
    
    void Update()
    {

    }
}
