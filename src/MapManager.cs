using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the road under GameScene's mapRoot: the start piece, then random pieces joined one after
/// another. The road heads up and to one side only, never down and never back the other way, so it
/// does not run into itself.
/// </summary>
public class MapManager : MonoBehaviour {
	public static MapManager instance;
	public GameObject startRoad;
	public GameObject[] roads;
	Transform lastEnd;
	int side;

	void Awake () {
		instance = this;
	}

	public void CreateStartRoad () {
		lastEnd = Instantiate (startRoad, GameScene.instance.mapRoot.transform).GetComponent<Road> ().endPoint.transform;
		side = 0;
	}

	/// <summary>
	/// Joins a random piece whose start point lies on the road's end in place and heading.
	/// </summary>
	public void CreateNewRoad () {
		int heading = Mathf.RoundToInt (lastEnd.eulerAngles.z);
		List<GameObject> fit = new List<GameObject> ();
		foreach (GameObject r in roads) {
			int exit = Heading (heading - StartAngle (r) + Mathf.RoundToInt (r.GetComponent<Road> ().endPoint.transform.localEulerAngles.z));
			// 0 is up; 90 and 270 are the two sides, and only the first one taken is kept.
			if (exit == 0 || (exit != 180 && (side == 0 || exit == side)))
				fit.Add (r);
		}
		GameObject prefab = fit [Random.Range (0, fit.Count)];
		Transform start = prefab.GetComponent<Road> ().startPoint.transform;
		Quaternion rotation = Quaternion.Euler (0, 0, heading - StartAngle (prefab));
		GameObject road = Instantiate (prefab, lastEnd.position - rotation * start.localPosition, rotation, GameScene.instance.mapRoot.transform);
		lastEnd = road.GetComponent<Road> ().endPoint.transform;
		int end = Heading (Mathf.RoundToInt (lastEnd.eulerAngles.z));
		if (end != 0)
			side = end;
	}

	static int StartAngle (GameObject road) {
		return Mathf.RoundToInt (road.GetComponent<Road> ().startPoint.transform.localEulerAngles.z);
	}

	static int Heading (int angle) {
		return (angle % 360 + 360) % 360;
	}
}
