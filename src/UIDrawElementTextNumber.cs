/*
 * Writes a drawn value as integer text after a fixed prefix, capped at maxDrawNumber.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDrawElementTextNumber : UIDrawElement 
{
    public string prefix;
    public Text textToFill;
    private Text _textCpt;

    public float maxDrawNumber = float.PositiveInfinity;

    protected override void Awake()
    {
        base.Awake();

        _textCpt = textToFill;
        if (_textCpt == null)
        {
            // When no Text is assigned, falls back to the first child Text, inactive ones
            // included.
            _textCpt = _textCpt = GetComponentInChildren<Text>(true);
        }
    }

    override protected void _ApplyDrawValue(float oldDrawValue, float curDrawValue)
    {
        base._ApplyDrawValue(oldDrawValue, curDrawValue);

        // If no Text was found, updates reach only the base class.
        if (_textCpt)
        {
            // The cap is applied first, then the value is truncated toward zero: 12.9 with a cap
            // of 10 shows 10, and 7.8 shows 7.
            int drawNumber = (int)Mathf.Min(curDrawValue, maxDrawNumber);
            _textCpt.text = prefix + drawNumber.ToString();
        }
    }
}
