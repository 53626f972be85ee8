/*
 * Plain data holder for one player entry: id, head, nickname, level number and index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelNum
{
    public int id;
    public string headid;
    public string nickeName;
    public int levelNum;
    public int index;
}
