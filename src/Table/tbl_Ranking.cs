using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_Ranking
	/// </summary>
	[Serializable]
	public class tbl_Ranking : tbl_base
	{
		/// <summary>
		/// One ranking band, defined by a rank range and reqBattlePoint.
		/// </summary>
		public tbl_Ranking()
		{
		}
		public Int32 tier { get; set; }
		public Int32 grade { get; set; }          // 계급
        public Int32 name { get; set; }          // 이름
        /// <summary>
        /// This class does not check the rank range or say how it combines with reqBattlePoint.
        /// </summary>
        public Int32 reqRank_min { get; set; }          // 요구 순위 최소 값
        public Int32 reqRank_max { get; set; }          // 요구 순위 최대 값
        public Int32 reqBattlePoint { get; set; }          // 요구 전투력
        public Int32 rewardCash { get; set; }          // 주간 보상 영웅 다이아
        public Int32 rewardHonor { get; set; }          // 주간 보상 영웅 명예
        public String iconName { get; set; }          // 아이콘 이름
	}
}
