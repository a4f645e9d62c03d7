/*
 * Holds prefab references assigned on the component and returns one of them for a string key.
 * Start calls DontDestroyOnLoad on the component, so the lookup stays available after scene
 * changes.
 */
using UnityEngine;

public class AttachPointFactory : MonoBehaviour
{

	public GameObject continuosCeilPrefab;
	public GameObject discreteCeilPrefab;
	public GameObject discreteEmptyCeilPrefab;
	public GameObject discreteFloatingCeilPrefab;
	public GameObject minionAranaPrefab;
	public GameObject minionBouncePrefab;
	public GameObject minionGloboPrefab;
	public GameObject minionNavePrefab;
	public GameObject minionTrompetaPrefab;
	public GameObject spawnerPrefab;
	public GameObject minionNaveSpawnerPrefab;
	public GameObject boss01Prefab;
	public GameObject boss02Prefab;
	public GameObject boss03Prefab;
	public GameObject boss04Prefab;
	public GameObject boss05Prefab;
	public GameObject boss06Prefab;
	public GameObject boss07Prefab;
	public GameObject boss08Prefab;
	public GameObject boss09Prefab;
	public GameObject boss10Prefab;

	public void Start()
	{
		// Passing the component keeps its GameObject, with all the assigned prefab fields, alive
		// across scene loads.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Keys are the field names with a capital first letter. For example, "Boss03Prefab" returns
	/// boss03Prefab. Matching is case-sensitive, and any other string, including null, returns
	/// null. A field left unassigned also returns null, so a caller cannot tell an unknown key from
	/// an empty slot.
	/// </summary>
	public GameObject getAttachPointPrefab(string name)
	{
		switch (name)
		{
			case "ContinuosCeilPrefab":
				return continuosCeilPrefab;
			case "DiscreteCeilPrefab":
				return discreteCeilPrefab;
			case "DiscreteEmptyCeilPrefab":
				return discreteEmptyCeilPrefab;
			case "DiscreteFloatingCeilPrefab":
				return discreteFloatingCeilPrefab;
			case "MinionAranaPrefab":
				return minionAranaPrefab;
			case "MinionBouncePrefab":
				return minionBouncePrefab;
			case "MinionGloboPrefab":
				return minionGloboPrefab;
			case "MinionNavePrefab":
				return minionNavePrefab;
			case "MinionTrompetaPrefab":
				return minionTrompetaPrefab;
			case "SpawnerPrefab":
				return spawnerPrefab;
			case "MinionNaveSpawnerPrefab":
				return minionNaveSpawnerPrefab;
			case "Boss01Prefab":
				return boss01Prefab;
			case "Boss02Prefab":
				return boss02Prefab;
			case "Boss03Prefab":
				return boss03Prefab;
			case "Boss04Prefab":
				return boss04Prefab;
			case "Boss05Prefab":
				return boss05Prefab;
			case "Boss06Prefab":
				return boss06Prefab;
			case "Boss07Prefab":
				return boss07Prefab;
			case "Boss08Prefab":
				return boss08Prefab;
			case "Boss09Prefab":
				return boss09Prefab;
			case "Boss10Prefab":
				return boss10Prefab;
		}
		return null;
	}

}
