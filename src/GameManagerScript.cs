using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Sits on the object tagged "GameManager"; holds the board sizes and the matrix XML helpers.
/// Ball size is minBallSize at minMatrixWidth and shrinks as the matrix widens.
/// </summary>
public class GameManagerScript : MonoBehaviour {

	public static float spritePlane = 1f; // world size of a ball sprite at scale 1
	public static float minBallSize = 0.5f;
	public static int minMatrixWidth = 10;
	public static int maxMatrixWidth = 14;
	public static int minMatrixColors = 6;
	public static int maxMatrixColors = 12;
	public static int ballScore = 10;

	public static T GetRandomList<T>(List<T> list) {
		return list[Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Reads the text MatrixManagerScript.writeXMLMatrixData writes and sets matrixWidth from its root;
	/// MatrixManagerScript.readXMLMatrixData reads the saved file with it.
	/// </summary>
	public static List<BallInfo> readXMLMatrixDataByData(string xml, ref int matrixWidth) {
		List<BallInfo> ballList = new List<BallInfo>();
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xml);
		matrixWidth = int.Parse(xmlDoc.DocumentElement.GetAttribute("matrixWidth"));
		foreach(XmlElement localNode in xmlDoc.GetElementsByTagName("Ball")) {
			BallInfo bi = new BallInfo();
			bi.color = (BallScript.BallColor)(int.Parse(localNode.GetAttribute("color")));
			bi.type = (BallScript.BallType)(int.Parse(localNode.GetAttribute("type")));
			bi.ix = int.Parse(localNode.GetAttribute("ix"));
			bi.iy = int.Parse(localNode.GetAttribute("iy"));
			ballList.Add(bi);
		}
		return ballList;
	}

	public static int getMatrixWidth(string matrixName) {
		int matrixWidth = 0;
		readXMLMatrixDataByData((Resources.Load("Data/Matrices/" + matrixName) as TextAsset).text, ref matrixWidth);
		return matrixWidth;
	}
}
