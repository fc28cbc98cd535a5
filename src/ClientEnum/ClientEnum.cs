namespace ClientEnum
{
    /// <summary>
    /// 옵션(스탯) 종류. 이름은 Table.tbl_EquipRandomOption 의 프로퍼티 이름, 값은 tbl_OptionList.type
    /// </summary>
    public enum ModType
    {
        /// <summary>
        /// Members are matched to tbl_EquipRandomOption properties by name and to
        /// tbl_OptionList.type by value, so renaming or renumbering one breaks that lookup.
        /// </summary>
        None = 0,
        str = 1,
        dex = 2,
        intelli = 3,
        wis = 4,
        sta = 5,
        allStat = 6,
        hp = 7,
        mp = 8,
        hpRec = 9,
        mpRec = 10,
        hpDra = 11,
        mpDra = 12,
        atk = 13,
        def = 14,
        atkSpd = 15,
        fireDmg = 16,
        iceDmg = 17,
        windDmg = 18,
        darkDmg = 19,
        lightDmg = 20,
        stageDmg = 21,
        pvpDmg = 22,
        stageRedDmg = 23,
        pvpRedDmg = 24,
        strRate = 25,
        dexRate = 26,
        intRate = 27,
        wisRate = 28,
        staRate = 29,
        allStatRate = 30,
        hpRate = 31,
        mpRate = 32,
        hpRecRate = 33,
        mpRecRate = 34,
        hpDraRate = 35,
        mpDraRate = 36,
        atkRate = 37,
        spdRate = 38,
        criRate = 39,
        criDmgRate = 40,
        defPrcRate = 41,
        defRate = 42,
        blcRate = 43,
        blcDmgRate = 44,
        rftDmgRate = 45,
        fireDmgRate = 46,
        iceDmgRate = 47,
        windDmgRate = 48,
        darkDmgRate = 49,
        lightDmgRate = 50,
        fireRedRate = 51,
        iceRedRate = 52,
        windRedRate = 53,
        darkRedRate = 54,
        lightRedRate = 55,
        stageDmgRate = 56,
        battleDmgRate = 57,
        stageRedRate = 58,
        battleRedRate = 59,
        coolRedRate = 60,
        mpRedRate = 61,
        skill2DmgRate = 62,
        skill3DmgRate = 63,
        skill4DmgRate = 64,
        skillAllDmgRate = 65,
        expRate = 66,
        goldRate = 67,
        dropRate = 68,
        gamblePoint = 69,
    }

    /// <summary>
    /// 에러 메세지. None, OK, Success 는 같은 값(성공). 문자열은 LanguageManager 의 (2000 + 값)
    /// </summary>
    public enum ErrorMessage
    {
        /// <summary>
        /// Three names share 0, so ToString of a zero value may give any of them; compare values,
        /// not names.
        /// </summary>
        None = 0,
        OK = 0,
        Success = 0,
        Error = 1,
        EquippedJob = 2,
        EquippedLevel = 3,
        InvenExtendLimit = 4,
        InvenIsMax = 5,
        NotEnoughCash = 6,
        Login_Cancel = 7,
        Login_CreateGuestErr = 8,
        Login_GetUserIdErr = 9,
        Login_GoogleErr = 10,
        Login_NoneData = 11,
        Login_ParseLoginErr = 12,
        Login_SetPermission = 13,
        Pvp_EnoughTicket = 14,
        Pvp_ReceiveTargetDataFail = 15,
        Pvp_ReceiveUserListFail = 16,
        Pvp_ReceiveUserRankFail = 17,
        Pvp_RewadyReward = 18,
        Pvp_SaveNewInfo = 19,
        Pvp_SaveRankingFail = 20,
        Pvp_SaveUserInfoFail = 21,
        Shop_BuyCountLimit = 22,
        Shop_Enough_Dia = 23,
        Shop_Enough_Gold = 24,
        /// <summary>
        /// The last string id is 2000 + 25 = 2025. Language ids start at 2200, so codes up to 199
        /// fit before they clash.
        /// </summary>
        Shop_Enough_Honor = 25,
    }

    /// <summary>
    /// 아이템 계급. 값 = tbl_ItemTierGrade.id
    /// </summary>
    public enum TierType
    {
        Tier_0 = 0,
        Tier_1 = 1,
        Tier_2 = 2,
        Tier_3 = 3,
        Tier_4 = 4,
        Tier_5 = 5,
        Tier_6 = 6,
        Tier_7 = 7,
        Tier_8 = 8,
        Tier_9 = 9,
        Tier_10 = 10,
        Tier_11 = 11,
        Tier_12 = 12,
        /// <summary>
        /// Silver shares 3 with Tier_3, so Enum.ToString or GetName of 3 may give either name.
        /// </summary>
        Silver = Tier_3,
    }

    /// <summary>
    /// 난이도 / 아이템 등급. 값 = tbl_Chapter.difficulty, tbl_ItemNamingGrade.id
    /// </summary>
    public enum GradeType
    {
        None = 0,
        Normal = 1,
        Nightmare = 2,
        Hell = 3,
        Purgatory = 4,
        Heaven = 5,
        /// <summary>
        /// Rare shares 3 with Hell, so a difficulty and an item grade read from different tables
        /// land on the same member.
        /// </summary>
        Rare = Hell,
    }

    /// <summary>
    /// 업적 / 일일미션 종류. 값 = tbl_Achievement.type, tbl_DayMission.type
    /// </summary>
    public enum AchieveType
    {
        /// <summary>
        /// Both tables use this one numbering, so a new type needs one value that holds in both.
        /// </summary>
        None = 0,
        HeroLevel = 1,
        GetEquip = 2,
        GetNormalEquip = 3,
        GetNightmareEquip = 4,
        GetHellEquip = 5,
        GetT1T4Equip = 6,
        GetT5T8Equip = 7,
        GetT9T10Equip = 8,
        GetT11Equip = 9,
        GetT12Equip = 10,
        GetSetEquip = 11,
        KillMonster = 12,
        KillNormalMonster = 13,
        KillEliteMonster = 14,
        KillBossMonster = 15,
        KillEventMonster = 16,
        KillDifficultyNormalMonster = 17,
        KillDifficultyNightmareMonster = 18,
        KillDifficultyHellMonster = 19,
        Gamble = 20,
        GambleGold = 21,
        GambleCash = 22,
        GambleSuccess = 23,
        GambleFail = 24,
        ShadowCube = 25,
        ShadowCubeSuccess = 26,
        ShadowCubeFail = 27,
        MagicEnchant = 28,
        BattlePlay = 29,
        DayMissionCompleted = 30,
    }

    public enum AchieveStatus
    {
        None = 0,
        Ongoing = 1,
        RewardReady = 2,
        Complete = 3,
    }

    /// <summary>
    /// 캐릭터 종류. 영웅 값 = tbl_HeroJob.id, 영웅 &lt;= Hero_Max &lt; 몬스터
    /// </summary>
    public enum CharacterType
    {
        None = 0,
        MagicSword = 1,
        Warlock = 2,
        /// <summary>
        /// A new hero job must stay at or below Hero_Max. The gap up to 10 leaves room to raise
        /// Hero_Max without reaching the monster values.
        /// </summary>
        Hero_Max = 3,
        MonsterNormal = 10,
        MonsterElite = 11,
        MonsterBoss = 12,
        MonsterEvent = 13,
        GoldGoblin = 14,
    }

    /// <summary>
    /// 전투 상태. 이름 + "State" 메소드를 리플렉션으로 호출
    /// </summary>
    public enum BattleState
    {
        /// <summary>
        /// The member name plus "State" names the method, e.g. Win calls WinState. Renaming a
        /// member without its method breaks the call at run time, not at compile time.
        /// </summary>
        None = 0,
        Ready = 1,
        Battle = 2,
        TimeOver = 3,
        Win = 4,
        Lose = 5,
        Restart = 6,
        LevelUp = 7,
        StoryOpen = 8,
        StoryEnd = 9,
    }

    /// <summary>
    /// 캐릭터 상태. 이름 + "State" 메소드를 리플렉션으로 호출
    /// </summary>
    public enum CharacterState
    {
        /// <summary>
        /// The same rule holds here: Die calls DieState, so the member and method names must change
        /// together.
        /// </summary>
        None = 0,
        Idle = 1,
        Attack = 2,
        Skill = 3,
        Die = 4,
    }

    public enum Tutorial
    {
        /// <summary>
        /// No member is 0, so a default or unset value has no name here.
        /// </summary>
        Battle = 1,
        HeroLevelUp = 2,
        ShadowCube = 3,
        Gamble = 4,
        Enchant = 5,
        Chapther = 6,
    }

    /// <summary>
    /// 장비 부위. 값 = tbl_Item.equipType, tbl_EquipTypeOption.equipType
    /// </summary>
    public enum EquipmentType
    {
        None = 0,
        MainWeapon = 1,
        SubWeapon = 2,
        Helmet = 3,
        Amor = 4,
        Bracelet = 5,
        Earring = 6,
        Necklace = 7,
        Pants = 8,
        Ring = 9,
        Shoes = 10,
    }

    public enum ObjPoolType
    {
        ItemButtonUI = 0,
        DamageUI = 1,
        Coin = 2,
        DropItemUI = 3,
        GameblePointFx = 4,
        MonsterQuickInfoUI = 5,
        PlayerQuickInfoUI = 6,
        AddValueLabelUI = 7,
    }

    /// <summary>
    /// 속성. TableData.ElementTable 의 인덱스
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// Max (6) is the count used to size per-element arrays such as DamageInfo.EleDamageArr.
        /// None takes index 0, and a new element must go before Max.
        /// </summary>
        None = 0,
        Fire = 1,
        Ice = 2,
        Wind = 3,
        Dark = 4,
        Light = 5,
        Max = 6,
    }

    public enum NewAlarmType
    {
        Item = 0,
        Achievement = 1,
        DailyMission = 2,
        EnableStatLevelUp = 3,
        ChapterOpen = 4,
    }

    public enum NewAlramState
    {
        None = 0,
        RemoveReady = 1,
    }

    /// <summary>
    /// 상점 보상 종류. 값 = tbl_Shop.reward_currencyType, bonus_currencyType, tbl_ShopPackage.currencyN_type, 쿠폰 compIdx
    /// </summary>
    public enum ShopRewardType
    {
        /// <summary>
        /// GamblePoint is 4 here but 3 in RewardType, and 2 is Dia here but Cash there, so a value
        /// of one enum does not name the same reward in the other.
        /// </summary>
        None = 0,
        Gold = 1,
        Dia = 2,
        Hornor = 3,
        GamblePoint = 4,
        GambleBoxMaxCount = 5,
        Inventory = 6,
        Item = 7,
    }

    /// <summary>
    /// 상점 구매 재화. 값 = tbl_Shop.cost_currencyType (4 = 현금)
    /// </summary>
    public enum ShopCostType
    {
        None = 0,
        Gold = 1,
        Dia = 2,
        Hornor = 3,
        Cash = 4,
        Ad = 5,
    }

    /// <summary>
    /// 상점 탭. 값 = tbl_Shop.category
    /// </summary>
    public enum ShopTapType
    {
        None = 0,
        Package = 1,
        Equipment = 2,
        Gold = 3,
        Dia = 4,
        Honor = 5,
        Etc = 6,
    }

    /// <summary>
    /// 값 표시 방식. 값 = tbl_OptionList.viewType
    /// </summary>
    public enum ValueModuleVarType
    {
        Value = 0,
        Percent = 1,
    }

    /// <summary>
    /// 아이템 종류. 값 = tbl_Item.itemType
    /// </summary>
    public enum ItemType
    {
        None = 0,
        Equipment = 1,
        Consumable = 2,
    }

    /// <summary>
    /// 업적 보상 종류. 값 = tbl_Achievement/tbl_DayMission.rewardType
    /// </summary>
    public enum RewardType
    {
        None = 0,
        Gold = 1,
        Cash = 2,
        GamblePoint = 3,
    }

    /// <summary>
    /// 스킬/버프 대상. tbl_HeroSkill.skillTarget, tbl_SkillBuff.buffTarget 문자열 ("Self", "Other")
    /// </summary>
    public enum SkillTargetType
    {
        /// <summary>
        /// The tables hold these names as strings, so a renamed member no longer matches "Self" or
        /// "Other".
        /// </summary>
        Self = 0,
        Other = 1,
    }

    /// <summary>
    /// 스킬 버튼 슬롯. 값 = tbl_HeroSkill.buttonSlot (3, 4, 5 는 자동 사용 스킬)
    /// </summary>
    public enum SkillSlotType
    {
        None = 0,
        HpPotion = 1,
        AtkSpeed = 2,
        /// <summary>
        /// Skill2 to Skill4 are 3 to 5, the auto-used slots, so a new manual slot must not take
        /// those numbers.
        /// </summary>
        Skill2 = 3,
        Skill3 = 4,
        Skill4 = 5,
    }

    /// <summary>
    /// 스파인 본 이름
    /// </summary>
    public enum BoneNames
    {
        /// <summary>
        /// The lowercase names stand for Spine bone names, so their case must match the skeleton's
        /// bones.
        /// </summary>
        none = 0,
        body = 1,
        head = 2,
    }

    public enum EventFxType
    {
        Fx = 0,
        Sound = 1,
    }

    /// <summary>
    /// tbl_SkillBuff.buffType 문자열 ("Buff", "Heal", "Passive")
    /// </summary>
    public enum SkillBuffType
    {
        /// <summary>
        /// None (0) has no table string; it is the default when nothing is set.
        /// </summary>
        None = 0,
        Buff = 1,
        Heal = 2,
        Passive = 3,
    }

    /// <summary>
    /// tbl_HeroSkill.skillType 문자열 ("Normal", "Buff", "Passive")
    /// </summary>
    public enum SkillType
    {
        /// <summary>
        /// There is no None, so a default SkillType is Normal.
        /// </summary>
        Normal = 0,
        Buff = 1,
        Passive = 2,
    }

    /// <summary>
    /// LanguageManager.GetStr 의 문자열 id
    /// </summary>
    public static class Language
    {
        /// <summary>
        /// These sit at 2200, above the 2000 + ErrorMessage range (2000 to 2025).
        /// </summary>
        public const int REVIEW_TITLE = 2200;
        public const int REVIEW_MESSAGE = 2201;
    }

    public static class BuffTarget
    {
        /// <summary>
        /// Caster is the same value as Self (0), not a separate target.
        /// </summary>
        public const SkillTargetType Caster = SkillTargetType.Self;
    }
}
