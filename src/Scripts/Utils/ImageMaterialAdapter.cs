/*
 * Gives its Image its own copy of the material and writes Skew into the copy's _Skew every frame,
 * in edit mode too.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
public class ImageMaterialAdapter : MonoBehaviour
{
    public float Skew;
    private Material _mat;

    void Awake()
    {
        var image = GetComponent<Image>();
        var origMat = image.material;

        // Working on a copy keeps the skew from changing the shared material that other images
        // use.
        var mat = new Material(origMat.shader);
        mat.CopyPropertiesFromMaterial(origMat);
        image.material = mat;

        _mat = mat;
    }

    void Update()
    {
        if (_mat == null)
            return;
        _mat.SetFloat("_Skew", Skew);
    }
}
