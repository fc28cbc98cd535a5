using UnityEngine;
using System;
using Newtonsoft.Json;

namespace Table
{
	/// <summary>
	/// tbl_EquipTypeOption
    /// Hide
	/// </summary>
	[Serializable]
	public class tbl_EquipTypeOption : tbl_base
	{
		/// <summary>
		/// Chance and candidate lists for normal and rare options per equipType.
		/// </summary>
		public tbl_EquipTypeOption()
		{
		}

		public Int32 equipType { get; set; } //장비타입
		public Int32 name { get; set; } //계산용 장비 이름
		public Single normalOption_rate { get; set; } //일반옵션 발생 확률
		public Single rareOption_rate { get; set; } //레어옵션 발생 확률
		/// <summary>
		/// Lists default to null when unset, and are not empty.
		/// </summary>
		public Int32[] normalOption_list { get; set; } //일반옵션 종류 리스트
		public Int32[] rareOption_list { get; set; } //레어옵션 발생 리스트
    }
}
