// The host's part: builds in code what the game's scene and prefab files hold (camera, managers,
// the seven screens with their buttons wired, the car, the Boom effect and the road pieces), with
// blank placeholders for art, and turns taps and held buttons into the calls that Unity's event
// system would make.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;

namespace Example
{
	/// <summary>A button held down and released, as an EventTrigger's PointerDown and PointerUp.</summary>
	public class HeldButton : MonoBehaviour
	{
		public UnityEvent down = new UnityEvent (), up = new UnityEvent ();
	}

	public static class Scene
	{
		/// <summary>
		/// Number of car skins. The sprite lists and the shop entries are both built from it, so
		/// skin i's sprites, its shop entry and CurrentSkin all share index i.
		/// </summary>
		public const int Skins = 30;
		/// <summary>Each road piece's centre line in its own space, from its start to its end.</summary>
		public static readonly Dictionary<string, List<Pose>> Paths = new Dictionary<string, List<Pose>> ();
		/// <summary>
		/// Half is half the road's width and Wall is a wall's thickness. Edge puts each wall's
		/// centre Half + Wall / 2 = 1.1 from the centre line, so its inner face lies exactly at the
		/// road's edge.
		/// </summary>
		const float Half = 1, Wall = 0.2f;

		public static void Build ()
		{
			// Tagged MainCamera so that Camera.main, which Find passes to the raycast filter, has
			// a camera to return.
			var camera = new GameObject ("Main Camera", typeof (Camera)) { tag = "MainCamera" };
			camera.transform.position = new Vector3 (0, 0, -10);

			var managers = new GameObject ("GameManager");
			var game = managers.AddComponent<GameManager> ();
			game.reyunAppId = "YOUR_APP_ID";
			var audio = managers.AddComponent<AudioManager> ();
			// Nine placeholder clips, each 22050 samples at 44100 Hz (half a second), except clip
			// 3, which lasts 60 seconds.
			audio.AudioCp = Enumerable.Range (0, 9).Select (i => AudioClip.Create ("sound" + i, i == 3 ? 44100 * 60 : 22050, 1, 44100, false)).ToArray ();
			var sprites = managers.AddComponent<SpriteManager> ();
			sprites.spriteList = Enumerable.Range (0, Skins).Select (i => new Sprite ("car" + i)).ToList ();
			sprites.lightList = Enumerable.Range (0, Skins).Select (i => new Sprite ("light" + i)).ToList ();

			var map = new GameObject ("Map");
			// The one car is shared by the Game, Finish and Revive screens and by the held Left
			// and Right buttons.
			var player = Car ();
			var maps = new GameObject ("MapManager").AddComponent<MapManager> ();
			// The start piece runs straight up from y = -9 to 4, so the car placed at y -5.8
			// begins on it.
			maps.startRoad = Piece ("Start", RoadType.Long, StraightPath (-9, 4));
			maps.roads = new[] {
				Piece ("Straight", RoadType.Straight, StraightPath (0, 4)),
				Piece ("Long", RoadType.Long, StraightPath (0, 8)),
				Curve ("SmallCurve", RoadType.SmallCurve, 2.5f, false),
				Curve ("SmallCurveLeft", RoadType.SmallCurve, 2.5f, true),
				Curve ("BigCurve", RoadType.BigCurve, 4, false),
				Curve ("BigCurveLeft", RoadType.BigCurve, 4, true),
				Cross (),
			};

			var overlay = new GameObject ("Overlay", typeof (RectTransform));
			game.tip = Label (overlay.transform, "Tip", "");
			// Hidden until GameManager.ShowTip shows it; Describe reports a tip only while it is
			// active.
			game.tip.gameObject.SetActive (false);
			var fps = new GameObject ("FPS", typeof (RectTransform));
			fps.transform.SetParent (overlay.transform, false);
			fps.AddComponent<GUIText> ();
			fps.AddComponent<FPS> ();

			var ur = new GameObject ("URAnchor");
			ur.transform.position = new Vector3 (3.6f, 6.4f, 0);
			var canvas = new GameObject ("MainCanvas", typeof (RectTransform)).transform;
			var sm = new GameObject ("SceneManager").AddComponent<SceneManager> ();
			sm.URAnchor = ur.transform;
			sm.MainCanvas = canvas;

			var gameScene = Screen<GameScene> (canvas, "Game");
			gameScene.player = player;
			gameScene.mapRoot = map;
			gameScene.bgColor = Enumerable.Range (0, 10).Select (i => new Color (0.1f * i, 0.2f, 0.3f)).ToArray ();
			gameScene.roadColor = Enumerable.Range (0, 10).Select (i => new Color (0.9f, 0.1f * i, 0.5f)).ToArray ();
			gameScene.timerText = Label (gameScene.transform, "Score", "0");
			gameScene.coin = Label (gameScene.transform, "Coins", "0");
			gameScene.mask = Panel (gameScene.transform, "Mask");
			gameScene.line = Panel (gameScene.transform, "Line");
			gameScene.text = Label (gameScene.transform, "Go", "GO").gameObject;
			gameScene.text.transform.localScale = new Vector3 (0.01f, 0.01f, 1);
			gameScene.teach = Label (gameScene.transform, "Teach", "Hold left or right to steer").gameObject;
			gameScene.teach.AddComponent<CanvasGroup> ();
			var pc = player.GetComponent<PlayerCon> ();
			// Pressing Left or Right calls a turn method and releasing it calls the matching
			// cancel, which is what Hold drives.
			Held (gameScene.transform, "Left", pc.TurnLeft, pc.CancelTurnLeft);
			Held (gameScene.transform, "Right", pc.TurnRight, pc.CancelTurnRight);

			var finish = Screen<FinishScene> (canvas, "Finish");
			finish.player = player;
			finish.mapRoot = map;
			finish.currentSocre = Label (finish.transform, "Score", "");
			finish.highScore = Label (finish.transform, "HighScore", "");
			finish.againBtn = Button (finish.transform, "Again", finish.Restart);
			Button (finish.transform, "Back", finish.BackToMain);
			finish.voiceOn = Button (finish.transform, "VoiceOn", finish.OpenVoice);
			finish.voiceOff = Button (finish.transform, "VoiceOff", finish.CloseVoice);
			Button (finish.transform, "Shop", finish.OpenShop);
			finish.commentBtn = Button (finish.transform, "Comment", finish.OpenComment);
			finish.redeemBtn = Button (finish.transform, "Redeem", finish.OpenRedeem);

			var title = Screen<TitleScene> (canvas, "Title");
			// Title's Start reuses Finish's Restart, so both begin a run the same way.
			title.finish = finish;
			Button (title.transform, "Start", title.StartGame);
			Label (title.transform, "HighScore", "").gameObject.AddComponent<ShowGameData> ().Type = GameManager.DataType.HighScore;
			Label (title.transform, "Coins", "").gameObject.AddComponent<ShowGameData> ().Type = GameManager.DataType.Coin;

			var shop = Screen<ShopScene> (canvas, "Shop");
			shop.content = new GameObject ("Content", typeof (RectTransform)).transform;
			shop.content.SetParent (shop.transform, false);
			var locked = new Material ("Locked");
			// The entries are the only children of content and are made in skin order.
			// ShopScene.CheckUsingSkin relies on this, because it finds the current skin's entry
			// by child index.
			for (int i = 0; i < Skins; i++) {
				var entry = new GameObject ("Car" + i, typeof (RectTransform));
				entry.transform.SetParent (shop.content, false);
				Panel (entry.transform, "Skin");
				var car = entry.AddComponent<Car> ();
				car.unlockMaterial = locked;
				car.root = shop.gameObject;
				car.use = Button (entry.transform, "Use" + i, car.Use).GetComponent<Button> ();
				// Use starts hidden and Buy shown.
				car.use.gameObject.SetActive (false);
				car.buy = Button (entry.transform, "Buy" + i, car.Buy).GetComponent<Button> ();
				car.price = Label (entry.transform, "Price", "100").gameObject;
			}
			// The in-use mark sits under the shop itself rather than content, so content's child
			// count stays Skins.
			shop.usingMark = Panel (shop.transform, "Using");
			shop.adBtn = Button (shop.transform, "Ad", shop.AdCoin);
			shop.adBtn.AddComponent<Animator> ();
			shop.ani = new RuntimeAnimatorController ("Breath");
			Button (shop.transform, "Close", shop.Close);
			Label (shop.transform, "Coins", "").gameObject.AddComponent<ShowGameData> ().Type = GameManager.DataType.Coin;

			var revive = Screen<ReviveScene> (canvas, "Revive");
			revive.player = player;
			revive.time = new GameObject ("Time", typeof (Slider)).GetComponent<Slider> ();
			revive.time.transform.SetParent (revive.transform, false);
			revive.currentScore = Label (revive.transform, "Score", "");
			revive.highScore = Label (revive.transform, "HighScore", "");
			revive.text = Label (revive.transform, "Ask", "Revive?").gameObject;
			revive.text.transform.localScale = new Vector3 (0.01f, 0.01f, 1);
			Button (revive.transform, "Revive", revive.Revive);
			Button (revive.transform, "Skip", revive.ShowFinish);

			var redeem = Screen<RedeemScene> (canvas, "Redeem");
			Button (redeem.transform, "Close", redeem.Close);

			var comment = Screen<CommentScene> (canvas, "Comment");
			Button (comment.transform, "Rate", comment.Comment);
			Button (comment.transform, "Close", comment.Close);
		}

		/// <summary>
		/// Each screen is parented to the canvas and starts inactive. The caller then fills in its
		/// fields on the returned controller.
		/// </summary>
		static T Screen<T> (Transform canvas, string name) where T : SceneCtrl
		{
			var go = new GameObject (name, typeof (RectTransform));
			go.transform.SetParent (canvas, false);
			go.SetActive (false);
			return go.AddComponent<T> ();
		}

		static GameObject Panel (Transform parent, string name)
		{
			var go = new GameObject (name, typeof (Image));
			go.transform.SetParent (parent, false);
			return go;
		}

		static Text Label (Transform parent, string name, string text)
		{
			var go = new GameObject (name, typeof (Text));
			go.transform.SetParent (parent, false);
			var label = go.GetComponent<Text> ();
			label.text = text;
			return label;
		}

		static GameObject Button (Transform parent, string name, UnityAction onClick)
		{
			var go = Panel (parent, name);
			// The onClick listener is the only wiring, so Tap's onClick.Invoke runs exactly this
			// action.
			go.AddComponent<Button> ().onClick.AddListener (onClick);
			return go;
		}

		static void Held (Transform parent, string name, UnityAction down, UnityAction up)
		{
			var held = Panel (parent, name).AddComponent<HeldButton> ();
			held.down.AddListener (down);
			held.up.AddListener (up);
		}

		static GameObject Sprite (Transform parent, string name, float x, float y)
		{
			var go = new GameObject (name, typeof (SpriteRenderer));
			go.transform.SetParent (parent, false);
			go.transform.localPosition = new Vector3 (x, y, 0);
			return go;
		}

		static GameObject Car ()
		{
			var car = new GameObject ("Car", typeof (SpriteRenderer), typeof (Rigidbody2D));
			// The car is on the Player layer, while walls and the hole use Side, and the strips
			// use their own named layers.
			car.layer = LayerMask.NameToLayer ("Player");
			car.AddComponent<BoxCollider2D> ().size = new Vector2 (0.5f, 0.9f);
			car.transform.position = new Vector3 (0, -5.8f, 0);
			var pc = car.AddComponent<PlayerCon> ();
			pc.carLight = Sprite (car.transform, "Light", 0, 0.6f);
			pc.shadow = Sprite (car.transform, "Shadow", 0.05f, -0.05f);
			// The Boom effect is its own prefab with six sprite parts, handed to the car's
			// PlayerCon.
			var boom = Host.Prefab ("Boom");
			var b = boom.AddComponent<Boom> ();
			b.obj1 = Sprite (boom.transform, "obj1", 0, 0);
			b.obj2 = Sprite (boom.transform, "obj2", 0, 0);
			b.obj3 = Sprite (boom.transform, "obj3", 0, 0);
			b.obj4 = Sprite (boom.transform, "obj4", 0, 0);
			b.obj5 = Sprite (boom.transform, "obj5", 0, 0);
			b.obj6 = Sprite (boom.transform, "obj6", 0, 0);
			pc.boom = boom;
			return car;
		}

		// ---- Road pieces: walls along a centre line, trigger strips across it ----

		/// <summary>A point on a piece's centre line with the car's heading there (0 up, 90 left).</summary>
		public struct Pose
		{
			public float x, y, heading;
			public Pose (float x, float y, float heading) { this.x = x; this.y = y; this.heading = heading; }
		}

		static List<Pose> StraightPath (float from, float to)
		{
			return Line (0, from, 0, to, 0).ToList ();
		}

		/// <summary>An arc about (cx, cy) from angle a to b, in degrees, turning left when b > a.</summary>
		static IEnumerable<Pose> Arc (float cx, float cy, float r, float a, float b)
		{
			// Splits the sweep into n equal steps of at most 5 degrees and yields n + 1 poses,
			// ends included. For 180 to 90, n = 18 and 19 poses are made.
			int n = (int)Math.Ceiling (Math.Abs (b - a) / 5);
			for (int i = 0; i <= n; i++) {
				float t = (a + (b - a) * i / n) * Mathf.Deg2Rad;
				// A left turn's heading equals the angle. A right turn adds 180. Example: centre
				// (r, 0) at angle 180 gives the point (0, 0) with heading 360, i.e. up, which is
				// the direction of travel as the angle falls.
				yield return new Pose (cx + r * Mathf.Cos (t), cy + r * Mathf.Sin (t), (a + (b - a) * i / n) + (b > a ? 0 : 180));
			}
		}

		static IEnumerable<Pose> Line (float x0, float y0, float x1, float y1, float heading)
		{
			// Points are at most 0.5 apart, both ends included. StraightPath(0, 4) gives n = 8, so
			// 9 poses.
			int n = (int)Math.Ceiling (new Vector2 (x1 - x0, y1 - y0).magnitude / 0.5f);
			for (int i = 0; i <= n; i++)
				yield return new Pose (x0 + (x1 - x0) * i / n, y0 + (y1 - y0) * i / n, heading);
		}

		static GameObject Box (Transform parent, string name, string layer, float x, float y, float w, float h, float angle)
		{
			var go = new GameObject (name);
			go.transform.SetParent (parent, false);
			go.transform.localPosition = new Vector3 (x, y, 0);
			go.transform.localRotation = Quaternion.Euler (0, 0, angle);
			go.layer = LayerMask.NameToLayer (layer);
			var box = go.AddComponent<BoxCollider2D> ();
			box.isTrigger = true;
			box.size = new Vector2 (w, h);
			return go;
		}

		/// <summary>Side walls on both edges of the path, except where skip says the road crosses.</summary>
		static void Walls (Transform road, List<Pose> path, Func<Vector2, bool> skip)
		{
			foreach (int side in new[] { -1, 1 }) {
				for (int i = 0; i + 1 < path.Count; i++) {
					// Each pair of neighbouring edge points bounds one wall segment, built once
					// for the left side (-1) and once for the right (+1).
					Vector2 a = Edge (path[i], side), b = Edge (path[i + 1], side), mid = (a + b) / 2;
					// skip is tested on the segment's midpoint in the piece's own space.
					if (skip != null && skip (mid))
						continue;
					var d = b - a;
					// The extra 0.05 makes neighbouring segments overlap on curves. The angle
					// atan2(-dx, dy) turns the box's local y axis onto d, so its length runs along
					// the edge.
					Box (road, "Side", "Side", mid.x, mid.y, Wall, d.magnitude + 0.05f, Mathf.Rad2Deg * (float)Math.Atan2 (-d.x, d.y));
				}
			}
		}

		static Vector2 Edge (Pose p, int side)
		{
			// The offset is perpendicular to the heading: heading 0 gives (side × 1.1, 0), so side
			// -1 is the left edge.
			float t = p.heading * Mathf.Deg2Rad, off = Half + Wall / 2;
			return new Vector2 (p.x + side * Mathf.Cos (t) * off, p.y + side * Mathf.Sin (t) * off);
		}

		static GameObject Point (Transform road, string name, Pose p)
		{
			var go = new GameObject (name);
			go.transform.SetParent (road, false);
			go.transform.localPosition = new Vector3 (p.x, p.y, 0);
			// The rotation carries the heading, so MapManager can read a start or end point's
			// heading back from its euler z.
			go.transform.localRotation = Quaternion.Euler (0, 0, p.heading);
			return go;
		}

		/// <summary>A trigger strip across the road at the pose.</summary>
		static GameObject Strip (Transform road, string layer, Pose p, float depth = 0.1f)
		{
			// Full road width, 2 × Half, and a thin depth. The heading turns it across the
			// direction of travel.
			return Box (road, layer, layer, p.x, p.y, 2 * Half, depth, p.heading);
		}

		/// <summary>
		/// A piece prefab: the path's walls, CreatePoint strips just inside both ends, start, end and
		/// revive points, and an inactive coin (and hole, on straight pieces).
		/// </summary>
		static GameObject Piece (string name, RoadType type, List<Pose> path, bool reversed = false, Pose? revive = null, Func<Vector2, bool> skip = null)
		{
			var go = Host.Prefab (name, typeof (SpriteRenderer));
			var road = go.AddComponent<Road> ();
			road.type = type;
			road.halfSize = Half;
			road.roadRenderer = go.GetComponent<SpriteRenderer> ();
			Walls (go.transform, path, skip);
			Pose first = path[0], last = path[path.Count - 1];
			// A reversed piece is driven from its last pose to its first, with both ends turned
			// round by 180.
			Pose start = reversed ? new Pose (last.x, last.y, last.heading + 180) : first;
			Pose end = reversed ? new Pose (first.x, first.y, first.heading + 180) : last;
			// Stored in driving order, so the list always runs from the start point to the end
			// point.
			Paths[name] = reversed ? Enumerable.Reverse (path).ToList () : path;
			road.startPoint = Point (go.transform, "Start", start);
			road.endPoint = Point (go.transform, "End", end);
			// Unless given, the revive pose is the middle entry. For a 9-pose straight, that is
			// index 4 at (0, 2). The coin is placed there too.
			Pose mid = revive ?? path[path.Count / 2];
			road.revivePoint = Point (go.transform, "Revive", mid);
			// Along moves along the heading, so these strips sit 0.15 inside the start and 0.15
			// back from the end.
			Strip (go.transform, "CreatePoint", Along (start, 0.15f));
			Strip (go.transform, "CreatePoint", Along (end, -0.15f));
			var coin = Sprite (go.transform, "Coin", mid.x, mid.y);
			coin.AddComponent<BoxCollider2D> ().isTrigger = true;
			coin.AddComponent<Coin> ();
			Sprite (coin.transform, "Shine", 0, 0);
			coin.SetActive (false);
			road.coinPoint = coin;
			// Only Straight pieces get a hole; Long pieces never do. It is on the Side layer like
			// the walls and starts inactive.
			if (type == RoadType.Straight) {
				road.hole = Sprite (go.transform, "Hole", -0.5f, 2.8f);
				road.hole.layer = LayerMask.NameToLayer ("Side");
				var box = road.hole.AddComponent<BoxCollider2D> ();
				box.isTrigger = true;
				box.size = new Vector2 (0.5f, 0.5f);
				road.hole.SetActive (false);
			}
			// Extra strips on the start piece. GameStart crosses the road at the origin. The
			// 6-deep CreatePoint strip spans y -9 to -3 and contains the car's starting point at y
			// -5.8.
			if (name == "Start") {
				Strip (go.transform, "GameStart", new Pose (0, 0, 0));
				Strip (go.transform, "CreatePoint", new Pose (0, -6, 0), 6);
			}
			return go;
		}

		static Pose Along (Pose p, float d)
		{
			float t = p.heading * Mathf.Deg2Rad;
			// Moves d along the heading's direction (-sin, cos): heading 0 is (0, 1), up, and
			// heading 90 is (-1, 0), left. A negative d moves backwards.
			return new Pose (p.x - Mathf.Sin (t) * d, p.y + Mathf.Cos (t) * d, p.heading);
		}

		/// <summary>A quarter turn of radius r to the right; the left turn is the same ring driven the other way.</summary>
		static GameObject Curve (string name, RoadType type, float r, bool left)
		{
			// Centre (r, 0) from 180 down to 90 runs from the origin heading up to (r, r) heading
			// 270, i.e. right. Reversed, it starts at (r, r) heading left and ends at the origin
			// heading down, which is a 90-degree left turn.
			var path = Arc (r, 0, r, 180, 90).ToList ();
			// The revive pose is the arc's 135-degree point, (r − 0.7071r, 0.7071r). Its heading
			// is 315 when driven right, or 135 when reversed.
			return Piece (name, type, path, left, left ? new Pose (r - r * 0.7071f, r * 0.7071f, 135) : new Pose (r - r * 0.7071f, r * 0.7071f, 315));
		}

		/// <summary>
		/// The crossing: up through a square, a loop to the left, and across the square again to the
		/// right. Gates: Enter below and Enter1 above the square, Exit left and Exit1 right of it.
		/// </summary>
		static GameObject Cross ()
		{
			const float R = 2.5f;
			// The path goes up to (0, 5), loops left over the top to (-5, 5), drops to (-5, 4.5)
			// and swings back to (-2.5, 2). It then runs right to (2, 2), crossing the first leg
			// at (0, 2).
			var path = Line (0, 0, 0, 5, 0)
				.Concat (Arc (-R, 5, R, 0, 180))
				.Concat (Line (-2 * R, 5, -2 * R, 2 + R, 180))
				.Concat (Arc (-R, 2 + R, R, 180, 270))
				.Concat (Line (-R, 2, 2, 2, 270)).ToList ();
			var go = Piece ("Cross", RoadType.Cross, path, false, new Pose (-R - R * 0.7071f, 5 + R * 0.7071f, 135),
				p => Math.Abs (p.x) < Half + Wall && Math.Abs (p.y - 2) < Half + Wall);
			var road = go.GetComponent<Road> ();
			// The mask covers the crossing square centred at (0, 2).
			road.mask = Sprite (go.transform, "Mask", 0, 2).GetComponent<SpriteRenderer> ();
			// The gates lie 1, i.e. Half, from the crossing's centre. The Enter strips span the
			// vertical leg; the Exit strips have heading 270 and span the horizontal leg.
			Strip (go.transform, "Enter", new Pose (0, 1, 0));
			Strip (go.transform, "Enter1", new Pose (0, 3, 0));
			Strip (go.transform, "Exit", new Pose (-1, 2, 270));
			Strip (go.transform, "Exit1", new Pose (1, 2, 270));
			// The coin is moved off the default middle pose to (0, 4) on the first leg, above the
			// crossing.
			road.coinPoint.transform.localPosition = new Vector3 (0, 4, 0);
			return go;
		}

		// ---- The event system: taps and held buttons on the open screens ----

		static SceneCtrl Top { get { return SceneManager.instance.Scenes[(int)SceneManager.CurrentScene]; } }

		/// <summary>
		/// Taps a button of the topmost open screen, refused while the ForbidClick blocker is up or the
		/// screen's raycast filter says no. Says what happened.
		/// </summary>
		public static string Tap (string name)
		{
			string refusal;
			// On refusal, Find returns null and sets the reason, which is passed back as the
			// answer.
			var button = Find<Button> (name, out refusal);
			if (button == null)
				return refusal;
			button.onClick.Invoke ();
			return "tapped " + name;
		}

		/// <summary>Presses or releases the Game screen's left or right button.</summary>
		public static string Hold (string name, bool down)
		{
			string refusal = null;
			// Only pressing is checked by Find. Releasing goes straight to the Game screen's
			// button, so a release is never refused by the blocker, by another screen on top, or
			// by the raycast filter. name must be Left or Right, which Main checks.
			var held = down ? Find<HeldButton> (name, out refusal) : SceneManager.instance.Scenes[(int)SceneManager.SceneName.Game].transform.Find (name).GetComponent<HeldButton> ();
			if (held == null)
				return refusal;
			(down ? held.down : held.up).Invoke ();
			return (down ? "holding " : "released ") + name;
		}

		static T Find<T> (string name, out string refusal) where T : Component
		{
			refusal = null;
			// With no screen open, Top has nothing to index, so the lookup stops here.
			if (SceneManager.CurrentScene == SceneManager.SceneName.none) {
				refusal = "refused: no screen is open";
				return null;
			}
			// Matches the first component of type T below the top screen whose object has exactly
			// that name, such as Buy3 or Left.
			var found = Top.GetComponentsInChildren<T> ().FirstOrDefault (b => b.name == name);
			if (found == null)
				refusal = "refused: " + SceneManager.CurrentScene + " has no " + name;
			else if (SceneManager.instance.MainCanvas.Find ("ForbidClick").gameObject.activeSelf)
				refusal = "refused: the screen is changing";
			else if (!Top.IsRaycastLocationValid (Vector2.zero, Camera.main))
				refusal = "refused: " + SceneManager.CurrentScene + " is not shown yet";
			return refusal == null ? found : null;
		}

		/// <summary>The open screens, bottom to top, with their texts and buttons, and a tip if one shows.</summary>
		public static string Describe ()
		{
			var lines = SceneManager.SceneList.Select (s => {
				var screen = SceneManager.instance.Scenes[(int)s];
				// Only texts that are direct children of the screen are listed, so labels inside
				// shop entries, such as Price, are left out. Buttons at any depth are listed, with
				// Button names first and HeldButton names after.
				var texts = screen.GetComponentsInChildren<Text> ().Where (t => t.transform.parent == screen.transform).Select (t => t.name + "=" + t.text);
				var buttons = screen.GetComponentsInChildren<Button> ().Select (b => b.name)
					.Concat (screen.GetComponentsInChildren<HeldButton> ().Select (b => b.name));
				return s + ": " + string.Join (", ", texts) + " | buttons: " + string.Join (" ", buttons);
			}).ToList ();
			var tip = GameManager.instance.tip;
			// activeInHierarchy is used, so the tip shows only while it and its overlay parent are
			// both active.
			if (tip.gameObject.activeInHierarchy)
				lines.Add ("Tip: " + tip.text);
			return string.Join ("\n", lines);
		}

		/// <summary>One line: open screens, score, coins, high score, and the car.</summary>
		public static string Status ()
		{
			var gm = GameManager.instance;
			// The car is read through the Game screen even when that screen is closed. An inactive
			// car object is reported as crashed.
			var car = SceneManager.instance.Scenes[(int)SceneManager.SceneName.Game].GetComponent<GameScene> ().player;
			var p = car.transform.position;
			return string.Format ("[{0}] score {1} coins {2} high {3} car ({4:F1}, {5:F1}) heading {6:F0} {7}",
				string.Join (" ", SceneManager.SceneList), gm.CurrentScore, gm.Coin, gm.HighScore, p.x, p.y,
				car.transform.eulerAngles.z, car.activeSelf ? "alive" : "crashed");
		}
	}
}
