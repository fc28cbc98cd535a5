/*
 * Serializable table row that adds a single Int32 desc column to tbl_base.
 */
using UnityEngine;
using System;

namespace Table
{
	/// <summary>
	/// tbl_HelpMessage
	/// </summary>
	[Serializable]
	public class tbl_HelpMessage : tbl_base
	{
		public tbl_HelpMessage()
		{
		}

		public Int32 desc { get; set; }

	}
}
