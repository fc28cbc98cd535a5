/*
 * Shows a character's equipment on NGUI UITextures loaded from Resources. Awake maps each
 * equipment type to its texture slot. UpdateParts walks the equipped items, reloads only the slots
 * whose shown texture name differs from the item's image name, and resets every slot with no item
 * to a default image through ChangeParts. Armor also drives separate left and right textures, and
 * shoes use one image for both feet.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using ClientEnum;
using ClientStructure;
using Table;

////////////////// 건들지 마세요! 새로운 스킨 시스템 //////////////////
public class CharacterPreviewer : MonoBehaviour
{
    public UITexture HelmetTex = null;
    public UITexture AmorTex = null;
    public UITexture Amor_L_Tex = null;
    public UITexture Amor_R_Tex = null;
    public UITexture PantsTex = null;
    public UITexture Shoes_L_Tex = null;
    public UITexture Shoes_R_Tex = null;
    public UITexture MainWeaponTex = null;
    public UITexture SubWeaponTex = null;

    /// <summary>
    /// Holds one texture per equipment type. Shoes map to the left texture only, and ChangeParts
    /// sets the right one itself.
    /// </summary>
    public Dictionary<EquipmentType, UITexture> texDict = new Dictionary<EquipmentType, UITexture>();

    #region UNITY_EVENT
    public void Awake()
    {
        // Clearing first lets Awake run again from ChangeParts without Add throwing on duplicate
        // keys.
        texDict.Clear();
        texDict.Add(EquipmentType.Helmet, HelmetTex);
        texDict.Add(EquipmentType.Amor, AmorTex);
        texDict.Add(EquipmentType.Pants, PantsTex);
        texDict.Add(EquipmentType.Shoes, Shoes_L_Tex);
        texDict.Add(EquipmentType.MainWeapon, MainWeaponTex);
        texDict.Add(EquipmentType.SubWeapon, SubWeaponTex);
    }
    #endregion

    public void UpdateParts(List<EquipmentItem> _list, bool _all = false)
    {
        // Starts with all six slots. Each type found among the items is removed, so whatever
        // remains afterwards had no item and gets the default image.
        List<EquipmentType> EquipTypeList = new List<EquipmentType>();
        EquipTypeList.Add(EquipmentType.Helmet);
        EquipTypeList.Add(EquipmentType.Amor);
        EquipTypeList.Add(EquipmentType.Pants);
        EquipTypeList.Add(EquipmentType.Shoes);
        EquipTypeList.Add(EquipmentType.MainWeapon);
        EquipTypeList.Add(EquipmentType.SubWeapon);

        for (int i = 0; i < _list.Count; i++)
        {
            if (!texDict.ContainsKey(_list[i].EquipPartsType))
                continue;
            
            if (EquipTypeList.Contains(_list[i].EquipPartsType))
            {
                EquipTypeList.Remove(_list[i].EquipPartsType);
            }

            string imageName = string.Empty;
            string[] result;
            // Takes the segment after the first '/' as the image name, so "HeadSprites/head3"
            // gives "head3". A path without '/' leaves the name empty.
            result = _list[i].ImagePath.Split(new char[] {'/'});

            if (result != null && result.Length > 1)
            {
                imageName = result[1];
            }
            
            // Loads only when the shown texture's name differs, so re-equipping the same item
            // causes no new Resources load.
            if (texDict[_list[i].EquipPartsType].mainTexture.name != imageName)
            {
                ChangeParts(_list[i].EquipPartsType, _list[i].ImagePath);
            }
        }

        for(int i = 0; i < EquipTypeList.Count;i ++)
        {
            // These slots had no matching item in the list, so they fall back to their default
            // image.
            ChangeParts(EquipTypeList[i], "Defalut");
        }
    }

    void ChangeParts(EquipmentType _type, string _rscPath)
    {
        // The literal "Defalut" is the marker UpdateParts passes for empty slots. It is replaced
        // here by that type's default resource path before loading.
        if(_rscPath == "Defalut")
        {
            switch(_type)
            {
                case EquipmentType.MainWeapon:
                    _rscPath = "WeaponSprites/Weapon0";
                    break;
                case EquipmentType.SubWeapon:
                    _rscPath = "ArtifactualSprites/Artifactual0";
                    break;
                case EquipmentType.Helmet:
                    _rscPath = "HeadSprites/head0";
                    break;
                case EquipmentType.Amor:
                    _rscPath = "ArmorSprites/Armor0";
                    break;
                case EquipmentType.Pants:
                    _rscPath = "PantsSprites/Pants0";
                    break;
                case EquipmentType.Shoes:
                    _rscPath = "ShoesSprites/foot0";
                    break;
                default:
                    break;
            }
        }

        // A missing key means the map has not been built yet, so Awake fills it before any lookup.
        if (!texDict.ContainsKey(_type))
            Awake();

        switch(_type)
        {
            case EquipmentType.MainWeapon:
            case EquipmentType.SubWeapon:
            case EquipmentType.Helmet:
            case EquipmentType.Pants:
                // If the path fails to load, the current texture is left unchanged.
                Texture newTex1 = Resources.Load(_rscPath) as Texture;

                if (newTex1 != null)
                {
                    texDict[_type].mainTexture = newTex1;
                }

                break;

            case EquipmentType.Amor:
                Texture newAmorTex = Resources.Load(_rscPath) as Texture;

                if (newAmorTex != null)
                {
                    texDict[_type].mainTexture = newAmorTex;
                }

                // Armor uses three files that share one base path, with "_L" and "_R" suffixes for
                // the side textures. Each one loads and applies on its own, so a missing side file
                // keeps that side's old image.
                Texture newAmorLTex = Resources.Load(_rscPath + "_L") as Texture;

                if (newAmorLTex != null)
                {
                    Amor_L_Tex.mainTexture = newAmorLTex;
                }

                Texture newAmorRTex = Resources.Load(_rscPath + "_R") as Texture;

                if (newAmorRTex != null)
                {
                    Amor_R_Tex.mainTexture = newAmorRTex;
                }

                break;

            case EquipmentType.Shoes:
                Texture newShoesTex = Resources.Load(_rscPath) as Texture;

                if (newShoesTex != null)
                {
                    // The single shoe image is put on both the left and the right texture.
                    Shoes_L_Tex.mainTexture = newShoesTex;
                    Shoes_R_Tex.mainTexture = newShoesTex;
                }

                break;

            default:
                break;
        }
    }
}
