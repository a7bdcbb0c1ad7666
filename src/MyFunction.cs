/*
 * Static helpers: angles of a direction measured from +x in the XY plane, flat 2D distance, a
 * delayed-action coroutine, a seconds-since-1970 timestamp, and timing of an action.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Diagnostics;

public class MyFunction{


	/// <summary>
	/// 默认方向为Vector3.right
	/// </summary>
	/// <returns>The 180.</returns>
	/// <param name="direction">Direction.</param>
	public static float Angle180(Vector3 direction){
		// z is dropped first, so only the XY direction counts. For example, (0,-1) gives -90 here
		// and 270 in Angle360.
		direction.z = 0;
		Vector3 _v = Vector3.right;
		if (direction.y >= 0)
			return Vector3.Angle (direction, _v);
		else
			return Vector3.Angle (direction, _v) * -1;
	}


	/// <summary>
	/// 默认方向为Vector3.right
	/// </summary>
	/// <returns>The 360.</returns>
	/// <param name="direction">Direction.</param>
	public static float Angle360(Vector3 direction){
		direction.z = 0;
		Vector3 _v = Vector3.right;
		if (direction.y >= 0)
			return Vector3.Angle (direction, _v);
		else
			return 360 - Vector3.Angle (direction, _v);
	}


	/// <summary>
	/// The z values are zeroed on the copies, so the caller's vectors are not changed.
	/// </summary>
	public static float Distance(Vector3 pos1,Vector3 pos2){
		pos1.z = 0;
		pos2.z = 0;
		return (pos1 - pos2).magnitude;
	}


	/// <summary>
	/// This must be run with StartCoroutine. The action is invoked once, after DelayTime seconds.
	/// </summary>
	public static IEnumerator DelayDo(Action action,float DelayTime){
		yield return new WaitForSeconds (DelayTime);
		action ();
	}


	/// <summary>
	/// 将System.DateTime装换成时间戳
	/// </summary>
	/// <returns>The date time int.</returns>
	/// <param name="time">Time.</param>
	public static int ConvertDateTimeInt(System.DateTime time)  
	{  
		// The epoch is shifted to local time, so the result counts local seconds. The cast to int
		// drops the fraction.
		System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));  
		return (int)(time - startTime).TotalSeconds;  
	}


	/// <summary>
	/// Elapsed milliseconds are logged to the Unity console, including any exception time only if
	/// action returns.
	/// </summary>
	public static void PrintActionTime(Action action){
		Stopwatch watch = new Stopwatch();
		watch.Start ();
		action ();	
		watch.Stop ();
		System.TimeSpan timespan = watch.Elapsed;
		double milliseconds = timespan.TotalMilliseconds;
		UnityEngine.Debug.Log (milliseconds);
	}

}
