/*
 * Static helpers for UI code: attaching components, reparenting, building NGUI colour tags,
 * parsing hex colours, picking a PvP rank row, parsing enum strings with fallbacks, and turning
 * enum values into localized text. ColorString(Color) goes through ColorToHex, which emits
 * RRGGBBAA, and the string overload then cuts that to six digits, so the tag carries no alpha. The
 * rank and text lookups read SingletonLocal instances of TableData and LanguageManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ClientEnum;

namespace Client
{
    /// <summary>
    /// 클라이언트 공용 유틸
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// 컴포넌트가 있으면 가져오고 없으면 붙입니다
        /// </summary>
        public static T AttachComponent<T>(GameObject _go) where T : Component
        {
            // GetComponent runs first, so calling this twice returns the same instance and never
            // adds a second component.
            T comp = _go.GetComponent<T>();
            if (comp == null)
            {
                comp = _go.AddComponent<T>();
            }
            return comp;
        }

        /// <summary>
        /// _child 를 _parent 아래로 옮깁니다. _worldPositionStays 가 false 면 로컬 위치와 크기를 초기화합니다
        /// </summary>
        public static void ChangeParent(this Transform _parent, Transform _child, bool _worldPositionStays = false)
        {
            _child.parent = _parent;
            // Only localPosition and localScale are reset here; the child's local rotation is left
            // as it was.
            if (!_worldPositionStays)
            {
                _child.localPosition = Vector3.zero;
                _child.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// NGUI 컬러 태그 ([RRGGBB]문자열[-])
        /// </summary>
        public static string ColorString(this string _str, Color _color)
        {
            return ColorString(_str, ColorToHex(_color));
        }

        public static string ColorString(this string _str, string _hexRGBA)
        {
            // For example, "FF8000CC" becomes "FF8000", and strings of six or fewer characters
            // pass through unchanged.
            string rgb = _hexRGBA.Length > 6 ? _hexRGBA.Substring(0, 6) : _hexRGBA;
            return "[" + rgb + "]" + _str + "[-]";
        }

        static string ColorToHex(Color _color)
        {
            // Each channel is written as two hex digits. For example, Color(1, 0.5, 0, 1) gives
            // 255, 128, 0, 255, which is "FF8000FF".
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", ToByte(_color.r), ToByte(_color.g), ToByte(_color.b), ToByte(_color.a));
        }

        static int ToByte(float _val)
        {
            // Clamping first maps out-of-range floats such as 1.2 to 255 and negatives to 0, so
            // each channel stays within two hex digits.
            return (int)Math.Round(Mathf.Clamp01(_val) * 255f);
        }

        /// <summary>
        /// "RRGGBB" 또는 "RRGGBBAA" 를 Color 로
        /// </summary>
        public static Color HexToColor(string _hex)
        {
            // The string must start directly with the hex digits and hold at least six of them.
            float r = Convert.ToInt32(_hex.Substring(0, 2), 16) / 255f;
            float g = Convert.ToInt32(_hex.Substring(2, 2), 16) / 255f;
            float b = Convert.ToInt32(_hex.Substring(4, 2), 16) / 255f;
            // When only six digits are given, alpha defaults to fully opaque.
            float a = _hex.Length >= 8 ? Convert.ToInt32(_hex.Substring(6, 2), 16) / 255f : 1f;
            return new Color(r, g, b, a);
        }

        /// <summary>
        /// 순위와 전투 포인트로 PVP 계급 테이블을 찾습니다. 조건을 만족하는 가장 높은 계급, 없으면 가장 낮은 계급
        /// </summary>
        public static Table.tbl_Ranking FindRankTable(int _rank, int _battlePoint)
        {
            Table.tbl_Ranking best = null;
            Table.tbl_Ranking lowest = null;
            List<Table.tbl_Ranking> list = SingletonLocal<TableData>.Instance.GetRankingList();
            for (int i = 0; i < list.Count; i++)
            {
                Table.tbl_Ranking tbl = list[i];
                // The lowest row is tracked across every row, before the filters, so a fallback
                // exists even when no row qualifies.
                if (lowest == null || tbl.reqBattlePoint < lowest.reqBattlePoint)
                {
                    lowest = tbl;
                }
                if (_battlePoint < tbl.reqBattlePoint)
                {
                    continue;
                }
                // A reqRank_max of 0 means the row has no rank bound. Otherwise the rank must be
                // positive and lie within reqRank_min..reqRank_max inclusive.
                if (tbl.reqRank_max != 0 && (_rank <= 0 || _rank < tbl.reqRank_min || _rank > tbl.reqRank_max))
                {
                    continue;
                }
                // The highest reqBattlePoint wins, and on a tie a rank-bound row beats an
                // unbounded one. For example, with 1500 points at rank 3, rows A(1000, max 0) and
                // B(1000, 1..10) both pass, and B is kept.
                if (best == null || tbl.reqBattlePoint > best.reqBattlePoint
                    || (tbl.reqBattlePoint == best.reqBattlePoint && tbl.reqRank_max != 0 && best.reqRank_max == 0))
                {
                    best = tbl;
                }
            }
            // This is null only when the ranking list is empty.
            return best != null ? best : lowest;
        }

        public static SkillTargetType GetTargetType(string _str)
        {
            return ParseEnum(_str, SkillTargetType.Self);
        }

        public static SkillType GetSkillType(string _str)
        {
            return ParseEnum(_str, SkillType.Normal);
        }

        public static SkillBuffType GetBuffType(string _str)
        {
            return ParseEnum(_str, SkillBuffType.None);
        }

        static T ParseEnum<T>(string _str, T _default) where T : struct
        {
            T ret;
            // The input is trimmed and matched case-insensitively, so " self " parses as Self.
            // Null, empty or unknown text gives the default.
            if (!string.IsNullOrEmpty(_str) && Enum.TryParse<T>(_str.Trim(), true, out ret))
            {
                return ret;
            }
            return _default;
        }

        /// <summary>
        /// 에러 메세지 문자열 (LanguageManager id 2000 + 값)
        /// </summary>
        public static string GetErrorMessage(ErrorMessage _msg)
        {
            // For example, an ErrorMessage with value 5 reads string id 2005.
            return SingletonLocal<LanguageManager>.Instance.GetStr(2000 + (int)_msg);
        }

        /// <summary>
        /// 등급 이름 (LanguageManager id 280 ~ 284)
        /// </summary>
        public static string GetGradeString(GradeType _grade)
        {
            // With the offset of 279, a grade whose value is 1 reads id 280.
            return SingletonLocal<LanguageManager>.Instance.GetStr(279 + (int)_grade);
        }

        /// <summary>
        /// 계급 이름 (LanguageManager id 789 + 계급 번호)
        /// </summary>
        public static string GetTierString(TierType _tier)
        {
            // The tier number is appended as digits after the text of id 789. For example, tier 3
            // gives that text followed by "3".
            return SingletonLocal<LanguageManager>.Instance.GetStr(789) + (int)_tier;
        }

        /// <summary>
        /// 장비 부위 이름 (LanguageManager id 2100 + 값)
        /// </summary>
        public static string GetEquipmentTypeString(EquipmentType _type)
        {
            return SingletonLocal<LanguageManager>.Instance.GetStr(2100 + (int)_type);
        }

        public static string GetEleTypeIconName(ElementType _type)
        {
            // The enum name is lowercased, so a member named Fire would give "icon_element_fire".
            return "icon_element_" + _type.ToString().ToLower();
        }

        public static string GetValueString(ClientStructure.ValMod _mod)
        {
            return GetValueString(_mod.VarType, _mod._val);
        }

        /// <summary>
        /// 값 표시 문자열 (Value: 1,234 / Percent: 12.5%)
        /// </summary>
        public static string GetValueString(ValueModuleVarType _type, double _val)
        {
            if (_type == ValueModuleVarType.Percent)
            {
                // The percent format multiplies by 100, so 0.125 shows as "12.5%".
                return _val.ToString("0.##%");
            }
            // Up to two decimals with group separators, so 1234.5 shows as "1,234.5".
            return _val.ToString("#,0.##");
        }
    }
}
