/*
 * Keeps a list-based pool of overlays. Requisition reuses the oldest pooled overlay or
 * instantiates the prefab when the pool is empty. Repool detaches an overlay, hides it and stores
 * it once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of the overlays that mark power tiles. A repooled overlay is taken off its tile.
/// </summary>
public static class UITileSpecialEffectManager
{
    static readonly List<GameObject> pool = new List<GameObject>();

    public static GameObject Requisition()
    {
        // Destroyed overlays compare equal to null under Unity's object equality, so they are
        // pruned before one is handed out.
        pool.RemoveAll(effect => effect == null);
        if (pool.Count == 0)
            return Object.Instantiate(Resources.Load<GameObject>("Prefabs/TileSpecialEffect"));

        GameObject pooled = pool[0];
        pool.RemoveAt(0);
        pooled.SetActive(true);
        return pooled;
    }

    public static void Repool(GameObject effect)
    {
        // Destroyed or already pooled overlays are ignored, so repooling twice never queues the
        // same object twice.
        if (!effect || pool.Contains(effect))
            return;

        TELROZOTile owner = effect.transform.parent ? effect.transform.parent.GetComponent<TELROZOTile>() : null;
        // The tile's special_effect is cleared only while it still points at this overlay, so a
        // tile that has already taken a new overlay keeps it.
        if (owner && owner.special_effect == effect)
            owner.special_effect = null;

        // Detaching with worldPositionStays false keeps the local values, and hiding it stops a
        // pooled overlay from rendering.
        effect.transform.SetParent(null, false);
        effect.SetActive(false);
        pool.Add(effect);
    }
}
