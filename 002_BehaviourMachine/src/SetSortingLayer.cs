/*
 * Applies a serialized sorting layer name and order to every Renderer on this object, both in
 * Awake and on each inspector change, in the editor as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class SetSortingLayer : MonoBehaviour
{
    [SerializeField]
    private string layerName = "Default";

    [SerializeField]
    private int orderInLayer;

    Renderer _renderer;
	// Use this for initialization
	private void Awake () {
        // Assigning the fields back through the property setters is what pushes them to the
        // renderers.
        this.LayerName = this.layerName;
        this.OrderInLayer = this.orderInLayer;
	}

    private void OnValidate()
    {
        this.LayerName = this.layerName;
        this.OrderInLayer = this.orderInLayer;
    }

    public string LayerName
    {
        set
        {
            this.layerName = value;

            // Every Renderer component on the object is updated, not just one.
            Renderer[] renders = this.GetComponents<Renderer>();
            foreach (Renderer r in renders)
            {
                r.sortingLayerName = this.layerName;
            }
        }

        get
        {
            return this.layerName;
        }
    }

    public int OrderInLayer
    {
        set
        {
            this.orderInLayer = value;

            Renderer[] renders = this.GetComponents<Renderer>();
            foreach (Renderer r in renders)
            {
                r.sortingOrder = this.orderInLayer;
            }
        }
        get
        {
            return this.orderInLayer;
        }
    }
}
