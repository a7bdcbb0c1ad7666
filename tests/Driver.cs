/*
 * Each Step rebuilds the road's path points in world space from Scene.Paths for every map child,
 * keeping which piece each point belongs to. It then takes the point nearest the car among the
 * eight starting at the last one found, aims three points further on, and through Set holds Left
 * or Right when that target lies more than 2 degrees off the car's heading. piece and index
 * remember the last nearest point as a piece plus an offset within it, so pieces joined or removed
 * do not shift it.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;

/// <summary>
/// Steers the car along the road's centre line by holding the Game screen's left and right buttons.
/// </summary>
public class Driver
{
	GameObject piece;
	int index;
	string holding;

	public void Step ()
	{
		var pc = GameScene.instance.player.GetComponent<PlayerCon> ();
		var points = new List<KeyValuePair<GameObject, Vector2>> ();
		foreach (Transform t in Children (GameScene.instance.mapRoot.transform))
			foreach (var p in Scene.Paths[t.name.Replace ("(Clone)", "")])
				points.Add (new KeyValuePair<GameObject, Vector2> (t.gameObject, t.TransformPoint (new Vector3 (p.x, p.y, 0))));
		Vector2 car = pc.transform.position;
		int k = points.FindIndex (p => p.Key == piece) + index;
		// If the remembered piece is no longer a child, FindIndex gives -1 and the search restarts
		// from point 0.
		if (k < 0 || points.FindIndex (p => p.Key == piece) < 0)
			k = 0;
		int best = k;
		for (int i = k; i < points.Count && i < k + 8; i++)
			if ((points[i].Value - car).magnitude < (points[best].Value - car).magnitude)
				best = i;
		piece = points[best].Key;
		index = best - points.FindIndex (p => p.Key == piece);
		var target = points[System.Math.Min (best + 3, points.Count - 1)].Value - car;
		float z = pc.transform.eulerAngles.z * Mathf.Deg2Rad;
		// The car's forward is (-sin z, cos z). With z = 0 and a target at (-1, 1), cross = 1 and
		// dot = 1, so the angle is 45 and Left is held.
		float cross = -Mathf.Sin (z) * target.y - Mathf.Cos (z) * target.x;
		float dot = -Mathf.Sin (z) * target.x + Mathf.Cos (z) * target.y;
		float angle = Mathf.Rad2Deg * (float)System.Math.Atan2 (cross, dot);
		Set (angle > 2 ? "Left" : angle < -2 ? "Right" : null);
	}

	public void Set (string button)
	{
		// Scene.Hold is only called on a change, so a held button is not pressed again on every
		// step.
		if (holding == button)
			return;
		if (holding != null)
			Scene.Hold (holding, false);
		if (button != null)
			Scene.Hold (button, true);
		holding = button;
	}

	static IEnumerable<Transform> Children (Transform t)
	{
		for (int i = 0; i < t.childCount; i++)
			yield return t.GetChild (i);
	}
}
