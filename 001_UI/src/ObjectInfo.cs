/*
 * Captures a placed box object as a plain serializable record, reading everything once in the
 * constructor from the object, its transform, its parent wall's Item and the first renderer
 * beneath it.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectInfo
{
    public string ObjectName;
    public Vector3 Pos;
    public Quaternion Rot;
    public int ID;
    public int parentID;
    public string HexForCol;
    public string PathToTex;
    public Vector2 TexTilingValue;
    public float TextureRotation;
    public Vector2 TextureOffset;
    public bool TextureModeSolo;
    public CustomMaterial CustomMaterial;

    public ObjectInfo(BoxObject boxObject, string textureFolder = null)
    {
        ObjectName = boxObject.Name;
        Pos = boxObject.transform.position;
        Rot = boxObject.transform.rotation;
        ID = boxObject.ItemID;
        // -1 marks an object without a wall; the loader then looks for one at its position.
        parentID = boxObject.ParentWall != null ? boxObject.ParentWall.GetComponent<Item>().ItemID : -1;
        HexForCol = HexColorConverter.ColorToHex(boxObject.Col);
        // The path is kept only when both a texture and a folder are given, joining the folder
        // with the texture's name with no extension added; otherwise the text N/A is stored.
        PathToTex = boxObject.Texture != null && textureFolder != null ? System.IO.Path.Combine(textureFolder, boxObject.Texture.name) : "N/A";
        // Tiling is read from the first Renderer on the object or its children, so an object with
        // no renderer makes this constructor throw.
        TexTilingValue = boxObject.GetComponentInChildren<Renderer>().material.mainTextureScale;
        TextureRotation = boxObject.TextureRotation;
        TextureOffset = boxObject.TextureOffset;
        TextureModeSolo = boxObject.TextureModeSolo;
        CustomMaterial = boxObject.CustomMaterial;
    }
}
