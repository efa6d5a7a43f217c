using UnityEngine;

/// <summary>
/// Base of everything the user draws or places (floors, walls, corners, objects). The Set* members
/// store the look; UpdateMaterialProperties puts it on the item's renderer.
/// </summary>
public class Item : MonoBehaviour
{
    public int ItemID;
    public TYPE Type;
    public SUBTYPE SubType;
    // Fully transparent black counts as "no color set" (see Wall.InitWall).
    public Color Col;
    public Texture2D Texture;
    public float TextureRotation;
    public Vector2 TextureOffset = Vector2.zero;
    public bool TextureModeSolo = true;
    public CustomMaterial CustomMaterial;
    public bool IsCuttable;
    public bool IsModule;
    public GameObject Parent;
    public GameObject SnapSlotFirst;
    public GameObject SnapSlotSecond;
    public bool IsOnTopOfSomethingElse;

    public static Item CurrHighlighted;

    /// <summary>
    /// Tags the item so hover and selection find it, and gives it an id unless it already has one.
    /// </summary>
    public void Init()
    {
        gameObject.tag = "item";
        if (ItemID == 0)
        {
            ItemID = Box.ManagerClass.Instance.GiveOutID();
        }
    }

    public void SwitchInfosUI(bool isOn)
    {
        Box.ManagerClass.Instance.UIC.lengthInfoUI.SetActive(isOn);
    }

    public virtual void UpdateMaterialProperties()
    {
        Renderer rend = GetComponentInChildren<Renderer>();
        if (rend != null)
        {
            UpdateMaterial(rend.material);
        }
    }

    protected virtual void UpdateMaterial(Material mat)
    {
        mat.color = Col;
        mat.mainTexture = Texture;
        // Any alpha below 1 moves the material into the transparent queue, as Wall.UpdateMaterial does.
        mat.renderQueue = Col.a < 1 ? 3000 : 2000;
        mat.SetFloat("_Rotation", TextureRotation);
        mat.SetTextureOffset("_MainTex", TextureOffset);
        if (mat.mainTexture)
        {
            mat.mainTexture.wrapMode = TextureModeSolo ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
        }
    }

    public virtual void SetTexture(Texture2D texture)
    {
        Texture = texture;
    }

    public virtual void SetTextureRotation(float value)
    {
        TextureRotation = value;
    }

    public virtual void SetTextureOffset(Vector2 offset)
    {
        TextureOffset = offset;
    }

    public virtual void SetTextureModeSolo(bool value)
    {
        TextureModeSolo = value;
    }

    public virtual void SetCustomMaterial(CustomMaterial customMaterial)
    {
        CustomMaterial = customMaterial;
    }

    public virtual void SetColor(Color color)
    {
        Col = color;
    }
}
