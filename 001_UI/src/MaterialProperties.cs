using UnityEngine;
using Newtonsoft.Json;
using SevenZip;
using System;

[System.Serializable]


public class MaterialProperties
{
    public string PathToTex;//erst mal nicht benötigt! falls texture unbedingt im Programm gefunden werden muss.
    public string TextureB64String;//if the correct path to tex isDirectory not recognized then use this to set texture from data always
    public Texture2D Texture;
    public float TextureRotation = 0;
    public Vector2 TextureOffset = Vector2.zero;
    public Vector2 TexTilingValue = new Vector2(1, 1);
    public bool TextureModeSolo = true;
    /// <summary>
    /// Default is opaque white, so an untextured face shows its plain texture or white.
    /// </summary>
    public Color Col = HexColorConverter.HexToColor("FFFFFFFF");//set color (tint for textures);
    public CustomMaterial CustomMaterial;

    public MaterialProperties()
    {

    }

}
