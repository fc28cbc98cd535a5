/*
 * Serializable table row that adds four string columns to tbl_base, one per language, so one entry
 * carries the same text in each supported language.
 */
using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_Language
	/// </summary>
	[Serializable]
	public class tbl_Language : tbl_base
	{
		public tbl_Language()
		{
		}
		public String kor { get; set; }          // 한국어
        public String Eng { get; set; }          // 영어
        public String Jpn { get; set; }          // 일본어
        public String Tai { get; set; }          // 태국어
	}
}
