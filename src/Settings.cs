/*
 * Game settings component. Awake keeps it across scenes, then either loads settings.data from the
 * Data folder or builds default statistics and achievements and saves them at once. It also starts
 * a coroutine that unlocks achievements from the statistics once a second. The static methods find
 * the instance with FindSceneObjectsOfType and use the first result, so at least one Settings must
 * exist in the scene. The save file is XML with one Options element, Achievement elements and Stat
 * elements, and SaveSettings and LoadSettings must agree on every attribute name.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

public class Settings : MonoBehaviour
{

	public bool SFXOn = true;
	public bool MusicOn = true;
	public float MovieVolume = 1f;

	public bool isCalibrated = true;

	/// <summary>
	/// Each achievement's required_statID is used as an index into StatList, so statistics must
	/// stay ordered with each ID equal to its list position.
	/// </summary>
	public List<Achievement> AchivementList = new List<Achievement>();
	public List<Statistic> StatList = new List<Statistic>();

	public bool isGameUnlocked;
    public bool isGameBeaten;

	private PlatformGUI platformGUI;

	
	void Awake()
	{

		DontDestroyOnLoad(this.gameObject);
		// The tracker starts before any data is loaded. It does nothing while StatList is empty.
		StartCoroutine(AchivementTracker(20f));//this function is used to track the achivements and their Statistics
		
		//For faster debugging, the editor is always calibrated
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			isCalibrated = true;
		}
		
		//In case the player doesnt have any data it will generate a default one
		if (!DataBase.CheckFile("settings.data"))
		{
			// Defaults are written to disk immediately, so the next run takes the LoadSettings
			// branch.
			CreateStats();
			CreateAchivements();
			SaveSettings();
		}
		else
		{
			LoadSettings();
		}
		
		
		// platformGUI stays null when nothing is tagged MainGUI. In that case the tracker still
		// unlocks achievements, but shows nothing.
		GameObject mainGuiObj = GameObject.FindGameObjectWithTag("MainGUI");
		
		if (mainGuiObj == null)
		{
			platformGUI = null;
		}
		else
		{
			platformGUI = mainGuiObj.GetComponent<PlatformGUI>();
		}
	}

	void Update()
	{
		// Requires StatList to hold at least 11 entries. In the defaults, index 6 is Game Time and
		// index 10 is Rate Time, and both add up seconds of frame time.
		StatList [6].Value += Time.deltaTime;
		StatList [10].Value += Time.deltaTime;
	}

	/// <summary>
	/// Grabs the Settings Class inside the Current Scene's Hierarchy 
	/// </summary>
	public static Settings GetSettings()
	{
		// FindSceneObjectsOfType returns every Settings in the scene. Index 0 needs at least one,
		// and when there are several, nothing here decides which one is used.
		return FindSceneObjectsOfType(typeof(Settings))[0] as Settings;
	}

	/// <summary>
	/// Generates the Default Stats
	/// </summary>
	public static void CreateStats()
	{
		// The list is cleared first, so calling this again does not duplicate entries. Each ID
		// equals its list position, which the fixed indices in Update and the achievement lookups
		// rely on.
		Settings s = FindSceneObjectsOfType(typeof(Settings))[0] as Settings;
		s.StatList.Clear();

        s.StatList.Add(new Statistic("Current World", 0, 0f, true));
        s.StatList.Add(new Statistic("Number of Pets", 1, 0f, true));
        s.StatList.Add(new Statistic("Number of Stars", 2, 0f, true));
        s.StatList.Add(new Statistic("Max Time Attack Time", 3, 0f, true));
        s.StatList.Add(new Statistic("Max Survival Score", 4, 0f, true));
        s.StatList.Add(new Statistic("Max Combo", 5, 0f, true));
		s.StatList.Add(new Statistic("Game Time", 6, 0f, true)); // in seconds
        s.StatList.Add(new Statistic("Arcade Games", 7, 0f, true));
        s.StatList.Add(new Statistic("Classic Local Games", 8, 0f, true));
        s.StatList.Add(new Statistic("Online Local Games", 9, 0f, true));
		s.StatList.Add (new Statistic ("Rate Time", 10, 0f, true));
	}

	/// <summary>
	/// Generates the Default Achivements
	/// </summary>
	private void CreateAchivements()
	{
        // Unlike CreateStats, this appends without clearing, so it is only called when no settings
        // file exists. The world achievements compare stat 0 against targets 1 to 10. Stat 1 needs
        // 10, and stat 2 needs 25, 50 or 110.
        AchivementList.Add(new Achievement("Complete World 1", "ACH_WORLD01", 0, 1, false, 0f));
        AchivementList.Add(new Achievement("Complete World 2", "ACH_WORLD02", 0, 2, false, 0f));
        AchivementList.Add(new Achievement("Complete World 3", "ACH_WORLD03", 0, 3, false, 0f));
        AchivementList.Add(new Achievement("Complete World 4", "ACH_WORLD04", 0, 4, false, 0f));
        AchivementList.Add(new Achievement("Complete World 5", "ACH_WORLD05", 0, 5, false, 0f));
        AchivementList.Add(new Achievement("Complete World 6", "ACH_WORLD06", 0, 6, false, 0f));
        AchivementList.Add(new Achievement("Complete World 7", "ACH_WORLD07", 0, 7, false, 0f));
        AchivementList.Add(new Achievement("Complete World 8", "ACH_WORLD08", 0, 8, false, 0f));
        AchivementList.Add(new Achievement("Complete World 9", "ACH_WORLD09", 0, 9, false, 0f));
        AchivementList.Add(new Achievement("Complete World 10", "ACH_WORLD10", 0, 10, false, 0f));
        AchivementList.Add(new Achievement("Last 200 seconds\nin 'Time Attack Mode'", "ach_timeattack", 3, 200, false, 0f));
        AchivementList.Add(new Achievement("Get 500000 points\nin 'Survival Mode'", "ach_survival", 4, 500000, false, 0f));
        AchivementList.Add(new Achievement("Get a x25 combo", "ACH_25COMBO", 5, 25, false, 0f));
		AchivementList.Add (new Achievement ("Rescue all pets", "ACH_RESCUEPETS", 1, 10, false, 0f));
        AchivementList.Add(new Achievement("Get 25 stars", "ACH_25STARS", 2, 25, false, 0f));
        AchivementList.Add(new Achievement("Get 50 stars", "ACH_50STARS", 2, 50, false, 0f));
        AchivementList.Add(new Achievement("Get 110 stars", "ACH_110STARS", 2, 110, false, 0f));
	}

	/// <summary>
	/// Stores movievolume, then saves and reloads. The reload replaces every in-memory field with
	/// what was written, so stat values come back as whole numbers.
	/// </summary>
	public static void SetSettings(float sfxvolume = 1, float musicvolume = 1, float movievolume = 1)
	{
		Settings s = FindSceneObjectsOfType(typeof(Settings))[0] as Settings;
		s.MovieVolume = movievolume;
		SaveSettings ();
		LoadSettings ();
	}

	/// <summary>
	/// Saves the settings.
	/// </summary>
	public static void SaveSettings()
	{
		Settings s = FindSceneObjectsOfType(typeof(Settings))[0] as Settings;
		// CreateFolder makes sure Data exists. FileMode.Create empties any old file as soon as the
		// stream opens, before the new XML is ready.
		string fileName = DataBase.CreateFolder("Data") + "/settings.data";
		string s_xml = " ";

		// The XML is built in memory first and written to the file afterwards in a single
		// WriteLine.
		StringWriter textWriter = new StringWriter();

		using (FileStream fs = new FileStream(fileName, FileMode.Create))
		{
			using (XmlTextWriter writer = new XmlTextWriter(textWriter))
			{
				writer.WriteStartElement("Settings");

				//Saves Options
				writer.WriteStartElement("Options");
					// Options are written as attributes of one element. LoadSettings parses each
					// attribute by this exact name, so a rename here must be made there too.
					writer.WriteStartAttribute("SFXOn");
						writer.WriteValue(s.SFXOn);
					writer.WriteEndAttribute();
					writer.WriteStartAttribute("MusicOn");
						writer.WriteValue(s.MusicOn);
					writer.WriteEndAttribute();
					
					writer.WriteStartAttribute("IsCalibrated");
						writer.WriteValue(s.isCalibrated);
					writer.WriteEndAttribute();
					writer.WriteStartAttribute("IsGameUnlocked");
						writer.WriteValue(s.isGameUnlocked);
					writer.WriteEndAttribute();
                    writer.WriteStartAttribute("IsGameBeaten");
						writer.WriteValue(s.isGameBeaten);
					writer.WriteEndAttribute();

					writer.WriteStartAttribute("MovieVolume");
						writer.WriteValue(s.MovieVolume);
					writer.WriteEndAttribute();
				writer.WriteEndElement();

				//save Achievements
				writer.WriteStartElement("Achievements");
				// Each achievement is saved in full, including its name and thresholds. Loading
				// therefore rebuilds the list from the file, not from CreateAchivements.
				foreach (Achievement ach in s.AchivementList)
				{
					writer.WriteStartElement("Achievement");
						writer.WriteStartAttribute("Name");
							writer.WriteValue(ach.Name);
						writer.WriteEndAttribute();
						writer.WriteStartAttribute("IconName");
							writer.WriteValue(ach.IconName);
						writer.WriteEndAttribute();
						writer.WriteStartAttribute("statID");
							writer.WriteValue(ach.required_statID);
						writer.WriteEndAttribute();
						writer.WriteStartAttribute("StatRequiredvalue");
							writer.WriteValue(ach.Stat_value);
						writer.WriteEndAttribute();
						writer.WriteStartAttribute("Done");
							writer.WriteValue(ach.Done);
						writer.WriteEndAttribute();
						writer.WriteStartAttribute("Progression");
							writer.WriteValue(ach.Progression);
						writer.WriteEndAttribute();
					writer.WriteEndElement();
				}
				writer.WriteEndElement();//end achievements writer
				
				//Save statistics
				writer.WriteStartElement("Statistics");
				// GetSettings() returns the same first instance as s.
				foreach (Statistic stat in GetSettings().StatList)
				{
					writer.WriteStartElement("Stat");
						writer.WriteStartAttribute("ID");
							writer.WriteValue(stat.ID);
						writer.WriteEndAttribute();
						writer.WriteStartAttribute("Name");
							writer.WriteValue(stat.Name);
						writer.WriteEndAttribute();
						writer.WriteStartAttribute("Value");
							// Values are truncated on save. For example, a Game Time of 125.8
							// seconds is stored as 125, which LoadSettings reads back with
							// int.Parse.
							int temp = (int)stat.Value;
							writer.WriteValue(temp.ToString());
						writer.WriteEndAttribute();
						writer.WriteStartAttribute("Hidden");
							writer.WriteValue(stat.Hidden.ToString());
						writer.WriteEndAttribute();
					writer.WriteEndElement();
				}
				writer.WriteEndElement();//end statistics writer
				writer.WriteEndElement(); //close root
				writer.Flush();
				s_xml = textWriter.ToString();
			}

			using (StreamWriter streamWriter = new StreamWriter(fs))
			{
				streamWriter.WriteLine(s_xml);
			}
		}
	}

	/// <summary>
	/// Loads the settings.
	/// </summary>
	public static void LoadSettings()
	{
		Debug.Log ("LOAD");
		Settings pl = FindSceneObjectsOfType(typeof(Settings))[0] as Settings;
		string fileName = DataBase.CreateFolder("Data") + "/settings.data";
		XmlDocument xmlDocument = new XmlDocument();
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ConformanceLevel = ConformanceLevel.Fragment;

		// OpenOrCreate makes an empty file if none exists, and XmlDocument.Load throws on an empty
		// document. Callers must check the file first, as Awake does.
		using (FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate))
		{
			using (XmlReader reader = XmlReader.Create(fs))
			{
				xmlDocument.Load(reader);

				// Options and achievements are read from each Settings root element. Stats are
				// read afterwards from the whole document.
				XmlNodeList rootElemList = xmlDocument.GetElementsByTagName("Settings");

				foreach (XmlElement node in rootElemList)
				{
					//Load the Options
					XmlElement LanguageE = (XmlElement)node.GetElementsByTagName("Language").Item(0);
					// Only the first Options element is read. If there is none, optionE is null
					// and the attribute reads below throw.
					XmlElement optionE = (XmlElement)node.GetElementsByTagName("Options").Item(0);

					// Each attribute must be present; bool.Parse and float.Parse throw on a
					// missing attribute, which reads as an empty string.
					pl.SFXOn = bool.Parse(optionE.GetAttribute("SFXOn"));
					pl.MusicOn = bool.Parse(optionE.GetAttribute("MusicOn"));
					pl.isCalibrated = bool.Parse(optionE.GetAttribute("IsCalibrated"));
					pl.isGameUnlocked = bool.Parse(optionE.GetAttribute("IsGameUnlocked"));
					pl.isGameBeaten = bool.Parse(optionE.GetAttribute("IsGameBeaten"));
					// InvariantCulture matches the culture-independent text that
					// XmlTextWriter.WriteValue writes for floats, such as 0.5 rather than 0,5.
					pl.MovieVolume = float.Parse(optionE.GetAttribute("MovieVolume"), CultureInfo.InvariantCulture);

					//Load Achievements
					XmlNodeList achList = node.GetElementsByTagName("Achievement");
					// The list is replaced, not merged. Achievements keep the file's order, and a
					// default achievement missing from the file is gone.
					pl.AchivementList.Clear();
					foreach (XmlElement achE in achList)
					{
						pl.AchivementList.Add(
							new Achievement(
								achE.GetAttribute("Name"),
								achE.GetAttribute("IconName"),
								int.Parse(achE.GetAttribute("statID")),
								int.Parse(achE.GetAttribute("StatRequiredvalue")),
								bool.Parse(achE.GetAttribute("Done")),
								float.Parse(achE.GetAttribute("Progression"), CultureInfo.InvariantCulture)
							));
					}

				}

				// Stats are added in file order. That order must keep each ID equal to its list
				// position for the index lookups in Update and the tracker.
				XmlNodeList statList = xmlDocument.GetElementsByTagName("Stat");
				GetSettings().StatList.Clear();
				foreach (XmlElement statE in statList)
				{
					GetSettings().StatList.Add(
						new Statistic(
								   statE.GetAttribute("Name"),
								   int.Parse(statE.GetAttribute("ID")),
								   int.Parse(statE.GetAttribute("Value")),
								   bool.Parse(statE.GetAttribute("Hidden"))
						)
					);
				}
			}
		}
	}

	/// <summary>
	/// tracks  the progresion of the acchievemnt
	/// </summary>
	IEnumerator AchivementTracker(float AutoSaveSettingsTime = 20)
	{
		// Runs one pass per second for as long as the GameObject is alive and active.
		while (true)
		{
			// Skips the pass while StatList is empty, which covers the time before Awake has
			// created or loaded the stats.
			if (StatList.Count > 0)
			{
				foreach (Achievement ach in AchivementList)
				{

					//if Achivement is still locked do this
					if (ach.Done == false)
					{
						//Unlock achivement once the required Stat value is met
						if (StatList[ach.required_statID].Value >= ach.Stat_value)
						{
							// Unlocking is one-way: nothing here clears Done. Progression keeps
							// its last value rather than being set to 1.
							ach.SetDone();
							//do not trigger achivements in the inicial scene
							if (platformGUI != null)
							{
								// The icon name goes through ID.GetID, and
								// platformGUI.SetAchievement then runs as a coroutine on this
								// component.
								StartCoroutine(platformGUI.SetAchievement(ID.GetID(ach.IconName)));

							}
						}
						//Update Achievement progression
						else if (StatList[ach.required_statID].Value / ach.Stat_value > ach.Progression)
						{
							ach.Progression = StatList[ach.required_statID].Value / ach.Stat_value;
						}
					}
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}
}
