using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_Stage
	/// </summary>
	[Serializable]
	public class tbl_Stage : tbl_base
	{
		/// <summary>
		/// One stage row, with each property as one column.
		/// </summary>
		public tbl_Stage()
		{
		}

		public Int32 stage { get; set; }          // 스테이지
        public Int32 chapter { get; set; }          // 챕터
        public Int32 difficulty { get; set; }          // 난이도
        public Int32 monsterLvMin { get; set; }          // 몬스터 레벨 최소값
        public Int32 monsterLvMax { get; set; }          // 몬스터 레벨 최대값
        public Int32 monsterElement { get; set; }          // 몬스터 속성
        /// <summary>
        /// lastStage is Int32, not bool, so it holds whatever number the data gives.
        /// </summary>
        public Int32 lastStage { get; set; }          // 해당 챕터 마지막 스테지 여부
        public String bgImgName { get; set; }          // 배경 이미지 이름
        public String bgIconImgName { get; set; }          // 배경 아이콘 이미지 이름
        /// <summary>
        /// Equipment and potion drops are each given as a min/max id pair.
        /// </summary>
        public Int32 dropEquipItemId_min { get; set; }          // 드랍 장비 아이템 ID_MIN
        public Int32 dropEquipItemId_max { get; set; }          // 드랍 장비 아이템 ID_MAX
        public Int32 dropPotionItemId_min { get; set; }          // 드랍 포션 아이템 ID_MIN
        public Int32 dropPotionItemId_max { get; set; }          // 드랍 포션 아이템 ID_MAX
        /// <summary>
        /// The opening and ending dialogue columns are plain strings.
        /// </summary>
        public String chatDirectionOpening { get; set; }          // 대화 연출

        public String chatDirectionEnding { get; set; }          // 대화 연출
    }
}
