using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A window, door or deco object set into a wall. Only placed objects are in AllBoxObjects, not the
/// prefabs or the build dummy.
/// </summary>
public class BoxObject : Item
{
    public static List<BoxObject> AllBoxObjects = new List<BoxObject>();

    public string Name;
    public Transform ParentWall;

    public void InitObject()
    {
        Init();
        if (Col == HexColorConverter.HexToColor("00000000"))
        {
            Col = GetComponentInChildren<Renderer>().sharedMaterial.color;
        }
        if (!AllBoxObjects.Contains(this))
        {
            AllBoxObjects.Add(this);
        }
    }

    private void OnDestroy()
    {
        AllBoxObjects.Remove(this);
    }
}
