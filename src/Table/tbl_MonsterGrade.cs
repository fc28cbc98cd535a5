using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_MonsterGrade
	/// </summary>
	[Serializable]
	public class tbl_MonsterGrade : tbl_base
	{
		/// <summary>
		/// Per-grade multipliers for monster stats and rewards.
		/// </summary>
		public tbl_MonsterGrade()
		{
		}
		public Int32 grade { get; set; }          // 몬스터 등급
        public Int32 gradeName { get; set; }          // 몬스터 등급 이름
        public Single atkRate { get; set; }          // 몬스터 공격 계수
        public Single defRate { get; set; }          // 몬스터 방어 계수
        public Single hpRate { get; set; }          // 몬스터 HP 계수
        public Single hpRecoveryRate { get; set; }          // 몬스터 HP recovery rate
        public Int32 specialPassiveCount { get; set; }          // boss passive slot count
		public Single expRate { get; set; }          // 몬스터 exp 계수
        public Single GoldRate { get; set; }          // 몬스터 Gold 계수
        /// <summary>
        /// dropRate is Int32 while the other rates are Single, so it holds whole numbers only.
        /// </summary>
        public Int32 dropRate { get; set; }          // 몬스터 Drop 확률
        public Int32 gamblePoint { get; set; }          // 도박 포인트
	}
}
