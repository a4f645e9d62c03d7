using UnityEngine;

/// <summary>
/// One unlockable goal, tied to a statistic by its ID and a threshold value; serializable so Unity
/// shows it in the inspector.
/// </summary>
[System.Serializable]
public class Achievement
{


	/// <summary>
	/// Achievement description.
	/// </summary>
	public string Name;

	/// <summary>
	/// Just a iconName with you can search for the Icon sprite inside Platform>MainGUI>Achievements
	/// </summary>
	public string IconName;
	
	/// <summary>
	/// What stat do you want  to use to know if the achievement is unlocked?
	/// </summary>
	public int required_statID;

	/// <summary>
	/// What stat value is required to unlock this achievement?
	/// </summary>
	public int Stat_value;
	
	/// <summary>
	/// Fraction of the threshold reached, from 0 up toward 1; the tracker only raises it.
	/// </summary>
	public float Progression;
	/// <summary>
	/// has this achievement been unclocked?
	/// </summary>
	public bool Done;

	/// <summary>
	/// Defaults make a fresh, locked achievement with no progress.
	/// </summary>
	public Achievement(string name, string iconName,int requiredstatID, int statvalue, bool done = false, float progression = 0)
	{
		Name = name;
		IconName = iconName;
		required_statID = requiredstatID;
		Stat_value = statvalue ;
		Done = done;
		Progression = progression;
	}
	

	/// <summary>
	/// Mark this Achievement as DONE
	/// </summary>
	public void SetDone()
	{
		Done = true;
	}
}
