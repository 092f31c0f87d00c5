/*
 * Fades an object's opacity by writing the value from BhvInOutValue into whichever color-bearing
 * component the object carries. _ApplyValue tests the components in a fixed priority order (canvas
 * group, UI image, UI text, text mesh, shader color helper, renderer property block, Spine
 * skeletons, sprite, mesh), and only the first match is driven. Awake prepares the two cases that
 * need state: a property block seeded with the material color, or a copy of the mesh's vertex
 * colors that serves as the alpha baseline. _ComputeRelativeValue reads the current alpha back in
 * a similar order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class BhvInOutAlpha : BhvInOutValue {

    /// <summary>idBhv that marks the alpha fades among an object's BhvInOutValue components.</summary>
    public const int ID = 2;

    /// <summary>
    /// Holds the _Color value written to the renderer. It is created only in Awake, when the
    /// material has _Color and neither a SpriteRenderer nor a ShaderApplyColorParam is present.
    /// </summary>
    private MaterialPropertyBlock _propertiesBlockColor;

    //for mesh
    private List<Color32> inDefaultColors;


    //--------------------------------------------
    //Flyweight
    private CanvasGroup _canvasGroup;
    private Renderer _cptRenderer;
    private Image _cptImage;
    private Text _cptText;
    private TextMesh _cptTextMesh;

    private SkeletonAnimation _cptSkeletonAnimation;
    private SkeletonAnimator _cptSkeletonAnimator;

    /// <summary>
    /// Each accessor keeps the component once it finds it; while the component is absent, the
    /// lookup repeats on every access.
    /// </summary>
    private CanvasGroup canvasGroup {
        get {
            if (_canvasGroup == null)
                _canvasGroup = GetComponent<CanvasGroup>();
            return _canvasGroup;
        }
    }

    private Renderer cptRenderer {
        get {
            if (_cptRenderer == null)
                _cptRenderer = GetComponent<Renderer>();
            return _cptRenderer;
        }
    }

    private Image cptImage {
        get {
            if (_cptImage == null)
                _cptImage = GetComponent<Image>();
            return _cptImage;
        }
    }

    private Text cptText {
        get {
            if (_cptText == null)
                _cptText = GetComponent<Text>();
            return _cptText;
        }
    }

    private TextMesh cptTextMesh {
        get {
            if (_cptTextMesh == null)
                _cptTextMesh = GetComponent<TextMesh>();
            return _cptTextMesh;
        }
    }

    private SkeletonAnimation cptSkeletonAnimation {
        get {
            if (_cptSkeletonAnimation == null)
                _cptSkeletonAnimation = GetComponent<SkeletonAnimation>();
            return _cptSkeletonAnimation;
        }
    }

    private SkeletonAnimator cptSkeletonAnimator {
        get {
            if (_cptSkeletonAnimator == null)
                _cptSkeletonAnimator = GetComponent<SkeletonAnimator>();
            return _cptSkeletonAnimator;
        }
    }

    protected override void Awake() {
        // Because sprites never get a property block, the renderer branch in _ApplyValue is
        // skipped for them and the later SpriteRenderer branch is reached.
        if (cptRenderer != null && GetComponent<SpriteRenderer>() == null && GetComponent<ShaderApplyColorParam>() == null) {
            if (cptRenderer.material.HasProperty("_Color")) {
                _propertiesBlockColor = new MaterialPropertyBlock();
                cptRenderer.GetPropertyBlock(_propertiesBlockColor);
                // Only an empty block is seeded with the material color; a block the renderer
                // already has is kept unchanged.
                if (_propertiesBlockColor.isEmpty == true) {
                    _propertiesBlockColor.SetColor("_Color", cptRenderer.material.color);
                    cptRenderer.SetPropertyBlock(_propertiesBlockColor);
                }
            } else if (GetComponent<SkeletonAnimator>() == null && GetComponent<SkeletonAnimation>() == null && GetComponent<MeshFilter>() != null) {
                // For a mesh without _Color the alpha lives in the vertex colors, and
                // inDefaultColors records each vertex's starting color as the baseline that later
                // fades scale.
                Mesh mesh = GetComponent<MeshFilter>().mesh;
                inDefaultColors = new List<Color32>();
                // A mesh with no vertex colors gets opaque white for every vertex, so the mesh
                // branch of _ApplyValue always has a baseline entry per vertex.
                if (mesh.colors32.Length == 0) {
                    mesh.colors32 = new Color32[mesh.vertices.Length];
                    for(int i=0; i<mesh.colors32.Length; i++) {
                        inDefaultColors.Add(new Color32(255, 255, 255, 255));
                    }
                    mesh.SetColors(inDefaultColors);
                }else {
                    for (int i = 0; i < mesh.colors32.Length; i++) {
                        inDefaultColors.Add(mesh.colors32[i]);
                    }
                }
            }
        }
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
        float value = _ComputeApplyValue();
        // A CanvasGroup's alpha also applies to the UI under it, which is why it is checked first
        // and short-circuits the other cases.
        CanvasGroup canvasGrp = GetComponent<CanvasGroup>();
        if (canvasGrp) {
            canvasGrp.alpha = value;
        } else if (cptImage) {
            // A disabled Image or Text is re-enabled once alpha rises above zero; nothing here
            // disables it again at zero.
            if (value > 0 && !cptImage.enabled)
                cptImage.enabled = true;
            Color color = cptImage.color;
            color.a = value;
            cptImage.color = color;
        } else if (cptText) {
            if (value > 0 && !cptText.enabled)
                cptText.enabled = true;
            Color color = cptText.color;
            color.a = value;
            cptText.color = color;
        } else if (cptTextMesh) {
            Color color = cptTextMesh.color;
            color.a = value;
            cptTextMesh.color = color;
        }
        else if (GetComponent<ShaderApplyColorParam>()) {
            // The ShaderApplyColorParam component takes the alpha through its own SetAlpha.
            GetComponent<ShaderApplyColorParam>().SetAlpha(_currentValue);
        } else if (cptRenderer != null && _propertiesBlockColor != null) {
            if (value > 0 && !cptRenderer.enabled)
                cptRenderer.enabled = true;
            // Reads back the stored _Color so that only alpha changes and the RGB seeded in Awake
            // is kept.
            Color colorObject = _propertiesBlockColor.GetVector("_Color");
            colorObject.a = value;
            _propertiesBlockColor.SetColor("_Color", colorObject);
            cptRenderer.SetPropertyBlock(_propertiesBlockColor);
        } else if(cptSkeletonAnimator != null && cptSkeletonAnimator.skeleton != null) {
            // A Spine skeleton is faded by setting the alpha of every slot.
            foreach (Spine.Slot slot in cptSkeletonAnimator.skeleton.Slots) {
                slot.A = value;
            }
        }else if (cptSkeletonAnimation != null && cptSkeletonAnimation.skeleton != null) {
            foreach (Spine.Slot slot in cptSkeletonAnimation.skeleton.Slots) {
                slot.A = value;
            }
        } else if (GetComponent<SpriteRenderer>() != null) {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            Color color = spriteRenderer.color;
            color.a = value;
            spriteRenderer.color = color;
        } else if (GetComponent<MeshFilter>() != null && GetComponent<MeshFilter>().mesh != null && GetComponent<MeshFilter>().mesh.colors32 != null) {
            // Each vertex alpha is its baseline alpha times _currentValue, truncated to a byte
            // (255 at 0.5 gives 127), while RGB is taken from the mesh's current colors.
            List<Color32> colors = new List<Color32>();
            Mesh mesh = GetComponent<MeshFilter>().mesh;
            for(int i=0; i<mesh.colors32.Length; i++) {
                byte alpha = (byte)(inDefaultColors[i].a * _currentValue);
                Color32 colorTemp = new Color32(mesh.colors32[i].r, mesh.colors32[i].g, mesh.colors32[i].b, alpha);
                colors.Add(colorTemp);
            }
            mesh.SetColors(colors);
        }
    }

    /// <summary>
    /// Unlike _ApplyValue, this checks Spine before the property block and has no
    /// ShaderApplyColorParam or mesh case; those objects fall through to the base value.
    /// </summary>
    protected override float _ComputeRelativeValue() {
        CanvasGroup canvasGrp = GetComponent<CanvasGroup>();
        if (canvasGrp)
            return canvasGrp.alpha;
        if (cptImage)
            return cptImage.color.a;
        if (cptText)
            return cptText.color.a;
        if (cptTextMesh)
            return cptTextMesh.color.a;
        if (cptSkeletonAnimator != null && cptSkeletonAnimator.skeleton != null) {
            foreach (Spine.Slot slot in cptSkeletonAnimator.skeleton.Slots) {
                // Returns the first slot's alpha as the alpha of the whole skeleton; a skeleton
                // with no slots falls through to the base value.
                return slot.A;
            }
        }else if (cptSkeletonAnimation != null && cptSkeletonAnimation.skeleton != null) {
            foreach (Spine.Slot slot in cptSkeletonAnimation.skeleton.Slots) {
                return slot.A;
            }
        }else {
            if (GetComponent<SpriteRenderer>())
                return GetComponent<SpriteRenderer>().color.a;
            if (cptRenderer != null && _propertiesBlockColor != null)
                return ((Color)_propertiesBlockColor.GetVector("_Color")).a;
        }
        return base._ComputeRelativeValue();
    }
}
