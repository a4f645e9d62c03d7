/*
 * A named, numbered float counter with a Hidden flag, kept in Settings.StatList.
 */
using UnityEngine;

[System.Serializable]
public class Statistic
{
	public int ID;
	public string Name;
	public float Value;
	public bool Hidden;

	public Statistic(string name, int id, float _value = 0, bool hidden = false)
	{
		Name = name;
		Value = _value;
		ID = id;
		Hidden = hidden;
	}
}
