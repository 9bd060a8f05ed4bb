using System;
using UnityEngine;

/// <summary>
/// The look of one island type: its prefab and its world map icon.
/// </summary>
[Serializable]
public class IslandData
{
    public int islandType;
    public GameObject islandSrc;
    public Sprite minimapIcon;
}
