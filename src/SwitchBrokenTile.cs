/*
 * When enabled, destroys the tile's tracked members and all child objects, then adds the
 * broken-tile animation as a child at the local origin with unit scale. It then removes this
 * component, so the switch happens once.
 */
using UnityEngine;

public class SwitchBrokenTile : MonoBehaviour
{
    void OnEnable()
    {
        foreach (TileMember tm in GetComponent<Tile>().InGameTilesMember)
        {
            Destroy(tm.gameObject);
        }
        
        GetComponent<Tile>().InGameTilesMember.Clear();
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }


        GameObject animBrokenTile = Instantiate(AssetManager.Instance.prefabBrokenTileAnimation) as GameObject;
        animBrokenTile.transform.parent = transform;
        animBrokenTile.transform.localPosition = Vector3.zero;
        animBrokenTile.transform.localScale = Vector3.one;

        tk2dSprite animSprite = animBrokenTile.GetComponent<tk2dSprite>();
        animSprite.SortingOrder = 0;

        Destroy(this);
    }
}
