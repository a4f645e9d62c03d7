/*
 * Loads country names and each country's region names once from a bundled XML resource, then
 * serves them from static fields. Both getters call initCountryRegion first. After the first load
 * it returns at once, because regions is no longer null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace clientPlatform{
public static class CountriesLoader{	
	static Dictionary<string,string[]> regions=null;
	/// <summary>
	/// Has a fixed 214 slots: fewer countries in the XML leave trailing nulls, and more throw
	/// IndexOutOfRangeException.
	/// </summary>
	static string[] countries=new string[214];
	static void initCountryRegion(){
		if(regions!=null)
			return;
		regions=new Dictionary<string,string[]>();
		XmlDocument doc=new XmlDocument();
		TextAsset xml=Resources.Load("PlatformResources/countries") as TextAsset;
		using(XmlReader reader = XmlReader.Create(new StringReader(xml.text))){
			doc.Load(reader);
			XmlNodeList root=doc.GetElementsByTagName("root");
			
			XmlNodeList lCountries=((XmlElement)root[0]).GetElementsByTagName("countries");
			XmlNodeList lRegions=((XmlElement)root[0]).GetElementsByTagName("regions");
			int i=0;
			Debug.LogWarning("num of countries:"+lCountries.Count);
			
			// Only the first countries element is read, and its names fill the array in document
			// order.
			XmlNodeList countryNodes=((XmlElement)lCountries[0]).GetElementsByTagName("country");
			foreach(XmlElement country in countryNodes){
				string name=country.GetAttribute("name");
				countries[i++]=name;
			}
			Debug.Log(countries);
			
			foreach(XmlElement regionNodes in lRegions){
				XmlNodeList regionCountries=regionNodes.GetElementsByTagName("country");
				// GetElementsByTagName searches all descendants, so country elements nested deeper
				// are collected too.
				foreach(XmlElement countryN in regionCountries){
					XmlNodeList regionList=countryN.GetElementsByTagName("region");
					string[] regionNames=new string[regionList.Count];
					i=0;
					foreach(XmlElement r in regionList){
						regionNames[i++]=r.GetAttribute("name");
					}
					// Dictionary.Add throws if a country name appears twice across the region
					// lists.
					regions.Add(countryN.GetAttribute("name"),regionNames);
				}
			}
		}
		Debug.LogWarning("cargados countries y regions");
	}
	
	public static Dictionary<string,string[]> getRegions(){
		initCountryRegion();
		return regions;
	}
	
	public static string[] getCountries(){
		initCountryRegion();
		return countries;
	}
}
}
