/*
 * Holds the list of save-key names and typed helpers over RbPlayerPrefs, so all saved data is
 * encrypted on disk. The SaveData overloads flush to disk by default. SaveString and the delete
 * methods only change the in-memory prefs until SaveToDisk or another flushing save runs.
 * DeleteAllKey removes the keys listed here one by one instead of wiping all prefs.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;

public static class SaveMgr
{
    //PlayerPrefs keys
    public static string userIdKey = "user_id_key";
    public static string faceBookIdKey = "face_book_id_key";//페이스북 ID 뽑아내서 키에 넣기
    public static string faceBookLikeKey = "face_book_like_key";//페이스북 Like 여부

    public static string charStatusKey = "char_status_new_key";
    public static string sandbagIdKey = "sandbag_id_key";
    public static string cashKey = "cash_key";
    public static string coinKey = "coin_key";

    public static string autoGetLvKey = "auto_get_lv_key";
    /// <summary>
    /// These strings are the stored key names, so changing one, even its spelling as in this one,
    /// leaves data saved under the old name unreachable.
    /// </summary>
    public static string autoPunchLvKey = "auto_pubch_lv_key";
    public static string madnessSkillLvKey = "madness_skill_lv";

    public static string settingSaveDataKey = "setting_save_data_key";

    public static string actSkillRemainTimeDataKey = "act_skill_remain_time_data_key";

    public static string timeRewardKey = "time_reward_key";
    public static string timeRewardViewTimeKey = "time_reward_view_time_key";

    public static string logOutTimeKey = "log_out_time_key";

    //챌린지
    public static string challengeBaseInfoKey = "challenge_base_info_key";
    public static string challengeTicketCntKey = "challenge_ticket_cnt_key";
    public static string challengeHistoryKey = "challenge_history_key";
    public static string challengeTicketRefreshTimeKey = "challenge_ticket_refresh_time_key";

    //Pvp
    public static string pvpInfoKey = "pvp_info_key";
    public static string pvpTicketInfoKey = "pvp_ticket_info_key";
    public static string nowPvPEnemyKey = "now_pvp_enemy_key";

    //인벤토리
    public static string invenSizeKey = "inven_size_key";
    public static string invenItemKey = "inven_item_key";

    //미션
    public static string missionInfoKey = "mission_infos_key";
    public static string shopBuyInfoKey = "shop_buy_info_key";

    //튜토리얼
    public static string tutorialDataKey = "tutorial_data_key";

    //Save Key Check
    public static bool IsExistKey (string defineKey) {
        // The name is encrypted before lookup, so this finds the encrypted entry written by
        // RbPlayerPrefs, not a plain PlayerPrefs key.
        return RbPlayerPrefs.HasKey(defineKey);
    }
    //Save ------------------------------------------------------------------
    public static void SaveData(string defineKey, int value, bool saveDisc = true) {
        // Passing saveDisc as false lets callers batch several writes and flush once with
        // SaveToDisk.
        RbPlayerPrefs.SetInt(defineKey, value);
        if(saveDisc) {
            SaveToDisk();
        }
    }
    //Load
    public static int LoadInt(string defineKey) {
        // The stored text is parsed as an int, so it must have been saved through the int overload
        // or hold an integer.
        return RbPlayerPrefs.GetInt(defineKey);
    }

    //Save ------------------------------------------------------------------
    public static void SaveData(string defineKey, string value, bool saveDisc = true) {
        RbPlayerPrefs.SetString(defineKey, value);
        if (saveDisc) {
            SaveToDisk();
        }
    }
    //Load
    public static string LoadString(string defineKey) {
        return RbPlayerPrefs.GetString(defineKey);
    }

    /// <summary>
    /// Same as the string SaveData, but it never flushes to disk.
    /// </summary>
    public static void SaveString(string key,string value) {
        RbPlayerPrefs.SetString(key,value);
    }

    //Save ------------------------------------------------------------------
    public static void SaveData(string defineKey, float value, bool saveDisc = true) {
        RbPlayerPrefs.SetFloat(defineKey, value);
        if (saveDisc) {
            SaveToDisk();
        }
    }
    //Load
    public static float LoadFloat (string defineKey) {
        // Parsed with the current culture, like the matching float save.
        return RbPlayerPrefs.GetFloat(defineKey);
    }

    //Key Delete------------------------------------------------------------------
    public static void DeleteKey(string defineKey) {
        // Removes the encrypted entry but does not flush.
        RbPlayerPrefs.DeleteKey(defineKey);
    }

    /// <summary>
    /// Stores an object as a JSON string under an encrypted key; LoadObj reads it back.
    /// </summary>
    private static void SaveObj(string key, object obj) {
        var json = JsonWriter.Serialize(obj);
        RbPlayerPrefs.SetString(key, json);
    }

    private static object LoadObj(string key) {
        var data = RbPlayerPrefs.GetString(key);
        // Deserializing to object gives untyped JSON data, not the original type, so callers must
        // convert it.
        return JsonReader.Deserialize<object>(data);
    }

    //Save to Disk ------------------------------------------------------------------
    public static void SaveToDisk() {
        RbPlayerPrefs.Save();
    }


    //Save all Delete------------------------------------------------------------------
    public static void DeleteAllKey() {
        // Removes only the keys listed in this class and does not flush, so the deletions are kept
        // once SaveToDisk or a flushing save runs.
        RbPlayerPrefs.DeleteKey(userIdKey);
        RbPlayerPrefs.DeleteKey(faceBookIdKey);
        RbPlayerPrefs.DeleteKey(faceBookLikeKey);

        RbPlayerPrefs.DeleteKey(charStatusKey);
        RbPlayerPrefs.DeleteKey(sandbagIdKey);
        RbPlayerPrefs.DeleteKey(cashKey);
        RbPlayerPrefs.DeleteKey(coinKey);

        RbPlayerPrefs.DeleteKey(autoGetLvKey);
        RbPlayerPrefs.DeleteKey(autoPunchLvKey);
        RbPlayerPrefs.DeleteKey(madnessSkillLvKey);

        RbPlayerPrefs.DeleteKey(settingSaveDataKey);

        RbPlayerPrefs.DeleteKey(actSkillRemainTimeDataKey);

        
        //챌린지
        RbPlayerPrefs.DeleteKey(challengeBaseInfoKey);
        RbPlayerPrefs.DeleteKey(challengeTicketCntKey);
        RbPlayerPrefs.DeleteKey(challengeHistoryKey);
        RbPlayerPrefs.DeleteKey(challengeTicketRefreshTimeKey);

        //Pvp
        RbPlayerPrefs.DeleteKey(pvpInfoKey);
        RbPlayerPrefs.DeleteKey(pvpTicketInfoKey);
        RbPlayerPrefs.DeleteKey(nowPvPEnemyKey);

        //인벤토리
        RbPlayerPrefs.DeleteKey(invenSizeKey);
        RbPlayerPrefs.DeleteKey(invenItemKey);

        //미션
        RbPlayerPrefs.DeleteKey(missionInfoKey);
        RbPlayerPrefs.DeleteKey(shopBuyInfoKey);

        //보상 
        RbPlayerPrefs.DeleteKey(timeRewardKey);
        RbPlayerPrefs.DeleteKey(timeRewardViewTimeKey);

        //로그아웃 시간
        RbPlayerPrefs.DeleteKey(logOutTimeKey);

        //튜토리얼
        RbPlayerPrefs.DeleteKey(tutorialDataKey);
    }


    //User Id ------------------------------------------------------------------
    public static string LoadUserId() {
        // Checks HasKey first, so a missing id returns an empty string instead of reading an
        // absent entry.
        string str = string.Empty;
        if (RbPlayerPrefs.HasKey(userIdKey)) str = RbPlayerPrefs.GetString(userIdKey);
        return str;
    }
    public static void SaveUserId(string userId) {
        // Saving the id flushes to disk at once.
        RbPlayerPrefs.SetString(userIdKey, userId);
        SaveToDisk();
    }

    //FaceBook Id ------------------------------------------------------------------
    public static string LoadFaceBookId() {
        string str = string.Empty;
        if (RbPlayerPrefs.HasKey(faceBookIdKey)) str = RbPlayerPrefs.GetString(faceBookIdKey);
        return str;
    }
    public static void SaveFaceBookId(string faceBookId) {
        RbPlayerPrefs.SetString(faceBookIdKey, faceBookId);
        SaveToDisk();
    }

    //FaceBook Like
    public static bool IsFaceBookLike() {
        // Only the key's presence matters; the stored value is never read.
        if (RbPlayerPrefs.HasKey(faceBookLikeKey)) return true;
        else return false;
    }

    public static void SaveFaceBookLike() {
        // The 0 is only a marker. Once set, the flag is cleared only by DeleteKey or DeleteAllKey.
        RbPlayerPrefs.SetInt(faceBookLikeKey, 0);
        SaveToDisk();
    }
}
