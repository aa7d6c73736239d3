using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Groups game objects in a list together with spacing, size and edge coordinates.
/// </summary>
public class Row : List<GameObject>
{
    public float spacingX;
    public float spacingY;
    public float width, height;
    public float left, center, right;
    public float top, mid, bot;
}
