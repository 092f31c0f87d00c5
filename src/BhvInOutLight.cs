/*
 * Drives a light's intensity and range from the in/out value. When relativeToDefaultValue is set,
 * the value multiplies the intensity and range captured in Awake, so 0.5 on a light of intensity 2
 * and range 10 gives 1 and 5.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class BhvInOutLight : BhvInOutValue {

    private Light _cptLight;
    private float _intensityDefault;
    private float _rangeDefault;


    private Light CptLigt {
        get {
            if (_cptLight == null)
                _cptLight = GetComponent<Light>();
            return _cptLight;
        }
    }

    protected override void Awake() {
        base.Awake();
        _intensityDefault = CptLigt.intensity;
        _rangeDefault = CptLigt.range;
    }

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    public override void RestoreDefault() {
        base.RestoreDefault();
    }

    protected override void OnDisable() {
        base.OnDisable();
    }

    protected override void _ApplyValue() {
        base._ApplyValue();
        if (CptLigt) {
            float value = _currentValue;
            // Without relativeToDefaultValue, intensity and range both take the raw value, so a
            // value of 1 sets the range to 1.
            float range = _currentValue;
            if (relativeToDefaultValue) {
                value *= _intensityDefault;
                range *= _rangeDefault;
            }
            CptLigt.intensity = value;
            CptLigt.range = range;
        }
    }
}
