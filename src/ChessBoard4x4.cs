using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Board view for 4x4, 6x6 and 9x9 boards alike. InitBoard instantiates one itemPrefab (a
/// UISelectItem) per cell as a child of this board's own transform, named "Cell_" + flat index, and
/// hands the cells and the map to GameController. Laying the cells out is left to the scene (e.g. a
/// GridLayoutGroup on the board).
/// </summary>
public class ChessBoard4x4 : MonoBehaviour
{
    public GameObject itemPrefab;

    private List<UISelectItem> items = new List<UISelectItem>();

    /// <summary>
    /// map: one digit per cell, row by row, '0' blank; the side is sqrt(map.Length).
    /// </summary>
    public void InitBoard(string map)
    {
        ClearItems();
        if (map == null)
        {
            map = string.Empty;
        }
        int gridNum = (int)Math.Round(Math.Sqrt(map.Length));
        if (gridNum == 0 || gridNum * gridNum != map.Length)
        {
            Debug.LogError("ChessBoard4x4.InitBoard: the map is not a square board: " + map);
            return;
        }

        for (int i = 0; i < map.Length; i++)
        {
            GameObject go = GameObject.Instantiate(itemPrefab);
            go.name = "Cell_" + i;
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
            go.SetActive(true);
            UISelectItem item = go.GetComponent<UISelectItem>();
            item.Init(i, gridNum, map[i]);
            items.Add(item);
        }

        if (GameController.Instance != null)
        {
            GameController.Instance.SetBoard(new List<UISelectItem>(items), map);
        }
    }

    void ClearItems()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                // Destroy waits for the end of the frame: hide and rename the old cell now so a
                // lookup of "Cell_<i>" finds only the new one.
                items[i].gameObject.name = "Cell_removed";
                items[i].gameObject.SetActive(false);
                Destroy(items[i].gameObject);
            }
        }
        items.Clear();
    }
}
