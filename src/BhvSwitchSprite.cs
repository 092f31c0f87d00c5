/*
 * Swaps an Image between its starting sprite and spriteToWitch, restoring the starting sprite on
 * request or whenever the component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BhvSwitchSprite : MonoBehaviour
{

    public Sprite spriteToWitch;
    private Sprite oldSprite;

    public void SwitchSprite()
    {
        GetComponent<Image>().sprite = spriteToWitch;
    }

    public void RestoreDefaultSprite()
    {
        if(oldSprite != null)
        {
            GetComponent<Image>().sprite = oldSprite;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Captured once, so every later restore returns to the sprite the Image had at Awake.
        oldSprite = GetComponent<Image>().sprite;
    }

    private void OnDisable()
    {
        GetComponent<Image>().sprite = oldSprite;
    }
}
