/*
 * Serializable snapshot of a wall for saving: its transform, IDs, flat texture settings, snap slot
 * positions, linked wall IDs and the five per-face property sets. The constructor reads everything
 * from one Wall, and props0 to props4 follow the back, top, front, left, right order that
 * Wall.SetProperties expects.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class WallInfo
{
    public string PathToTex;
    public string HexForCol;
    public Vector3 Pos;
    public Quaternion Rot;
    public Vector3 Scale;
    public Vector2 TexTilingValue;
    public int[] ConnectedPartsIDs;
    public Vector3 SnapSlotFirstPos;
    public Vector3 SnapSlotSecondPos;
    public int WallID;
    public int WallGrpID;
    public CustomMaterial CustomMaterial;
    public Vector2 TextureOffset;
    public bool TextureModeSolo;
    public float TextureRotation;
    public string TextureB64String;

    public MaterialProperties props0, props1, props2, props3, props4;

    public WallInfo(Wall wall, string textureFolder = null)
    {
        HexForCol = HexColorConverter.ColorToHex(wall.Col);

        PathToTex = wall.Texture != null && textureFolder != null ? System.IO.Path.Combine(textureFolder, wall.Texture.name) : "N/A";
        // Reads the Renderer on the wall's own object rather than on a child as Wall does, so that
        // object itself must have one.
        TexTilingValue = wall.GetComponent<Renderer>().material.mainTextureScale;

        Pos = wall.transform.position;
        Rot = wall.transform.rotation;
        Scale = wall.transform.localScale;
        WallID = wall.ItemID;
        WallGrpID = wall.wallGrpID;
        CustomMaterial = wall.CustomMaterial;
        TextureRotation = wall.TextureRotation;
        TextureOffset = wall.TextureOffset;
        TextureModeSolo = wall.TextureModeSolo;
        TextureB64String = wall.TextureB64String;

        // A missing snap slot leaves its position at Vector3.zero.
        if (wall.SnapSlotFirst != null)
        {
            SnapSlotFirstPos = wall.SnapSlotFirst.transform.position;
        }
        if (wall.SnapSlotSecond != null)
        {
            SnapSlotSecondPos = wall.SnapSlotSecond.transform.position;
        }
        List<int> list = new List<int>();
        foreach (var part in wall.connectedParts)
        {
            if (part == null)
                continue;//nichts weitergeben 
            list.Add(part.GetComponent<Item>().ItemID);
        }
        ConnectedPartsIDs = list.ToArray();


        // These hold references to the wall's own objects, so edits made to the wall before
        // serialization still appear here.
        props0 = wall.propsBack;
        props1 = wall.propsTop;
        props2 = wall.propsFront;
        props3 = wall.propsLeft;
        props4 = wall.propsRight;
    }
}
