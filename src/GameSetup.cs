/*
 * Holds progress and level data that stays alive across scene loads: the current world, level and
 * mode, per-level unlock and star state, score targets, Space Trek flags and leaderboard IDs.
 * Awake sizes every table and fills it with defaults. It then reads leaderboard IDs and level
 * score targets from XML resources into those tables, so the tables must exist before either
 * reader runs. Other scripts find this component by the GameSetup tag and read or write its public
 * fields. calculatePlayerStars totals the stars into the Settings component.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System;

public class GameSetup : MonoBehaviour
{
	public int currentWorld;

	public int currentLevel;

	public int currentScore;

	public int currentTime;

	public TextAsset XmlLevelData;

	public GUISkin GUITextSkin;

	public int numWorlds;

	public int numLevels;

	public int numSTLevels;

	/// <summary>
	/// Indexed as [world - 1, level - 1]. Awake sizes it numWorlds by numLevels.
	/// </summary>
	public LevelInfo[,] levelInfo;

	public SpaceTrekInfo[] spaceTrekCleared;

	/// <summary>
	/// Keyed by "&lt;balls&gt;_&lt;colors&gt;" strings, as built in Awake.
	/// </summary>
	public Hashtable survivalInfo;
	public Hashtable timeAttackInfo;

	public LevelScore[,] levelScore;

	public bool isStoryMode;

	public int numSlots;

	public int currentGameSlot;

	public int lastUnlockedWorld;

	public string currentLevelName;

	public string currentLevelMode;

	public int matrixWidth;

	public int numBallColors;

	public float ballSize;

	public int survivalTargetScore;
	public int survivalTargetCombo;
	public int survivalTargetTime;
	public int timeAttackInitTime;
	public int timeAttackTargetTime;
	public int timeAttackTargetScore;
	public int timeAttackTargetCombo;

	public int tiltTargetIndex = -1;

	public string sceneToLoadName;

	public bool hasToUnlockPrevGame = false;
	public bool hasToUnlockLevels = false;
	public int spaceTrekIndex;
	public int spaceTrekTime;

	public string[,] SPLeaderBoardIDs;
	public Hashtable SurvivalLeaderBoardIDs;
	public Hashtable TimeAttackLeaderBoardIDs;
	public bool justBoughtGame;
	public bool justRestoredPurchase;
	public bool purchaseFailed;
	public bool transactionRestoreFailed;
	public bool boughtInThankScreen;

	public bool isGameInit = false;

	void Awake ()
	{
		// Keeps this object alive across Application.LoadLevel calls, so scenes loaded later can
		// still find it by tag.
		DontDestroyOnLoad(this);

		lastUnlockedWorld = 0;
		currentWorld = 1;
		currentLevel = 1;
		numSlots = 3;
		currentGameSlot = 0;
		currentScore = 0;
		currentTime = 0;
		// These counts size the arrays below, and the XML readers index into those arrays. A World
		// above 10 or a Level above 11 in the data therefore throws IndexOutOfRangeException.
		numWorlds = 10;
		numLevels = 11;
		numSTLevels = 9;
		
		levelInfo = new LevelInfo[numWorlds, numLevels];
		levelScore = new LevelScore[numWorlds, numLevels];
		spaceTrekCleared = new SpaceTrekInfo[numSTLevels];

		survivalInfo = new Hashtable();
		timeAttackInfo = new Hashtable();

		for (int w = 0; w < numWorlds; w++)
		{
			for (int l = 0; l < numLevels; l++)
			{
				levelInfo[w, l] = new LevelInfo();
				levelScore[w, l] = new LevelScore();
				levelScore[w, l].hasPet = false;
			}
		}
		// Seeds 35 keys, crossing ball counts 10 to 14 with color counts 6 to 12, for example
		// "12_8". Each key starts at 0.
		for (int ba = 10; ba < 15; ba++)
		{
			for (int co = 6; co < 13; co++)
			{
				Debug.Log("Survival: " + ba + "_" + co);
				survivalInfo[ba + "_" + co] = 0;
				timeAttackInfo[ba + "_" + co] = 0;
			}
		}

		for (int i = 0; i < numSTLevels; i++)
		{
			spaceTrekCleared[i] = new SpaceTrekInfo();
			spaceTrekCleared[i].unlocked = false;
			spaceTrekCleared[i].cleared = false;
		}

		// Only world 1, level 1 starts unlocked.
		levelInfo[0, 0].unlocked = true;
		SPLeaderBoardIDs = new string[numWorlds,numLevels];

		SurvivalLeaderBoardIDs = new Hashtable();
		TimeAttackLeaderBoardIDs = new Hashtable();

		// Order matters here. Both readers write into arrays allocated above, and
		// readXMLLevelScores sets fields on the LevelScore objects created in the loop.
		readXMLLeaderBoardIDs();
		readXMLLevelScores();
	}

	public void readXMLLeaderBoardIDs()
	{
		XmlDocument xmlDoc = new XmlDocument();
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ConformanceLevel = ConformanceLevel.Fragment;
		// The as-cast yields null if the resource is missing or is not a TextAsset, and
		// levelData.text then throws.
		TextAsset levelData = Resources.Load("Data/LeaderBoardIDs") as TextAsset;

		using (XmlReader reader = XmlReader.Create(new StringReader(levelData.text)))
		{
			xmlDoc.Load( reader );
			XmlNodeList levels = xmlDoc.GetElementsByTagName("LeaderBoard" );
			
			foreach (XmlElement element in levels)
			{
				// World and Level attributes are 1-based, and a missing or non-numeric value makes
				// int.Parse throw. A repeated World/Level pair overwrites the earlier ID.
				int lWorld = int.Parse(element.GetAttribute("World"));
				int lLevel = int.Parse(element.GetAttribute("Level"));
				string lLBID = element.GetAttribute("ID");
				
				SPLeaderBoardIDs[lWorld-1,lLevel-1] = lLBID;
			}

			XmlNodeList survs = xmlDoc.GetElementsByTagName("LBSurvival" );
			foreach (XmlElement element in survs)
			{
				int lNumBalls = int.Parse(element.GetAttribute("NumBalls"));
				int lNumColors = int.Parse(element.GetAttribute("NumColors"));
				string lLBID = element.GetAttribute("ID");

				// Uses the same key format as survivalInfo and timeAttackInfo. A repeated
				// ball/color pair keeps the last ID.
				SurvivalLeaderBoardIDs[lNumBalls + "_" + lNumColors] = lLBID;
			}

			XmlNodeList attacks = xmlDoc.GetElementsByTagName("LBTimeAttack" );
			foreach (XmlElement element in attacks)
			{
				int lNumBalls = int.Parse(element.GetAttribute("NumBalls"));
				int lNumColors = int.Parse(element.GetAttribute("NumColors"));
				string lLBID = element.GetAttribute("ID");
				
				TimeAttackLeaderBoardIDs[lNumBalls + "_" + lNumColors] = lLBID;
			}
		}
	}

	public void readXMLLevelScores()
	{
		XmlDocument xmlDoc = new XmlDocument();
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ConformanceLevel = ConformanceLevel.Fragment;
		TextAsset levelData = Resources.Load("Data/LevelScores") as TextAsset;
		
		using (XmlReader reader = XmlReader.Create(new StringReader(levelData.text)))
		{
			xmlDoc.Load( reader );
			XmlNodeList levels = xmlDoc.GetElementsByTagName("Level" );
			
			foreach (XmlElement element in levels)
			{
				// Each Level element sets the two star thresholds, the time limit and the pet flag
				// for one 1-based world and level. Levels absent from the file keep zeros and
				// hasPet false.
				int lWorld = int.Parse(element.GetAttribute("World"));
				int lLevel = int.Parse(element.GetAttribute("Level"));
				int lScore2Stars = int.Parse(element.GetAttribute("Score2Stars"));
				int lScore3Stars = int.Parse(element.GetAttribute("Score3Stars"));
				int lTime = int.Parse(element.GetAttribute("Time"));
				levelScore[lWorld - 1, lLevel - 1].score2stars = lScore2Stars;
				levelScore[lWorld - 1, lLevel - 1].score3stars = lScore3Stars;
				levelScore[lWorld - 1, lLevel - 1].maxTime = lTime;
				// bool.Parse accepts only "true" or "false", in any letter case. Any other text
				// throws FormatException.
				levelScore[lWorld - 1, lLevel - 1].hasPet = bool.Parse(element.GetAttribute("HasPet"));
			}
		}
	}

	/// <summary>
	/// Sums the stars over all 110 levels and stores the total in entry 2 of the Settings StatList,
	/// then saves. Settings must be on this same GameObject.
	/// </summary>
	public void calculatePlayerStars(){
		int numStars = 0;
		for (int w = 0; w < numWorlds; w++)
		{
			for (int l = 0; l < numLevels; l++)
			{
				numStars += levelInfo[w,l].stars;
			}
		}

		GetComponent<Settings>().StatList[2].Value = numStars;
		Settings.SaveSettings();
	}

}

public class LevelInfo : UnityEngine.Object
{
	public bool unlocked;
	public int stars;
	public bool challenge;
	public int score;
	public float time;
}

public class LevelScore : UnityEngine.Object
{
	public int score2stars;
	public int score3stars;
	public int maxTime;
	public bool hasPet;
}
public class SpaceTrekInfo
{
	public bool unlocked;
	public bool cleared;
}
