/*
 * Shows one row of a stat level-up list built from a level-up table record, and lets the player
 * buy the next level. Init stores the record and calls UpdateInfo. UpdateInfo reads the current
 * level from GameDataManager's stat level dictionary, works out the current and next value by one
 * of four formulas, fills the labels, and sets the price, currency icon and button state.
 * OnClickLevelUpButton sends the Id, Price and PriceGold cached by the latest UpdateInfo, so
 * UpdateInfo must run before any click.
 */
using UnityEngine;

public class LevelUpListUI : MonoBehaviour 
{
	public UISprite typeIconSprite;
	public UILabel coolTimeLabel;
	public UILabel typeNameLabel;
	public UILabel descLabel;
	public UILabel prevLabel;
	public UILabel afterLabel;
	public UISprite arrowSprite;
	public UILabel priceLabel;
	public UIButton levelUpBtn;
	public UISprite btnIconSprite;
	public UILabel btnLabel;
	
	/// <summary>
	/// Copied from the record's sort_Num on each UpdateInfo; hidden in the Inspector but public so
	/// other code can read it.
	/// </summary>
	[HideInInspector] public int sortNum;
	
	private Table.tbl_LevelUp levelUpTbl;
	private int Id;
	private int Level;
	/// <summary>
	/// Price is the cost of going from Level to Level + 1. PriceGold is true for cost types 0 and 1
	/// and false for type 2, and is sent along with it on click.
	/// </summary>
	private int Price;
	private bool PriceGold;

	public void Init(Table.tbl_LevelUp _tbl)
	{
		levelUpTbl = _tbl;
		Id = _tbl.id;
		// UpdateInfo overwrites this straight away from the saved stat levels.
		Level = 0;
		UpdateInfo();
	}
	
	public void UpdateInfo()
	{
		Price = 0;
		coolTimeLabel.gameObject.SetActive(false);
		
		typeIconSprite.spriteName = levelUpTbl.iconResource_name;
		// A stat with no entry in the dictionary counts as level 0, so it shows Lv.0 and the price
		// of its first purchase.
		if(SingletonLocal<GameDataManager>.Instance.GetCurStatLevelDict().ContainsKey(levelUpTbl.id))
		{
			Level = SingletonLocal<GameDataManager>.Instance.GetCurStatLevelDict()[levelUpTbl.id];
		}
		else
		{
			Level = 0;
		}
		
		Table.tbl_OptionList optionInfo = SingletonLocal<TableData>.Instance.FindOptionDict((ClientEnum.ModType)levelUpTbl.optionType);
		double tmpCurStat = 0;
		double tmpNextStat = 0;
		string tmpSkillNeedMpString = string.Empty;
		// A skill_id of 0 means a plain stat, valued as (optionValue1 × Level) ^ optionValue2. For
		// example, 2 and 1.5 at Level 4 give 8^1.5 ≈ 22.6 now and 10^1.5 ≈ 31.6 next. At Level 0
		// the current value is 0 for any positive exponent.
		if(levelUpTbl.skill_id == 0)
		{
			tmpCurStat = Mathf.Pow(levelUpTbl.optionValue1 * Level, levelUpTbl.optionValue2);
			tmpNextStat = Mathf.Pow(levelUpTbl.optionValue1 * (Level + 1f), levelUpTbl.optionValue2);
		}
		else
		{
			Table.tbl_HeroSkill heroSkillInfo = SingletonLocal<TableData>.Instance.FindHeroSkill(levelUpTbl.skill_id);
			Table.tbl_SkillBuff skillBuffInfo = SingletonLocal<TableData>.Instance.FindSkillBuff(heroSkillInfo.enchantBuff_id);
			
			// Passive skills use the same power formula on the enchant buff's values, and swap the
			// shown option for the buff's option type.
			if(heroSkillInfo.skillType == "Passive")
			{
				optionInfo = SingletonLocal<TableData>.Instance.FindOptionDict((ClientEnum.ModType)skillBuffInfo.optionType);
				tmpCurStat = Mathf.Pow(skillBuffInfo.optionValue1 * Level, skillBuffInfo.optionValue2);
				tmpNextStat = Mathf.Pow(skillBuffInfo.optionValue1 * (Level + 1f), skillBuffInfo.optionValue2);
				coolTimeLabel.gameObject.SetActive(true);
				coolTimeLabel.text = "Passive";
			}
			else
			{
				// Active skills with no base damage rate show a linear buff value, optionValue1 +
				// Level × optionValue2. For example, 5 and 2 at Level 3 give 11 now and 13 next.
				if(heroSkillInfo.dmgRate_basic == 0)
				{
					optionInfo = SingletonLocal<TableData>.Instance.FindOptionDict((ClientEnum.ModType)skillBuffInfo.optionType);
					tmpCurStat = skillBuffInfo.optionValue1 + Level * skillBuffInfo.optionValue2;
					tmpNextStat = skillBuffInfo.optionValue1 + (Level + 1f) * skillBuffInfo.optionValue2;
					coolTimeLabel.gameObject.SetActive(true);
					coolTimeLabel.text = heroSkillInfo.coolTime + "s";
				}
				else
				{
					// Damage skills show basic + level rate × Level, and keep the option from the
					// level-up record. For example, 100 and 10 at Level 2 give 120 now and 130
					// next.
					tmpCurStat = heroSkillInfo.dmgRate_basic + heroSkillInfo.dmgRate_level * Level;
					tmpNextStat = heroSkillInfo.dmgRate_basic + heroSkillInfo.dmgRate_level * (Level + 1);
					coolTimeLabel.gameObject.SetActive(true);
					coolTimeLabel.text = heroSkillInfo.coolTime + "s";
					
					int needMp = 0;
					// At Level 0 the MP cost is looked up for level 1 instead of 0.
					if(Level == 0)
					{
						needMp = CalculateUtil.SkillNeedMp(heroSkillInfo, 1);
					}
					else
					{
						needMp = CalculateUtil.SkillNeedMp(heroSkillInfo, Level);
					}
					tmpSkillNeedMpString = "(" + SingletonLocal<LanguageManager>.Instance.GetStr(1032) + " : " + needMp + ")";
					tmpSkillNeedMpString = Client.Util.ColorString(tmpSkillNeedMpString, "BEBEBEFF");
				}
			}
		}
		
		// viewType decides how GetValueString formats both numbers, for example as a flat Value or
		// a Percent.
		ClientEnum.ValueModuleVarType tmpType = (ClientEnum.ValueModuleVarType)optionInfo.viewType;
		prevLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(optionInfo.name) + " " + Client.Util.GetValueString(tmpType, tmpCurStat);
		afterLabel.text = " " + Client.Util.GetValueString(tmpType, tmpNextStat);
		sortNum = levelUpTbl.sort_Num;
		
		typeNameLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(levelUpTbl.name) + "  Lv." + Level.ToString()
				+ " " + tmpSkillNeedMpString;
		descLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(levelUpTbl.desc);
		
		// The cost depends on the current level, so it is recomputed on every refresh.
		Price = CalculateUtil.StatLevelUpCost(levelUpTbl, Level);
		priceLabel.text = Price.ToString("N0");
		
		// The button is enabled first and then disabled below if the player can't afford the cost
		// or the stat is maxed. A cost type outside 0–2 leaves it enabled, and PriceGold keeps its
		// previous value.
		levelUpBtn.isEnabled = true;
		
		switch(levelUpTbl.costType)
		{
			case 0:
			case 1:
				PriceGold = true;
				btnIconSprite.spriteName = "icon_gold";
				btnIconSprite.MakePixelPerfect();
				levelUpBtn.defaultColor = SingletonLocal<ColorPrefab>.Instance.rareOptionColor;
				if( Price > SingletonLocal<GameDataManager>.Instance.GetCurGold() )
				{
					levelUpBtn.isEnabled = false;
				}
				break;
			case 2:
				PriceGold = false;
				btnIconSprite.spriteName = "icon_diamond";
				btnIconSprite.MakePixelPerfect();
				levelUpBtn.defaultColor = SingletonLocal<ColorPrefab>.Instance.gradeNightmare;
				if( Price > SingletonLocal<GameDataManager>.Instance.GetCurCash() )
				{
					levelUpBtn.isEnabled = false;
				}
				break;
		}
		
		// At or past limitLevel the row switches to a MAX display. Price, currency icon, next
		// value and arrow are hidden, and the button is disabled whatever the cost check decided.
		if(Level >= levelUpTbl.limitLevel)
		{
			levelUpBtn.isEnabled = false;
			priceLabel.text = string.Empty;
			btnIconSprite.gameObject.SetActive(false);
			afterLabel.gameObject.SetActive(false);
			arrowSprite.gameObject.SetActive(false);
			prevLabel.color = Color.white;
			
			btnLabel.text = "M A X";
		}
		// Anchors are refreshed after the label texts and visibility changed above.
		afterLabel.UpdateAnchors();
	}
	
	public void OnClickLevelUpButton()
	{
		// Battle stats and the stage UI are refreshed afterwards so the new level takes effect and
		// shows.
		SingletonLocal<GameDataManager>.Instance.LevelUpStat(Id, Price, PriceGold);
		SingletonLocal<BattleDataManager>.Instance.UpdatePlayerStat();
		SingletonLocal<StageUIManger>.Instance.UpdateInfo();
	}
}
