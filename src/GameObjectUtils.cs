/*
 * Extension that gives an object and all of its descendants, depth first, the layer with the given
 * name.
 */
using UnityEngine;

public static class GameObjectUtils
{
    public static void ChangeLayersRecursively(this GameObject gameObject, string name)
    {
        gameObject.layer = LayerMask.NameToLayer(name);
        foreach (Transform child in gameObject.transform)
        {
            ChangeLayersRecursively(child.gameObject, name);
        }
    }
}
