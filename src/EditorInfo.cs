/// <summary>
/// Plain data records with public fields and no methods: most hold a 2D position as posx and posy,
/// several add a prefab name, and SpecialBallInfo pairs a ball type with a probability.
/// </summary>
public class AttachPointInfo
{	
	public float posx;
	public float posy;
	public string prefabName;
	public string matrixName;
}

public class ObstacleInfo
{	
	public float posx;
	public float posy;
	public float rotation;
	public float scale;
	public string prefabName;
}

public class DefeatLineInfo
{	
	public float posx;
	public float posy;
}

public class SpawnerInfo
{	
	public float posx;
	public float posy;
	public string prefabName;

	public float initTime;
	public float spawnTime;
	public float randomBias;

	public int maxSpawnEnemies;
	public string matrixNameList;
	public int numColors;
	public float speed;


}

public class BossInfo
{
	public float posx;
	public float posy;
	public string prefabName;
}

/// <summary>
/// Only this class is marked serializable, so Unity can store and show its fields.
/// </summary>
[System.Serializable]
public class SpecialBallInfo
{
	public BallScript.BallType type;
	public float prob;
}
