using UnityEngine;
using System;
using Newtonsoft.Json;

namespace Table
{
	/// <summary>
	/// tbl_EquipRandomOption
	/// Hide
	/// </summary>
	[Serializable]
	public class tbl_EquipRandomOption : tbl_base
	{
        /// <summary>
        /// Options come in pairs: Int32[] for flat values and Single[] for rate values. Array
        /// properties stay null until set, not empty.
        /// </summary>
        public tbl_EquipRandomOption()
		{
		}

		public Int32 optionLevel { get; set; }          // 옵션 레벨 - 1, 2, 3 순서
        /// <summary>
        /// Names do not follow one pattern. intelli pairs with intRate, and pvpDmg with
        /// battleDmgRate.
        /// </summary>
        public Int32[] str { get; set; }          // 힘
        public Int32[] dex { get; set; }          // 민첩
        public Int32[] intelli { get; set; }          // 지혜
        public Int32[] wis { get; set; }          // 통찰
        public Int32[] sta { get; set; }          // 체력
        public Int32[] allStat { get; set; }          // 전체 능력치
        public Int32[] hp { get; set; }          // HP
        public Int32[] mp { get; set; }          // MP
        public Int32[] hpRec { get; set; }          // HP회복
        public Int32[] mpRec { get; set; }          // MP회복
        public Int32[] hpDra { get; set; }          // HP흡수
        public Int32[] mpDra { get; set; }          // MP흡수
        public Int32[] atk { get; set; }          // 공격력
        public Int32[] def { get; set; }          // 방어력
        /// <summary>
        /// atkSpd has no Rate twin. spdRate is movement speed, not attack speed.
        /// </summary>
        public Int32[] atkSpd { get; set; }          // 공격속도
        public Int32[] fireDmg { get; set; }          // 불속성 피해
        public Int32[] iceDmg { get; set; }          // 얼음속성 피해
        public Int32[] windDmg { get; set; }          // 바람속성 피해
        public Int32[] darkDmg { get; set; }          // 어둠속성 피해
        public Int32[] lightDmg { get; set; }          // 빛속성 피해
        public Int32[] stageDmg { get; set; }          // 스테이지 피해
        public Int32[] pvpDmg { get; set; }          // PVP 피해
        public Single[] strRate { get; set; }          // 힘
        public Single[] dexRate { get; set; }          // 민첩
        public Single[] intRate { get; set; }          // 지혜
        public Single[] wisRate { get; set; }          // 통찰
        public Single[] staRate { get; set; }          // 체력
        public Single[] allStatRate { get; set; }          // 전체 능력치
        public Single[] hpRate { get; set; }          // HP
        public Single[] mpRate { get; set; }          // MP
        public Single[] hpRecRate { get; set; }          // HP회복
        public Single[] mpRecRate { get; set; }          // MP회복
        public Single[] hpDraRate { get; set; }          // HP흡수
        public Single[] mpDraRate { get; set; }          // MP흡수
        public Single[] atkRate { get; set; }          // 공격력
        public Single[] spdRate { get; set; }          // 이동속도
        public Single[] criRate { get; set; }          // 치명타 확률
        public Single[] criDmgRate { get; set; }          // 치명타 피해
        public Single[] defPrcRate { get; set; }          // 방어력 관통
        public Single[] defRate { get; set; }          // 방어력
        public Single[] blcRate { get; set; }          // 차단 확률
        public Single[] blcDmgRate { get; set; }          // 차단 피해
        public Single[] rftDmgRate { get; set; }          // 반사 데미지
        public Single[] fireDmgRate { get; set; }          // 불속성 피해
        public Single[] iceDmgRate { get; set; }          // 얼음속성 피해
        public Single[] windDmgRate { get; set; }          // 바람속성 피해
        public Single[] darkDmgRate { get; set; }          // 어둠속성 피해
        public Single[] lightDmgRate { get; set; }          // 빛속성 피해
        public Single[] fireRedRate { get; set; }          // 불속성 피해 감소
        public Single[] iceRedRate { get; set; }          // 얼음속성 피해 감소
        public Single[] windRedRate { get; set; }          // 바람속성 피해 감소
        public Single[] darkRedRate { get; set; }          // 어둠속성 피해 감소
        public Single[] lightRedRate { get; set; }          // 빛속성 피해 감소
        public Single[] stageDmgRate { get; set; }          // 스테이지 피해
        public Single[] battleDmgRate { get; set; }          // PVP 피해
        public Single[] stageRedRate { get; set; }          // 스테이지 피해 감소
        public Single[] battleRedRate { get; set; }          // PVP 피해 감소
        public Single[] coolRedRate { get; set; }          // 스킬 쿨타임 감소
        public Single[] mpRedRate { get; set; }          // 스킬 마나 소모 감소
        public Single[] skill2DmgRate { get; set; }          // 스킬2 피해
        public Single[] skill3DmgRate { get; set; }          // 스킬3 피해
        public Single[] skill4DmgRate { get; set; }          // 스킬4 피해
        public Single[] skillAllDmgRate { get; set; }          // 스킬 전체 피해
        public Single[] expRate { get; set; }          // 경험치 획득량
        public Single[] goldRate { get; set; }          // 골드 획득량
        public Single[] dropRate { get; set; }          // 아이템 획득량
        /// <summary>
        /// skillDmg, heal and gamblePoint are Single[] even though they lack the Rate suffix.
        /// </summary>
        public Single[] skillDmg { get; set; }          // 스킬 피해
        public Single[] heal { get; set; }          // 치료량
        public Single[] gamblePoint { get; set; }          // 도박 포인트
	}
}
