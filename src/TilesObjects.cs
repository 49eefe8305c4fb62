using UnityEngine;

/// <summary>
/// The 3 x 10 battle board: rows 1-3 are children of this object, tiles 1-10 children of their
/// row, each tagged with its number. Parts missing from the scene are made here, a tile one unit
/// wide with a SpriteRenderer and a BoxCollider a little taller than
/// the sprite (DragAndDropCard takes the rows' bands from the difference).
/// </summary>
public class TilesObjects : MonoBehaviour
{
    private static TilesObjects instance;

    public static TilesObjects Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Tile 0 is the row itself.
    /// </summary>
    public GameObject GetTile(int row, int tile)
    {
        var rowObject = GetChild(transform, row);
        if (rowObject == null)
        {
            rowObject = new GameObject("row_" + row);
            rowObject.tag = row.ToString();
            rowObject.transform.SetParent(transform, false);
            rowObject.transform.localPosition = new Vector3(0, 2 - row, 0);
        }
        if (tile == 0)
        {
            return rowObject;
        }
        var tileObject = GetChild(rowObject.transform, tile);
        if (tileObject == null)
        {
            tileObject = new GameObject("tile_" + row + "_" + tile);
            tileObject.tag = tile.ToString();
            tileObject.transform.SetParent(rowObject.transform, false);
            tileObject.transform.localPosition = new Vector3(tile - 5.5f, 0, 0);
            tileObject.AddComponent<SpriteRenderer>();
            tileObject.AddComponent<BoxCollider>().size = new Vector3(1, 1.2f, 1);
        }
        return tileObject;
    }

    private static GameObject GetChild(Transform parent, int number)
    {
        var tag = number.ToString();
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).gameObject.tag == tag)
            {
                return parent.GetChild(i).gameObject;
            }
        }
        return null;
    }
}
