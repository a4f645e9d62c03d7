/*
 * Reads sprite animation records from XML text into string arrays for Sprite. It can also empty
 * the root of an XML file under the application data folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class XMLdata {
    public XMLdata() {
    }

    /// <summary>
    /// The path joins the data path, folder and name as given, so folder must carry its own
    /// separators. A missing file is left alone; an existing one is saved with an empty root
    /// element.
    /// </summary>
    public void WriteXml(string name, string folder) {
        string path = Application.dataPath + folder + name + ".xml";

        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver set, external DTDs and entities are not fetched on load.
        xmlDoc.XmlResolver = null;
        if (File.Exists(path)) {
            xmlDoc.Load(path);
            XmlElement root = xmlDoc.DocumentElement;
            root.RemoveAll();
            xmlDoc.Save(path);
        }
    }

    /// <summary>
    /// Uses the first Animations element. For each Animation below it, it collects eight attributes
    /// in the fixed order Sprite's reader indexes, and a missing attribute gives an empty string.
    /// Text without an Animations element throws.
    /// </summary>
    public List<string[]> ReadXMLAnimData(string data) {
        XmlDocument xmlDoc = new XmlDocument();
        List<string[]> dataList = new List<string[]>();

        using (XmlReader reader = XmlReader.Create(new StringReader(data))) {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            xmlDoc.Load(reader);

            XmlNodeList animationsList = xmlDoc.GetElementsByTagName("Animations");
            XmlNodeList animationList = ((XmlElement)animationsList[0]).GetElementsByTagName("Animation");

            foreach (XmlElement animation in animationList) {
                string[] animData = new string[8] {
                    animation.GetAttribute("Name"),
                    animation.GetAttribute("TextureID"),
                    animation.GetAttribute("StartFrame"),
                    animation.GetAttribute("EndFrame"),
                    animation.GetAttribute("FrameSequence"),
                    animation.GetAttribute("Rows"),
                    animation.GetAttribute("Columns"),
                    animation.GetAttribute("NumLoops")
                };

                dataList.Add(animData);
            }
        }
        return dataList;
    }
}
