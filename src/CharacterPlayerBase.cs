using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Client;
using ClientEnum;
using ClientStructure;


public class CharacterPlayerBase : CharacterBase
{
    // 캐릭터 스킨 핸들러
    protected CharacterSkinHandler skinHandler;
    // 스킨 파츠 관리 Dictionary
    Dictionary<EquipmentType, string> skinDict;




    protected SkillInfo nextSkillInfo;                      //다음 사용할 스킬 정보


    #region AUTOPLAY
    // 자동 스킬 사용 시 타입별 사용 스킬 슬롯 정보 동적 계산 불가
    private float autoSkilltimeDelta;
    private float autoSkillDelay;
    private List<int> autoSkillTypeList = new List<int>()  { (int)SkillSlotType.Skill2, (int)SkillSlotType.Skill3, (int)SkillSlotType.Skill4 };
    #endregion

    ///////////////////////////////////////////////////////////////////////////////////////////////
    public override void Init(BattleBase _stageManager)
    {
        base.Init(_stageManager);

        skinHandler = Util.AttachComponent<CharacterSkinHandler>(gameObject);
        skinHandler.Init(skeletonAnim);
        skinDict = new Dictionary<EquipmentType, string>();

        if (_stageManager != null)
        {
            UpdateParts(stat.EquippedItemList);
        }

        // 자동 스킬 사용에 필요한 정보 초기화
        if (isAutoSkill)
        {
            autoSkillDelay = UnityEngine.Random.Range(5f, 8f);
        }
    }

    #region PARTS
    /// <summary>
    /// 스킨 변경 주체. 먼저 변경된 부분을 알아낸 후 스킨을 변경하고 삭제된 스킨은 기본 스킨으로 채운 후 전체 스킨 정보 재 정리.
    /// </summary>
    /// <param name="_list"> 변경할 스킨 리스트 </param>
    /// <param name="_all"> 사용하지 않음. </param>
    public override void UpdateParts(List<EquipmentItem> _list, bool _all = false)
    {
        if (_list == null) return;

        List<EquipmentItem> lst = _list;

        // 옵션 능력치 초기화
        {
            stat.ItemDict = CalculateUtil.CreateEmptyDict();

            for (int i = 0; i < lst.Count; i++)
            {
                // 옵션 능력치 합산
                foreach (var info in lst[i].ValueDict.Values)
                {
                    stat.ItemDict[info.Type]._val += info._val;
                }
            }
        }

        // 스킨 변경
        {
            Dictionary<EquipmentType, string> newChangeDict = new Dictionary<EquipmentType, string>();

            skinDict.Clear();

            for (int i = 0; i < lst.Count; i++)
            {
                if (skinDict.ContainsKey(lst[i].EquipPartsType))
                {
                    if(skinDict[lst[i].EquipPartsType] != lst[i].ImagePath)
                    {
                        newChangeDict.Add(lst[i].EquipPartsType, lst[i].ImagePath);
                        skinDict[lst[i].EquipPartsType] = lst[i].ImagePath;
                    }
                }
                else
                {
                    skinDict.Add(lst[i].EquipPartsType, lst[i].ImagePath);
                    newChangeDict.Add(lst[i].EquipPartsType, lst[i].ImagePath);
                }
            }

            if (!newChangeDict.ContainsKey(EquipmentType.Amor)) 
                newChangeDict.Add(EquipmentType.Amor, string.Empty);
            if (!newChangeDict.ContainsKey(EquipmentType.MainWeapon)) 
                newChangeDict.Add(EquipmentType.MainWeapon, string.Empty);
            if (!newChangeDict.ContainsKey(EquipmentType.SubWeapon)) 
                newChangeDict.Add(EquipmentType.SubWeapon, string.Empty);
            if (!newChangeDict.ContainsKey(EquipmentType.Helmet)) 
                newChangeDict.Add(EquipmentType.Helmet, string.Empty);
            if (!newChangeDict.ContainsKey(EquipmentType.Pants)) 
                newChangeDict.Add(EquipmentType.Pants, string.Empty);
            if (!newChangeDict.ContainsKey(EquipmentType.Shoes))
                newChangeDict.Add(EquipmentType.Shoes, string.Empty);

            foreach (var dic in newChangeDict)
            {
                skinHandler.ChangeParts(dic.Key, dic.Value);
            }
        }

        // 세트 아이템 능력치 초기화
        {
            stat.SetItemModDict = CalculateUtil.CreateEmptyDict();
            Dictionary<int, SetItemInfo> setItemInfoDic = CalculateUtil.CreateSetItemInfoDict(lst);
            foreach (SetItemInfo setInfo in setItemInfoDic.Values)
            {
                foreach (var info in setInfo.ValueDict.Values)
                {
                    stat.SetItemModDict[info.Type]._val += info._val;
                }
            }

            InitStat(false);
         }
    }
    #endregion

    public override void UpdateSkillInfo()
    {
        SkillDict = new Dictionary<SkillSlotType, SkillInfo>();

        List<Table.tbl_HeroSkill> infoList = TableData.Instance.GetHeroSkillList();
        for (int i = 0; i < infoList.Count; i++)
        {
            // 입력 받은 직업과 읽어온 스킬 정보의 Job이 맞지 않으면 무시
            if (infoList[i].jobType != 0 && infoList[i].jobType != (int)stat.Type)
                continue;

            SkillInfo newSkillInfo = new SkillInfo();

            newSkillInfo.Tbl = infoList[i];
            newSkillInfo.TblBuff = TableData.Instance.FindSkillBuff(newSkillInfo.Tbl.enchantBuff_id);

            // 스킬 정보 복사
            newSkillInfo.Id = infoList[i].id;
            newSkillInfo.Level = 1;

            if (stat.SkillLevelDict.ContainsKey(newSkillInfo.Id))
            {
                newSkillInfo.Level = stat.SkillLevelDict[newSkillInfo.Id];
            }

            if (newSkillInfo.Tbl.reqMp_basic != 0)
            {
                newSkillInfo.NeedMp = CalculateUtil.SkillNeedMp(newSkillInfo.Tbl, newSkillInfo.Level);
            }

            newSkillInfo.IsEnable = true;
            newSkillInfo.CoolTimeEnd = new DateTime();
            newSkillInfo.SlotType = (SkillSlotType)infoList[i].buttonSlot;
            newSkillInfo.TargetType = Util.GetTargetType(newSkillInfo.Tbl.skillTarget);
            newSkillInfo.Type = Util.GetSkillType(newSkillInfo.Tbl.skillType);
            newSkillInfo.BuffType = Util.GetBuffType(newSkillInfo.TblBuff.buffType);
            newSkillInfo.BuffTarget = Util.GetTargetType(newSkillInfo.TblBuff.buffTarget);
            SkillDict.Add((SkillSlotType)infoList[i].buttonSlot, newSkillInfo);

            // 패시브 스킬 정보 업데이트
            if (newSkillInfo.BuffType == SkillBuffType.Passive)
            {
                if (stat.BuffDict == null)
                    stat.BuffDict = CalculateUtil.CreateEmptyDict();

                if (stat.BuffDict.ContainsKey((ModType)(newSkillInfo.TblBuff.optionType)))
                    stat.BuffDict[(ModType)(newSkillInfo.TblBuff.optionType)]._val = Mathf.Pow(newSkillInfo.TblBuff.optionValue1 * newSkillInfo.Level, newSkillInfo.TblBuff.optionValue2);
            }

#if UNITY_EDITOR
            Debug.Log(newSkillInfo.Dump());
#endif
        }
    }

    /// <summary>
    /// 스킬 쿨타임 초기화. 마지막 로그인 시간을 기준으로 쿨타임이 이미 지났으면 쿨타임 정보는 삭제되었을 것임.
    /// </summary>
    /// <param name="_coolDict"> 마지막 로그인 시간을 기준으로 쿨타임이 수행중인 스킬 목록 </param>
    public override void InitSkillCoolTime(Dictionary<int, DateTime> _coolDict)
    {
        if (_coolDict == null)
        {
            _coolDict = new Dictionary<int, DateTime>();
        }

        foreach (SkillInfo skillInfo in SkillDict.Values)
        {
            skillInfo.CoolTimeEnd = new DateTime();

            if (_coolDict.ContainsKey(skillInfo.Id))
            {
                skillInfo.CoolTimeEnd = _coolDict[skillInfo.Id];
            }

            battleMgr.InitSkillCoolTime(skillInfo);
        }


    }

    protected override void UpdateAutoSkill()
    {
        if (state != CharacterState.Attack)
            return;

        // 전투 상태 아니면 return
        if (battleMgr != null && battleMgr.state != BattleState.Battle)
        {
            return;
        }

        autoSkilltimeDelta += Time.deltaTime;

        if (autoSkilltimeDelta >= autoSkillDelay)
        {
            autoSkilltimeDelta = 0f;
            SkillSlotType result = UseAutoSkill();

            if (result != SkillSlotType.None)
            {
                autoSkillDelay = UnityEngine.Random.Range(1f, 2f);
                UseSkill(result);
            }
            else
            {
                // 스킬 사용이 제한적인 경우 0.5초에 한 번씩 사용 체크 필요
                autoSkillDelay = 0.5f;
            }
        }
    }


    /// <summary>
    /// 자동으로 사용할 스킬 슬롯을 랜덤으로 선택. 사용 불가능하면 None 반환
    /// </summary>
    SkillSlotType UseAutoSkill()
    {
        SkillSlotType result = (SkillSlotType)autoSkillTypeList[UnityEngine.Random.Range(0, autoSkillTypeList.Count)];

        if (!SkillDict.ContainsKey(result)
            || !SkillDict[result].IsEnable
            || !battleMgr.IsPossibleSkill(this, SkillDict[result])
            || stat.Mp < SkillDict[result].NeedMp
            || SkillDict[result].IsCoolTime)
        {
            return SkillSlotType.None;
        }

        return result;
    }


    void ResetAutoSkillInfo()
    {
    }


    /// <summary>
    /// 스킬 사용 체크
    /// </summary>
    /// <param name="_type"> 사용할 스킬 타입 </param>
    public override void UseSkill(SkillSlotType _type)
    {
        if (!SkillDict.ContainsKey(_type))
            return;

        if (!SkillDict[_type].IsEnable)
            return;

        // 사용 가능한 스킬 체크
        if (!battleMgr.IsPossibleSkill(this, SkillDict[_type]))
            return;

        if (SkillDict[_type].Tbl.reqMp_basic == 0)
        {
            if (GameDataManager.Instance.UseItem(SkillDict[_type].Tbl.reqItem_id, 1))
            {
                StageUIManger.Instance.UpdateInfo();
            }
            else
            {
                StageUIManger.Instance.ShowTempPopup(LanguageManager.Instance.GetStr(1010));
                return;
            }
        }
        else
        {
            // MP 소모
            if (stat.Mp < SkillDict[_type].NeedMp)
            {
                StageUIManger.Instance.ShowTempPopup(LanguageManager.Instance.GetStr(1011));
                return;
            }
            {
                stat.Mp -= SkillDict[_type].NeedMp;
            }
        }

        // 쿨타임 값 업데이트
        SkillDict[_type].CoolTimeEnd = DateTime.Now + new TimeSpan(0, 0, (int)SkillDict[_type].Tbl.coolTime);
        if (SingletonLocal<SceneLoadManager>.Instance.curScene == Scene.StageBattle)
        {
            GameDataManager.Instance.SetSkillCoolTime(SkillDict[_type].Id, SkillDict[_type].CoolTimeEnd);
        }
        SkillDict[_type].IsEnable = false;
        SkillDict[_type].IsCoolTime = true;

        nextSkillInfo = SkillDict[_type].Clone();

        // atkSpeed나 hpPotion 만 자신의 상태가 변하므로 따로 처리.
        if (_type == SkillSlotType.AtkSpeed
            || _type == SkillSlotType.HpPotion)
        {
            // 버프 스킬만 버프 발동
            if (nextSkillInfo.BuffType == SkillBuffType.Buff)
            {
                StartBuff();
            }
            battleMgr.InvokeSkill(this, nextSkillInfo);

            if (quickInfoUi != null)
            {
                quickInfoUi.UpdateInfo(this);
            }

            return;
        }

        battleMgr.InvokeSkill(this, nextSkillInfo);

        NextState(CharacterState.Skill);
    }

    protected override IEnumerator SkillState()
    {
        state = CharacterState.Skill;

        skeletonAnim.AnimationState.ClearTracks();
        skeletonAnim.AnimationState.TimeScale = 1;

        float skillEndDelay = 1;

        if (nextSkillInfo != null)
        {
            PlayAnimationSeq(nextSkillInfo.Tbl.skillAniName, "idle");
            skillEndDelay = animationDict[nextSkillInfo.Tbl.skillAniName];

            // 타입이 일반인 경우는 스킬 데미지 계산에 그래프만 사용하므로 여기서 초기화
            if (nextSkillInfo.Type == SkillType.Normal)
            {
                if (stat.SkillLevelDict.ContainsKey(nextSkillInfo.Id))
                {
                    CalculateUtil.HeroSkillDamage(ref stat, nextSkillInfo.Id, stat.SkillLevelDict[nextSkillInfo.Id]);
                }
                else
                {
                    stat.SkillDmgRate = nextSkillInfo.Tbl.dmgRate_basic;
                }
            }

            if (OnUpdateInfo != null)
            {
                OnUpdateInfo(this);
            }
        }
        else
        {
            skeletonAnim.AnimationState.SetAnimation(0, "idle", true);
        }

        yield return new WaitForSeconds(skillEndDelay + 0.1f);
        yield return 0;

        if (state == CharacterState.Skill)
        {
            NextState(CharacterState.Attack);
        }
    }

    // 등록된 SkillInfo로 실제 스킬 사용
    protected override void SkillHit()
    {
        base.SkillHit();

        if (nextSkillInfo != null && nextSkillInfo.BuffType == SkillBuffType.Buff)
        {
            StartBuff();
        }

        NextState(CharacterState.Attack);

        // 자동 사용인 경우 정보 초기화
        if (isAutoSkill)
        {
            ResetAutoSkillInfo();
        }
    }

    // 등록된 SkillInfo로 실제 버프 사용. SkillHit 시 정보 초기화 할 시 버프 리셋되니 유의.
    private void StartBuff()
    {
        BuffInfo newBuffInfo = new BuffInfo();
        ValMod newValMod = new ValMod();

        newBuffInfo.skillInfo = nextSkillInfo;
        newBuffInfo.id = newBuffInfo.skillInfo.TblBuff.id;

        newValMod.Type = (ModType)nextSkillInfo.TblBuff.optionType;
        CalculateUtil.SetValueModuleVarType(ref newValMod);
        newValMod._val = nextSkillInfo.TblBuff.optionValue1 + (nextSkillInfo.Level * nextSkillInfo.TblBuff.optionValue2);
        newBuffInfo.mod = newValMod;

        newBuffInfo.Init(this, newValMod.Type, newBuffInfo.skillInfo.TblBuff.durationTime);

        if (newBuffInfo.skillInfo.BuffTarget == SkillTargetType.Other)
        {
            newBuffInfo.skillInfo.Target = target;
            target.AddBuffInfo(newBuffInfo);
        }
        else
        {
            newBuffInfo.skillInfo.Target = this;
            AddBuffInfo(newBuffInfo);
        }
    }
}
