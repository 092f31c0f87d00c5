/*
 * Declares an empty component whose ExecuteInEditMode attribute lets instances run in the editor
 * as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LayerChange : MonoBehaviour
{
}
