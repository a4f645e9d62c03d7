using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The arcade and multiplayer scenes, on LevelScene's single-player scene: random boards (an attach point with its
/// ceiling script, a random matrix and a defeat line) in place of a level file, and for two players a second side
/// (cannon, preview, hold, HUD, panels) 20 units to the right, off screen. The first side's parts are also named
/// for the two-player fields: score -> P1Score, hudTime -> P1HUDTime, levelClear -> P1GameEndText,
/// guiPause -> P1GuiPause, ...; the second side's the same with P2. The cannons hold their balls for 60 s, so only the
/// shots a test fires land on the random boards.
/// </summary>
public static class ArcadeScene {

	/// <summary>One player's mode: its board (parts "matrix", ceilPart, "defeatLine") wired into the mode script.</summary>
	public static LevelScene.Level Single<T>(System.Type ceil, string ceilPart) where T : GameStateScript {
		LevelScene.Level lv = Arcade<T>("");
		GameObject ap = Board(lv, "", ceil, ceilPart, 0);
		lv.state.attachPointList.Add(ap);
		lv.parts["gameEndText"] = lv.parts["levelClear"];
		lv.parts["score"].AddComponent<BeatEffectScript>();
		LevelScene.Wire(lv.state, lv.parts);
		return lv;
	}

	/// <summary>Two players on the level (its boards at x -7.75 and 7.75, no walls), or with a ceiling script on random boards, P1's at x 0 and P2's at x 20 within their walls (parts P1Matrix, P1Ceil, P1DefeatLine, ...).</summary>
	public static LevelScene.Level Duel<T>(string level, System.Type ceil = null) where T : GameStateScript {
		LevelScene.Level lv = Arcade<T>(level);
		LevelScene.Level p2 = new LevelScene.Level();
		LevelScene.Player(p2, "P2", 0);
		p2.Get<CannonTimerScript>("P2Cannon").timerMaxValue = 60;
		p2.parts["P1Cannon"] = p2.parts["P2Cannon"];
		LevelScene.Hud(p2);
		LevelScene.Panels(p2);
		p2.parts.Remove("P1Cannon");
		foreach(GameObject go in p2.parts.Values.Distinct()) if(go.transform.parent == null) go.transform.position += new Vector3(20, 0, 0);
		foreach(var side in new[] { ("P1", lv.parts), ("P2", p2.parts) }) {
			foreach(var part in side.Item2.ToList()) {
				string n = part.Key.StartsWith("P") ? part.Key : part.Key == "hudTime" ? "HUDTime" : part.Key == "levelClear" ? "GameEndText"
					: part.Key.StartsWith("gui") ? "Gui" + part.Key.Substring(3) : char.ToUpper(part.Key[0]) + part.Key.Substring(1);
				lv.parts[n.StartsWith("P") ? n : side.Item1 + n] = part.Value;
			}
			lv.parts[side.Item1 + "DroppedBallList"] = new GameObject(side.Item1 + "DroppedBallList");
			if(ceil != null) Board(lv, side.Item1, ceil, side.Item1 + "Ceil", side.Item1 == "P1" ? 0 : 20);
		}
		if(ceil != null) LevelScene.Walls(20);
		lv.parts["matchMaking"] = new GameObject("matchMaking");
		lv.parts["tugBar"] = new GameObject("tugBar");
		LevelScene.Wire(lv.state, lv.parts);
		return lv;
	}

	static LevelScene.Level Arcade<T>(string level) where T : GameStateScript {
		LevelScene.Level lv = LevelScene.Build<T>(level, walls: level == "");
		lv.setup.isStoryMode = false;
		lv.setup.numBallColors = 6;
		lv.Get<CannonTimerScript>("P1Cannon").timerMaxValue = 60;
		return lv;
	}

	/// <summary>An attach point at (x, 8) tagged AttachPoint with the ceiling script and a random matrix of the first six colours, wired as the level's matrices are; its defeat line on row 7.</summary>
	static GameObject Board(LevelScene.Level lv, string p, System.Type ceil, string ceilPart, float x) {
		MatrixScript prefab = lv.factory.discreteCeilPrefab.GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>();
		GameObject ap = new GameObject(ceilPart) { tag = "AttachPoint" };
		ap.transform.position = new Vector3(x, 8, 0.25f);
		GameObject m = new GameObject(p + "Matrix");
		m.transform.position = ap.transform.position;
		m.transform.parent = ap.transform;
		MatrixScript matrix = m.AddComponent<MatrixScript>();
		m.AddComponent<ShakeMatrixScript>();
		matrix.isRandom = true;
		matrix.randomBallColorList = Enumerable.Range(0, 6).Select(i => (BallScript.BallColor) i).ToList();
		matrix.dynamicText = prefab.dynamicText;
		matrix.dynamicComboPrefab = prefab.dynamicComboPrefab;
		GameObject time = new GameObject("DynamicTime");
		new GameObject("value").transform.parent = time.transform;
		time.AddComponent<DynamicTimeScript>().value = time.transform.FindChild("value").gameObject;
		matrix.dynamicTimePrefab = Engine.AsPrefab(time);
		LevelScene.Wire(matrix, new[] { "combo", "comboBar", "comboSourcePosition", "alien" }.ToDictionary(n => n, n => lv.parts[PartName(p, n)]));
		ap.AddComponent<AttachPointScript>().matrix = m;
		LevelScene.Wire(ap.AddComponent(ceil), new Dictionary<string, GameObject> { { "matrix", m } });
		GameObject line = new GameObject(p + "DefeatLine") { tag = "DefeatLine" };
		line.transform.position = new Vector3(x, 8 - (0.5f + 7 * 0.875f) * GameManagerScript.minBallSize * 0.675f, 0);
		line.AddComponent<Sprite>();
		line.AddComponent<BoxCollider>().size = new Vector3(12, 0.02f, 1);
		lv.parts[PartName(p, "matrix")] = m;
		lv.parts[ceilPart] = ap;
		lv.parts[PartName(p, "defeatLine")] = line;
		return ap;
	}

	static string PartName(string p, string name) { return p == "" ? name : p + char.ToUpper(name[0]) + name.Substring(1); }
}
