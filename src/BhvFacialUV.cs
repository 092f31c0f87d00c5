/*
 * Animates a face by moving the texture offset of two material instances, so that each one shows a
 * single cell of a grid atlas: one for the mouth and one for the eyebrows. Awake finds the
 * renderer's instances of the assigned materials and works out the offset step for one cell.
 * Update then writes an offset every frame from the current cell id. The posture setters choose
 * the resting cells, while SetLipSync raises or lowers a counter; while that counter is above
 * zero, the mouth cycles through iDMouthFirst..iDMouthLast at random intervals instead of showing
 * its posture.
 */
using System;
using UnityEngine;

public class BhvFacialUV : MonoBehaviour {
    public Material matMouth;
    public Material matEyebrow;
    public Vector2 nbMouthInTexture = new Vector2(4, 4);
    public Vector2 nbEyebrowInTexture = new Vector2(2, 2);
    public int iDMouthFirst = 1;
    public int iDMouthLast = 9;
    public float minTimeBetweenTalkingMouth = 0.05f;
    public float maxTimeBetweenTalkingMouth = 0.15f;
    private Material _instanceMatMouth;
    private Material _instanceMatEyebrow;

    private Vector2 _offsetMouthUnit;
    private Vector2 _offsetEyebrowUnit;

    private int _curPostureIdMouth;
    private int _curPostureIdEyebrow;

    /// <summary>
    /// Count of active lip-sync requests: each true call adds one and each false call removes one,
    /// clamped at zero, so nested requests need matching releases.
    /// </summary>
    private int _stackTalking;
    private float _fCurTimeTalking;
    private int _curIdMouth;

    void Awake() {
        if (matMouth != null)
            _instanceMatMouth = Service.Renderer_FindMaterialInstanceInRenderer(matMouth.name, GetComponent<Renderer>());
        if (matEyebrow != null)
            _instanceMatEyebrow = Service.Renderer_FindMaterialInstanceInRenderer(matEyebrow.name, GetComponent<Renderer>());

        if (nbMouthInTexture.x != 0 && nbMouthInTexture.y != 0)
            _offsetMouthUnit = new Vector2((1.0f / nbMouthInTexture.x), (-1.0f / nbMouthInTexture.y));
        if (nbEyebrowInTexture.x != 0 && nbEyebrowInTexture.y != 0)
            _offsetEyebrowUnit = new Vector2((1.0f / nbEyebrowInTexture.x), (-1.0f / nbEyebrowInTexture.y));
    }

    void OnEnable() {
        _fCurTimeTalking = 0;
        _curIdMouth = 0;
    }

    void Update() {
        if (_instanceMatMouth != null) {
            _UpdateTalking();
            // Outside lip sync the mouth is reset to the posture cell on every frame.
            if (_stackTalking <= 0) {
                _curIdMouth = _curPostureIdMouth;
            }
            Vector2 offset = _ComputeOffsetFromId(_curIdMouth, nbMouthInTexture, _offsetMouthUnit);
            _instanceMatMouth.SetTextureOffset("_MainTex", offset);
        }

        if (_instanceMatEyebrow != null) {
            Vector2 offset = _ComputeOffsetFromId(_curPostureIdEyebrow, nbEyebrowInTexture, _offsetEyebrowUnit);
            _instanceMatEyebrow.SetTextureOffset("_MainTex", offset);
        }
    }

    public bool IsLipSyncActive() {
        return _stackTalking > 0;
    }

    public void SetLipSync(bool bValue) {
        if (bValue) {
            _stackTalking++;
            // Only the first request resets the timer and the mouth. With a timer of zero, the
            // next _UpdateTalking advances straight away, so iDMouthFirst 1 first shows cell 2.
            if (_stackTalking == 1) {
                _fCurTimeTalking = 0;
                _curIdMouth = iDMouthFirst;
            }
        }else
            _stackTalking = Math.Max(_stackTalking - 1, 0);
    }

    public void SetPostureMouth(int postureId) {
        // Ids outside the grid are ignored and the previous posture is kept; a 4x4 grid accepts 0
        // to 15.
        if (postureId >= 0 && postureId < nbMouthInTexture.x * nbMouthInTexture.y)
            _curPostureIdMouth = postureId;
    }

    public void SetPostureEyebrow(int postureId) {
        if (postureId >= 0 && postureId < nbEyebrowInTexture.x * nbEyebrowInTexture.y)
            _curPostureIdEyebrow = postureId;
    }

    void _UpdateTalking() {
        if (_stackTalking > 0) {
            _fCurTimeTalking -= Time.deltaTime;
            if (_fCurTimeTalking <= 0) {
                // Adding the leftover, zero or negative, carries the overshoot into the next
                // interval.
                _fCurTimeTalking = UnityEngine.Random.Range(minTimeBetweenTalkingMouth, maxTimeBetweenTalkingMouth) + _fCurTimeTalking;
                // Wraps within iDMouthFirst..iDMouthLast: with 1 and 9, id 9 becomes ((9+1-1)%9)+1
                // = 1 and id 4 becomes 5.
                _curIdMouth = ((_curIdMouth + 1 - iDMouthFirst) % ((iDMouthLast - iDMouthFirst) + 1)) + iDMouthFirst;
            }
        }
    }

    Vector2 _ComputeOffsetFromId(int curId, Vector2 nbObjectsInTexture, Vector2 offsetUnit) {
        Vector2 offset = Vector2.zero;
        // Ids past the grid fall back to offset zero, the first cell.
        if (curId < nbObjectsInTexture.x * nbObjectsInTexture.y) {
            offset.x = (curId % nbObjectsInTexture.x) * offsetUnit.x;
            // The column comes from the remainder and the row from the truncated quotient; in a
            // 4x4 grid, id 6 gives column 2, row 1, offset (0.5, -0.25).
            offset.y = ((int)(curId / nbObjectsInTexture.x)) * offsetUnit.y;
        }
        return offset;
    }

}
