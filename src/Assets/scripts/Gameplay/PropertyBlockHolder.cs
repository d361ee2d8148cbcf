/*
 * Applies a tint and an optional main texture to renderers under this transform through a
 * MaterialPropertyBlock, so materials are left untouched. The walk stops at any descendant holder,
 * which is recorded as a child and receives tint changes but not texture changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropertyBlockHolder : MonoBehaviour
{
    public Color TintColor
    {
        get => _TintColor;
        set
        {
            _TintColor = value;
            OverridePropertyToAllRenderers();
            // Each child's setter pushes the value on to its own children.
            ChildHolders.ForEach(c => c.TintColor = value);
        }
    }

    [SerializeField] private Color _TintColor = Color.gray;

    public Texture MainTex
    {
        get => _MainTex;
        set
        {
            _MainTex = value;
            OverridePropertyToAllRenderers();
        }
    }

    [SerializeField] private Texture _MainTex;

    protected List<Renderer> Renderers = new List<Renderer>();
    private List<PropertyBlockHolder> ChildHolders = new List<PropertyBlockHolder>();

    /// <summary>
    /// Resolved once so property writes use integer IDs rather than strings.
    /// </summary>
    private static readonly int TintColorId;
    private static readonly int MainTexId;

    private MaterialPropertyBlock _block;

    static PropertyBlockHolder()
    {
        TintColorId = Shader.PropertyToID("_TintColor");
        MainTexId = Shader.PropertyToID("_MainTex");
    }

    public void AddChild(PropertyBlockHolder item)
    {
        if (item != null) ChildHolders.Add(item);
    }

    public void RemoveChild(PropertyBlockHolder item)
    {
        ChildHolders.Remove(item);
    }

    protected IEnumerable<PropertyBlockHolder> GetAllChildHolders()
    {
        return ChildHolders;
    }

    private void OnValidate()
    {
        UpdateRenderers();
        OverridePropertyToAllRenderers();
    }

    protected void Awake()
    {
        OnValidate();
    }

    protected virtual void UpdateRenderers()
    {
        _block = new MaterialPropertyBlock();

        Renderers.Clear();
        // Also drops children added through AddChild; only holders found by the walk survive a
        // rebuild.
        ChildHolders.Clear();

        UpdateRenderers(transform);

        // Nodes without a Renderer add null during the walk and are removed here.
        Renderers.RemoveAll(r => r == null);
    }


    private void UpdateRenderers(Transform node)
    {
        // The root is excluded so the holder never registers itself as a child.
        var childHolder = node == transform ? null : node.GetComponent<PropertyBlockHolder>();
        if (childHolder)
        {
            ChildHolders.Add(childHolder);
            return;
        }

        Renderers.Add(node.GetComponent<Renderer>());

        for (var i = node.childCount - 1; i >= 0; --i)
        {
            UpdateRenderers(node.GetChild(i));
        }
    }

    private void OverridePropertyToAllRenderers()
    {
        foreach (var r in Renderers)
        {
            // Reading the current block first keeps other properties already set on the renderer.
            r.GetPropertyBlock(_block);
            if (_MainTex != null)
            {
                _block.SetTexture(MainTexId, _MainTex);
            }

            _block.SetColor(TintColorId, _TintColor);
            r.SetPropertyBlock(_block);
        }
    }

    private void OnDestroy()
    {
        _block = null;
    }
}
