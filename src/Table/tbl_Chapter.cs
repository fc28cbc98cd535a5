using UnityEngine;
using System;

namespace Table
{
    /// <summary>
    /// tbl_Chapter
    /// </summary>
    [Serializable]
    public class tbl_Chapter : tbl_base
    {
        /// <summary>
        /// One chapter row, with each property as one column.
        /// </summary>
        public tbl_Chapter()
        {
        }

        public Int32 difficulty { get; set; }          // 난이도
        public Int32 chapterName { get; set; }          // 챕터 이름
        public String bgIconImgName { get; set; }          // 챕터 아이콘
        public String bgIconImgColor { get; set; }          // 챕터 아이콘 색상
        public String bgImgName { get; set; }          // 챕터 배경
        /// <summary>
        /// The monster and boss image names are Int32, unlike the String bg image columns, so they
        /// hold numbers, not file names.
        /// </summary>
        public Int32 monster1ImgName { get; set; }          // 몬스터 1 이미지 이름
        /// <summary>
        /// Sizes are Single, so fractional scales are allowed.
        /// </summary>
        public Single monster1ImgSize { get; set; }          // 몬스터 1 이미지 크기
        public Int32 monster2ImgName { get; set; }          // 몬스터 2 이미지 이름
        public Single monster2ImgSize { get; set; }          // 몬스터 2 이미지 크기
        public Int32 monster3ImgName { get; set; }          // 몬스터 3 이미지 이름
        public Single monster3ImgSize { get; set; }          // 몬스터 3 이미지 크기
        public Int32 bossImgName { get; set; }          // 보스 이미지 이름
        public Single bossImgSize { get; set; }          // 보스 이미지 크기
    }
}
