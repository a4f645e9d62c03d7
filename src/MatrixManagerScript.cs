/*
 * Saves and loads editor matrices as XML files in the folder returned by
 * DataBase.CreateFolder("Data"). Writing builds the XML in memory, then writes a declaration line
 * followed by that text to filename.xml. Reading passes the whole file text to
 * GameManagerScript.readXMLMatrixDataByData and returns its BallInfo list. When DataBase.CheckFile
 * reports the file absent, it returns an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ionic.Zlib;
using JsonFx.Json;
using System.Xml.Serialization;


public class MatrixManagerScript : MonoBehaviour 
{
	public MatrixManagerScript()
	{
	}
	

	/// <summary>
	/// Writes the balls given (the editor passes only non-empty ones), as color, type, ix and iy
	/// integers, under a Balls root carrying matrixWidth, and returns the XML without the declaration line.
	/// </summary>
	public string  writeXMLMatrixData(string filename, int matrixWidth, List<GameObject> ballList)
	{
		string encodedResult = string.Empty;
		string dataPath = DataBase.CreateFolder("Data");

		StringWriter textWriter = new StringWriter (); //string to save the xml file

		// FileMode.Create truncates any existing file to zero length. Nothing is written through
		// this stream, but the later OpenOrCreate does not truncate, so a shorter save would
		// otherwise leave old bytes at the end.
		using (FileStream fileStream = new FileStream(dataPath + "/" + filename + ".xml", FileMode.Create))
		{
			// This writer targets the StringWriter, not the file. WriteStartDocument is never
			// called, so no declaration is produced here.
			using(XmlTextWriter xmlTextWriter = new XmlTextWriter(textWriter))
			{
				xmlTextWriter.WriteStartElement("Balls");
				xmlTextWriter.WriteStartAttribute("matrixWidth");
				xmlTextWriter.WriteValue(matrixWidth);
				xmlTextWriter.WriteEndAttribute();

				foreach(GameObject ball in ballList)
				{
					xmlTextWriter.WriteStartElement("Ball");
					xmlTextWriter.WriteStartAttribute("color");
					xmlTextWriter.WriteValue((int)ball.GetComponent<BallInfoScript>().color);
					xmlTextWriter.WriteEndAttribute();
					xmlTextWriter.WriteStartAttribute("type");
					xmlTextWriter.WriteValue((int)ball.GetComponent<BallInfoScript>().type);
					xmlTextWriter.WriteEndAttribute();
					xmlTextWriter.WriteStartAttribute("ix");
					xmlTextWriter.WriteValue(ball.GetComponent<BallInfoScript>().ix);
					xmlTextWriter.WriteEndAttribute();
					xmlTextWriter.WriteStartAttribute("iy");
					xmlTextWriter.WriteValue(ball.GetComponent<BallInfoScript>().iy);
					xmlTextWriter.WriteEndAttribute();
					xmlTextWriter.WriteEndElement();
				}

				xmlTextWriter.WriteEndElement();
				
				// Flushing pushes buffered output into the StringWriter before its text is read.
				xmlTextWriter.Flush();
				encodedResult = textWriter.ToString();
			}
		}


		using (FileStream fileStream = new FileStream(dataPath + "/" + filename + ".xml", FileMode.OpenOrCreate))
		{
			using (StreamWriter streamWriter = new StreamWriter(fileStream))
			{
				// StreamWriter's default encoding is UTF-8, which matches the declared encoding.
				streamWriter.WriteLine("<?xml version=" + '"' + "1.0" + '"' + " encoding=" + '"' + "UTF-8" + '"' + "?>");
				streamWriter.WriteLine(encodedResult);
			}
		}
		Debug.Log ("Matrix saved");

		return encodedResult;
	}

	public List<BallInfo> readXMLMatrixData(string filename)
	{
		List<BallInfo> ballList = new List<BallInfo>();
		
		string path = DataBase.CreateFolder("Data");
		// When the file is missing, loadMatrix receives an empty list and leaves the grid cleared.
		if (DataBase.CheckFile (filename+".xml"))
		{
			// The game's reader of the matrix text reads the file too.
			int matrixWidth = 0;
			// The width read from the file is discarded; the editor keeps its own matrixWidth.
			ballList = GameManagerScript.readXMLMatrixDataByData(File.ReadAllText(path + "/" + filename + ".xml"), ref matrixWidth);
		}
	
		return ballList;
	}

}
