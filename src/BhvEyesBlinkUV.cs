/*
 * Animates blinking by switching the main texture offset of one material instance on this object's
 * Renderer between zero for open eyes and a closed-eye tile. Update runs open and closed phases
 * from one timer: an open phase lasts a random interval between the min and max, and a closed
 * phase lasts blinkDuration. A counter sometimes follows a blink with a quick second one, drawing
 * that gap from a tenth of the usual range.
 */
using UnityEngine;

public class BhvEyesBlinkUV : MonoBehaviour
{
    public Material matBlink;    

    /// <summary>
    /// The number of tiles across and down the texture. With (2, 1), the closed offset is (0.5,
    /// -1), one tile right and one down. If either count is zero the offset stays zero and blinking
    /// has no visible effect.
    /// </summary>
    public Vector2 nbEyesInTexture = new Vector2(2, 1);

    public float durationBetweenBlinkMin = 2;
    public float durationBetweenBlinkMax = 4;
    public float blinkDuration = 0.2f;

    private float _curTimeSinceLastBlink = 0;

    private float _curDurationBetweenBlink = 0;
    private bool _bEyeClosed = false;

    private int _nbBlinkToDoForDoubleBlink = 1;

    private Material _instanceMat = null;

    private Vector2 _blinkOffset = Vector2.zero;

    void Awake()
    {
        _instanceMat = _FindMaterial();

        if (nbEyesInTexture.x != 0 && nbEyesInTexture.y != 0)
        {
            _blinkOffset = new Vector2(1f / nbEyesInTexture.x, -1f / nbEyesInTexture.y);
        }
    }

    void OnEnable()
    {
        _curTimeSinceLastBlink = 0;
        
        // A fresh random interval on each enable, so instances enabled together do not blink in
        // step.
        _curDurationBetweenBlink = Random.Range(durationBetweenBlinkMin, durationBetweenBlinkMax);
    }
    
    void Update()
    {
        _curTimeSinceLastBlink += Time.deltaTime;

        if (!_bEyeClosed)
        {
            if (_curTimeSinceLastBlink >= _curDurationBetweenBlink)
            {
                _curTimeSinceLastBlink = 0;
                _bEyeClosed = true;
            }
        }
        else
        {
            if (_curTimeSinceLastBlink >= blinkDuration)
            {
                _curTimeSinceLastBlink = 0;

                _nbBlinkToDoForDoubleBlink--;

                if (_nbBlinkToDoForDoubleBlink == 0)
                {
                    // The integer Random.Range excludes its upper bound and yields 0, 1 or 2.
                    // After the max with 1 this becomes 1 or 2, so one draw in three schedules a
                    // double blink. After the extra blink the count drops to 1 rather than 0, so
                    // no new draw is made and a normal interval follows.
                    _nbBlinkToDoForDoubleBlink = Random.Range(0, 3);
                    _nbBlinkToDoForDoubleBlink = Mathf.Max(_nbBlinkToDoForDoubleBlink, 1);
                }

                if (_nbBlinkToDoForDoubleBlink == 2)
                {
                    // A tenth of the range, for example 0.2 to 0.4 s with the defaults, gives the
                    // quick second blink.
                    _curDurationBetweenBlink = Random.Range(durationBetweenBlinkMin / 10f, durationBetweenBlinkMax / 10f);
                }
                else
                {
                    _curDurationBetweenBlink = Random.Range(durationBetweenBlinkMin, durationBetweenBlinkMax);
                }

                _bEyeClosed = false;
            }
        }

        if (_instanceMat != null)
        {
            if (_bEyeClosed)
            {
                _instanceMat.SetTextureOffset("_MainTex", _blinkOffset);
            }
            else
            {
                _instanceMat.SetTextureOffset("_MainTex", Vector2.zero);
            }
        }
    }

    private Material _FindMaterial()
    {
        if (matBlink != null)
        {
            // The material instance is searched for by the shared material's name. A null result
            // makes Update skip all texture changes.
            return Service.Renderer_FindMaterialInstanceInRenderer(matBlink.name, GetComponent<Renderer>());
        }
        return null;
    }   
}
