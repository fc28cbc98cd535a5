/// <summary>
/// 씬 이름 (SceneManager.LoadScene 에 ToString() 으로 전달)
/// </summary>
public enum Scene
{
    /// <summary>
    /// Renaming a member changes the scene name that gets loaded.
    /// </summary>
    Loading = 0,
    Main = 1,
    StageBattle = 2,
    PvpBattle = 3,
}

/// <summary>
/// UIManager 가 관리하는 UI 종류
/// </summary>
public enum UIType
{
    /// <summary>
    /// None sits at zero, so it is the value of any unset UIType field.
    /// </summary>
    None = 0,
    MainMenu = 1,
    PlayerInfo = 2,
    PlayerDetailStatInfo = 3,
    StagePlayerInfo = 4,
    StageIndicator = 5,
    Goods = 6,
    FuncButtons = 7,
    Inventory = 8,
    ItemCompare = 9,
    ItemFastEquip = 10,
    ItemSellInfo = 11,
    SetItemInfo = 12,
    Gameble = 13,
    GamebleInfo = 14,
    ShadowCube = 15,
    MagicEnchant = 16,
    MagicEnchantOptionSelect = 17,
    MapSelect = 18,
    Shop = 19,
    Achievement = 20,
    Option = 21,
    Tutorial = 22,
    BuffStatusManager = 23,
    PvpMain = 24,
    PvpBattle = 25,
    PvpResult = 26,
    PvpRanking = 27,
    PvpReward = 28,
    PvpUserInfo = 29,
}

/// <summary>
/// 분석 로그 이벤트 키 (ToString() 으로 전송)
/// </summary>
public enum DataLogType
{
    /// <summary>
    /// Each member's name is itself the event key that gets sent, so renaming a member changes the
    /// logged key and splits its history.
    /// </summary>
    CharLevel = 0,
    StatLevel = 1,
    PvpGrade = 2,
    Purchased = 3,
    Ad_Shop = 4,
    Dia_Gamble = 5,
    Dia_Enchant = 6,
    Try_Gamble_Gold = 7,
    Try_Gamble_Dia = 8,
    Try_Gamble_Ad = 9,
    Try_Cube = 10,
    Try_Pvp = 11,
    Item_Cube_Grade = 12,
    Item_Cube_Tier = 13,
    Item_Gamble_Grade = 14,
    Item_Gamble_Tier = 15,
    Item_Monster_Grade = 16,
    Item_Monster_Tier = 17,
    Item_Shop_Grade = 18,
    Item_Shop_Tier = 19,
}
