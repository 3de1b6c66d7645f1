/*
 * Applies camera layer, sorting layer and shadow visibility to the player's sprite renderers in
 * AllRenderer and to the separate shadow object.
 */
using UnityEngine;

public class PlayerObjects : MonoBehaviour {

    public SpriteRenderer[] AllRenderer;
    public GameObject shadow;

    /// <summary>
    /// Turning the shadow on always moves it to the ui sorting layer; turning it off leaves its
    /// layer unchanged.
    /// </summary>
    public void SetShadow(bool turnOn) {
        shadow.SetActive(turnOn);
        if (turnOn) {
            shadow.GetComponent<SpriteRenderer>().sortingLayerName = "ui";
        }
    }

    public void SetCameraLayer(int layer) {

        foreach (SpriteRenderer xRender in AllRenderer) {
            xRender.gameObject.layer = layer;
        }

        shadow.layer = layer;
    }

    public void SetSortLayer(string SortName) {

        foreach (SpriteRenderer xRender in AllRenderer) {
            xRender.sortingLayerName = SortName;
        }

        shadow.GetComponent<SpriteRenderer>().sortingLayerName = SortName;
    }

    /// <summary>
    /// The order goes to AllRenderer only; the shadow gets the layer name but keeps its own sorting
    /// order.
    /// </summary>
    public void SetSortLayer(string SortName, int order) {

        foreach (SpriteRenderer xRender in AllRenderer) {
            xRender.sortingLayerName = SortName;
            xRender.sortingOrder = order;
        }

        shadow.GetComponent<SpriteRenderer>().sortingLayerName = SortName;
    }
}
