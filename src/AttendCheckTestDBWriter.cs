/*
 * When test mode and the Inspector test flag are both on, Awake overwrites the stored attendance
 * day and time with the Inspector values.
 */
using System;

using UnityEngine;

public class AttendCheckTestDBWriter : MonoBehaviour
{
	public bool test;
	public int lastAttendCheckDay;
	public string lastAttendCheckDateTime;

	void Awake ()
	{
		if (AppInfo.IS_TEST_MODE && test) {
			AttendCheckDB.WriteLastAttendCheckDay (lastAttendCheckDay);
			AttendCheckDB.WriteLastAttendCheckDateTime (DateTime.Parse (lastAttendCheckDateTime));
		}
	}
}
