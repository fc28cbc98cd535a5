using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_GambleBoxItem
    /// Hide
	/// </summary>
	[Serializable]
	public class tbl_GambleBoxItem : tbl_base
	{
		/// <summary>
		/// Per player-level band, one min/max id range for each reward kind.
		/// </summary>
		public tbl_GambleBoxItem()
		{
		}
		/// <summary>
		/// Nothing here checks that a _min is not above its _max.
		/// </summary>
		public Int32 playerLevel_min { get; set; }          // 플레이어 레벨 최소 값
        public Int32 playerLevel_max { get; set; }          // 플레이어 레벨 최대 값
        public Int32 gambleItemId_min { get; set; }          // 도박 상점 아이템 ID_MIN
        public Int32 gambleItemId_max { get; set; }          // 도박 상점 아이템 ID_MAX
        public Int32 summonItemId_min { get; set; }          // 전직의 날개 아이템 ID_MIN
        public Int32 summonItemId_max { get; set; }          // 전직의 날개 아이템 ID_MAX
        public Int32 battleItemId_min { get; set; }          // 명예의 조각 아이템 ID_MIN
        public Int32 battleItemId_max { get; set; }          // 명예의 조각 아이템 ID_MAX
        public Int32 diaItemId_min { get; set; }          // 영웅의 다이아 아이템 ID_MIN
        public Int32 diaItemId_max { get; set; }          // 영웅의 다이아 아이템 ID_MAX
	}
}
