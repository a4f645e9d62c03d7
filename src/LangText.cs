/*
 * Loads localized strings from XML text assets under Resources/LangPacks, one per language, and
 * serves them by ID. SetUp indexes the assets by a language parsed from each asset's name.
 * ChangeLanguage picks the requested language or falls back to the first available one, and
 * LoadLanguage fills the lookup table from that asset's XML for GetText to read. LongText and
 * DragFunction draw scrollable IMGUI text that follows touch or mouse drags, and TextBox reuses
 * DragFunction for its lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;

public class LangText
{
    public static SystemLanguage CurrentLang;
    private static Dictionary<SystemLanguage, TextAsset> LanguageAssets = new Dictionary<SystemLanguage, TextAsset>();
    private static Dictionary<string, string> Language = new Dictionary<string, string>();
    private static List<SystemLanguage> AvailableLangs = new List<SystemLanguage>();
    public static Vector2 scrollPosition = Vector2.zero;


    public static void SetUp()
    {
        LanguageAssets.Clear();
        AvailableLangs.Clear();
        foreach (TextAsset textAsset in Resources.LoadAll<TextAsset>("LangPacks"))
        {
            // Each asset name must be a SystemLanguage member name, or Enum.Parse throws; two
            // assets for the same language make Add throw.
            LanguageAssets.Add((SystemLanguage)Enum.Parse(typeof(SystemLanguage), textAsset.name), textAsset);
        }
        foreach (KeyValuePair<SystemLanguage, TextAsset> o in LanguageAssets)
        {
            AvailableLangs.Add(o.Key);
        }
    }

    public static void ChangeLanguage(SystemLanguage lang)
    {

        if ((LanguageAssets.Count > 0) && (AvailableLangs.Count > 0))
        {
            if (AvailableLangs.Contains(lang))
            {
                CurrentLang = lang;
                LoadLanguage(lang);
            }
            else
            {
                // An unknown language falls back to the first available one, in the dictionary's
                // enumeration order.
                CurrentLang = AvailableLangs[0];
                LoadLanguage(AvailableLangs[0]);
            }
        }
        else
        {
            // Nothing indexed yet, so the packs are indexed before the request is retried.
            SetUp();
            ChangeLanguage(lang);
        }
    }

    public static string GetText(string ID)
    {
        string text = string.Empty;
        // TryGetValue sets text to null when the ID is missing, so an unknown ID returns null, not
        // an empty string.
        Language.TryGetValue(ID, out text);
        return text;
    }

    public static List<SystemLanguage> GetAvailableLanguageList()
    {
        // Returns the live list, which SetUp clears and refills.
        return AvailableLangs;
    }

    public static void LoadLanguage(SystemLanguage lang)
    {
        // Cleared first so no strings from the previous language remain.
        Language.Clear();
        if ((LanguageAssets.Count > 0) && (AvailableLangs.Contains(lang)))
        {
            Dictionary<string, string> resultDictionary = ReadXMLLangData(LanguageAssets[lang].text);
            foreach (KeyValuePair<string, string> c in resultDictionary)
            {
                Language.Add(c.Key, c.Value);
            }
        }
        else
        {
            ChangeLanguage(lang);
        }
    }

    public static Dictionary<string, string> ReadXMLLangData(string data)
    {
        XmlDocument xmlDoc = new XmlDocument();
        Dictionary<string, string> resultDictionary = new Dictionary<string, string>();
        using (XmlReader reader = XmlReader.Create(new StringReader(data)))
        {
            xmlDoc.Load(reader);
            XmlNodeList rootList = xmlDoc.GetElementsByTagName("Language");
            // Expects a root Language element whose LangContent elements carry ID and Text
            // attributes; only the first Language element is read.
            XmlNodeList childNodeList = ((XmlElement)rootList[0]).GetElementsByTagName("LangContent");
            foreach (XmlElement element in childNodeList)
            {
                string id = element.GetAttribute("ID");
                string text = element.GetAttribute("Text");
                // A repeated ID makes Add throw, so IDs must be unique within a pack.
                resultDictionary.Add(id, text);
            }

            return resultDictionary;
        }
    }
    public static void LongText(string text, GUIStyle Label = null){
        // Every caller shares the one static scrollPosition, so a new text opens at the previous
        // text's offset.
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.ExpandHeight(false));
        scrollPosition = DragFunction(scrollPosition);
        GUILayout.Label (text, (Label != null) ? Label : GUI.skin.label, GUILayout.ExpandHeight(true));
        GUILayout.EndScrollView ();
    }

    public static Vector2 DragFunction(Vector2 scrollBar)
    {
        // On phones a moving first touch adds its delta and returns at once, so a mouse drag in
        // the same frame is not added as well.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Vector2 dragDelta = Input.GetTouch(0).deltaPosition;
                    Debug.LogWarning(dragDelta);
                    scrollBar += dragDelta;
                    return scrollBar;
                }
            }
        }
        if (Event.current.type == EventType.mouseDrag)
        {
            scrollBar = scrollBar + Event.current.delta;
        }
        return scrollBar;
    }

}
