using System;
using System.Collections.Generic;
using SevenZip.Compression.LZMA;
using UnityEngine;

/// <summary>
/// A floor or ceiling built from a corner outline (NewMesh2D). Vertices is that outline at y = 0,
/// which is what a saved room keeps.
/// </summary>
public class Floor : Item
{
    public bool IsCeiling;
    public string TextureB64String;
    public List<Vector3> Vertices = new List<Vector3>();

    public void InitFloor()
    {
        Type = TYPE.FLOOR;
        if (Col == HexColorConverter.HexToColor("00000000"))
        {
            Col = GetComponent<Renderer>().sharedMaterial.color;
        }

        // A loaded floor whose texture file is not on this machine gets it from the stored bytes.
        if (Texture == null && !String.IsNullOrEmpty(TextureB64String))
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(SevenZipHelper.Decompress(Convert.FromBase64String(TextureB64String)));
            Texture = texture;
        }
        UpdateMaterialProperties();
    }
}
