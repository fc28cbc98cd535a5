/*
 * Holds the shared palette and sprite names for tiers, difficulty grades, damage elements and
 * other UI states, reached through SingletonLocal<ColorPrefab>.Instance. Other classes read some
 * fields directly: DifficultySelectUI reads the grade colors and GambleInfoUI the gamble counter
 * colors. Others go through the lookup methods: DamageUI calls GetDamageColor. Each lookup maps an
 * enum value to one field with a switch and falls back to a fixed field, or to an empty string,
 * when the value has no case.
 */
using UnityEngine;

public class ColorPrefab : SingletonLocal<ColorPrefab>{

	//TierColor
	public Color tier_1;
    public Color tier_2;
    public Color tier_3;
    public Color tier_4;
    public Color tier_5;
    public Color tier_6;
    public Color tier_7;
    public Color tier_8;
    public Color tier_9;
    public Color tier_10;
    public Color tier_11;
    public Color tier_12;
	
	[SerializeField]
	public string tier_1_2_Img;
	[SerializeField]
	public string tier_3_4_Img;
	[SerializeField]
	public string tier_5_6_Img;
	[SerializeField]
	public string tier_7_8_Img;
	[SerializeField]
	public string tier_9_10_Img;
	[SerializeField]
	public string tier_11_12_Img;

    //GradeColor
    public Color gradeNormal;
    public Color gradeNightmare;
    public Color gradeHell;
    public Color gradePurgatory;
    public Color gradeHeaven;
	
	[SerializeField]
	public string gradeNormalImg;
	[SerializeField]
	public string gradeNightmareImg;
	[SerializeField]
	public string gradeHellImg;
	[SerializeField]
	public string gradePurgatoryImg;
	[SerializeField]
	public string gradeHeavenImg;



    //아이템비교컬러
    public Color itemComparePlus;
    public Color itemCompareMinus;

    //옵션레어리티색상
    public Color rareOptionColor;

    //세트아이폰컬러
    public Color setIconEnableColor;

    //데미지컬러
    public Color damageNormal;
    public Color damageFire;
    public Color damageIce;
    public Color damageWind;
    public Color damageDark;
    public Color damageLight;

    //GambleBox카운팅텍스트배경색
    public Color gambleCountBgDefalut;
    public Color gambleCountBgFull;

    public Color BuffIncreaseBG;
    public Color BuffDecreaseBG;

    public Color AchieveBtnReward;
    public Color AchieveBtnNormal;


    public Color AddValueHp;
    public Color AddValueMp;

    public Color Rank_1;
    public Color Rank_2;
    public Color Rank_3;

    /// <summary>
    /// Maps each tier to its color; any value outside Tier_1 to Tier_12 falls back to tier_1 rather
    /// than failing.
    /// </summary>
    public Color GetTierColor(ClientEnum.TierType _tier)
    {
        switch (_tier)
        {
            case ClientEnum.TierType.Tier_1:
                return tier_1;
            case ClientEnum.TierType.Tier_2:
                return tier_2;
            case ClientEnum.TierType.Tier_3:
                return tier_3;
            case ClientEnum.TierType.Tier_4:
                return tier_4;
            case ClientEnum.TierType.Tier_5:
                return tier_5;
            case ClientEnum.TierType.Tier_6:
                return tier_6;
            case ClientEnum.TierType.Tier_7:
                return tier_7;
            case ClientEnum.TierType.Tier_8:
                return tier_8;
            case ClientEnum.TierType.Tier_9:
                return tier_9;
            case ClientEnum.TierType.Tier_10:
                return tier_10;
            case ClientEnum.TierType.Tier_11:
                return tier_11;
            case ClientEnum.TierType.Tier_12:
                return tier_12;
            default:
                return tier_1;
        }
    }

    /// <summary>
    /// Picks the sprite name for a tier's pair through fall-through cases, so Tier_5 and Tier_6
    /// both give tier_5_6_Img.
    /// </summary>
    public string GetTierSprite(ClientEnum.TierType _tier)
    {
        // Stays empty when the tier matches no case, so callers get string.Empty, not null, for an
        // unknown tier.
        string resultSprite = string.Empty;

        switch (_tier)
        {
            case ClientEnum.TierType.Tier_1:
            case ClientEnum.TierType.Tier_2:
                resultSprite = tier_1_2_Img;
                break;
            case ClientEnum.TierType.Tier_3:
            case ClientEnum.TierType.Tier_4:
                resultSprite = tier_3_4_Img;
                break;
            case ClientEnum.TierType.Tier_5:
            case ClientEnum.TierType.Tier_6:
                resultSprite = tier_5_6_Img;
                break;
            case ClientEnum.TierType.Tier_7:
            case ClientEnum.TierType.Tier_8:
                resultSprite = tier_7_8_Img;
                break;
            case ClientEnum.TierType.Tier_9:
            case ClientEnum.TierType.Tier_10:
                resultSprite = tier_9_10_Img;
                break;
            case ClientEnum.TierType.Tier_11:
            case ClientEnum.TierType.Tier_12:
                resultSprite = tier_11_12_Img;
                break;
        }
        return resultSprite;
    }

    /// <summary>
    /// Fire, Ice, Wind, Dark and Light have their own colors; any other element, Normal included,
    /// gets damageNormal.
    /// </summary>
    public Color GetDamageColor(ClientEnum.ElementType _type)
    {
        switch (_type)
        {
            case ClientEnum.ElementType.Fire:
                return damageFire;
            case ClientEnum.ElementType.Ice:
                return damageIce;
            case ClientEnum.ElementType.Wind:
                return damageWind;
            case ClientEnum.ElementType.Dark:
                return damageDark;
            case ClientEnum.ElementType.Light:
                return damageLight;
            default:
                return damageNormal;
        }
    }

    /// <summary>
    /// Unknown grades fall back to gradeNormal, the same as Normal itself.
    /// </summary>
    public Color GetGradeColor(ClientEnum.GradeType _type)
    {
        switch (_type)
        {
            case ClientEnum.GradeType.Normal:
                return gradeNormal;
            case ClientEnum.GradeType.Nightmare:
                return gradeNightmare;
            case ClientEnum.GradeType.Hell:
                return gradeHell;
            case ClientEnum.GradeType.Purgatory:
                return gradePurgatory;
            case ClientEnum.GradeType.Heaven:
                return gradeHeaven;
            default:
                return gradeNormal;
        }
    }
}
