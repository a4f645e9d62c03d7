using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class XMLdata {
    public XMLdata() {
    }

    /// <summary>
    /// Empties the root of an existing file and does nothing if the file is missing. The folder is
    /// joined directly onto Application.dataPath, so it must carry its own separators.
    /// </summary>
    public void WriteXml(string name, string folder) {
        string path = Application.dataPath + folder + name + ".xml";

        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while loading.
        xmlDoc.XmlResolver = null;
        if (File.Exists(path)) {
            xmlDoc.Load(path);
            XmlElement root = xmlDoc.DocumentElement;
            root.RemoveAll();
            xmlDoc.Save(path);
        }
    }

    public List<string[]> ReadXMLAnimData(string data) {
        XmlDocument xmlDoc = new XmlDocument();
        List<string[]> dataList = new List<string[]>();

        using (XmlReader reader = XmlReader.Create(new StringReader(data))) {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            xmlDoc.Load(reader);

            // Only the first Animations element is read; if there is none, the next call throws.
            XmlNodeList levelList = xmlDoc.GetElementsByTagName("Animations");
            XmlNodeList textureList = ((XmlElement)levelList[0]).GetElementsByTagName("Animation");

            foreach (XmlElement texture in textureList) {
                // This order is what Sprite.ReadXmlAnimFile indexes by; a missing attribute comes
                // back as an empty string.
                string[] stringLevelData = new string[8] {
                    texture.GetAttribute("Name"),
                    texture.GetAttribute("TextureID"),
                    texture.GetAttribute("StartFrame"),
                    texture.GetAttribute("EndFrame"),
                    texture.GetAttribute("FrameSequence"),
                    texture.GetAttribute("Rows"),
                    texture.GetAttribute("Columns"),
                    texture.GetAttribute("NumLoops")
                };

                dataList.Add(stringLevelData);
            }
        }
        return dataList;
    }
}
