/*
 * Persists game progress per save slot with BinaryFormatter. SaveAndLoad copies level, survival,
 * time attack and Space Trek data from GameSetup into a SaveData, which writes each value under
 * its own string key through ISerializable. Load first resets GameSetup to defaults with only the
 * first level unlocked, then, when the slot file exists, deserializes it and copies the values
 * back. The binder restricts which types a file may name.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// GetObjectData and the serialization constructor define the file format together: each key one
/// writes, the other must read with the same name and type.
/// </summary>
[System.Serializable]
public class SaveData : ISerializable {
	
	public int numWorlds;
	public int numLevels;
	public int numSTLevels;
	
	public LevelInfo[,] levelInfo;
	public SpaceTrekInfo[] spaceTrekCleared;
	/// <summary>
	/// Both tables use keys of the form "p_c" with p from 10 to 14 and c from 6 to 12, 35 int
	/// entries each.
	/// </summary>
	public System.Collections.Hashtable survivalInfo;
	public System.Collections.Hashtable timeAttackInfo;
	
	/// <summary>
	/// Builds a blank record sized by the arguments, with fresh default level and Space Trek
	/// entries and every mode value 0.
	/// </summary>
	public SaveData(int worlds, int levels, int STLevels)
	{
		numWorlds = worlds;
		numLevels = levels;
		numSTLevels = STLevels;
		
		//LevelsInfo
		levelInfo = new LevelInfo[numWorlds,numLevels];
		
		//SpaceTrekInfo
		spaceTrekCleared = new SpaceTrekInfo[STLevels];
		
		//Other Game Modes Info
		survivalInfo = new System.Collections.Hashtable();
		timeAttackInfo = new System.Collections.Hashtable();
		
		
		for(int w=0; w<numWorlds; w++)
			for(int l=0; l<numLevels; l++)
		{
			levelInfo[w,l] = new LevelInfo();
		}
		
		for(int p=10; p<15; p++)
			for(int c=6; c<13; c++)
		{
			// Example: p=12, c=8 gives the key "12_8".
			survivalInfo[p + "_" + c] = 0;
			timeAttackInfo[p + "_" + c] = 0;
				
		}
		
		for(int i=0; i<numSTLevels; i++)
		{
			spaceTrekCleared[i] = new SpaceTrekInfo();
		}
		
	}
	
	/// <summary>
	/// BinaryFormatter calls this when reading a file; it rebuilds the record from the flat keys
	/// GetObjectData wrote, and GetValue throws if any expected key is absent.
	/// </summary>
	public SaveData(SerializationInfo info, StreamingContext ctxt)
	{
		
		// Counts are fixed here, not read from the file, so a file written with smaller counts
		// lacks keys and fails to load.
		numWorlds = 10;
		numLevels = 11;
		numSTLevels = 9;
		
		//LevelsInfo
		levelInfo = new LevelInfo[numWorlds,numLevels];
		
		for(int w=0; w<numWorlds; w++)
			for(int l=0; l<numLevels; l++)
		{
			levelInfo[w,l] = new LevelInfo();
				
			// Indices are joined without a separator, e.g. world 3 level 10 gives "unlocked310";
			// keys stay distinct because the world index has one digit.
			levelInfo[w,l].unlocked = (bool)info.GetValue("unlocked" + w + l, typeof(bool));
			levelInfo[w,l].stars = (int)info.GetValue("stars" + w + l, typeof(int));
			levelInfo[w,l].challenge = (bool)info.GetValue("challenge" + w + l, typeof(bool));
			levelInfo[w,l].score = (int)info.GetValue("score" + w + l, typeof(int));
			levelInfo[w,l].time = (int)info.GetValue("time" + w + l, typeof(int));
		}
		
		//Other Game Modes Info
		survivalInfo = new System.Collections.Hashtable();
		timeAttackInfo = new System.Collections.Hashtable();
		
		// Survival and time attack entries are read back under the keys GetObjectData writes.
		for(int p=10; p<15; p++)
			for(int c=6; c<13; c++)
		{
			// Example: entry "12_8" is read from "survival128"; p always has two digits, so each
			// key maps to one pair.
			survivalInfo[p + "_" + c] = (int)info.GetValue("survival" + p + c, typeof(int));
			timeAttackInfo[p + "_" + c] = (int)info.GetValue("timeattack" + p + c, typeof(int));
				
		}
		
		//SpaceTrekInfo
		spaceTrekCleared = new SpaceTrekInfo[numSTLevels];
		for(int i=0; i<numSTLevels; i++)
		{
			spaceTrekCleared[i] = new SpaceTrekInfo();
			
			spaceTrekCleared[i].unlocked = (bool)info.GetValue("spaceTrekUnlocked" + i, typeof(bool));
			spaceTrekCleared[i].cleared = (bool)info.GetValue("spaceTrekCleared" + i, typeof(bool));
		}
		
	}
	
	/// <summary>
	/// Writes every level, mode and Space Trek value as its own entry, using the sizes the record
	/// was built with.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
        for(int w=0; w<numWorlds; w++)
			for(int l=0; l<numLevels; l++)
		{
			//LevelsInfo
			info.AddValue("unlocked" + w + l, levelInfo[w,l].unlocked);
			info.AddValue("stars" + w + l, levelInfo[w,l].stars);
			info.AddValue("challenge" + w + l, levelInfo[w,l].challenge);
			info.AddValue("score" + w + l, levelInfo[w,l].score);
			info.AddValue("time" + w + l, levelInfo[w,l].time);
			
		}
		
		for(int p=10; p<15; p++)
			for(int c=6; c<13; c++)
		{
			//SurvivalInfo
			info.AddValue("survival" + p + c, survivalInfo[p + "_" + c]);
			
			//TimeAttackInfo
			info.AddValue("timeattack" + p + c, timeAttackInfo[p + "_" + c]);
		}
		
		for(int i=0; i<numSTLevels; i++)
		{
			info.AddValue("spaceTrekUnlocked" + i, spaceTrekCleared[i].unlocked);
			info.AddValue("spaceTrekCleared" + i, spaceTrekCleared[i].cleared);
		}
	}
}

/// <summary>
/// Reads and writes the live progress held by a GameSetup component on the same object, one file
/// per save slot.
/// </summary>
public class SaveAndLoad : MonoBehaviour {

	public string currentFilePath;
	GameSetup gameSetup;
	
	void Awake()
	{
		gameSetup = GetComponent<GameSetup>();
	}

    /// <summary>
    /// Slot n maps to gamedata&lt;n&gt;.sav in Application.persistentDataPath, e.g. slot 2 gives
    /// gamedata2.sav.
    /// </summary>
    public void Save()
    {
		Debug.Log("SAVE GAAAAAMEEEEE: /gamedata" + gameSetup.currentGameSlot + ".sav");
		currentFilePath = "/gamedata" + gameSetup.currentGameSlot + ".sav";
        Save(Application.persistentDataPath + currentFilePath);
    }

    public void Save(string filePath)
    {
        // The record is sized from GameSetup's counts; since reading always expects 10 worlds, 11
        // levels and 9 Space Trek levels, a file loads back only when the counts match.
        SaveData data = new SaveData(gameSetup.numWorlds, gameSetup.numLevels, gameSetup.numSTLevels);
		
        for(int w=0; w<gameSetup.numWorlds; w++)
			for(int l=0; l<gameSetup.numLevels; l++)
		{
			data.levelInfo[w,l] = gameSetup.levelInfo[w,l];
		}
		
		for(int p=10; p<15; p++)
			for(int c=6; c<13; c++)
		{
			data.survivalInfo[p + "_" + c] = gameSetup.survivalInfo[p + "_" + c];
			data.timeAttackInfo[p + "_" + c] = gameSetup.timeAttackInfo[p + "_" + c];
		}
		
		for(int i=0; i<gameSetup.numSTLevels; i++)
		{
			data.spaceTrekCleared[i] = gameSetup.spaceTrekCleared[i];
		}
		
        // FileMode.Create replaces any existing file for this slot.
        Stream stream = File.Open(filePath, FileMode.Create);
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        binaryFormatter.Binder = new VersionDeserializationBinder(); 
        binaryFormatter.Serialize(stream, data);
        stream.Close();
    }
	
	
	public bool Load()
    {
		Debug.Log("LOAD GAAAAAMEEEEE: /gamedata" + gameSetup.currentGameSlot + ".sav");
		currentFilePath = "/gamedata" + gameSetup.currentGameSlot + ".sav";
        return Load(Application.persistentDataPath + currentFilePath);
    }
	
	public bool Load(string filePath)
    {
		SaveData data = new SaveData(gameSetup.numWorlds, gameSetup.numLevels, gameSetup.numSTLevels);
		
		gameSetup.levelInfo = new LevelInfo[gameSetup.numWorlds, gameSetup.numLevels];
		gameSetup.spaceTrekCleared = new SpaceTrekInfo[gameSetup.numSTLevels];
		gameSetup.survivalInfo = new System.Collections.Hashtable();
		gameSetup.timeAttackInfo = new System.Collections.Hashtable();
        
		//Inicializacion para no coger valores anteriores en caso de que el archivo de guardado no exista
		for(int w=0; w<gameSetup.numWorlds; w++)
			for(int l=0; l<gameSetup.numLevels; l++)
		{
			gameSetup.levelInfo[w,l] = new LevelInfo();
		}
		
		for(int p=10; p<15; p++)
			for(int c=6; c<13; c++)
		{
			gameSetup.survivalInfo[p + "_" + c] = 0;
			gameSetup.timeAttackInfo[p + "_" + c] = 0;
			
		}
		
		for(int i=0; i<gameSetup.numSTLevels; i++)
		{
			gameSetup.spaceTrekCleared[i] = new SpaceTrekInfo();
			gameSetup.spaceTrekCleared[i].unlocked = false;
			gameSetup.spaceTrekCleared[i].cleared = false;
		}
		
		//Esto solo debe suceder la primera vez o cuando se borra una partida
		gameSetup.levelInfo[0,0].unlocked = true;
		
        // Without a file, GameSetup keeps the defaults set above and false is returned.
        if(File.Exists(filePath))
        {
            using(Stream stream = File.Open(filePath, FileMode.Open))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new VersionDeserializationBinder(); 
                // A corrupt file or a type the binder rejects throws here after the defaults were
                // set; the stream is closed all the same.
                data = (SaveData)binaryFormatter.Deserialize(stream);
            }
			
			//LevelsInfo
			for(int w=0; w<gameSetup.numWorlds; w++)
				for(int l=0; l<gameSetup.numLevels; l++)
			{
				gameSetup.levelInfo[w,l] = data.levelInfo[w,l];
			}
			
			//Other Game Modes_Info
			for(int p=10; p<15; p++)
				for(int c=6; c<13; c++)
			{
				gameSetup.survivalInfo[p + "_" + c] = data.survivalInfo[p + "_" + c];
				gameSetup.timeAttackInfo[p + "_" + c] = data.timeAttackInfo[p + "_" + c];
			}
			
			//SpaceTrekInfo
			for(int i=0; i<gameSetup.numSTLevels; i++)
			{
				gameSetup.spaceTrekCleared[i] = data.spaceTrekCleared[i];
			}
			
			return true;
        }
        else
        {
            return false;
        }
    }
	
	/// <summary>
	/// Uses the same slot naming as Save and Load; File.Delete does not throw when the file is
	/// absent.
	/// </summary>
	public void DeleteFile(int index)
	{
		string filePath = "/gamedata" + index + ".sav";
		File.Delete(Application.persistentDataPath + filePath);
	}
}

//Esto se necesita en caso de cambiar el archivo en futuras versiones. 
//Conserva la información aunque se añadan nuevos datos serializables
public sealed class VersionDeserializationBinder : SerializationBinder 
{ 
    /// <summary>
    /// Listed game types are matched by full name only; the assembly name is not compared, so these
    /// types still bind when the assembly that wrote the file differs.
    /// </summary>
    static readonly System.Type[] savedTypes = { typeof(SaveData), typeof(LevelInfo), typeof(SpaceTrekInfo) };

    public override System.Type BindToType(string assemblyName, string typeName) 
    { 
        // An empty assembly or type name skips both checks and ends in the exception.
        if (!string.IsNullOrEmpty(assemblyName) && 
				!string.IsNullOrEmpty(typeName)) 
        { 
            foreach (System.Type savedType in savedTypes)
            {
                if (savedType.FullName == typeName)
                    return savedType;
            }

            // Any other name is accepted only when it resolves to a primitive type or string, such
            // as "System.Int32"; everything else is rejected.
            System.Type primitiveType = System.Type.GetType(typeName, false);
            if (primitiveType != null && (primitiveType.IsPrimitive || primitiveType == typeof(string)))
                return primitiveType;
        } 

        throw new SerializationException("Unexpected type in save data: " + typeName); 
    } 
}
