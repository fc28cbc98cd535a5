using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_ItemTierGrade
	/// </summary>
	[Serializable]
	public class tbl_ItemTierGrade : tbl_base
	{
		/// <summary>
		/// One tier grade, with enchant and shop odds, option ratios, gamble costs and material
		/// ratios.
		/// </summary>
		public tbl_ItemTierGrade()
		{
		}
		public Int32 name { get; set; }          // 이름
        /// <summary>
        /// These two are Decimal, so base-10 fractions like 0.1 stay exact. The other ratios are
        /// Single.
        /// </summary>
        public Decimal enchantTierGrade_rate { get; set; }          // 강화 시 아이템 등급 확률
        public Decimal shopTierGrade_rate { get; set; }          // 상점 아이템 등급 판매 비율(%)
        public Single mainOption_plusRatio { get; set; }          // 주요 옵션 플러스형 계수
        public Single mainOption_rateRatio { get; set; }          // 주요 옵션 퍼센트형 계수
        public Single randomOption_plusRatio { get; set; }          // 무작위 옵션 플러스형 계수
        public Single randomOption_rateRatio { get; set; }          // 무작위 옵션 퍼센트형 계수
        public Int32 optionCount { get; set; }          // 옵션 개수
        public Int32 gamble_goldCost { get; set; }          // 도박 요구 골드
        /// <summary>
        /// There are separate success rates for the gold and cash gamble. The gameble_ spelling
        /// stays as it is.
        /// </summary>
        public Single gameble_goldRate { get; set; }          // 도박 성공 확률
        public Int32 gamble_cashCost { get; set; }          // 도박 요구 다이아
        public Single gameble_cashRate { get; set; }          // 도박 성공 확률
        public Single opChange_goldRate { get; set; }          // 기운 조각술 재료 비율
        public Single cube_goldRate { get; set; }          // 큐브의 요정의 재료 비율
        public Single cube_expRate { get; set; }          // 큐브의 요정의 재료 경험치 비율
        public Single cube_reqExpRate { get; set; }          // 큐브의 요정의 요구 경험치 비율
	}
}
