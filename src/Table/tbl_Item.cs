using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_Item
	/// </summary>
	[Serializable]
	public class tbl_Item : tbl_base
	{
		/// <summary>
		/// One item row, with each property as one column.
		/// </summary>
		public tbl_Item()
		{
		}
		public Int32 itemLevel { get; set; }          // 아이템 레벨
        public Int32 itemName { get; set; }          // 아이템 이름
        public Int32 itemDesc { get; set; }          // 아이템 설명
        public Int32 useLevel { get; set; }          // 요구 레벨
        public Int32 useJob { get; set; }          // 요구 전직
        public Int32 itemType { get; set; }          // 아이템 타입
        public Int32 equipType { get; set; }          // 장비 타입
        public Int32 stack { get; set; }          // 스택 수
        /// <summary>
        /// sellCost is unsigned, so it cannot be negative and tops out near 4.29 billion.
        /// </summary>
        public UInt32 sellCost { get; set; }          // 판매 비용
        public Int32 optionType { get; set; }          // 아이템 고유 옵션 타입
        public Int32 otpionValue { get; set; }          // 아이템 고유 옵션 값
        /// <summary>
        /// The opChange_ and cube_ columns share prefixes with the ratio columns in
        /// tbl_ItemTierGrade.
        /// </summary>
        public Int32 opChange_Cost { get; set; }          // 기운 조각술 골드 재료
        public Int32 cube_exp { get; set; }          // 큐브의 요정 경험치 재료
        public Int32 cube_reqExp { get; set; }          // 큐브의 요정 요구 경험치
        public Int32 cube_reqCost { get; set; }          // 큐브의 요정 요구 골드
        /// <summary>
        /// The only String columns are the two image names.
        /// </summary>
        public String itemIconImageName { get; set; }          // 아이템 아이콘 이미지 이름
        public String itemImageName { get; set; }          // 아이템 이미지 이름
	}
}
