/*
 * Reports the box as openable once the current UTC time, converted with
 * MiveVexUtil.ToJavascriptTicks, reaches endDate.
 */
using UnityEngine;
using MiveVex;
using System;

public class AdBox {

	public enum AdBoxType{Min5, Min30, Min120, Min360}

	public int type;
	public long startDate;
	public long endDate;
	public bool IsOpenable()
	{
		DateTime now = System.DateTime.UtcNow;
		if (MiveVexUtil.ToJavascriptTicks(now) >= this.endDate)
		{
			return true;
		}
		return false;
		
	}
}
