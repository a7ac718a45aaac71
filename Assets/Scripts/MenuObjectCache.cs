/*
 * Caches menu GameObjects by name, searching under the root menus object once per name and reusing
 * the stored result afterwards.
 */
using UnityEngine;

class MenuObjectCache : SimpleCache<string, GameObject> {
    
    public override GameObject FillCacheForKey(string key) {
        return CanvasGroupController.RootMenusGameObject.FindDescendantObject(key);
    }
}
