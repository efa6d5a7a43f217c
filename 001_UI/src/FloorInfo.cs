/*
 * Turns a live floor or ceiling into a plain serialisable record. The constructor copies the
 * outline, kind, height, id, colour as hex, texture path, encoded texture, tiling, rotation,
 * offset, mode and custom material from the Floor and its renderer. A saved room can then be
 * written out and rebuilt from these fields alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FloorInfo
{
    public List<Vector3> Vertices;
    public bool IsCeiling;
    public float Height;
    public int ID;
    public string HexForCol;
    public string PathToTex;
    public string TextureB64String;
    public Vector2 TexTilingValue;
    public float TextureRotation;
    public Vector2 TextureOffset;
    public bool TextureModeSolo;
    public CustomMaterial CustomMaterial;

    public FloorInfo(Floor floor, string textureFolder = null)
    {
        // A new list, so later edits to the floor's outline leave the saved record unchanged.
        Vertices = new List<Vector3>(floor.Vertices);
        IsCeiling = floor.IsCeiling;
        // Ceilings stand 0.01 above their height (as the loader places them), so the saved height is the one typed.
        Height = floor.IsCeiling ? floor.transform.position.y - 0.01f : floor.transform.position.y;
        ID = floor.ItemID;
        HexForCol = HexColorConverter.ColorToHex(floor.Col);
        // Without a texture or without a folder the path is the marker "N/A". Otherwise it is the
        // folder joined with the texture's name.
        PathToTex = floor.Texture != null && textureFolder != null ? System.IO.Path.Combine(textureFolder, floor.Texture.name) : "N/A";
        TextureB64String = floor.TextureB64String;
        // Tiling is read from the renderer's material, not from the Floor component, so it is
        // whatever the material currently shows.
        TexTilingValue = floor.GetComponent<Renderer>().material.mainTextureScale;
        TextureRotation = floor.TextureRotation;
        TextureOffset = floor.TextureOffset;
        TextureModeSolo = floor.TextureModeSolo;
        CustomMaterial = floor.CustomMaterial;
    }
}
