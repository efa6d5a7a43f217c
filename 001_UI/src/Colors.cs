using UnityEngine;

/// <summary>
/// Highlight colours of items: the outline (walls, objects) or the tint (floors) under the mouse
/// and of the selection.
/// </summary>
public static class Colors
{
    public static readonly Color Highlighted = new Color(1f, 0.8f, 0f, 1f);
    public static readonly Color Selected = new Color(0f, 0.6f, 1f, 1f);
}
