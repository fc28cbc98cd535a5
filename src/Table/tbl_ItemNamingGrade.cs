using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_ItemNamingGrade
	/// </summary>
	[Serializable]
	public class tbl_ItemNamingGrade : tbl_base
	{
		/// <summary>
		/// One naming grade, with a chance for each of the five enchant result grades.
		/// </summary>
		public tbl_ItemNamingGrade()
		{
		}
		public Int32 gradeName { get; set; }          // 등급 이름
        /// <summary>
        /// Nothing here requires the five rates to sum to any total.
        /// </summary>
        public Single enchantNamingGrade1_rate { get; set; }          // 강화 시 일반등급 확률
        public Single enchantNamingGrade2_rate { get; set; }          // 강화 시 고급등급 확률
        public Single enchantNamingGrade3_rate { get; set; }          // 강화 시 희귀등급 확률
        public Single enchantNamingGrade4_rate { get; set; }          // 강화 시 서사등급 확률
        public Single enchantNamingGrade5_rate { get; set; }          // 강화 시 전설등급 확률
        /// <summary>
        /// These four ratio names match the ones in tbl_ItemTierGrade.
        /// </summary>
        public Single mainOption_plusRatio { get; set; }          // 주요 옵션 플러스형 계수
        public Single mainOption_rateRatio { get; set; }          // 주요 옵션 퍼센트형 계수
        public Single randomOption_plusRatio { get; set; }          // 무작위 옵션 플러스형 계수
        public Single randomOption_rateRatio { get; set; }          // 무작위 옵션 퍼센트형 계수
		public String bgImageName { get; set; }          // 배경 이미지 이름
	}
}
