/*
 * Pushes configured colours onto the renderer through a MaterialPropertyBlock, leaving the shared
 * material unchanged. Colours are applied on enable, on SetAlpha and every frame in edit mode.
 * Disabling clears the block so the material's own values show again.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ShaderApplyColorParam : MonoBehaviour
{

    [Serializable]
    public class ColorParam
    {
        public Color color;
        public string colorShaderName;
    }

    public ColorParam[] arrayColorParam;

    private MaterialPropertyBlock _propertiesBlock;

    public void SetAlpha(float alpha)
    {
        for (int i = 0; i < arrayColorParam.Length; ++i)
        {
            // ColorParam is a class, so this sets the alpha on the stored element itself, and the
            // next apply uses it.
            arrayColorParam[i].color.a = alpha;
        }

        _ApplyColorParam();
    }

    void _ApplyColorParam()
    {
        Renderer renderer = GetComponent<Renderer>();
        if (renderer && renderer.sharedMaterial && arrayColorParam != null)
        {
            for (int i = 0; i < arrayColorParam.Length; ++i)
            {

                // Entries that name a property the shared material lacks are skipped.
                if (renderer.sharedMaterial.HasProperty(arrayColorParam[i].colorShaderName))
                {
                    if (_propertiesBlock == null)
                        _propertiesBlock = new MaterialPropertyBlock();


                    // One block accumulates every colour, and setting it after each entry leaves
                    // all of them applied once the loop ends.
                    _propertiesBlock.SetColor(arrayColorParam[i].colorShaderName, arrayColorParam[i].color);
                    GetComponent<Renderer>().SetPropertyBlock(_propertiesBlock);
                }
                else
                {
                    // case without material
                }
            }
        }
    }

    void OnEnable()
    {
        _ApplyColorParam();
    }

    void OnDisable()
    {
        Renderer renderer = GetComponent<Renderer>();
        if (renderer)
        {
            GetComponent<Renderer>().SetPropertyBlock(null);
        }
    }

    void Update()
    {
        if (!Application.isPlaying)
        {
            _ApplyColorParam();
        }
    }
 }
