/*
 * A static in-memory string cache with a size cap and a lifetime for each entry. Each entry sits
 * in three tables at once: valueTable by key, ttlTable sorted by expiry time, and usedTable sorted
 * by last-use time. Both delete helpers remove an entry from all three tables so they stay in
 * step. put evicts one entry when the cache is full, taking an expired one if there is one and
 * otherwise the least recently used. get drops expired entries when they are read and moves live
 * ones to the newest use time.
 */
using UnityEngine;
using System.Collections;

namespace clientPlatform{
public static class Cache
{
	/// <summary>
	/// Lifetime in minutes; 0.1 minutes is six seconds.
	/// </summary>
	public static double MinutesLive=0.1;
	
	private class item
	{
		public string key;
		public string value;
		/// <summary>
		/// Expiry time; it is also this entry's key in ttlTable.
		/// </summary>
		public System.DateTime ttl;
		public System.DateTime usedT;
		
		public item(string key,string value){
			this.key=key;
			this.value=value;
			this.ttl=System.DateTime.Now.AddMinutes(MinutesLive);
			this.usedT=System.DateTime.Now;
		}
	}
	
	/// <summary>
	/// Both comparers sort plain DateTime keys in ascending order, so index 0 always holds the
	/// earliest time.
	/// </summary>
	private class TtlComparer : System.Collections.IComparer
	{
		public TtlComparer(){}
		public int Compare(System.Object in1, System.Object in2)
		{
			System.DateTime item1=(System.DateTime) in1;
			System.DateTime item2=(System.DateTime) in2;
			return item1.CompareTo(item2);
		}
	}

	private class UsedComparer : System.Collections.IComparer
	{
		public UsedComparer(){}
		public int Compare(System.Object in1, System.Object in2)
		{
			System.DateTime item1=(System.DateTime) in1;
			System.DateTime item2=(System.DateTime) in2;
			return item1.CompareTo(item2);
		}
	}
	
	private static TtlComparer ttlComp=new TtlComparer();
	private static UsedComparer usedComp=new UsedComparer();
	private static System.Collections.Hashtable valueTable=new System.Collections.Hashtable();
	private static System.Collections.SortedList ttlTable=new System.Collections.SortedList(ttlComp);
	private static System.Collections.SortedList usedTable=new System.Collections.SortedList(usedComp);
	
	/// <summary>
	/// Cap on the number of entries; a put made at or above it first removes exactly one entry.
	/// </summary>
	public static int size=100;
	
	/// <summary>
	/// Finds the entry's usedTable slot with a linear search on the item; all three removals are
	/// needed to keep the tables consistent.
	/// </summary>
	private static void deleteByTTLindex(int indexTtl){
		string key=(string)ttlTable.GetByIndex(indexTtl);
		item it=(item)valueTable[key];
		int indexUsed=usedTable.IndexOfValue(it); 
		valueTable.Remove(key);
		ttlTable.RemoveAt(indexTtl);
		usedTable.RemoveAt(indexUsed);
	}
	
	/// <summary>
	/// ttlTable maps each time to a key, so the entry's position there is found with a linear
	/// search on the key.
	/// </summary>
	private static void deleteByUsedIndex(int indexUsed){
		item it=(item)usedTable.GetByIndex(indexUsed);
		valueTable.Remove(it.key);
		ttlTable.RemoveAt(ttlTable.IndexOfValue(it.key));
		usedTable.RemoveAt(indexUsed);
	}
	
	public static void put(string key,string value) {
		//si ya estaba, se reemplaza
		if(valueTable.ContainsKey(key)){
			// The old entry is removed first, so replacing an existing key never triggers an
			// eviction.
			deleteByUsedIndex(usedTable.IndexOfKey(((item)valueTable[key]).usedT));
		}
		//chequear si necesitamos spacio
		if(valueTable.Count>=size){
			//hacer espacio
			//calcular las que caducaron segun el tiempo
			int count=ttlTable.Count;
			int i=0;
			bool found=false;
			//recorre las que no caducaron
			for(;i<count && !found;i++){
				// Times come in ascending expiry order, so if any entry has expired, the one at
				// index 0 has. With expiries t0<t1<t2 and now past t1, found is set at i=0, i then
				// steps to 1, and index 0 is deleted.
				System.DateTime time=(System.DateTime)ttlTable.GetKey(i);
				//si caducó -> la borro..
				if(time.CompareTo(System.DateTime.Now)<0){
					found=true;
				}
			}
			//elimino la última vencida
			if(found){
				// The loop has already moved i one past the match, hence i-1.
				deleteByTTLindex(i-1);
			}else{//si no tengo vencidas, borro el usado hace más tiempo...
				deleteByUsedIndex(0);				
			}
		}
		
		item it=new item(key,value);
		//las listas ordenadas no admiten dos tiempos iguales
		while(ttlTable.ContainsKey(it.ttl)) it.ttl=it.ttl.AddTicks(1);
		while(usedTable.ContainsKey(it.usedT)) it.usedT=it.usedT.AddTicks(1);
		valueTable.Add(key,it);
		ttlTable.Add(it.ttl,it.key);
		usedTable.Add(it.usedT,it);
	}
	
	
	public static string get(string key,string valueForNot) {
		item it=(item)valueTable[key];
		//chequeo si existe.. si no devuelvo el valueForNot
		if(it==null){
			Debug.Log("CACHE: no existe entrada en cache");
			return valueForNot;
		}else{
			//chequeo que no caducó.. pasó más el TTL.. entonces lo borro y devuelvo el valueFornot
			if(it.ttl.CompareTo(System.DateTime.Now)<0){
				Debug.Log("CACHE: borrando entrada en cache"); 
				int indexUsed=usedTable.IndexOfKey(it.usedT);
				deleteByUsedIndex(indexUsed);
				return valueForNot;
			}else{
				Debug.Log("CACHE: item get("+key+"): "+it.value);
				Debug.Log("CACHE: item get("+key+"): "+it.usedT);
				Debug.Log("CACHE: usedtable==null"+((usedTable==null)?("true"):("false")));
				
				// The old use time must be looked up before it is overwritten below, or its slot
				// could not be found.
				int indexUsed=usedTable.IndexOfKey(it.usedT);
				((item)valueTable[key]).usedT=System.DateTime.Now;
				// valueTable holds this same item object, so this repeats the assignment just
				// above.
				it.usedT=System.DateTime.Now;
				usedTable.RemoveAt(indexUsed);
				while(usedTable.ContainsKey(it.usedT)) it.usedT=it.usedT.AddTicks(1);
				// Re-adding the entry under the fresh time makes it the most recently used one,
				// last in usedTable.
				usedTable.Add(it.usedT,it);
				return it.value;
			}
		}
	}
}
}
