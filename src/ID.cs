/*
 * Loads an XML resource into a static dictionary that maps each Achievement and Leaderboard
 * element's ID attribute to its Text attribute, then answers lookups in both directions. SetUp
 * must run before any lookup, or the dictionary stays empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;


public static class ID {
	
	static Dictionary<string,string> IDDictionary = new Dictionary<string,string>();
	
    /// <summary>
    /// Calling this twice re-adds the same keys, and Add throws on the repeats.
    /// </summary>
    public static void SetUp() 
	{
       ReadID();
    }

    private static void ReadID() {
        // Carga texto del fichero XML
		XmlDocument xmlDoc = new XmlDocument();
        TextAsset txtAsset = Resources.Load("PlatformID/ID") as TextAsset;
       
        using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(txtAsset.text)))
        {
		 	xmlDoc.Load(reader);
		 	
			// Devuelve una lista de achievements
			XmlNodeList nodeList_ID = xmlDoc.GetElementsByTagName("ID");
			
			// Only the first ID element is searched, though Achievement elements at any depth
			// under it are found.
			XmlNodeList nodeList_Achievements = ((XmlElement)nodeList_ID[0]).GetElementsByTagName("Achievement");
			 
			foreach(XmlElement elem in nodeList_Achievements){
				string keyID = elem.GetAttribute("ID");
				string valueText = elem.GetAttribute("Text");
				
				// Add throws if an ID repeats, including one shared by an achievement and a
				// leaderboard.
				IDDictionary.Add(keyID, valueText);
			}
		 	
			 // Devuelve una lista de mejores puntuaciones
			XmlNodeList nodeList_Leaderboards = ((XmlElement)nodeList_ID[0]).GetElementsByTagName("Leaderboard");
			 
			foreach(XmlElement elem in nodeList_Leaderboards){
				string keyID =elem.GetAttribute("ID");
				string valueText =elem.GetAttribute("Text");
				
				IDDictionary.Add(keyID, valueText);
			}
        }
    }
	
	// Recuperamos por el identificador
	public static string GetTextID(string ID)
	{
		string texto = string.Empty;
		
		// On a miss TryGetValue resets texto to null, so an unknown ID returns null, not the empty
		// string.
		IDDictionary.TryGetValue(ID, out texto);
		
		return texto;
	}
	
	// Recuperamos por el texto
	public static string GetID(string text)
	{
		// Linear scan over all entries; if several share the text, whichever the dictionary
		// enumerates first is returned.
		foreach (var pair in IDDictionary)
		{
			if (pair.Value == text)
			{
				return pair.Key;
			}
		}
		return string.Empty;
	}
}
