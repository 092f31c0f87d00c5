/*
 * Keeps this GameObject alive across scene loads once Start has run.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
