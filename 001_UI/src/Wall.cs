/*
 * Wall item with five per-face material property sets, back, top, front, left and right, mapped to
 * renderer material slots 0, 1, 2, 4 and 5. Its setters write into the sets chosen by
 * GetCurrentMaterialProps: only the selected face when the manager's cube mapping is on, and all
 * five when it is off. UpdateMaterialProperties pushes those values onto the renderer.
 * RefreshTexAndCol decodes LZMA-compressed base64 textures onto the materials, and SetProperties
 * loads saved WallInfo data. InitWall must run first so that the property sets exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SevenZip.Compression.LZMA;
using UnityEngine;
using Persistence;

public class Wall : Item
{
    /// <summary>
    /// Gets a fresh group ID from the manager in InitWall; the copy constructor copies it.
    /// </summary>
    public int wallGrpID;

    /// <summary>
    /// Walls linked to this one; WallInfo saves their ItemIDs and skips null entries.
    /// </summary>
    public List<Wall> connectedParts = new List<Wall>();

    /// <summary>
    /// Copied from the manager in InitWall, and RefreshTexAndCol uses it to choose between one
    /// whole-wall texture and per-face textures. UpdateMaterialProperties and
    /// GetCurrentMaterialProps read the manager's flag instead.
    /// </summary>
    public bool isCubeMappingOn;

    /// <summary>
    /// Whole-wall texture as base64 of LZMA-compressed image bytes; RefreshTexAndCol decodes it
    /// when cube mapping is off, and WallInfo saves it unchanged.
    /// </summary>
    public string TextureB64String = null;

    public MaterialProperties propsFront;
    public MaterialProperties propsBack;
    public MaterialProperties propsLeft;
    public MaterialProperties propsRight;
    public MaterialProperties propsTop;

    // Textures decoded from base64 strings, by material slot; a refresh destroys the one it replaces.
    private Texture2D[] decodedTextures;

    /// <summary>
    /// Copies references, not values: the new wall shares connectedParts and all five
    /// MaterialProperties objects with previousWall, so editing a face on one wall changes the
    /// other. The decoded texture cache and isCubeMappingOn are not copied.
    /// </summary>
    public Wall(Wall previousWall)
    {
        Texture = previousWall.Texture;
        Col = previousWall.Col;
        Type = previousWall.Type;
        IsCuttable = previousWall.IsCuttable;
        Parent = previousWall.Parent;
        connectedParts = previousWall.connectedParts;
        wallGrpID = previousWall.wallGrpID;

        TextureB64String = previousWall.TextureB64String;

        propsBack = previousWall.propsBack;
        propsTop = previousWall.propsTop;
        propsFront = previousWall.propsFront;
        propsLeft = previousWall.propsLeft;
        propsRight = previousWall.propsRight;
    }

    // is called if the object is spawned in the view if the button in the UI is clicked //erst nach itemmanager.spawnbasicitem
    public void InitWall()
    {
		// Replaces any existing list, including one shared through the copy constructor.
		connectedParts = new List<Wall>(); // list of connected snapslots

        // Renderer.materials returns per-renderer material instances. Indices 0, 1, 2, 4 and 5
        // must exist or the reads below throw, and slot 3 gets no property set.
        var materials = GetComponentInChildren<Renderer>().materials;

        propsBack = new MaterialProperties { Col = materials[0].color };
        propsTop = new MaterialProperties { Col = materials[1].color };
        propsFront = new MaterialProperties { Col = materials[2].color };
        propsLeft = new MaterialProperties { Col = materials[4].color };
        propsRight = new MaterialProperties { Col = materials[5].color };

        // When Col still holds the value this check treats as unset, a default color is assigned
        // before the first refresh.
        if (Col == HexColorConverter.HexToColor("00000000"))//set default color if Color is empty
        {
            Col = HexColorConverter.HexToColor("E600FF");
        }

        RefreshTexAndCol();

        // set item ids
        if (GetComponent<Item>().ItemID == 0)
        {
            // Only a wall without an item ID receives a new one, so an existing ID is kept.
            GetComponent<Item>().ItemID = Box.ManagerClass.Instance.GiveOutID();
        }
        // Every call hands out a new group ID, even when the item ID was kept.
        wallGrpID = Box.ManagerClass.Instance.GiveOutWallGrpID();
        isCubeMappingOn = Box.ManagerClass.Instance.isCubeMappingOn;
    }


    /// <summary>
    /// looks for Renderer and child Renderer and sets color and texture
    /// </summary>
    public void RefreshTexAndCol()
    {
        // Accessing .material targets the renderer's first material instance, so the color set
        // here reaches slot 0 only.
        Renderer rend = GetComponentInChildren<Renderer>();
        if (rend != null)
        {
            Color col = Col;
            rend.material.SetColor("_Color", col);

            if (!isCubeMappingOn)
            {
                // With cube mapping off, a base64 string wins over Texture because it is applied
                // second and overwrites mainTexture.
                if (Texture != null)
                {
                    rend.material.mainTexture = Texture;
                }
				if (!String.IsNullOrEmpty(TextureB64String))
				{
					byte[] textureBytes = Convert.FromBase64String(TextureB64String);
					textureBytes = SevenZipHelper.Decompress(textureBytes);
					Texture2D texture = new Texture2D(1, 1);
					texture.LoadImage(textureBytes);
					// Cache slot 0 is also the back face's slot in cube mode, so switching modes
					// replaces the other mode's decoded texture.
					decodedTextures ??= new Texture2D[6];
					Destroy(decodedTextures[0]);
					rend.material.mainTexture = decodedTextures[0] = texture;
				}
			}
            else
            {
                // Faces with an empty string keep whatever texture their material already has; the
                // indices follow the mapping set up in InitWall.
                if (!string.IsNullOrEmpty(propsBack.TextureB64String))
                {
                    SetTextureOnFace(0, propsBack.TextureB64String);
                }
                if (!string.IsNullOrEmpty(propsTop.TextureB64String))
                {
                    SetTextureOnFace(1, propsTop.TextureB64String);
                }
                if (!string.IsNullOrEmpty(propsFront.TextureB64String))
                {
                    SetTextureOnFace(2, propsFront.TextureB64String);
                }
                if (!string.IsNullOrEmpty(propsLeft.TextureB64String))
                {
                    SetTextureOnFace(4, propsLeft.TextureB64String);
                }
                if (!string.IsNullOrEmpty(propsRight.TextureB64String))
                {
                    SetTextureOnFace(5, propsRight.TextureB64String);
                }
            }
        }
    }


    /// <summary>
    /// Decodes the base64 string, decompresses it with LZMA and lets LoadImage resize the 1x1
    /// placeholder to the image size. Renderer.materials returns a copy of the array, so the
    /// changed array must be assigned back or the texture never reaches the renderer. The face
    /// index must lie between 0 and 5 to fit the cache.
    /// </summary>
    void SetTextureOnFace(int face, string textureB64)
    {
        byte[] textureBytes = Convert.FromBase64String(textureB64);
        textureBytes = SevenZipHelper.Decompress(textureBytes);
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(textureBytes);
        Renderer rend = GetComponentInChildren<Renderer>();
        Material[] materials = rend.materials;
        materials[face].mainTexture = texture;
        rend.materials = materials;
        decodedTextures ??= new Texture2D[6];
        Destroy(decodedTextures[face]);
        decodedTextures[face] = texture;
    }

    public override void UpdateMaterialProperties()
    {
        var rend = GetComponentInChildren<Renderer>();
        var materials = rend.materials;

        // Uses the manager's current flag and selected face, not this wall's isCubeMappingOn.
        if (Box.ManagerClass.Instance.isCubeMappingOn)
        {
            // selectedWallFace indexes the material array directly, so it must be a valid slot.
            UpdateMaterial(materials[Box.ManagerClass.Instance.selectedWallFace]);
        }
        else
        {
            foreach (var mat in materials)
            {
                UpdateMaterial(mat);
            }
        }
        // The array is a copy, so the edits take effect only through this write-back.
        rend.materials = materials;
    }

	protected override void UpdateMaterial(Material mat)
	{
		// Takes the first current property set; with cube mapping off that is propsBack, so every
		// material receives the back face's values.
		var props = GetCurrentMaterialProps().First();
		mat.mainTexture = props.Texture;
		float a = props.Col.a;
		mat.color = props.Col;
		// Alpha below 1 moves the material to the transparent render queue and anything else to
		// the geometry queue: alpha 0.5 gives 3000, and alpha 1 gives 2000.
		if (a < 1)
		{
			mat.renderQueue = 3000;
		}
		else
		{
			mat.renderQueue = 2000;
		}
		mat.SetFloat("_Rotation", props.TextureRotation);
		mat.SetTextureOffset("_MainTex", props.TextureOffset);
		mat.SetTextureScale("_MainTex", props.TexTilingValue);
		// Wrap mode is set on the texture object itself, so every material using that texture is
		// affected.
		if (mat.mainTexture)
		{
			mat.mainTexture.wrapMode = props.TextureModeSolo ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
		}
    }

    /// <summary>
    /// Like the other setters, this changes only the stored property sets; nothing reaches the
    /// renderer until UpdateMaterialProperties runs. Clearing the base64 string on null keeps
    /// RefreshTexAndCol from decoding the removed texture again in cube mode.
    /// </summary>
    public override void SetTexture(Texture2D texture)
    {
        foreach (MaterialProperties props in GetCurrentMaterialProps())
        {
            props.Texture = texture;
            if (texture == null)
            {
                props.TextureB64String = ""; // clear the base64 string too
            }
        }
    }

    public override void SetTextureRotation(float value)
    {
        foreach (var props in GetCurrentMaterialProps())
        {
            props.TextureRotation = value;
        }
    }

    public override void SetTextureOffset(Vector2 offset)
    {
        foreach (var props in GetCurrentMaterialProps())
        {
            props.TextureOffset = offset;
        }
    }

    public  void SetTextureScale(Vector2 value)
    {
        foreach (var props in GetCurrentMaterialProps())
        {
            props.TexTilingValue = value;
        }
    }

    public override void SetTextureModeSolo(bool value)
    {
        foreach (var props in GetCurrentMaterialProps())
        {
            props.TextureModeSolo = value;
        }
    }

    public override void SetCustomMaterial(CustomMaterial customMaterial)
    {
        foreach (var props in GetCurrentMaterialProps())
        {
            props.CustomMaterial = customMaterial;
        }
    }

    public override void SetColor(Color color)
    {
        foreach (var props in GetCurrentMaterialProps())
        {
            props.Col = color;
        }
    }

    /// <summary>
    /// In cube mode this returns a one-element array for the selected face (0 back, 1 top, 2 front,
    /// 4 left, 5 right), and any other index, such as 3, yields an array holding null. Otherwise it
    /// returns all five sets with back first.
    /// </summary>
    public MaterialProperties[] GetCurrentMaterialProps()
    {
        if (Box.ManagerClass.Instance.isCubeMappingOn)
        {
            MaterialProperties materialProperties = null;
            switch (Box.ManagerClass.Instance.selectedWallFace)
            {
                case 0:
                    materialProperties = propsBack;
                    break;
                case 2:
                    materialProperties = propsFront;
                    break;
                case 4:
                    materialProperties = propsLeft;
                    break;
                case 5:
                    materialProperties = propsRight;
                    break;
                case 1:
                    materialProperties = propsTop;
                    break;
                default:
                    break;
            }

            return new MaterialProperties[] { materialProperties };
        }
        else
        {
            return new MaterialProperties[] { propsBack, propsTop, propsFront, propsLeft, propsRight };
        }
    }

    /// <summary>
    /// newVersion copies each face from props0 to props4 in the order back, top, front, left,
    /// right, which matches WallInfo's constructor. The older format spreads its single set of flat
    /// values over all five faces and leaves Texture untouched. All five property sets must already
    /// exist.
    /// </summary>
    public void SetProperties(WallInfo info, bool newVersion)
    {
        if (newVersion)
        {
            //colors
            propsBack.Col = info.props0.Col;
            propsTop.Col = info.props1.Col;
            propsFront.Col = info.props2.Col;
            propsLeft.Col = info.props3.Col;
            propsRight.Col = info.props4.Col;

            //textures
            propsBack.Texture = info.props0.Texture;
            propsTop.Texture = info.props1.Texture;
            propsFront.Texture = info.props2.Texture;
            propsLeft.Texture = info.props3.Texture;
            propsRight.Texture = info.props4.Texture;

            propsBack.TextureB64String = info.props0.TextureB64String;
            propsTop.TextureB64String = info.props1.TextureB64String;
            propsFront.TextureB64String = info.props2.TextureB64String;
            propsLeft.TextureB64String = info.props3.TextureB64String;
            propsRight.TextureB64String = info.props4.TextureB64String;

            //texture tiling
            propsBack.TextureRotation = info.props0.TextureRotation;
            propsTop.TextureRotation = info.props1.TextureRotation;
            propsFront.TextureRotation = info.props2.TextureRotation;
            propsLeft.TextureRotation = info.props3.TextureRotation;
            propsRight.TextureRotation = info.props4.TextureRotation;

            propsBack.TextureOffset = info.props0.TextureOffset;
            propsTop.TextureOffset = info.props1.TextureOffset;
            propsFront.TextureOffset = info.props2.TextureOffset;
            propsLeft.TextureOffset = info.props3.TextureOffset;
            propsRight.TextureOffset = info.props4.TextureOffset;

            propsBack.TexTilingValue = info.props0.TexTilingValue;
            propsTop.TexTilingValue = info.props1.TexTilingValue;
            propsFront.TexTilingValue = info.props2.TexTilingValue;
            propsLeft.TexTilingValue = info.props3.TexTilingValue;
            propsRight.TexTilingValue = info.props4.TexTilingValue;

            propsBack.TextureModeSolo = info.props0.TextureModeSolo;
            propsTop.TextureModeSolo = info.props1.TextureModeSolo;
            propsFront.TextureModeSolo = info.props2.TextureModeSolo;
            propsLeft.TextureModeSolo = info.props3.TextureModeSolo;
            propsRight.TextureModeSolo = info.props4.TextureModeSolo;

            //custom materials
            propsBack.CustomMaterial = info.props0.CustomMaterial;
            propsTop.CustomMaterial = info.props1.CustomMaterial;
            propsFront.CustomMaterial = info.props2.CustomMaterial;
            propsLeft.CustomMaterial = info.props3.CustomMaterial;
            propsRight.CustomMaterial = info.props4.CustomMaterial;
        }
        else
        {
			//colors
			propsBack.Col = HexColorConverter.HexToColor(info.HexForCol);
            propsTop.Col = HexColorConverter.HexToColor(info.HexForCol);
            propsFront.Col = HexColorConverter.HexToColor(info.HexForCol);
            propsLeft.Col = HexColorConverter.HexToColor(info.HexForCol);
            propsRight.Col = HexColorConverter.HexToColor(info.HexForCol);

            //textures
            propsBack.TextureB64String = info.TextureB64String;
            propsTop.TextureB64String = info.TextureB64String;
            propsFront.TextureB64String = info.TextureB64String;
            propsLeft.TextureB64String = info.TextureB64String;
            propsRight.TextureB64String = info.TextureB64String;

            //texture tiling
            propsBack.TextureRotation = info.TextureRotation;
            propsTop.TextureRotation = info.TextureRotation;
            propsFront.TextureRotation = info.TextureRotation;
            propsLeft.TextureRotation = info.TextureRotation;
            propsRight.TextureRotation = info.TextureRotation;

            propsBack.TextureOffset = info.TextureOffset;
            propsTop.TextureOffset = info.TextureOffset;
            propsFront.TextureOffset = info.TextureOffset;
            propsLeft.TextureOffset = info.TextureOffset;
            propsRight.TextureOffset = info.TextureOffset;

            propsBack.TexTilingValue = info.TexTilingValue;
            propsTop.TexTilingValue = info.TexTilingValue;
            propsFront.TexTilingValue = info.TexTilingValue;
            propsLeft.TexTilingValue = info.TexTilingValue;
            propsRight.TexTilingValue = info.TexTilingValue;

            propsBack.TextureModeSolo = info.TextureModeSolo;
            propsTop.TextureModeSolo = info.TextureModeSolo;
            propsFront.TextureModeSolo = info.TextureModeSolo;
            propsLeft.TextureModeSolo = info.TextureModeSolo;
            propsRight.TextureModeSolo = info.TextureModeSolo;

            //custom materials
            propsBack.CustomMaterial = info.CustomMaterial;
            propsTop.CustomMaterial = info.CustomMaterial;
            propsFront.CustomMaterial = info.CustomMaterial;
            propsLeft.CustomMaterial = info.CustomMaterial;
            propsRight.CustomMaterial = info.CustomMaterial;
        }
    }
}
