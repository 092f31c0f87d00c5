/*
 * Shows the drawn value as the fill of an Image, clamped to the range 0 to 1. When both transforms
 * are set, it also moves the current effect along the line between them to follow the fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDrawElementImageRatio : UIDrawElement
{
    public Image imageToFill;
    public Transform transformPosBegin;
    public Transform transformPosEnd;

	private Image				_curImage = null;

	#region UIDrawElement
	protected override void Awake()
	{
        base.Awake();

        _curImage = imageToFill;
        if (_curImage == null)
        {
            // The search includes inactive children.
            _curImage = GetComponentInChildren<Image>(true);
        }
		if (_curImage != null)
		{
			// fillAmount only affects a Filled image, so the type is forced here.
			_curImage.type = Image.Type.Filled;
		}
	}
	protected override void _ApplyDrawValue(float oldDrawValue, float curDrawValue)
	{
		base._ApplyDrawValue(oldDrawValue, curDrawValue);

		if (_curImage)
		{
			_curImage.fillAmount = Mathf.Clamp(_curDrawValue, 0,  1);
            if (transformPosBegin && transformPosEnd)
            {
                PlayFx curPlayFx = fxIncrease;
                // fxDecrease is used while the value falls; a rising or unchanged value uses
                // fxIncrease.
                if (oldDrawValue > curDrawValue)
                {
                    curPlayFx = fxDecrease;
                }
                // Vector3.Lerp clamps its factor, so a value of 1.4 places the effect at
                // transformPosEnd.
                Vector3 newPos = Vector3.Lerp(transformPosBegin.position, transformPosEnd.position, _curDrawValue);
                if (curPlayFx)
                    curPlayFx.transform.position = newPos;
                
            }
		}
	}
	#endregion
}
