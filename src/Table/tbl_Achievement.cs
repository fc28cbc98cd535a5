using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_Achievement
	/// </summary>
	[Serializable]
	public class tbl_Achievement : tbl_base
	{
		/// <summary>
		/// One achievement row, with each property as one column.
		/// </summary>
		public tbl_Achievement()
		{
		}
		public Int32 name { get; set; }          // 이름
        public Int32 desc { get; set; }          // 미션 설명
        public Int32 reqHeroLevel { get; set; }          // 요구 영웅 레벨
        public Int32 type { get; set; }          // 타입
        /// <summary>
        /// goal_basic and goal_level, like the two rewardCost columns, are kept apart. Nothing here
        /// combines them.
        /// </summary>
        public Int32 goal_basic { get; set; }          // 목표
        public Int32 goal_level { get; set; }          // 목표 레벨
        public Int32 limitLevel { get; set; }          // 최대 레벨
        public Int32 rewardType { get; set; }          // 보상 타입
        public Int32 rewardCost_basic { get; set; }          // 보상 기본   값
        public Int32 rewardCost_level { get; set; }          // 보상   레벨 처리
	}
}
