/*
 * Serializable table row that adds Int32 dead_count and shop_id columns to tbl_base.
 */
using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_ShopSale
	/// </summary>
	[Serializable]
	public class tbl_ShopSale : tbl_base
	{
		public tbl_ShopSale()
		{
		}
		public Int32 dead_count { get; set; }
		public Int32 shop_id { get; set; }
	}
}
