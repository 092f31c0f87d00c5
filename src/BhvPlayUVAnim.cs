/*
 * Cuts the Image's sprite sheet into equal frames at startup and shows one frame chosen by a 0 to
 * 1 progress value. Start slices the texture into arraySprites, using the current sprite's rect as
 * the frame size. SetSpriteAnimation recomputes the frame count the same way and indexes that
 * array, so it must only be called after Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class BhvPlayUVAnim : MonoBehaviour
{
    private Image cptImage;
    private Sprite[] arraySprites;

    //-------------------------------------------------------------------------------
    // Use this for initialization

    private void Start()
    {
        cptImage = GetComponent<Image>();

        // split sprite sheet
        Sprite sprite = cptImage.sprite;

        int textureWidth = sprite.texture.width;
        int textureHeight = sprite.texture.height;

        // Despite their names, these are the column and row counts: texture size divided by frame
        // size; a 512x256 texture with 128x128 frames gives 4 columns, 2 rows and 8 frames.
        int spriteWidth = (int)(textureWidth / sprite.rect.width);
        int spriteHeight = (int)(textureHeight / sprite.rect.height);

        int numSprites = spriteWidth * spriteHeight;
        arraySprites = new Sprite[numSprites];

        for (int i = 0; i < numSprites; i++)
        {
            int x = i % spriteWidth;
            int y = i / spriteWidth;

            // Frames are numbered left to right from the top row, but texture rects start at the
            // bottom, hence the row flip; in the 4x2 example frame 0 sits at y = (2-1-0)*128 =
            // 128.
            Rect rect = new Rect(x * sprite.rect.width, (spriteHeight - 1 - y) * sprite.rect.height, sprite.rect.width, sprite.rect.height);
            arraySprites[i] = Sprite.Create(sprite.texture, rect, Vector2.zero);
        }
    }

    //-------------------------------------------------------------------------------
    // Update is called once per frame

    private void Update()
    {
    }

    //-------------------------------------------------------------------------------

    public void SetSpriteAnimation(float ratio)
    {
        // split sprite sheet
        Sprite sprite = cptImage.sprite;

        int textureWidth = sprite.texture.width;
        int textureHeight = sprite.texture.height;

        int spriteWidth = (int)(textureWidth / sprite.rect.width);
        int spriteHeight = (int)(textureHeight / sprite.rect.height);

        int numSprites = spriteWidth * spriteHeight;

        int numSprite = 0;
        // A ratio of 1 would give 8 % 8 = 0 and wrap back to the first frame, so it is pinned to
        // the last frame (7); 0.5 gives frame 4, and ratios above 1 wrap around (1.5 gives 12 % 8
        // = 4).
        if (ratio == 1.0f)
        {
            numSprite = numSprites - 1;
        }
        else
        {
            numSprite = ((int)(ratio * numSprites)) % numSprites;
        }

        cptImage.sprite = arraySprites[numSprite];
    }
}
