using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_ShopSummonItem
	/// </summary>
	[Serializable]
	public class tbl_ShopSummonItem : tbl_base
	{
		/// <summary>
		/// One key per summon, battle and dia item. Compare the id ranges in tbl_GambleBoxItem.
		/// </summary>
		public tbl_ShopSummonItem()
		{
		}

		public Int32 summon_ItemId { get; set; }          // 전직의 날개 key
        public Int32 battle_ItemId { get; set; }          // 명예의 조각 key
        public Int32 dia_ItemId { get; set; }          // 영웅의 다이아
    }
}
