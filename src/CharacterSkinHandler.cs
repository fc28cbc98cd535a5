using System.Collections.Generic;
using UnityEngine;
using Client;
using ClientEnum;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;

/// <summary>
/// 캐릭터 스킨을 캐릭터에 적용.
/// 
/// 원리는 스파인 Demo->Example->Script->Hover.cs와 동일.
/// 샘플에서는 육안으로 확인만 하지만 로딩 후 캐릭터 스킨을 캐릭터에 적용.
/// </summary>
public class CharacterSkinHandler : MonoBehaviour
{
    public enum PatrsType
    {
        Helmet,
        Armor,
        Armor_L,
        Armor_R,
        Pants,
        Shoues,
    }

    /// <summary>
    /// The three lists run in parallel: entry i in each describes the same slot. ChangeSkinParts
    /// loops over IndexList.Count, so RscPath must have at least that many entries.
    /// </summary>
    public class PartsInfo
    {
        public List<int> IndexList;
        public List<string> AttNameList;
        public List<string> RscPath;

        public PartsInfo()
        {
            IndexList = new List<int>();
            AttNameList = new List<string>();
            RscPath = new List<string>();
        }
    }

    SkeletonAnimation skeletonAnim;
    Material sourceMaterial;                            // 아틀라스화를 위한 리소스 로딩 후 메테리얼 적용.
    Skeleton skeleton;                                  // 그 후 스켈레톤 정보 저장. 로딩한 메테리얼 역시 이후 과정으로 저장.
    Skin customSkin = null;                             // 스파인을 캐릭터에 적용하기 위한 스킨 정보.
    Material runtimeMaterial;                           // 스켈레톤 적용 여부에 사용. 현재는 안 씀.
    Texture2D runtimeAtlas;                             // 스파인 아틀라스화 이미지. 스파인은 다수의 텍스쳐를 하나의 이미지로 합쳐놓고 인덱스로 관리.

    SpriteRenderer mainWeaponSprite;                    // 주무기 스프라이트
    SpriteRenderer subWeaponSprite;                     // 보조무기 스프라이트

    // [주의] 캐릭터 리소스가 변경되면 아래 데이터는 다시 설정해줘야 함.
    // 파츠별 스파인 정보.
    Dictionary<EquipmentType, PartsInfo> partsInfoDict;

    /// <summary>
    /// Cached so ChangeSkinHead can reach the head slot without another lookup.
    /// </summary>
    int headIndex;

    public void Init(SkeletonAnimation _skeletonAnim)
    {
        // Gives child objects this object's layer so they render alongside it.
        NGUITools.SetChildLayer(transform, gameObject.layer);

        skeletonAnim = _skeletonAnim;
        skeleton = _skeletonAnim.Skeleton;
        customSkin = new Skin("custom Skin");
        // The first material of the first atlas asset is the base for every remapped clone and
        // repack.
        sourceMaterial = skeletonAnim.SkeletonDataAsset.atlasAssets[0].materials[0];

        // 파츠별, 스파인별 부위명, 인덱스 초기화. 캐릭터 바꾸면 변경해줌. ////
        InitPartsInfo();
        // 무기류는 스파인 미사용. 따라서 정보를 따로 저장하고 있어야 함.
        SpriteRenderer[] spRenders = transform.GetComponentsInChildren<SpriteRenderer>();

        // Weapons are found by exact child name. If none matches, the field stays null and
        // ChangeParts skips the assignment.
        for (int i = 0; i < spRenders.Length; i++)
        {
            if (spRenders[i].name == "MainWeaponSprite")
            {
                mainWeaponSprite = spRenders[i];
            }
            else if (spRenders[i].name == "SubWeaponSprite")
            {
                subWeaponSprite = spRenders[i];
            }
        }
        /////////////////////////////////////////////////////////////

        ChangeParts(EquipmentType.Amor, string.Empty);
        ChangeParts(EquipmentType.Pants, string.Empty);
        ChangeParts(EquipmentType.Shoes, string.Empty);
        ChangeParts(EquipmentType.MainWeapon, string.Empty);
        ChangeParts(EquipmentType.SubWeapon, string.Empty);
    }

    // 스파인 부위 명을 이용해 인덱스화 및 Dictionary<파츠타입, 인덱스 정보> 초기화
    void InitPartsInfo()
    {
        // Slot and attachment names must match the Spine skeleton. FindSlotIndex returns -1 for an
        // unknown slot name.
        partsInfoDict = new Dictionary<EquipmentType, PartsInfo>();

        PartsInfo helmet = new PartsInfo();
        helmet.IndexList.Add(skeleton.FindSlotIndex("head"));
        headIndex = helmet.IndexList[0];
        helmet.AttNameList.Add("head1");
        partsInfoDict.Add(EquipmentType.Helmet, helmet);

        // The order here (body, arm_b, arm_a) pairs with the RscPath order (path, "_L", "_R") and
        // with the fallback indices 0, 1, 2 in ChangeSkinParts.
        PartsInfo amor = new PartsInfo();
        amor.IndexList.Add(skeleton.FindSlotIndex("body1"));
        amor.IndexList.Add(skeleton.FindSlotIndex("arm_b_1"));
        amor.IndexList.Add(skeleton.FindSlotIndex("arm_a_1"));
        amor.AttNameList.Add("body1");
        amor.AttNameList.Add("arm_b_1");
        amor.AttNameList.Add("arm_a_1");
        partsInfoDict.Add(EquipmentType.Amor, amor);

        PartsInfo pants = new PartsInfo();
        pants.IndexList.Add(skeleton.FindSlotIndex("body2"));
        pants.AttNameList.Add("body2");
        partsInfoDict.Add(EquipmentType.Pants, pants);

        // Both foot slots receive the same path, which ChangeParts adds twice.
        PartsInfo shoes = new PartsInfo();
        shoes.IndexList.Add(skeleton.FindSlotIndex("foot_b_2"));
        shoes.IndexList.Add(skeleton.FindSlotIndex("foot_a_2"));
        shoes.AttNameList.Add("foot_b_2");
        shoes.AttNameList.Add("foot_a_2");
        partsInfoDict.Add(EquipmentType.Shoes, shoes);
    }

    /// <summary>
    /// 파츠 스킨 변경 함수
    /// </summary>
    /// <param name="_type">바꿀 스킨 타입</param>
    /// <param name="_rscPath">새로운 스킨</param>
    public void ChangeParts(EquipmentType _type, string _rscPath)
    {
        // Weapons are plain sprites and bypass the Spine skin. They have no entry in
        // partsInfoDict, so they must not reach ChangeSkinParts.
        switch (_type)
        {
            case EquipmentType.MainWeapon:
                Sprite newMainWeapon = Resources.Load<Sprite>(_rscPath);

                // A missing sprite falls back to the default weapon.
                if (newMainWeapon == null)
                {
                    newMainWeapon = Resources.Load<Sprite>("WeaponSprites/Weapon0");;
                }

                if (mainWeaponSprite != null)
                {
                    mainWeaponSprite.sprite = newMainWeapon;
                    mainWeaponSprite.material.mainTexture = newMainWeapon.texture;
                }

                break;

            case EquipmentType.SubWeapon:
                Sprite newSubWeapon = Resources.Load<Sprite>(_rscPath);

                if (newSubWeapon == null)
                {
                    newSubWeapon = Resources.Load<Sprite>("ArtifactualSprites/Artifactual0");;
                }

                if (subWeaponSprite != null)
                {
                    subWeaponSprite.sprite = newSubWeapon;
                    subWeaponSprite.material.mainTexture = newSubWeapon.texture;
                }

                break;

            // 아래 부터는 스파인 스킨
            case EquipmentType.Helmet:
            case EquipmentType.Pants:
                // Helmet and Pants each have one slot, so a single path is enough.
                partsInfoDict[_type].RscPath.Clear();
                partsInfoDict[_type].RscPath.Add(_rscPath);
                ChangeSkinParts(_type);
                break;

            case EquipmentType.Amor:
                partsInfoDict[_type].RscPath.Clear();
                partsInfoDict[_type].RscPath.Add(_rscPath);
                // This order must match amor.IndexList.
                partsInfoDict[_type].RscPath.Add(_rscPath + "_L");
                partsInfoDict[_type].RscPath.Add(_rscPath + "_R");
                ChangeSkinParts(_type);
                break;

            case EquipmentType.Shoes:
                partsInfoDict[_type].RscPath.Clear();
                partsInfoDict[_type].RscPath.Add(_rscPath);
                // The same path is added twice so the path count equals the two foot slots.
                partsInfoDict[_type].RscPath.Add(_rscPath);
                ChangeSkinParts(_type);
                break;

            default:
                break;
        }


    }

    /// <summary>
    /// 스파인 스킨 변경 함수. customSkin에 바꾼 스파인 스킨 등록 후 세팅.
    /// </summary>
    /// <param name="_type"></param>
    public void ChangeSkinParts(EquipmentType _type)
    {
        // Get the default skin we base our customSkin on.
        var skin = skeleton.Data.FindSkin("default");

        // Throws for any type without an entry, such as the weapons.
        PartsInfo partsInfo = partsInfoDict[_type];

        for (int i = 0; i < partsInfo.IndexList.Count; i++)
        {
            // 리소스가 있는 경우만 변경
            Sprite newSprite = Resources.Load<Sprite>(partsInfo.RscPath[i]);

            // Each type falls back to its default sprite, per slot index for armor.
            if (newSprite == null)
            {
                switch (_type)
                {
                    case EquipmentType.Amor:
                        if (i == 0)
                        {
                            newSprite = Resources.Load<Sprite>("ArmorSprites/Armor0");
                        }
                        else if (i == 1)
                        {
                            newSprite = Resources.Load<Sprite>("ArmorSprites/Armor0_L");
                        }
                        else if (i == 2)
                        {
                            newSprite = Resources.Load<Sprite>("ArmorSprites/Armor0_R");
                        }
                        break;
                    case EquipmentType.Helmet:
                        newSprite = Resources.Load<Sprite>("HeadSprites/head0");
                        break;

                    case EquipmentType.Pants:
                        newSprite = Resources.Load<Sprite>("PantsSprites/Pants0");
                        break;

                    case EquipmentType.Shoes:
                        newSprite = Resources.Load<Sprite>("ShoesSprites/foot0");
                        break;
                }

                // If even the default is missing, this returns before repacking. Attachments
                // already set earlier in this loop remain in customSkin and show up at the next
                // repack.
                if (newSprite == null)
                    return;
            }

            // The default skin's attachment is the template, and the clone takes the new sprite's
            // region.
            var attachment = skin.GetAttachment(partsInfo.IndexList[i], partsInfo.AttNameList[i]);

            // newSprite 텍스쳐를 가지는 새 커스텀 어태치먼트 생성. 클론을 만들어 적용.
            var newAttachment = attachment.GetRemappedClone(newSprite, sourceMaterial);
            // customSkin accumulates overrides across calls, so parts changed earlier keep their
            // textures.
            customSkin.SetAttachment(partsInfo.IndexList[i], partsInfo.AttNameList[i], newAttachment);
        }

        var newSkin = new Skin("repack skin");
        // Default is appended first so the custom attachments override it.
        newSkin.Append(skeleton.Data.DefaultSkin);
        newSkin.Append(customSkin);
        // 이전 아틀라스 텍스쳐와 메테리얼 해제
        if (runtimeMaterial != null) Destroy(runtimeMaterial);
        if (runtimeAtlas != null) Destroy(runtimeAtlas);
        newSkin = newSkin.GetRepackedSkin(newSkin.Name, sourceMaterial, out runtimeMaterial, out runtimeAtlas);
        skeleton.SetSkin(newSkin);
        // Applies the new attachments to the slots, and Update(0) refreshes the mesh at once
        // instead of on the next frame.
        skeleton.SetSlotsToSetupPose();
        skeletonAnim.Update(0);
    }

    /// <summary>
    /// Repeats the ChangeSkinParts steps for the head slot only, with no fallback sprite.
    /// </summary>
    public void ChangeSkinHead(string rscPath)
    {
        // Get the default skin we base our customSkin on.
        var skin = skeleton.Data.FindSkin("default");

        // newSprite 텍스쳐를 가지는 새 커스텀 어태치먼트 생성
        Sprite newSprite = Resources.Load<Sprite>(rscPath);
        var attachment = skin.GetAttachment(headIndex, "head1");

        var newAttachment = attachment.GetRemappedClone(newSprite, sourceMaterial);
        customSkin.SetAttachment(headIndex, "head1", newAttachment);

        // 실제 텍스쳐에 바뀐 헤드 변경 사항 적용
        var newSkin = new Skin("repack skin");
        newSkin.Append(skeleton.Data.DefaultSkin);
        newSkin.Append(customSkin);
        newSkin = newSkin.GetRepackedSkin(newSkin.Name, sourceMaterial, out runtimeMaterial, out runtimeAtlas);
        skeleton.SetSkin(newSkin);
        skeleton.SetSlotsToSetupPose();
        skeletonAnim.Update(0);
    }
}
