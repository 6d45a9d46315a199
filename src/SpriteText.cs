/*
 * Draws a TextMesh just above its parent's renderer by copying the parent's sorting layer and
 * taking the next sorting order; SetText changes the shown text.
 */
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public TextMesh textMesh;

    void Start()
    {
        var parentRenderer = transform.parent.GetComponent<Renderer>();
        var renderer = GetComponent<Renderer>();

        renderer.sortingLayerID = parentRenderer.sortingLayerID;
        // e.g. parent order 4 gives 5.
        renderer.sortingOrder = parentRenderer.sortingOrder + 1;
    }

    public void SetText(string text)
    {
        textMesh.text = text;
    }
}
