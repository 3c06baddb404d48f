/*
 * After OnTileScaled, waits frame by frame until the local x scale reaches 1.125, then reparents
 * the highlight to target_parent while keeping its world position.
 */
using UnityEngine;
using System.Collections;

public class TELROZOTileWhiteTileDispute : MonoBehaviour
{
    public Transform highlight;
    public Transform target_parent;
    public void OnTileScaled()
    {
        StartCoroutine(WaitItOut());
    }
    IEnumerator WaitItOut()
    {
        while (transform.localScale.x < 1.125f)
        {
            yield return 1;
        }
        highlight.SetParent(target_parent, true);
    }
}
