using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_ShopPackage
	/// </summary>
	[Serializable]
	public class tbl_ShopPackage : tbl_base
	{
		/// <summary>
		/// A package with three fixed currency slots and five fixed item slots.
		/// </summary>
		public tbl_ShopPackage()
		{
		}
		public Int32 name { get; set; }          // 이름
        public Int32 desc { get; set; }          // 설명
        public Int32 currency1_type { get; set; }          // 재화타입
        public Int32 currency1_value { get; set; }          // 재화양
        public Int32 currency2_type { get; set; }          // 재화타입
        public Int32 currency2_value { get; set; }          // 재화양
        public Int32 currency3_type { get; set; }          // 재화타입
        public Int32 currency3_value { get; set; }          // 재화양
        /// <summary>
        /// Each item slot is four columns: id, count, tier grade and name grade. A sixth item would
        /// need new properties, since there is no array.
        /// </summary>
        public Int32 item1_id { get; set; }          // 아이템 id
        public Int32 item1_count { get; set; }          // 아이템 수량
        public Int32 item1_tierGrade { get; set; }          // 티어
        public Int32 item1_nameGrade { get; set; }          // 이름등급
        public Int32 item2_id { get; set; }          // 아이템 id
        public Int32 item2_count { get; set; }          // 아이템 수량
        public Int32 item2_tierGrade { get; set; }          // 티어
        public Int32 item2_nameGrade { get; set; }          // 등급
        public Int32 item3_id { get; set; }          // 아이템 id
        public Int32 item3_count { get; set; }          // 아이템 수량
        public Int32 item3_tierGrade { get; set; }          // 티어
        public Int32 item3_nameGrade { get; set; }          // 등급
        public Int32 item4_id { get; set; }          // 아이템 id
        public Int32 item4_count { get; set; }          // 아이템 수량
        public Int32 item4_tierGrade { get; set; }          // 티어
        public Int32 item4_nameGrade { get; set; }          // 등급
        public Int32 item5_id { get; set; }          // 아이템 id
        public Int32 item5_count { get; set; }          // 아이템 수량
        public Int32 item5_tierGrade { get; set; }          // 티어
        public Int32 item5_nameGrade { get; set; }          // 등급


    }
}
