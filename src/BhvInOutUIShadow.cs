/*
 * Fades a UI Shadow by setting the alpha of its effect color from the in/out value while keeping
 * its RGB. The shadow may be assigned in the inspector, and otherwise Awake fetches it. Its
 * current alpha serves as the relative value.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Shadow))]
public class BhvInOutUIShadow : BhvInOutValue {

    public Shadow cptShadow;

    protected override void Awake() {
        if (cptShadow == null)
            cptShadow = GetComponent<Shadow>();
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

    protected override float _ComputeRelativeValue() {
        return cptShadow.effectColor.a;
    }

    protected override void _ApplyValue() {
        Color effectColor = cptShadow.effectColor;
        effectColor.a = _ComputeApplyValue();
        cptShadow.effectColor = effectColor;
    }
}
