/*
 * Scales the transform uniformly by the in/out value. With relativeToDefaultValue, the value
 * multiplies the local scale captured in Awake before base.Awake runs, so 0.5 on a default of (2,
 * 1, 1) gives (1, 0.5, 0.5).
 */
using UnityEngine;

public class BhvInOutScale : BhvInOutValue {

    protected Vector3 _scaleDefault { get; private set; }

    protected override void Awake() {
        _scaleDefault = transform.localScale;
        base.Awake();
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
        Vector3 scale = new Vector3(_currentValue, _currentValue, _currentValue);
        if (relativeToDefaultValue) {
            scale.x *= _scaleDefault.x;
            scale.y *= _scaleDefault.y;
            scale.z *= _scaleDefault.z;
        }
        transform.localScale = scale;
    }
}
