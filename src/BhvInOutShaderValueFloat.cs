/*
 * Writes the in/out value to the named float property of the renderer through a property block.
 * The block is created in Awake only when the shared material has that property, and otherwise
 * _ApplyValue does nothing. Start also applies the value once, after base.Start.
 */
using UnityEngine;

public class BhvInOutShaderValueFloat : BhvInOutValue {
    public string nameShaderValue = string.Empty;

    private MaterialPropertyBlock _propertiesBlockFloat;


    protected override void Awake() {
        Renderer cptRenderer = GetComponent<Renderer>();
        if (cptRenderer != null && cptRenderer.sharedMaterial.HasProperty(nameShaderValue))
            _propertiesBlockFloat = new MaterialPropertyBlock();
        base.Awake();
    }

    protected override void Start() {
        base.Start();
        _ApplyValue();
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

    /// <summary>
    /// The block holds only this float, so each SetPropertyBlock replaces the renderer's block with
    /// one carrying just this value.
    /// </summary>
    protected override void _ApplyValue() {
        if (_propertiesBlockFloat != null) {
            _propertiesBlockFloat.SetFloat(nameShaderValue, _currentValue);
            GetComponent<Renderer>().SetPropertyBlock(_propertiesBlockFloat);
        }
    }

    protected override float _ComputeRelativeValue() {
        return base._ComputeRelativeValue();
    }
}
