/*
 * Static UI helpers: recentre every object tagged CG on its anchor, set a Text component's string
 * when one is present, and destroy a list of objects before emptying it.
 */
using UnityEngine;
using System.Collections.Generic;

class UIOperations {

    public static void CenterCanvasGroupsOnRootCanvas() {
        // FindGameObjectsWithTag returns only active objects, so inactive canvas groups keep their
        // position.
        GameObject[] canvasGroups = GameObject.FindGameObjectsWithTag("CG");
        foreach (GameObject go in canvasGroups) {

            var rect = go.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(0, 0);
        }
    }

    public static void SetTextObjectText(GameObject textObject, string text) {
        var component = textObject.GetComponent<UnityEngine.UI.Text>();
        // Objects without a Text component are left unchanged.
        if (component != null) {
            component.text = text;
        }
    }

    public static void ClearGameObjectList(List<GameObject> canvasGroups) {
        foreach (GameObject go in canvasGroups) {
            GameObject.Destroy(go);
        }
        // Empties the canvasGroups once all its objects are queued for destruction.
        canvasGroups.Clear();
    }
}
