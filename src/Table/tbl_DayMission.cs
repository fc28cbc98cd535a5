using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_DayMission
	/// </summary>
	[Serializable]
	public class tbl_DayMission : tbl_base
	{
		/// <summary>
		/// Like tbl_Achievement, but with one goal and one rewardCost and no level columns.
		/// </summary>
		public tbl_DayMission()
		{
		}
		public Int32 name { get; set; }          // 이름
        public Int32 desc { get; set; }          // 미션 설명
        public Int32 reqHeroLevel { get; set; }          // 요구 영웅 레벨
        public Int32 type { get; set; }          // 타입
        public Int32 goal { get; set; }          // 목표
        public Int32 rewardType { get; set; }          // 보상 타입
        public Int32 rewardCost { get; set; }          // 보상 갯수
	}
}
