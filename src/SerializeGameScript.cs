/*
 * Records a match as XML text and reads it back. Callers fill the shared state through
 * addInitialMatrix and addNewAction. saveData or saveClassicGameData then writes a GameData
 * element holding an InitialMatrix (saveData only) and an Actions list, prefixes an XML
 * declaration, and passes the text to platformGUI.SetBot as a coroutine. loadInitialMatrixInfo and
 * loadActionList parse such text into a grid and a list of ActionNode objects. saveData reads the
 * grid's bounds, so addInitialMatrix must run before it.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System;
using System.Collections.Generic;
using System.Globalization;

public class SerializeGameScript : MonoBehaviour {

	/// <summary>
	/// Grid indexed [x, y]: dimension 0 is written as matrixWidth and dimension 1 as matrixHeight.
	/// Only addInitialMatrix sets it.
	/// </summary>
	private	BallInfo[,] matrixInfo;
	/// <summary>
	/// Actions in the order addNewAction received them, and saveActionList writes them in that
	/// order. Nothing here clears the list, so each save includes every action added so far.
	/// </summary>
	private List<ActionNode> actionNodeList = new List<ActionNode>();

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Writes the initial grid, then the actions. With a null platformGUI the XML is still built
	/// but goes nowhere.
	/// </summary>
	public void saveData (PlatformGUI platformGUI, string filename, int skill)  {
		string output = string.Empty;
		System.IO.StringWriter sw = new System.IO.StringWriter();

		using (XmlTextWriter writer = new XmlTextWriter(sw)) 
		{
			writer.WriteStartElement("GameData");

			saveMatrixInfo (writer);
			saveActionList (writer);
		
			writer.WriteEndElement();

			// Flush pushes any text the writer still holds into sw before sw is read.
			writer.Flush();
			output = sw.ToString();
		}

		// The declaration is added by hand in front of the finished element text.
		string xmlOutput = "<?xml version=" + '"' + "1.0" + '"' + " encoding=" + '"' + "UTF-8" + '"' + "?>" + output;
		if (platformGUI != null) {
			StartCoroutine (platformGUI.SetBot (filename, skill, xmlOutput));
		}
	}

	/// <summary>
	/// Same as saveData but writes only the Actions element, so its output carries no InitialMatrix
	/// for loadInitialMatrixInfo to read.
	/// </summary>
	public void saveClassicGameData (PlatformGUI platformGUI, string filename, int skill)  {
		string output = string.Empty;
		System.IO.StringWriter sw = new System.IO.StringWriter();

		using (XmlTextWriter writer = new XmlTextWriter(sw)) 
		{
			writer.WriteStartElement("GameData");
		
			saveActionList (writer);
		
			writer.WriteEndElement();
		
			writer.Flush();
			output = sw.ToString();
		}

		string xmlOutput = "<?xml version=" + '"' + "1.0" + '"' + " encoding=" + '"' + "UTF-8" + '"' + "?>" + output;
		StartCoroutine (platformGUI.SetBot (filename, skill, xmlOutput));
	}

	/// <summary>
	/// Rebuilds the grid from the first InitialMatrix element in data. Each cell gets REGULAR_BALL
	/// as its type and false as the fourth constructor argument, whatever was saved. A cell that no
	/// Ball element names keeps the array's default value.
	/// </summary>
	public BallInfo[,] loadInitialMatrixInfo(string data)  {
		XmlDocument xmlDoc = new XmlDocument();
		
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ConformanceLevel = ConformanceLevel.Fragment;

		using (XmlReader reader = XmlReader.Create(new StringReader(data)))
		{
			xmlDoc.Load(reader);
			
			XmlNode initialMatrixNode = xmlDoc.GetElementsByTagName("InitialMatrix")[0];
			int matrixWidth = int.Parse (((XmlElement)initialMatrixNode).GetAttribute ("matrixWidth"));
			int matrixHeight = int.Parse (((XmlElement)initialMatrixNode).GetAttribute ("matrixHeight"));
			XmlNodeList ballNodes = initialMatrixNode.SelectNodes("Ball");

			// Rejects negative sizes and grids with more cells than there are Ball elements. The
			// long cast keeps width times height from overflowing int. Example: width 3 and height
			// 2 need at least 6 Ball elements, so with 5 it throws.
			if (matrixWidth < 0 || matrixHeight < 0 || (long)matrixWidth * matrixHeight > ballNodes.Count) {
				throw new FormatException ("Invalid matrix dimensions");
			}

			BallInfo[,] resultInfo = new BallInfo[matrixWidth, matrixHeight];

			foreach (XmlElement ballElement in ballNodes) {
				int ix = int.Parse (ballElement.GetAttribute ("ix"));
				int iy = int.Parse (ballElement.GetAttribute ("iy"));
				// A Ball outside the declared bounds is skipped instead of failing. A repeated
				// ix,iy pair overwrites the earlier ball.
				if (ix < 0 || ix >= matrixWidth || iy < 0 || iy >= matrixHeight) {
					continue;
				}
				int colorNum = int.Parse (ballElement.GetAttribute ("color"));
				int comboMultiplier = int.Parse (ballElement.GetAttribute ("comboMultiplier"));
				int timeValue = int.Parse (ballElement.GetAttribute ("timeValue"));
				
				resultInfo[ix,iy] = new BallInfo((BallScript.BallColor)colorNum, BallScript.BallType.REGULAR_BALL, comboMultiplier, false, timeValue);
			}
			
			return resultInfo;
		}	
	}

	/// <summary>
	/// Emits one Ball per cell with x in the outer loop and y in the inner loop, so a 2 by 2 grid
	/// writes (0,0), (0,1), (1,0), (1,1).
	/// </summary>
	private void saveMatrixInfo (XmlTextWriter writer) {
		writer.WriteStartElement ("InitialMatrix");

		writer.WriteStartAttribute ("matrixWidth");
		writer.WriteValue (matrixInfo.GetLength (0));
		writer.WriteEndAttribute ();

		writer.WriteStartAttribute ("matrixHeight");
		writer.WriteValue (matrixInfo.GetLength (1));
		writer.WriteEndAttribute ();

		for (int i = 0; i < matrixInfo.GetLength(0); i++) {
			for (int j = 0; j < matrixInfo.GetLength(1); j++) {

				writer.WriteStartElement ("Ball");

				writer.WriteStartAttribute ("ix");
				writer.WriteValue (i);
				writer.WriteEndAttribute ();

				writer.WriteStartAttribute ("iy");
				writer.WriteValue (j);
				writer.WriteEndAttribute ();

				writer.WriteStartAttribute ("color");
				writer.WriteValue ((int)matrixInfo[i,j].color);
				writer.WriteEndAttribute ();

				writer.WriteStartAttribute ("comboMultiplier");
				writer.WriteValue (matrixInfo[i,j].comboMultiplier);
				writer.WriteEndAttribute ();

				writer.WriteStartAttribute ("timeValue");
				writer.WriteValue (matrixInfo[i,j].timeValue);
				writer.WriteEndAttribute ();

				writer.WriteEndElement();
			}
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Each Action holds its type as an int and its time. Its child depends on the type: a
	/// direction element for CANNON_SHOT, and one Ball with a color for CANNON_BALL, PREVIEW_BALL
	/// and HOLD_BALL. NEW_LINE gets a Ball per entry of matrixInfo. Any other type gets no child.
	/// </summary>
	private void saveActionList (XmlTextWriter writer) {
		writer.WriteStartElement ("Actions");
		
		foreach (ActionNode node in actionNodeList) {
			writer.WriteStartElement ("Action");
			
			writer.WriteStartAttribute ("type");
			writer.WriteValue ((int)node.actionNodeType);
			writer.WriteEndAttribute ();
			
			writer.WriteStartAttribute ("time");
			// WriteValue formats the float without regard to culture, which is why loadActionList
			// parses it with InvariantCulture.
			writer.WriteValue (node.time);
			writer.WriteEndAttribute ();
			
			switch(node.actionNodeType)
			{
			case ActionNodeType.CANNON_SHOT:
				writer.WriteStartElement ("direction");
				
				writer.WriteStartAttribute ("x");
				writer.WriteValue (node.direction.x);
				writer.WriteEndAttribute ();
				
				writer.WriteStartAttribute ("y");
				writer.WriteValue (node.direction.y);
				writer.WriteEndAttribute ();
				
				writer.WriteEndElement();	
				break;
			case ActionNodeType.CANNON_BALL:
				writer.WriteStartElement ("Ball");
				
				writer.WriteStartAttribute ("color");
				writer.WriteValue ((int)node.color);
				writer.WriteEndAttribute ();
				
				writer.WriteEndElement();
				break;
			case ActionNodeType.PREVIEW_BALL:
				writer.WriteStartElement ("Ball");
				
				writer.WriteStartAttribute ("color");
				writer.WriteValue ((int)node.color);
				writer.WriteEndAttribute ();
				
				writer.WriteEndElement();
				break;
			case ActionNodeType.HOLD_BALL:
				writer.WriteStartElement ("Ball");
				
				writer.WriteStartAttribute ("color");
				writer.WriteValue ((int)node.color);
				writer.WriteEndAttribute ();
				
				writer.WriteEndElement();
				break;
			case ActionNodeType.NEW_LINE:
				for (int i = 0; i < node.matrixInfo.Length; ++i) {
					writer.WriteStartElement ("Ball");
					
					writer.WriteStartAttribute ("ix");
					writer.WriteValue (node.matrixInfo [i].ix);
					writer.WriteEndAttribute ();
					
					writer.WriteStartAttribute ("iy");
					writer.WriteValue (node.matrixInfo [i].iy);
					writer.WriteEndAttribute ();
					
					writer.WriteStartAttribute ("color");
					writer.WriteValue ((int)node.matrixInfo [i].color);
					writer.WriteEndAttribute ();
					
					writer.WriteStartAttribute ("comboMultiplier");
					writer.WriteValue (node.matrixInfo [i].comboMultiplier);
					writer.WriteEndAttribute ();					
					
					writer.WriteStartAttribute ("timeValue");
					writer.WriteValue (node.matrixInfo [i].timeValue);
					writer.WriteEndAttribute ();

					writer.WriteEndElement ();
				}
				break;
			}
			
			writer.WriteEndElement();
		}
		
		writer.WriteEndElement ();
	}

	
	/// <summary>
	/// Builds one ActionNode per Action element anywhere in the document, in document order. It
	/// reads the same per-type children that saveActionList writes. The ball and posY fields are
	/// left at their defaults.
	/// </summary>
	public List<ActionNode> loadActionList (string data)  {
		List<ActionNode> resultNodes = new List<ActionNode> ();

		XmlDocument xmlDoc = new XmlDocument();
		
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ConformanceLevel = ConformanceLevel.Fragment;
		
		using (XmlReader reader = XmlReader.Create(new StringReader(data)))
		{
			xmlDoc.Load(reader);	
			XmlNodeList actionNodes = xmlDoc.GetElementsByTagName("Action");
			
			foreach (XmlElement actionNode in actionNodes) 
			{
				ActionNode node = new ActionNode (
					(ActionNodeType)int.Parse (actionNode.GetAttribute ("type")));					

				// InvariantCulture reads the decimal point the same way on any machine locale,
				// matching how the writer formatted the value.
				node.time = float.Parse (actionNode.GetAttribute("time"), CultureInfo.InvariantCulture);
				
				switch(node.actionNodeType)
				{
				case ActionNodeType.CANNON_SHOT:
				{
					XmlNode directionNode = actionNode.SelectSingleNode("direction");
					node.direction = new Vector2 (float.Parse (((XmlElement)directionNode).GetAttribute ("x"), CultureInfo.InvariantCulture), float.Parse (((XmlElement)directionNode).GetAttribute ("y"), CultureInfo.InvariantCulture));
					break;
				}
				case ActionNodeType.CANNON_BALL:
				{
					XmlNode ballNode = actionNode.SelectSingleNode("Ball");
					node.color = (BallScript.BallColor)(int.Parse (((XmlElement)ballNode).GetAttribute("color")));
					break;
				}
				case ActionNodeType.HOLD_BALL:
				{
					XmlNode ballNode = actionNode.SelectSingleNode("Ball");
					node.color = (BallScript.BallColor)(int.Parse (((XmlElement)ballNode).GetAttribute("color")));
					break;
				}
				case ActionNodeType.PREVIEW_BALL:
				{
					XmlNode ballNode = actionNode.SelectSingleNode("Ball");
					node.color = (BallScript.BallColor)(int.Parse (((XmlElement)ballNode).GetAttribute("color")));
					break;
				}	
				case ActionNodeType.NEW_LINE:
				{
					XmlNodeList ballNodes = actionNode.SelectNodes("Ball");
					// The array is sized from the Ball count up front. ix is the next slot to
					// fill, not a grid coordinate.
					BallInfo[] ballInfos = new BallInfo[ballNodes.Count];
					int ix = 0;
					foreach (XmlElement ballNode in ballNodes) {
						BallInfo info = new BallInfo();
						info.ix = int.Parse (ballNode.GetAttribute ("ix"));
						info.iy = int.Parse (ballNode.GetAttribute ("iy"));
						info.color = (BallScript.BallColor)(int.Parse (ballNode.GetAttribute("color")));
						info.comboMultiplier = int.Parse (ballNode.GetAttribute ("comboMultiplier"));
						info.timeValue = int.Parse (ballNode.GetAttribute ("timeValue"));

						ballInfos[ix] = info;
						++ix;
					}
					node.matrixInfo = ballInfos;					
					break;
				}
				}
				resultNodes.Add (node);
			}
		}

		return resultNodes;
	}

	/// <summary>
	/// Stores a reference to the caller's array, not a copy, so changes the caller makes later
	/// still appear in the next saveData.
	/// </summary>
	public void addInitialMatrix (BallInfo[,] info) {
		matrixInfo = info;
	}

	public void addNewAction (ActionNode node) {
		actionNodeList.Add (node);
	}
}

/// <summary>
/// One recorded event. Which of direction, matrixInfo or color means anything depends on
/// actionNodeType. Only those fields, plus the type and time, are saved.
/// </summary>
public class ActionNode {
	public ActionNodeType actionNodeType;	
	public float time;

	//CANNON_SHOT		
	public Vector2 direction;

	//NEW_LINE
	public BallInfo[] matrixInfo;

	/// <summary>
	/// Neither written nor read by the serializer.
	/// </summary>
	public BallScript ball;	

	//CANNON_BALL
	//PREVIEW_BALL
	//HOLD_BALL
	public BallScript.BallColor color;	

	/// <summary>
	/// Neither written nor read by the serializer.
	/// </summary>
	public float posY;

	public ActionNode (ActionNodeType type) {
		actionNodeType = type;		
	}		
}
