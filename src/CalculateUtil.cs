/*
 * Turns table rows, level-up entries, equipment, set bonuses and buffs into per-stat dictionaries
 * keyed by mod type, and resolves single hits from those dictionaries. InitBaseStat drives stat
 * building in a fixed order. A table step fills TableStatDict, then a hero or monster step derives
 * FinalDict. FightPower weighs that into a score, then buffs are added and the score is computed
 * again. CalculateDamage reads the attacker's and the target's FinalDict, and HeroSkillDamage can
 * set a one-shot skill multiplier before a hero hit. Most stat dictionaries come from
 * CreateEmptyDict, whose template is built once from the option table, while a few static scratch
 * dictionaries are reused between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Table;

/// <summary>
/// Callers see no state except the static scratch data: levelUp is written by HeroStat and read by
/// HeroItemCompareStat, and the compare fields are rewritten on every comparison.
/// </summary>
public class CalculateUtil
{
    private static string DebugStr = string.Empty;
    /// <summary>
    /// Resolves one hit from attacker to target. Physical damage from HeroDamage or MonsterDamage
    /// is scaled by crit, the clamped defence rate, block, the target's content reduction and its
    /// level multiplier, then varied by up to 5% either way. Elemental damage is added afterwards,
    /// untouched by those factors. Reflect and drain use only the physical part. The target's
    /// FinalDict is read without a null check, so both sides must have gone through InitBaseStat.
    /// </summary>
    public static ClientStructure.DamageInfo CalculateDamage(CharacterBase _attacker, CharacterBase _target)
    {
        DebugStr = string.Empty;

        var info = new ClientStructure.DamageInfo();
        info.Actor = _attacker;
        info.Target = _target;

        double damage = 1;

        // An attacker whose stats were never built deals zero and leaves IsCri, IsBlock, drains
        // and the element fields at their defaults.
        if (_attacker.stat.FinalDict == null)
        {
            info.Damage = 0;
            return info;
        }

        // 치명타
        info.IsCri = ProbPercent((float)_attacker.stat.FinalDict[ClientEnum.ModType.criRate]._val);

        // 캐릭터별 계산
        if (_attacker.stat.Type <= ClientEnum.CharacterType.Hero_Max)
        {
            // Every character type at or below Hero_Max takes the hero path; all others take the
            // monster path.
            HeroDamage(_attacker.stat, ref info);
        }
        else
        {
            MonsterDamage(_attacker.stat, ref info);
        }

        // Both helpers leave the physical part in info.Damage and the elemental part in
        // info.EleDamage; only the physical part goes through the steps below.
        damage = info.Damage;

        // 치명타 계산
        if (info.IsCri)
        {
            // criDmgRate is a total multiplier, not a bonus: with 1000 damage and a rate of 1.5
            // the hit becomes 1500, and a rate below 1 would lower a critical hit.
            damage *= _attacker.stat.FinalDict[ClientEnum.ModType.criDmgRate]._val;
        }

        // 방어율 계산
        var defR = (g_Arg.dftDefRate * (float)_target.stat.FinalDict[ClientEnum.ModType.def]._val / _attacker.stat.ReqDef
            - (float)_attacker.stat.FinalDict[ClientEnum.ModType.defPrcRate]._val)
            * _attacker.stat.levelDefRate;
        // defR is target defence relative to the attacker's ReqDef, minus the attacker's defence
        // piercing, times the attacker's levelDefRate. For example, if the first product gives
        // 0.4, piercing is 0.1 and levelDefRate is 1, defR is 0.3 before clamping to the min and
        // max args.
        defR = Mathf.Clamp(defR, g_Arg.minDefRate, g_Arg.maxDefRate);

        // 막기 & 막기 피해 감소량
        info.IsBlock = ProbPercent((float)_target.stat.FinalDict[ClientEnum.ModType.blcRate]._val);
        // Block is rolled from the target's own rate; when it fails, blockRate stays 0, so the (1
        // - blockRate) factor leaves damage unchanged.
        double blockRate = info.IsBlock ? _target.stat.FinalDict[ClientEnum.ModType.blcDmgRate]._val : 0;

        // All factors multiply: 1000 damage, defR 0.3, a block with blcDmgRate 0.5, no content
        // reduction and levelDmgRate 1 give 1000 × 0.7 × 0.5 = 350.
        double calDamage = damage * (1f - defR) * (1d - blockRate) * (1f - _target.stat.ContentsRedDmgRate) * _target.stat.levelDmgRate;

        // ±5% 데미지 변동
        var fluc = UnityEngine.Random.Range(-(float)calDamage * 0.05f, (float)calDamage * 0.05f);
        // For 350, the float overload of Random.Range picks a value between -17.5 and 17.5, so the
        // result lands between 332.5 and 367.5.
        calDamage += fluc;

        // Any reduction factor above 1 makes the product negative; the floor at 0 also keeps the
        // rate-based parts of reflect and drain from going negative.
        if (calDamage < 0)
        {
            calDamage = 0;
        }
        // Elemental damage is added after the floor and the fluctuation, so a hit can still deal
        // elemental damage when the physical part is 0.
        info.Damage = calDamage + info.EleDamage;


        // Reflect is a share of the physical part only, truncated to int: 350 × 0.1 gives 35.
        info.RftDamage = (int)(calDamage * _target.stat.FinalDict[ClientEnum.ModType.rftDmgRate]._val);

        // Each drain adds a flat amount to a rate on the physical part, each truncated on its own:
        // hpDra 5 and hpDraRate 0.1 on 367.5 give 5 + 36 = 41.
        info.HpDrain = (int)_attacker.stat.FinalDict[ClientEnum.ModType.hpDra]._val + (int)(calDamage * _attacker.stat.FinalDict[ClientEnum.ModType.hpDraRate]._val);
        info.MpDrain = (int)_attacker.stat.FinalDict[ClientEnum.ModType.mpDra]._val + (int)(calDamage * _attacker.stat.FinalDict[ClientEnum.ModType.mpDraRate]._val);

        return info;
    }

    /// <summary>
    /// Fills the physical and elemental parts of a hero's hit. Physical damage is atk × skill
    /// multiplier × ContentsDmgRate. Each element's damage is the hero's element value × the
    /// ElementTable rate for that element against the target's element × (1 - the target's
    /// resistance to that element). All elements are summed into EleDamage.
    /// </summary>
    private static void HeroDamage(ClientStructure.StatBase _stat, ref ClientStructure.DamageInfo _info)
    {
        float skillRate = _stat.SkillDmgRate;
        // A SkillDmgRate of 0 means HeroSkillDamage armed no skill, so the basic attack uses a
        // multiplier of 1.
        if (skillRate == 0)
        {
            skillRate = 1;
        }

        _info.Damage = _stat.FinalDict[ClientEnum.ModType.atk]._val * skillRate * _stat.ContentsDmgRate;

        double eleDamageSum = 0;

        // EleType is set only when an element's damage exceeds the physical damage and every
        // earlier element; if none does, EleType keeps whatever DamageInfo started with.
        double maxDamage = _info.Damage;

        // Indices 0 to Max-1 walk every element; InitBaseStat allocates the stat's per-element
        // arrays with exactly Max slots.
        for (int i = 0; i < (int)ClientEnum.ElementType.Max; i++)
        {
            var eleType = (ClientEnum.ElementType)i;

            // Example: a fire value of 40, a table rate of 1.5 against the target's element and a
            // fire resistance of 0.25 give 40 × 1.5 × 0.75 = 45.
            var rate = ElementDamageRate(_stat.EleDamageArr[i], eleType, _info.Target.stat.ElementType);
            _info.EleDamageArr[i]
                = _stat.EleDamageArr[i] * rate * (1 - _info.Target.stat.EleDamageRedRateArr[i]);
            if(maxDamage < _info.EleDamageArr[i])
            {
                _info.EleType = eleType;
                maxDamage = _info.EleDamageArr[i];
            }
            eleDamageSum += _info.EleDamageArr[i];
        }

        // The skill multiplier is used up here, so a rate set by HeroSkillDamage affects only the
        // next hero hit and must be set again before each skill hit.
        _stat.SkillDmgRate = 0;
        _info.EleDamage = eleDamageSum;
    }

    /// <summary>
    /// Arms the skill multiplier that HeroDamage reads: rate = base + per-level × level, so base
    /// 1.5, per-level 0.1 and level 3 give 1.8. An unknown skill id leaves the current rate as it
    /// was.
    /// </summary>
    public static void HeroSkillDamage(ref ClientStructure.StatBase _stat, int _skillId, int _level)
    {
        // 데이터에서 보정치 받아옴
        tbl_HeroSkill skillTbl = SingletonLocal<TableData>.Instance.FindHeroSkill(_skillId);
        if (skillTbl == null)
        {
            return;
        }
        _stat.SkillDmgRate = skillTbl.dmgRate_basic + skillTbl.dmgRate_level * _level;
    }

    /// <summary>
    /// Splits a monster's attack between physical damage and its single element using EleRate.
    /// MonsterStat stored atk × EleRate as the element value, so atk 100 with EleRate 0.3 gives 70
    /// physical and 30 elemental before the target's resistance to that element. Unlike HeroDamage,
    /// no ElementTable rate is applied.
    /// </summary>
    private static void MonsterDamage(ClientStructure.StatBase _stat, ref ClientStructure.DamageInfo _info)
    {
        _info.Damage = _stat.FinalDict[ClientEnum.ModType.atk]._val * (1 - _stat.EleRate);
        _info.EleDamageArr[(int)_stat.ElementType]
            = _stat.EleDamageArr[(int)_stat.ElementType] - _stat.EleDamageArr[(int)_stat.ElementType] * _info.Target.stat.EleDamageRedRateArr[(int)_stat.ElementType];
        _info.EleDamage = _info.EleDamageArr[(int)_stat.ElementType];
        _info.EleType = _stat.ElementType;
    }

    // 속성별 피해량
    private static double ElementDamageRate(double _val, ClientEnum.ElementType _src, ClientEnum.ElementType _dest)
    {
        // Reads the element matchup grid as [attacker element, target element], using both enum
        // values as array indices, so both must fall inside the table's bounds.
        var table = SingletonLocal<TableData>.Instance.ElementTable;
        return table[(int)_src, (int)_dest];
    }

    private static void AddDebugStr(string _str)
    {
    }

    /// <summary>
    /// Takes a chance as a fraction, not a percentage. The int overload of Random.Range returns 0
    /// to 99, scaled here to 0.00–0.99, so 0.25 succeeds for 25 of the 100 outcomes. Any value of 1
    /// or more always succeeds, 0 or less never does, and precision stops at 0.01.
    /// </summary>
    public static bool ProbPercent(float _val)
    {
        var randomPercent = UnityEngine.Random.Range(0, 100) * 0.01f;
        if (randomPercent < _val)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds a character's stats from scratch. ReqDef = 150 + reqDefArg1 × Level^reqDefArg2, so
    /// with args 1 and 2 a level-10 character gets 250. The table step must run before the stat
    /// step, which reads TableStatDict. FightPowerBase captures the score before buffs, while
    /// FightPowerAll ends up including them.
    /// </summary>
    public static void InitBaseStat(ClientStructure.StatBase _stat, bool _includeBuff = true)
    {
        // A plain empty dictionary. If HeroTable or MonsterTable cannot find its rows, it returns
        // early and this stays empty, and CombineDicts then yields all-zero stats instead of
        // failing.
        _stat.TableStatDict = new Dictionary<ClientEnum.ModType, ClientStructure.ValMod>();
        _stat.ContentsDmgRate = 1;
        _stat.EleDamageArr = new double[(int)ClientEnum.ElementType.Max];
        _stat.EleDamageRedRateArr = new double[(int)ClientEnum.ElementType.Max];

        // Reset to neutral before MonsterTable, which overwrites both from the level revision row;
        // heroes keep 1.
        _stat.levelDefRate = 1;
        _stat.levelDmgRate = 1;

        // An existing BuffDict is kept, so active buffs survive a rebuild.
        if (_stat.BuffDict == null)
        {
            _stat.BuffDict = CreateEmptyDict();
        }

        // v = 150 + n1 * m (n == 1, m = 레벨^2)
        _stat.ReqDef = 150 + g_Arg.reqDefArg1 * Mathf.Pow(_stat.Level, g_Arg.reqDefArg2);

        // 캐릭터별 계산
        if (_stat.Type <= ClientEnum.CharacterType.Hero_Max)
        {
            HeroTable(_stat);
            HeroStat(_stat);
        }
        else
        {
            MonsterTable(_stat);
            MonsterStat(_stat);
        }

        // Runs before BuffStat so that FightPowerBase holds the unbuffed score.
        FightPower(_stat);
        _stat.FightPowerBase = _stat.FightPowerAll;

        if (_includeBuff)
        {
            BuffStat(_stat);
        }

        // Uses the buffed FinalDict, so speed buffs count: atkSpd 1.2 with spdRate 0.2 gives 1.2 /
        // 1.2 = 1.0.
        _stat.AtkSpeed = (float)(_stat.FinalDict[ClientEnum.ModType.atkSpd]._val / (1 + _stat.FinalDict[ClientEnum.ModType.spdRate]._val));

        // Computed again so that FightPowerAll includes buffs.
        FightPower(_stat);
    }

    /// <summary>
    /// Adds every non-zero buff value onto FinalDict. It adds rather than sets, so it must run only
    /// once on a freshly built FinalDict; a second call would count each buff twice. A buff key
    /// missing from FinalDict throws KeyNotFoundException.
    /// </summary>
    public static void BuffStat(ClientStructure.StatBase _stat)
    {
        foreach (var kv in _stat.BuffDict)
        {
            if (kv.Value._val == 0)
            {
                continue;
            }
            _stat.FinalDict[kv.Key]._val += kv.Value._val;
        }
    }

    /// <summary>
    /// Scratch dictionaries for HeroItemCompareStat, created when the class is first used and
    /// reused on every call. Because they come from CreateEmptyDict, the option table must already
    /// be loaded at that point.
    /// </summary>
    private static Dictionary<ClientEnum.ModType, ClientStructure.ValMod> compareItemDict = CreateEmptyDict();
    private static Dictionary<ClientEnum.ModType, ClientStructure.ValMod> compareFinalDict = CreateEmptyDict();
    private static Dictionary<ClientEnum.ModType, ClientStructure.ValMod> compareSumDict = CreateEmptyDict();
    private static Dictionary<ClientEnum.ModType, ClientStructure.ValMod> compareSetDict = CreateEmptyDict();
    /// <summary>
    /// Written by HeroStat and read by HeroItemCompareStat, so a comparison uses the level-up stats
    /// of whichever hero HeroStat processed last.
    /// </summary>
    private static Dictionary<ClientEnum.ModType, ClientStructure.ValMod> levelUp = CreateEmptyDict();
    private static double[] compareEleDamageArr = new double[(int)ClientEnum.ElementType.Max];         // 비교용 속성별 피해량 (실제 스탯은 건드리지 않음)
    private static double[] compareEleDamageRedRateArr = new double[(int)ClientEnum.ElementType.Max];  // 비교용 속성별 피해 감소율

    /// <summary>
    /// Returns the fight-power score the hero would have if _dest replaced the equipped item in the
    /// same part slot, without changing _stat. It repeats the HeroStat formulas and the FightPower
    /// weighting on the static scratch data but leaves out buffs, so it is comparable with
    /// FightPowerBase rather than FightPowerAll.
    /// </summary>
    public static double HeroItemCompareStat(ClientStructure.StatBase _stat, ClientStructure.EquipmentItem _dest)
    {
        // With nothing equipped, 0 is returned, even though _dest alone would add stats.
        if (_stat.EquippedItemList == null || _stat.EquippedItemList.Count == 0)
        {
            return 0;
        }

        // Scratch values persist between calls, so they are zeroed before new values are added.
        foreach(var mod in compareItemDict.Values)
        {
            mod._val = 0;
        }

        foreach (var mod in compareFinalDict.Values)
        {
            mod._val = 0;
        }

        foreach (var mod in compareSumDict.Values)
        {
            mod._val = 0;
        }
        foreach (var mod in compareSetDict.Values)
        {
            mod._val = 0;
        }

        List<ClientStructure.EquipmentItem> equipList = new List<ClientStructure.EquipmentItem>();
        // Builds the hypothetical loadout by swapping the item in _dest's part for _dest. If no
        // equipped item shares that part, _dest is never added; if two share it, _dest is counted
        // twice.
        for (int i = 0; i < _stat.EquippedItemList.Count; i++)
        {
            if (_stat.EquippedItemList[i].EquipPartsType == _dest.EquipPartsType)
            {
                equipList.Add(_dest);

                foreach (var mod in _dest.ValueDict.Values)
                {
                    compareItemDict[mod.Type]._val += mod._val;
                }
            }
            else
            {
                equipList.Add(_stat.EquippedItemList[i]);

                foreach (var mod in _stat.EquippedItemList[i].ValueDict.Values)
                {
                    compareItemDict[mod.Type]._val += mod._val;
                }
            }
        }

        // 셋트 스탯
        Dictionary<int, ClientStructure.SetItemInfo> setCheckDict = CalculateUtil.CreateSetItemInfoDict(equipList);
        // Set bonuses are computed again from the hypothetical loadout, so swapping a set piece
        // can add or remove a 3-, 5- or 7-piece option.
        foreach (var info in setCheckDict.Values)
        {
            foreach (var mod in info.ValueDict.Values)
            {
                compareSetDict[mod.Type]._val += mod._val;
            }
        }

        // 합산
        compareSumDict
            = CalculateUtil.CombineDicts(
                _stat.TableStatDict,
                levelUp,
                compareItemDict,
                compareSetDict
            );

        // 힘 지능 체력 민첩 정신력
        compareFinalDict[ClientEnum.ModType.str]._val
            = (compareSumDict[ClientEnum.ModType.str]._val + compareSumDict[ClientEnum.ModType.allStat]._val)
            * (compareSumDict[ClientEnum.ModType.strRate]._val + compareSumDict[ClientEnum.ModType.allStatRate]._val + 1);
        compareFinalDict[ClientEnum.ModType.dex]._val
            = (compareSumDict[ClientEnum.ModType.dex]._val + compareSumDict[ClientEnum.ModType.allStat]._val)
            * (compareSumDict[ClientEnum.ModType.dexRate]._val + compareSumDict[ClientEnum.ModType.allStatRate]._val + 1);
        compareFinalDict[ClientEnum.ModType.intelli]._val
            = (compareSumDict[ClientEnum.ModType.intelli]._val + compareSumDict[ClientEnum.ModType.allStat]._val)
            * (compareSumDict[ClientEnum.ModType.intRate]._val + compareSumDict[ClientEnum.ModType.allStatRate]._val + 1);
        compareFinalDict[ClientEnum.ModType.wis]._val
            = (compareSumDict[ClientEnum.ModType.wis]._val + compareSumDict[ClientEnum.ModType.allStat]._val)
            * (compareSumDict[ClientEnum.ModType.wisRate]._val + compareSumDict[ClientEnum.ModType.allStatRate]._val + 1);
        compareFinalDict[ClientEnum.ModType.sta]._val
            = (compareSumDict[ClientEnum.ModType.sta]._val + compareSumDict[ClientEnum.ModType.allStat]._val)
            * (compareSumDict[ClientEnum.ModType.staRate]._val + compareSumDict[ClientEnum.ModType.allStatRate]._val + 1);

        // 체력
        compareFinalDict[ClientEnum.ModType.hp]._val
            = compareSumDict[ClientEnum.ModType.hp]._val
            * (compareSumDict[ClientEnum.ModType.hpRate]._val + 1 + compareFinalDict[ClientEnum.ModType.sta]._val * g_Arg.phyToHp);
        compareFinalDict[ClientEnum.ModType.mp]._val
            = compareSumDict[ClientEnum.ModType.mp]._val
            * (compareSumDict[ClientEnum.ModType.mpRate]._val + 1);

        //++ 체력 재생 공식 임시 적용
        compareFinalDict[ClientEnum.ModType.hpRec]._val
            = compareSumDict[ClientEnum.ModType.hpRec]._val
            * (compareSumDict[ClientEnum.ModType.hpRecRate]._val + 1);

        //++ 정신력 재생 공식 임시 적용
        compareFinalDict[ClientEnum.ModType.mpRec]._val
            = compareSumDict[ClientEnum.ModType.mpRec]._val
            * (compareSumDict[ClientEnum.ModType.mpRecRate]._val + 1 + compareFinalDict[ClientEnum.ModType.wis]._val * g_Arg.wisToMpRec);
            
        //++ 체력 흡수 임시 적용
        compareFinalDict[ClientEnum.ModType.hpDra]._val
            = compareSumDict[ClientEnum.ModType.hpDra]._val
            * (compareSumDict[ClientEnum.ModType.hpDraRate]._val + 1);
            
        //++ 정신력 흡수 임시 적용
        compareFinalDict[ClientEnum.ModType.mpDra]._val
            = compareSumDict[ClientEnum.ModType.mpDra]._val
            * (compareSumDict[ClientEnum.ModType.mpDraRate]._val + 1);

        // 물리 공격
        compareFinalDict[ClientEnum.ModType.atk]._val = compareSumDict[ClientEnum.ModType.atk]._val
            * (compareSumDict[ClientEnum.ModType.atkRate]._val + 1 + compareSumDict[ClientEnum.ModType.str]._val * g_Arg.strToAtk + compareFinalDict[_stat.MainStatType]._val * g_Arg.mainStatToAtk);

        // 공격 속도 
        compareFinalDict[ClientEnum.ModType.atkSpd]._val
            = compareSumDict[ClientEnum.ModType.atkSpd]._val;

        // 이속 증가율
        compareFinalDict[ClientEnum.ModType.spdRate]._val
            = compareSumDict[ClientEnum.ModType.spdRate]._val;

        // 치명타
        compareFinalDict[ClientEnum.ModType.criRate]._val
            = g_Arg.dftCri + compareSumDict[ClientEnum.ModType.criRate]._val;

        compareFinalDict[ClientEnum.ModType.criRate]._val = compareFinalDict[ClientEnum.ModType.criRate]._val;
        // Critical damage is the default plus final dex, so it follows any dex change from the
        // swapped items through the primary-stat block above.
        compareFinalDict[ClientEnum.ModType.criDmgRate]._val
            = g_Arg.dftCriDmg + compareFinalDict[ClientEnum.ModType.dex]._val * g_Arg.dexToCriDmg;

        // 방관율
        compareFinalDict[ClientEnum.ModType.defPrcRate]._val
            = compareSumDict[ClientEnum.ModType.defPrcRate]._val;

        // 방어력
        compareFinalDict[ClientEnum.ModType.def]._val = compareSumDict[ClientEnum.ModType.def]._val
            * (compareSumDict[ClientEnum.ModType.defRate]._val + 1);

        // 막기율
        compareFinalDict[ClientEnum.ModType.blcRate]._val
            = compareSumDict[ClientEnum.ModType.blcRate]._val;
        // 막기율(보호막 피해 감소율)
        compareFinalDict[ClientEnum.ModType.blcDmgRate]._val
            = g_Arg.dftGadDmgRdc + compareSumDict[ClientEnum.ModType.blcDmgRate]._val;

        compareFinalDict[ClientEnum.ModType.blcDmgRate]._val = compareFinalDict[ClientEnum.ModType.blcDmgRate]._val;

        // 반사
        compareFinalDict[ClientEnum.ModType.rftDmgRate]._val
            = compareSumDict[ClientEnum.ModType.rftDmgRate]._val;

        // 화염 피해
        compareFinalDict[ClientEnum.ModType.fireDmg]._val
            = compareSumDict[ClientEnum.ModType.fireDmg]._val * (compareSumDict[ClientEnum.ModType.fireDmgRate]._val + 1);
        // 냉기 피해
        compareFinalDict[ClientEnum.ModType.iceDmg]._val
            = compareSumDict[ClientEnum.ModType.iceDmg]._val * (compareSumDict[ClientEnum.ModType.iceDmgRate]._val + 1);
        // 뇌기 피해
        compareFinalDict[ClientEnum.ModType.windDmg]._val
            = compareSumDict[ClientEnum.ModType.windDmg]._val * (compareSumDict[ClientEnum.ModType.windDmgRate]._val + 1);
        // 암흑 피해
        compareFinalDict[ClientEnum.ModType.darkDmg]._val
            = compareSumDict[ClientEnum.ModType.darkDmg]._val * (compareSumDict[ClientEnum.ModType.darkDmgRate]._val + 1);
        // 광명 피해
        compareFinalDict[ClientEnum.ModType.lightDmg]._val
            = compareSumDict[ClientEnum.ModType.lightDmg]._val * (compareSumDict[ClientEnum.ModType.lightDmgRate]._val + 1);

        // 화염 저항
        compareFinalDict[ClientEnum.ModType.fireRedRate]._val
            = compareSumDict[ClientEnum.ModType.fireRedRate]._val;
        // 냉기 저항
        compareFinalDict[ClientEnum.ModType.iceRedRate]._val
            = compareSumDict[ClientEnum.ModType.iceRedRate]._val;
        // 뇌기 저항
        compareFinalDict[ClientEnum.ModType.windRedRate]._val
            = compareSumDict[ClientEnum.ModType.windRedRate]._val;
        // 암흑 저항
        compareFinalDict[ClientEnum.ModType.darkRedRate]._val
            = compareSumDict[ClientEnum.ModType.darkRedRate]._val;
        // 광명 저항
        compareFinalDict[ClientEnum.ModType.lightRedRate]._val
            = compareSumDict[ClientEnum.ModType.lightRedRate]._val;

        compareEleDamageArr[(int)ClientEnum.ElementType.Fire] = compareFinalDict[ClientEnum.ModType.fireDmg]._val;
        compareEleDamageArr[(int)ClientEnum.ElementType.Ice] = compareFinalDict[ClientEnum.ModType.iceDmg]._val;
        compareEleDamageArr[(int)ClientEnum.ElementType.Wind] = compareFinalDict[ClientEnum.ModType.windDmg]._val;
        compareEleDamageArr[(int)ClientEnum.ElementType.Dark] = compareFinalDict[ClientEnum.ModType.darkDmg]._val;
        compareEleDamageArr[(int)ClientEnum.ElementType.Light] = compareFinalDict[ClientEnum.ModType.lightDmg]._val;

        compareEleDamageRedRateArr[(int)ClientEnum.ElementType.Fire] = compareFinalDict[ClientEnum.ModType.fireRedRate]._val;
        compareEleDamageRedRateArr[(int)ClientEnum.ElementType.Ice] = compareFinalDict[ClientEnum.ModType.iceRedRate]._val;
        compareEleDamageRedRateArr[(int)ClientEnum.ElementType.Wind] = compareFinalDict[ClientEnum.ModType.windRedRate]._val;
        compareEleDamageRedRateArr[(int)ClientEnum.ElementType.Dark] = compareFinalDict[ClientEnum.ModType.darkRedRate]._val;
        compareEleDamageRedRateArr[(int)ClientEnum.ElementType.Light] = compareFinalDict[ClientEnum.ModType.lightRedRate]._val;

        // 스테이지 피해
        compareFinalDict[ClientEnum.ModType.stageDmg]._val
            = compareSumDict[ClientEnum.ModType.stageDmg]._val * (compareSumDict[ClientEnum.ModType.stageDmgRate]._val + 1);
        // 대전 피해
        compareFinalDict[ClientEnum.ModType.pvpDmg]._val
            = compareSumDict[ClientEnum.ModType.pvpDmg]._val * (compareSumDict[ClientEnum.ModType.battleDmgRate]._val + 1);
        // 스테이지 피해 감소
        compareFinalDict[ClientEnum.ModType.stageRedDmg]._val
            = compareSumDict[ClientEnum.ModType.stageRedDmg]._val * (compareSumDict[ClientEnum.ModType.stageRedRate]._val + 1);

        compareFinalDict[ClientEnum.ModType.stageRedDmg]._val = compareFinalDict[ClientEnum.ModType.stageRedDmg]._val;
        // 대전 피해 감소
        compareFinalDict[ClientEnum.ModType.pvpRedDmg]._val
            = compareSumDict[ClientEnum.ModType.pvpRedDmg]._val * (compareSumDict[ClientEnum.ModType.battleRedRate]._val + 1);

        compareFinalDict[ClientEnum.ModType.pvpRedDmg]._val = compareFinalDict[ClientEnum.ModType.pvpRedDmg]._val;

        // 쿨타임(재생) 감소
        compareFinalDict[ClientEnum.ModType.coolRedRate]._val
            = compareSumDict[ClientEnum.ModType.coolRedRate]._val;
        // 정신력(소모) 감소
        compareFinalDict[ClientEnum.ModType.mpRedRate]._val
            = compareSumDict[ClientEnum.ModType.mpRedRate]._val;

        // 스킬별 스킬 피해
        compareFinalDict[ClientEnum.ModType.skill2DmgRate]._val
            = compareSumDict[ClientEnum.ModType.skill2DmgRate]._val;
        compareFinalDict[ClientEnum.ModType.skill3DmgRate]._val
            = compareSumDict[ClientEnum.ModType.skill3DmgRate]._val;
        compareFinalDict[ClientEnum.ModType.skill4DmgRate]._val
            = compareSumDict[ClientEnum.ModType.skill4DmgRate]._val;

        // 전체 스킬 피해, 지능 일부
        compareFinalDict[ClientEnum.ModType.skillAllDmgRate]._val
            = compareSumDict[ClientEnum.ModType.skillAllDmgRate]._val + compareFinalDict[ClientEnum.ModType.intelli]._val * g_Arg.intToSkillDmg;

        // 경험치 획득
        compareFinalDict[ClientEnum.ModType.expRate]._val
            = compareSumDict[ClientEnum.ModType.expRate]._val;

        // 골드 획득
        compareFinalDict[ClientEnum.ModType.goldRate]._val
            = compareSumDict[ClientEnum.ModType.goldRate]._val;

        // 드랍 (재료) 획득
        compareFinalDict[ClientEnum.ModType.dropRate]._val
            = compareSumDict[ClientEnum.ModType.dropRate]._val;

        compareFinalDict[ClientEnum.ModType.gamblePoint]._val
            = compareSumDict[ClientEnum.ModType.gamblePoint]._val;

        // Same weighting as FightPower, so the result lines up with a score FightPower produced
        // without buffs.
        var bpVal
            = compareFinalDict[ClientEnum.ModType.hp]._val * g_Arg.hpToBp
            + compareFinalDict[ClientEnum.ModType.hpRec]._val * g_Arg.hpRecToBp
            + compareFinalDict[ClientEnum.ModType.mp]._val * g_Arg.mpToBp
            + compareFinalDict[ClientEnum.ModType.mpRec]._val * g_Arg.mpRecToBp
            + compareFinalDict[ClientEnum.ModType.atk]._val * g_Arg.atkToBp
            + compareFinalDict[ClientEnum.ModType.spdRate]._val * g_Arg.spdToBp
            + compareFinalDict[ClientEnum.ModType.defPrcRate]._val * g_Arg.prcToBp
            + compareFinalDict[ClientEnum.ModType.criRate]._val * g_Arg.criToBp
            + compareFinalDict[ClientEnum.ModType.criDmgRate]._val * g_Arg.criDmgToBp
            + compareFinalDict[ClientEnum.ModType.def]._val * g_Arg.defToBp
            + compareFinalDict[ClientEnum.ModType.rftDmgRate]._val * g_Arg.dmgRftToBp
            + compareFinalDict[ClientEnum.ModType.blcRate]._val * g_Arg.gadToBp
            + compareFinalDict[ClientEnum.ModType.blcDmgRate]._val * g_Arg.gadDmgToBp
            + (
                compareFinalDict[ClientEnum.ModType.fireDmg]._val
                + compareFinalDict[ClientEnum.ModType.iceDmg]._val
                + compareFinalDict[ClientEnum.ModType.windDmg]._val
                + compareFinalDict[ClientEnum.ModType.darkDmg]._val
                + compareFinalDict[ClientEnum.ModType.lightDmg]._val
            ) * g_Arg.eleDmgToBp
            + (
                compareFinalDict[ClientEnum.ModType.fireRedRate]._val
                + compareFinalDict[ClientEnum.ModType.iceRedRate]._val
                + compareFinalDict[ClientEnum.ModType.windRedRate]._val
                + compareFinalDict[ClientEnum.ModType.darkRedRate]._val
                + compareFinalDict[ClientEnum.ModType.lightRedRate]._val
            ) * g_Arg.eleDmgRdcToBp
            + compareFinalDict[ClientEnum.ModType.coolRedRate]._val * g_Arg.coolRdcToBp
            + compareFinalDict[ClientEnum.ModType.mpRedRate]._val * g_Arg.mpRdcToBp
            + (
                compareFinalDict[ClientEnum.ModType.skill2DmgRate]._val
                + compareFinalDict[ClientEnum.ModType.skill3DmgRate]._val
                + compareFinalDict[ClientEnum.ModType.skill4DmgRate]._val
                + compareFinalDict[ClientEnum.ModType.skillAllDmgRate]._val * 3
            ) * g_Arg.skillDmgToBp;

        return bpVal;
    }

    /// <summary>
    /// Derives a hero's FinalDict. Sources are summed first. Primary stats are resolved next,
    /// because hp, mp recovery, attack, critical damage and overall skill damage read their final
    /// values. FinalDict is replaced only at the end, so it keeps its previous values while this
    /// runs. It also writes EleDamageArr and EleDamageRedRateArr, which InitBaseStat must already
    /// have allocated.
    /// </summary>
    public static void HeroStat(ClientStructure.StatBase _stat)
    {
        var result = CreateEmptyDict();

        levelUp = HeroLevelUpStat(_stat.StatLevelDict);

        // Table, level-up, item and set values are added per key; for example, 50 atk from the
        // table, 10 from level-ups and 20 from items sum to 80.
        var sumDict = CombineDicts(
                _stat.TableStatDict,
                levelUp,
                _stat.ItemDict,
                _stat.SetItemModDict
            );

        // 힘 지능 체력 민첩 정신력
        result[ClientEnum.ModType.str]._val
            = (sumDict[ClientEnum.ModType.str]._val + sumDict[ClientEnum.ModType.allStat]._val)
            * (sumDict[ClientEnum.ModType.strRate]._val + sumDict[ClientEnum.ModType.allStatRate]._val + 1);
        // Each primary stat is (own + allStat) × (1 + own rate + allStatRate): str 100, allStat
        // 20, strRate 0.1 and allStatRate 0.1 give 120 × 1.2 = 144. Attack further down multiplies
        // base atk by 1 + atkRate + summed str × strToAtk + final main stat × mainStatToAtk, so it
        // mixes summed str with the final stat chosen by MainStatType.
        result[ClientEnum.ModType.dex]._val
            = (sumDict[ClientEnum.ModType.dex]._val + sumDict[ClientEnum.ModType.allStat]._val)
            * (sumDict[ClientEnum.ModType.dexRate]._val + sumDict[ClientEnum.ModType.allStatRate]._val + 1);
        result[ClientEnum.ModType.intelli]._val
            = (sumDict[ClientEnum.ModType.intelli]._val + sumDict[ClientEnum.ModType.allStat]._val)
            * (sumDict[ClientEnum.ModType.intRate]._val + sumDict[ClientEnum.ModType.allStatRate]._val + 1);
        result[ClientEnum.ModType.wis]._val
            = (sumDict[ClientEnum.ModType.wis]._val + sumDict[ClientEnum.ModType.allStat]._val)
            * (sumDict[ClientEnum.ModType.wisRate]._val + sumDict[ClientEnum.ModType.allStatRate]._val + 1);
        result[ClientEnum.ModType.sta]._val
            = (sumDict[ClientEnum.ModType.sta]._val + sumDict[ClientEnum.ModType.allStat]._val)
            * (sumDict[ClientEnum.ModType.staRate]._val + sumDict[ClientEnum.ModType.allStatRate]._val + 1);

        // 체력
        result[ClientEnum.ModType.hp]._val
            = sumDict[ClientEnum.ModType.hp]._val
            * (sumDict[ClientEnum.ModType.hpRate]._val + 1 + result[ClientEnum.ModType.sta]._val * g_Arg.phyToHp);
        // hp uses final sta: base hp 1000, hpRate 0.1, final sta 144 and phyToHp 0.001 give 1000 ×
        // 1.244 = 1244.
        result[ClientEnum.ModType.mp]._val
            = sumDict[ClientEnum.ModType.mp]._val
            * (sumDict[ClientEnum.ModType.mpRate]._val + 1);

        //++ 체력 재생 공식 임시 적용
        result[ClientEnum.ModType.hpRec]._val
            = sumDict[ClientEnum.ModType.hpRec]._val
            * (sumDict[ClientEnum.ModType.hpRecRate]._val + 1 );

        //++ 정신력 재생 공식 임시 적용
        result[ClientEnum.ModType.mpRec]._val
            = sumDict[ClientEnum.ModType.mpRec]._val
            * (sumDict[ClientEnum.ModType.mpRecRate]._val + 1 + result[ClientEnum.ModType.wis]._val * g_Arg.wisToMpRec);

        //++ 체력 흡수 임시 적용
        result[ClientEnum.ModType.hpDra]._val
            = sumDict[ClientEnum.ModType.hpDra]._val;

        //++ 정신력 흡수 임시 적용
        result[ClientEnum.ModType.mpDra]._val
            = sumDict[ClientEnum.ModType.mpDra]._val;

        // 체력 흡수
        result[ClientEnum.ModType.hpDraRate]._val
            = sumDict[ClientEnum.ModType.hpDraRate]._val;

        // 정신력 흡수
        result[ClientEnum.ModType.mpDraRate]._val
            = sumDict[ClientEnum.ModType.mpDraRate]._val;

        // 물리 공격
        result[ClientEnum.ModType.atk]._val = sumDict[ClientEnum.ModType.atk]._val
            * (sumDict[ClientEnum.ModType.atkRate]._val + 1 + sumDict[ClientEnum.ModType.str]._val * g_Arg.strToAtk + result[_stat.MainStatType]._val * g_Arg.mainStatToAtk);

        // 공격 속도 
        result[ClientEnum.ModType.atkSpd]._val 
            = sumDict[ClientEnum.ModType.atkSpd]._val;

        // 이속 증가율
        result[ClientEnum.ModType.spdRate]._val
            = sumDict[ClientEnum.ModType.spdRate]._val;

        // 치명타
        result[ClientEnum.ModType.criRate]._val
            = g_Arg.dftCri + sumDict[ClientEnum.ModType.criRate]._val;

        result[ClientEnum.ModType.criRate]._val = result[ClientEnum.ModType.criRate]._val;
        // Critical damage is the default plus final dex, while the critical rate above is the
        // default plus summed bonuses.
        result[ClientEnum.ModType.criDmgRate]._val
            = g_Arg.dftCriDmg + result[ClientEnum.ModType.dex]._val * g_Arg.dexToCriDmg;

        // 방관율
        result[ClientEnum.ModType.defPrcRate]._val
            = sumDict[ClientEnum.ModType.defPrcRate]._val;

        // 방어력
        result[ClientEnum.ModType.def]._val = sumDict[ClientEnum.ModType.def]._val
            * (sumDict[ClientEnum.ModType.defRate]._val + 1);

        // 막기율
        result[ClientEnum.ModType.blcRate]._val
            = sumDict[ClientEnum.ModType.blcRate]._val;
        // 막기율(보호막 피해 감소율)
        result[ClientEnum.ModType.blcDmgRate]._val
            = g_Arg.dftGadDmgRdc + sumDict[ClientEnum.ModType.blcDmgRate]._val;

        result[ClientEnum.ModType.blcDmgRate]._val = result[ClientEnum.ModType.blcDmgRate]._val;

        // 반사
        result[ClientEnum.ModType.rftDmgRate]._val
            = sumDict[ClientEnum.ModType.rftDmgRate]._val;

        // 화염 피해
        result[ClientEnum.ModType.fireDmg]._val
            = sumDict[ClientEnum.ModType.fireDmg]._val * (sumDict[ClientEnum.ModType.fireDmgRate]._val + 1);
        // 냉기 피해
        result[ClientEnum.ModType.iceDmg]._val
            = sumDict[ClientEnum.ModType.iceDmg]._val * (sumDict[ClientEnum.ModType.iceDmgRate]._val + 1);
        // 뇌기 피해
        result[ClientEnum.ModType.windDmg]._val
            = sumDict[ClientEnum.ModType.windDmg]._val * (sumDict[ClientEnum.ModType.windDmgRate]._val + 1);
        // 암흑 피해
        result[ClientEnum.ModType.darkDmg]._val
            = sumDict[ClientEnum.ModType.darkDmg]._val * (sumDict[ClientEnum.ModType.darkDmgRate]._val + 1);
        // 광명 피해
        result[ClientEnum.ModType.lightDmg]._val
            = sumDict[ClientEnum.ModType.lightDmg]._val * (sumDict[ClientEnum.ModType.lightDmgRate]._val + 1);

        // 화염 저항
        result[ClientEnum.ModType.fireRedRate]._val
            = sumDict[ClientEnum.ModType.fireRedRate]._val;
        // 냉기 저항
        result[ClientEnum.ModType.iceRedRate]._val
            = sumDict[ClientEnum.ModType.iceRedRate]._val;
        // 뇌기 저항
        result[ClientEnum.ModType.windRedRate]._val
            = sumDict[ClientEnum.ModType.windRedRate]._val;
        // 암흑 저항
        result[ClientEnum.ModType.darkRedRate]._val
            = sumDict[ClientEnum.ModType.darkRedRate]._val;
        // 광명 저항
        result[ClientEnum.ModType.lightRedRate]._val
            = sumDict[ClientEnum.ModType.lightRedRate]._val;

        // Mirrored into the per-element arrays that HeroDamage indexes by element; a target's
        // EleDamageRedRateArr is read when it is hit.
        _stat.EleDamageArr[(int)ClientEnum.ElementType.Fire] = result[ClientEnum.ModType.fireDmg]._val;
        _stat.EleDamageArr[(int)ClientEnum.ElementType.Ice] = result[ClientEnum.ModType.iceDmg]._val;
        _stat.EleDamageArr[(int)ClientEnum.ElementType.Wind] = result[ClientEnum.ModType.windDmg]._val;
        _stat.EleDamageArr[(int)ClientEnum.ElementType.Dark] = result[ClientEnum.ModType.darkDmg]._val;
        _stat.EleDamageArr[(int)ClientEnum.ElementType.Light] = result[ClientEnum.ModType.lightDmg]._val;

        _stat.EleDamageRedRateArr[(int)ClientEnum.ElementType.Fire] = result[ClientEnum.ModType.fireRedRate]._val;
        _stat.EleDamageRedRateArr[(int)ClientEnum.ElementType.Ice] = result[ClientEnum.ModType.iceRedRate]._val;
        _stat.EleDamageRedRateArr[(int)ClientEnum.ElementType.Wind] = result[ClientEnum.ModType.windRedRate]._val;
        _stat.EleDamageRedRateArr[(int)ClientEnum.ElementType.Dark] = result[ClientEnum.ModType.darkRedRate]._val;
        _stat.EleDamageRedRateArr[(int)ClientEnum.ElementType.Light] = result[ClientEnum.ModType.lightRedRate]._val;

        // 스테이지 피해
        result[ClientEnum.ModType.stageDmg]._val
            = sumDict[ClientEnum.ModType.stageDmg]._val * (sumDict[ClientEnum.ModType.stageDmgRate]._val + 1);
        // 대전 피해
        result[ClientEnum.ModType.pvpDmg]._val
            = sumDict[ClientEnum.ModType.pvpDmg]._val * (sumDict[ClientEnum.ModType.battleDmgRate]._val + 1);
        // 스테이지 피해 감소
        result[ClientEnum.ModType.stageRedDmg]._val
            = sumDict[ClientEnum.ModType.stageRedDmg]._val * (sumDict[ClientEnum.ModType.stageRedRate]._val + 1);

        result[ClientEnum.ModType.stageRedDmg]._val = result[ClientEnum.ModType.stageRedDmg]._val;
        // 대전 피해 감소
        result[ClientEnum.ModType.pvpRedDmg]._val
            = sumDict[ClientEnum.ModType.pvpRedDmg]._val * (sumDict[ClientEnum.ModType.battleRedRate]._val + 1);

        result[ClientEnum.ModType.pvpRedDmg]._val = result[ClientEnum.ModType.pvpRedDmg]._val;

        // 쿨타임(재생) 감소
        result[ClientEnum.ModType.coolRedRate]._val
            = sumDict[ClientEnum.ModType.coolRedRate]._val;
        // 정신력(소모) 감소
        result[ClientEnum.ModType.mpRedRate]._val
            = sumDict[ClientEnum.ModType.mpRedRate]._val;

        // 스킬별 스킬 피해
        result[ClientEnum.ModType.skill2DmgRate]._val
            = sumDict[ClientEnum.ModType.skill2DmgRate]._val;
        result[ClientEnum.ModType.skill3DmgRate]._val
            = sumDict[ClientEnum.ModType.skill3DmgRate]._val;
        result[ClientEnum.ModType.skill4DmgRate]._val
            = sumDict[ClientEnum.ModType.skill4DmgRate]._val;

        // 전체 스킬 피해, 지능 일부
        result[ClientEnum.ModType.skillAllDmgRate]._val
            = sumDict[ClientEnum.ModType.skillAllDmgRate]._val + result[ClientEnum.ModType.intelli]._val * g_Arg.intToSkillDmg;

        // 경험치 획득
        result[ClientEnum.ModType.expRate]._val
            = sumDict[ClientEnum.ModType.expRate]._val;

        // 골드 획득
        result[ClientEnum.ModType.goldRate]._val
            = sumDict[ClientEnum.ModType.goldRate]._val;

        // 드랍 (재료) 획득
        result[ClientEnum.ModType.dropRate]._val
            = sumDict[ClientEnum.ModType.dropRate]._val;

        result[ClientEnum.ModType.gamblePoint]._val
            = sumDict[ClientEnum.ModType.gamblePoint]._val;

        // Assigned last; BuffStat and FightPower in InitBaseStat then work on this new dictionary.
        _stat.FinalDict = result;
    }

    /// <summary>
    /// Turns stat level-up entries (level-up id → level) into a mod dictionary with value =
    /// (optionValue1 × level)^optionValue2; for example, 2 × 5 = 10 raised to 1 gives 10. Missing
    /// rows, skill entries and unknown option types are skipped, and a null map yields all zeros.
    /// </summary>
    public static Dictionary<ClientEnum.ModType, ClientStructure.ValMod> HeroLevelUpStat(Dictionary<int, int> statLevelDict)
    {
        var result = CreateEmptyDict();

        if (statLevelDict != null)
        {
            foreach (var kv in statLevelDict)
            {
                var tbl = SingletonLocal<TableData>.Instance.FindLevelup(kv.Key);
                if (tbl == null)
                {
                    continue;
                }

                // 스킬은 필요 없음
                if (tbl.type == "skill")
                {
                    continue;
                }

                var optionTbl = SingletonLocal<TableData>.Instance.FindOptionDict((ClientEnum.ModType)tbl.optionType);
                if (optionTbl == null)
                {
                    continue;
                }

                // This assigns rather than adds, so two entries mapping to the same option type
                // keep only the one enumerated last.
                result[(ClientEnum.ModType)optionTbl.type]._val = Mathf.Pow(tbl.optionValue1 * kv.Value, tbl.optionValue2);
            }
        }

        return result;
    }

    /// <summary>
    /// Monster stats are the table values as they stand, copied into a fresh full-key dictionary by
    /// CombineDicts. The monster's single element gets atk × EleRate as damage and EleRate itself
    /// as resistance; MonsterDamage reads the damage, and a hero hitting this monster reads the
    /// resistance.
    /// </summary>
    public static void MonsterStat(ClientStructure.StatBase _stat)
    {
        var result = CreateEmptyDict();

        result = CombineDicts(
            _stat.TableStatDict
        );

        _stat.EleDamageArr[(int)_stat.ElementType] = result[ClientEnum.ModType.atk]._val * _stat.EleRate;
        _stat.EleDamageRedRateArr[(int)_stat.ElementType] = _stat.EleRate;
        _stat.FinalDict = result;
    }

    /// <summary>
    /// Weighs FinalDict into one score. Each stat has its own g_Arg weight, the five element
    /// damages share one weight and the five resistances another. Overall skill damage counts three
    /// times as much as each single-skill rate. FinalDict must be built first.
    /// </summary>
    public static void FightPower(ClientStructure.StatBase _stat)
    {
        _stat.FightPowerAll
            = _stat.FinalDict[ClientEnum.ModType.hp]._val * g_Arg.hpToBp
            + _stat.FinalDict[ClientEnum.ModType.hpRec]._val * g_Arg.hpRecToBp
            + _stat.FinalDict[ClientEnum.ModType.mp]._val * g_Arg.mpToBp
            + _stat.FinalDict[ClientEnum.ModType.mpRec]._val * g_Arg.mpRecToBp
            + _stat.FinalDict[ClientEnum.ModType.atk]._val * g_Arg.atkToBp
            + _stat.FinalDict[ClientEnum.ModType.spdRate]._val * g_Arg.spdToBp
            + _stat.FinalDict[ClientEnum.ModType.defPrcRate]._val * g_Arg.prcToBp
            + _stat.FinalDict[ClientEnum.ModType.criRate]._val * g_Arg.criToBp
            + _stat.FinalDict[ClientEnum.ModType.criDmgRate]._val * g_Arg.criDmgToBp
            + _stat.FinalDict[ClientEnum.ModType.def]._val * g_Arg.defToBp
            + _stat.FinalDict[ClientEnum.ModType.rftDmgRate]._val * g_Arg.dmgRftToBp
            + _stat.FinalDict[ClientEnum.ModType.blcRate]._val * g_Arg.gadToBp
            + _stat.FinalDict[ClientEnum.ModType.blcDmgRate]._val * g_Arg.gadDmgToBp
            + (
                _stat.FinalDict[ClientEnum.ModType.fireDmg]._val
                + _stat.FinalDict[ClientEnum.ModType.iceDmg]._val
                + _stat.FinalDict[ClientEnum.ModType.windDmg]._val
                + _stat.FinalDict[ClientEnum.ModType.darkDmg]._val
                + _stat.FinalDict[ClientEnum.ModType.lightDmg]._val
            ) * g_Arg.eleDmgToBp
            + (
                _stat.FinalDict[ClientEnum.ModType.fireRedRate]._val
                + _stat.FinalDict[ClientEnum.ModType.iceRedRate]._val
                + _stat.FinalDict[ClientEnum.ModType.windRedRate]._val
                + _stat.FinalDict[ClientEnum.ModType.darkRedRate]._val
                + _stat.FinalDict[ClientEnum.ModType.lightRedRate]._val
            ) * g_Arg.eleDmgRdcToBp
            + _stat.FinalDict[ClientEnum.ModType.coolRedRate]._val * g_Arg.coolRdcToBp
            + _stat.FinalDict[ClientEnum.ModType.mpRedRate]._val * g_Arg.mpRdcToBp
            + (
                _stat.FinalDict[ClientEnum.ModType.skill2DmgRate]._val
                + _stat.FinalDict[ClientEnum.ModType.skill3DmgRate]._val
                + _stat.FinalDict[ClientEnum.ModType.skill4DmgRate]._val
                + _stat.FinalDict[ClientEnum.ModType.skillAllDmgRate]._val * 3
            ) * g_Arg.skillDmgToBp;
    }

    /// <summary>
    /// Fills a hero's base stats from the level row and from the job row for its character type. If
    /// either row is missing, it returns before touching TableStatDict, RequireExp or MainStatType,
    /// leaving what InitBaseStat set.
    /// </summary>
    public static void HeroTable(ClientStructure.StatBase _stat)
    {
        tbl_HeroLevel hl = SingletonLocal<TableData>.Instance.FindHeroLevel(_stat.Level);
        tbl_HeroJob hj = SingletonLocal<TableData>.Instance.FindHeroJob((int)_stat.Type);
        if (hl == null || hj == null)
        {
            return;
        }

        _stat.TableStatDict = CreateEmptyDict();

        _stat.TableStatDict[ClientEnum.ModType.hp]._val = hl.hp;
        _stat.TableStatDict[ClientEnum.ModType.hpRec]._val = hl.hpRecovery;
        _stat.TableStatDict[ClientEnum.ModType.mp]._val = hl.mp;
        _stat.TableStatDict[ClientEnum.ModType.mpRec]._val = hl.mpRecovery;
        _stat.TableStatDict[ClientEnum.ModType.atk]._val = hl.atk;
        _stat.TableStatDict[ClientEnum.ModType.def]._val = hl.def;
        _stat.TableStatDict[ClientEnum.ModType.defPrcRate]._val = hl.defPiercing;
        _stat.TableStatDict[ClientEnum.ModType.criRate]._val = hl.cri;
        _stat.TableStatDict[ClientEnum.ModType.criDmgRate]._val = hl.criDamage;
        _stat.TableStatDict[ClientEnum.ModType.blcRate]._val = hl.guard;
        _stat.TableStatDict[ClientEnum.ModType.blcDmgRate]._val = hl.guardReduce;

        _stat.RequireExp = hl.requireExp;

        _stat.TableStatDict[ClientEnum.ModType.atkSpd]._val = hj.spd;

        // MainStatType picks which final primary stat boosts attack in HeroStat and
        // HeroItemCompareStat.
        _stat.MainStatType = (ClientEnum.ModType)hj.mainStat;
    }

    /// <summary>
    /// Fills a monster's base stats and rewards. Most stats are the level row × the monster's own
    /// rate × the grade rate. The revision row, chosen by the player's current level and the
    /// monster's level, scales rewards and sets the levelDefRate and levelDmgRate that
    /// CalculateDamage applies.
    /// </summary>
    public static void MonsterTable(ClientStructure.StatBase _stat)
    {
        // Character types not listed keep grade 1.
        int gradeType = 1;
        switch (_stat.Type)
        {
            case ClientEnum.CharacterType.GoldGoblin:
                gradeType = 4;
                break;
            case ClientEnum.CharacterType.MonsterNormal:
                gradeType = 1;
                break;
            case ClientEnum.CharacterType.MonsterElite:
                gradeType = 2;
                break;
            case ClientEnum.CharacterType.MonsterBoss:
                gradeType = 3;
                break;
        }

        tbl_MonsterLevel ml = SingletonLocal<TableData>.Instance.FindMonsterLevel(_stat.Level);
        tbl_MonsterBasic mb = SingletonLocal<TableData>.Instance.FindMonsterBasic(_stat.Id);
        tbl_MonsterGrade mg = SingletonLocal<TableData>.Instance.FindMonsterGrade(gradeType);
        // Any missing row leaves stats, name and rewards untouched.
        if (ml == null || mb == null || mg == null)
        {
            return;
        }

        _stat.Name = SingletonLocal<LanguageManager>.Instance.GetStr(mb.monsterName);
        _stat.GradeId = gradeType;
        _stat.TableStatDict = CreateEmptyDict();

        _stat.TableStatDict[ClientEnum.ModType.hp]._val = ml.hp * mb.hpRate * mg.hpRate;
        _stat.TableStatDict[ClientEnum.ModType.hpRec]._val = ml.hpRecovery * mb.hpRecoveryRate * mg.hpRecoveryRate;
        _stat.TableStatDict[ClientEnum.ModType.atk]._val = ml.atk * mb.atkRate * mg.atkRate;
        _stat.TableStatDict[ClientEnum.ModType.atkSpd]._val = ml.spd;
        _stat.TableStatDict[ClientEnum.ModType.spdRate]._val = mb.spdRate;
        _stat.TableStatDict[ClientEnum.ModType.criRate]._val = ml.cri + mb.cri;
        _stat.TableStatDict[ClientEnum.ModType.criRate]._val = _stat.TableStatDict[ClientEnum.ModType.criRate]._val;
        _stat.TableStatDict[ClientEnum.ModType.criDmgRate]._val = ml.criDamage + mb.criDamage;
        _stat.TableStatDict[ClientEnum.ModType.defPrcRate]._val = ml.defPiercing + mb.defPiercing;
        _stat.TableStatDict[ClientEnum.ModType.rftDmgRate]._val = ml.rft + mb.rft;
        _stat.TableStatDict[ClientEnum.ModType.def]._val = ml.def * mb.defRate * mg.defRate;
        _stat.TableStatDict[ClientEnum.ModType.blcRate]._val = ml.guard + mb.guard;
        _stat.TableStatDict[ClientEnum.ModType.blcDmgRate]._val = ml.guardReduce + mb.guardReduce;
        _stat.TableStatDict[ClientEnum.ModType.rftDmgRate]._val = ml.rft + mb.rft;

        var revisionRatio = SingletonLocal<TableData>.Instance.FindLevelRevisionRatioForLevel(SingletonLocal<GameDataManager>.Instance.GetCurLevel(), _stat.Level);
        // Rewards are truncated to int: exp 100 × grade rate 1.5 × revision 0.8 gives 120, and a
        // result of 0.99 gives 0.
        float exp = ml.exp * mg.expRate * revisionRatio.getExp;
        _stat.Exp = (int)exp;
        float gold = ml.gold * mg.GoldRate * revisionRatio.getGold;
        _stat.Gold = (int)gold;

        float drop = (float)ml.gamblePoint * (float)mg.gamblePoint * revisionRatio.getGameblePoint;
        _stat.GamblePoint = (int)drop;
        // These replace the neutral 1 set in InitBaseStat: levelDefRate scales the defence rate
        // when this monster attacks, and levelDmgRate scales damage it receives.
        _stat.levelDefRate = revisionRatio.defRatio;
        _stat.levelDmgRate = revisionRatio.dmg;

        _stat.EleRate = mb.eleDmgRate;
    }

    /// <summary>
    /// Returns cube fill progress from 0 to 1. Each item in a non-empty slot (serialNo 0 marks an
    /// empty slot) adds its exp weighted by its tier rate, and the sum is divided by the target
    /// item's required exp weighted by its tier rate. For example, 300 toward 400 gives 0.75, and
    /// 600 toward 400 is capped at 1.
    /// </summary>
    public static float ShadowCubeExp(ulong _destSerialNo, Dictionary<int, ShadowCubeUI.SlotInfo> _dict)
    {
        float goldCost = 0;
        // 누적 경험치
        foreach (var iter in _dict.Values)
        {
            if (iter.serialNo != 0)
            {
                var data = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(iter.serialNo);
                var tierTbl = SingletonLocal<TableData>.Instance.FindTierGrade(data.Tier);

                goldCost += data.ItemTbl.cube_exp * tierTbl.cube_expRate;
            }
        }

        var cubeItem = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_destSerialNo);
        var destTierTbl = SingletonLocal<TableData>.Instance.FindTierGrade(cubeItem.Tier);
        float needCost = cubeItem.ItemTbl.cube_reqExp * destTierTbl.cube_reqExpRate;

        float retVal = 0;
        // A zero requirement returns 0 instead of dividing by zero.
        if(needCost == 0)
        {
            retVal = 0;
        }
        else
        {
            retVal = Mathf.Clamp01(goldCost / needCost);
        }

        return retVal;
    }

    /// <summary>
    /// Gold for the cube operation on one item is its required cost times its tier gold rate,
    /// truncated; 1000 × 1.25 gives 1250.
    /// </summary>
    public static int ShadowCubeCost(ulong _serialNo)
    {
        int goldCost = 0;

        var data = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_serialNo);
        var tierTbl = SingletonLocal<TableData>.Instance.FindTierGrade(data.Tier);

        float cubeCost = data.ItemTbl.cube_reqCost * tierTbl.cube_goldRate;
        goldCost = (int)cubeCost;

        return goldCost;
    }

    /// <summary>
    /// The gamble price grows linearly with item level: a tier cost of 50 at item level 20 gives
    /// 1000.
    /// </summary>
    public static int GambleGoldCost(ClientStructure.ItemInfoBase _item)
    {
        int goldCost = 0;
        var tierTbl = SingletonLocal<TableData>.Instance.FindTierGrade(_item.Tier);
        goldCost = tierTbl.gamble_goldCost * _item.ItemTbl.itemLevel;
        return goldCost;
    }

    /// <summary>
    /// Prices the step to the next level, hence _level + 1: base 100, value1 10, value2 2 and
    /// current level 4 give 100 + 10 × 5² = 350.
    /// </summary>
    public static int StatLevelUpCost(tbl_LevelUp _tbl, int _level)
    {
        return _tbl.reqGold_basic + (int)(_tbl.reqGold_levelValue1 * Mathf.Pow(_level + 1, _tbl.reqGold_levelValue2));
    }

    /// <summary>
    /// Mana cost grows from level 1. At level 1 the scaled term is 0^value2, which is 0 for a
    /// positive exponent and 1 for an exponent of 0, so the cost is the base. With value1 2 and
    /// value2 1, level 3 adds 4.
    /// </summary>
    public static int SkillNeedMp(tbl_HeroSkill _tbl, int _level)
    {
        return _tbl.reqMp_basic + (int)Mathf.Pow(_tbl.reqMp_levelValue1 * (_level - 1), _tbl.reqMp_levelValue2);
    }

    /// <summary>
    /// Groups items by set id and collects the set options they unlock. Id 0 means no set, and
    /// duplicate parts within a set count once. Each new part raises the count by one, so each of
    /// the 3-, 5- and 7-piece thresholds is first reached on a single item, and that item adds the
    /// matching option.
    /// </summary>
    public static Dictionary<int, ClientStructure.SetItemInfo> CreateSetItemInfoDict(List<ClientStructure.EquipmentItem> _itemList)
    {
        Dictionary<int, ClientStructure.SetItemInfo> dict = new Dictionary<int, ClientStructure.SetItemInfo>();

        for (int i = 0; i < _itemList.Count; i++)
        {
            var item = _itemList[i];
            if (item.SetId == 0)
            {
                continue;
            }

            // The entry is added before the set table check, so a set id without a table row still
            // appears, with no options.
            if (!dict.ContainsKey(item.SetId))
            {
                dict.Add(item.SetId, new ClientStructure.SetItemInfo());
            }

            var setTbl = SingletonLocal<TableData>.Instance.FindSetOption(item.SetId);
            if (setTbl == null)
            {
                continue;
            }

            // 같은 부위피스는 넣지 않음
            if (dict[item.SetId].TypeList.Contains(item.EquipPartsType))
            {
                continue;
            }

            dict[item.SetId].TypeList.Add(item.EquipPartsType);

            // mod holds at most one new option per item. Because of the ContainsKey checks,
            // nothing new is added at 4 or 6 pieces, and at 5 pieces only the 5-piece option is
            // added. If two tiers share an option type, only the lower tier's value is kept.
            ClientStructure.ValMod mod = null;
            if (dict[item.SetId].TypeList.Count >= 3)
            {
                ClientEnum.ModType type = (ClientEnum.ModType)setTbl.set3Option_type;
                if (!dict[item.SetId].ValueDict.ContainsKey(type))
                {
                    mod = new ClientStructure.ValMod();
                    mod.Type = type;
                    mod._val = setTbl.set3Option_value;
                }
            }

            if (dict[item.SetId].TypeList.Count >= 5)
            {
                ClientEnum.ModType type = (ClientEnum.ModType)setTbl.set5Option_type;
                if (!dict[item.SetId].ValueDict.ContainsKey(type))
                {
                    mod = new ClientStructure.ValMod();
                    mod.Type = type;
                    mod._val = setTbl.set5Option_value;
                }
            }

            if (dict[item.SetId].TypeList.Count >= 7)
            {
                ClientEnum.ModType type = (ClientEnum.ModType)setTbl.set7Option_type;
                if (!dict[item.SetId].ValueDict.ContainsKey(type))
                {
                    mod = new ClientStructure.ValMod();
                    mod.Type = type;
                    mod._val = setTbl.set7Option_value;
                }
            }

            if (mod != null)
            {
                // Needs an option row for the set option's type; VarType comes from that row's
                // viewType.
                SetValueModuleVarType(ref mod);
                dict[item.SetId].ValueDict.Add(mod.Type, mod);
            }
        }

        return dict;
    }

    /// <summary>
    /// Cached list of all ModType values, filled on the first CreateEmptyDict call.
    /// </summary>
    static ClientEnum.ModType[] modTypes;
    /// <summary>
    /// Template holding one ValMod per mod type that has an option row; built once and never handed
    /// out itself.
    /// </summary>
    static Dictionary<ClientEnum.ModType, ClientStructure.ValMod> emptyDict;
    /// <summary>
    /// The stat dictionaries in this class come from here, so they share one key set, and indexing
    /// one with a type that has no option row throws KeyNotFoundException. The template is built on
    /// the first call, so the option table must be loaded by then; a type missing at that moment
    /// stays missing.
    /// </summary>
    public static Dictionary<ClientEnum.ModType, ClientStructure.ValMod> CreateEmptyDict()
    {
        if(emptyDict == null)
        {
            // 구조체 프리셋 만들어 둠
            emptyDict = new Dictionary<ClientEnum.ModType, ClientStructure.ValMod>(new ModTypeComparer());

            if (modTypes == null)
            {
                modTypes = (ClientEnum.ModType[])System.Enum.GetValues(typeof(ClientEnum.ModType));
            }

            // Starts at 1, so the first entry of Enum.GetValues, the lowest underlying value,
            // never gets a key.
            for (int i = 1; i < modTypes.Length; i++)
            {
                var mod = new ClientStructure.ValMod();
                mod.Type = modTypes[i];

                var optionTbl = SingletonLocal<TableData>.Instance.FindOptionDict(mod.Type);
                if (optionTbl == null)
                {
                    continue;
                }

                if (optionTbl != null)
                {
                    mod.VarType = (ClientEnum.ValueModuleVarType)optionTbl.viewType;
                }

                emptyDict.Add(modTypes[i], mod);
            }
        }

        Dictionary<ClientEnum.ModType, ClientStructure.ValMod> retDict = new Dictionary<ClientEnum.ModType, ClientStructure.ValMod>(new ModTypeComparer());

        // Each returned dictionary gets the Clone result of each template entry rather than the
        // template objects themselves.
        foreach(KeyValuePair<ClientEnum.ModType, ClientStructure.ValMod> kv in emptyDict)
        {
            retDict.Add(kv.Key, kv.Value.Clone());
        }

        return retDict;
    }

    /// <summary>
    /// Compares mod types by value and hashes them by their underlying int.
    /// </summary>
    class ModTypeComparer : IEqualityComparer<ClientEnum.ModType>
    {
        public bool Equals(ClientEnum.ModType x, ClientEnum.ModType y)
        {
            return x == y;
        }

        public int GetHashCode(ClientEnum.ModType obj)
        {
            return (int)obj;
        }
    }

    // 구조체 값 타입으로 뷰타입 설정
    public static void SetValueModuleVarType(ref ClientStructure.ValMod _mod)
    {
        var optionTbl = SingletonLocal<TableData>.Instance.FindOptionDict(_mod.Type);

        _mod.VarType = (ClientEnum.ValueModuleVarType)optionTbl.viewType;
    }

    /// <summary>
    /// Sums any number of stat dictionaries key by key into a fresh dictionary, leaving the inputs
    /// unchanged; with no arguments it returns a copy of the template.
    /// </summary>
    public static Dictionary<ClientEnum.ModType, ClientStructure.ValMod> CombineDicts(params Dictionary<ClientEnum.ModType, ClientStructure.ValMod>[] _params)
    {
        Dictionary<ClientEnum.ModType, ClientStructure.ValMod> retDict = CreateEmptyDict();

        for (int i = 0; i < _params.Length; i++)
        {
            foreach (var kv in _params[i])
            {
                // A key present in an input but absent from the template throws
                // KeyNotFoundException.
                retDict[kv.Key]._val += kv.Value._val;
            }
        }

        return retDict;
    }
}
