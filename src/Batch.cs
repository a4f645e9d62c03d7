/*
 * Keeps a list of pending SDKRequest objects on an object that survives scene loads, and mirrors
 * the list to an encrypted file through myFileManager after each change. Awake builds the file
 * manager for the current platform and Start then loads the list, so loading depends on Awake
 * having run first. The file holds a JSON array of strings, each string being the JSON of one
 * request. add, AddUserToPending and delete each change the list and then save it whole.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using clientPlatform;
using static clientPlatform.Requests;


public class Batch : MonoBehaviour{ 
	
	/// <summary>
	/// load replaces this list with a new one, so a list taken earlier from getRequests stops
	/// tracking it.
	/// </summary>
	public List<SDKRequest> lista = new List<SDKRequest>();

	private myFileManager fileManager= null;
	private const string BATCH_FILE = "batch.xml";
	
	public List<SDKRequest> getRequests(){
		return lista;
	}
	
	public void Awake () {
		Debug.Log ("BATCH Awake");
		DontDestroyOnLoad(this.gameObject);
		if (!Application.isEditor) {
			fileManager = new myFileManager("/sdcard/CalvoTia/lorleza/", Application.persistentDataPath, BATCH_FILE,"AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=");
		} else if (Application.platform == RuntimePlatform.OSXEditor) {
			fileManager = new myFileManager(Application.dataPath+"/sdcard/CalvoTia/lorleza/", null, BATCH_FILE,"AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=");
		} else if (Application.platform == RuntimePlatform.WindowsEditor) {
			fileManager = new myFileManager("/sdcard/CalvoTia/lorleza/", Application.persistentDataPath, BATCH_FILE,"AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=");
		}
		Debug.Log("batch Awake \n");
	}

	public void Start () {
		load();
	}
	
	public override string ToString()
	{
		string toRet="{";
		// The loop stops one item short, so the last item is written after it with no trailing
		// comma; two requests give "{a,b}", and none give "{}".
		for(int i=0;i<lista.Count-1;i++){
			toRet=toRet + JsonFx.Json.JsonWriter.Serialize(lista[i])+",";
		}
		if(lista.Count>0)
			toRet=toRet + JsonFx.Json.JsonWriter.Serialize(lista[lista.Count-1]);
		return toRet+"}";
	}
	
	
	private void load(){
		string loaded=this.fileManager.load();
		if(loaded!=null){
			// Each request is kept as its own JSON text, so it comes back as its own type.
			lista=JsonFx.Json.JsonReader.Deserialize<List<string>>(loaded).ConvertAll(r => SDKRequest.Deserialize(r));
		}else{
			lista=new List<SDKRequest>();
		}
		Debug.Log("lista cargada: " +JsonFx.Json.JsonWriter.Serialize(lista));
		changed=false;
	}
	
	private void save(){
		// Each request is serialized on its own first, giving the list of strings that load
		// expects to read back.
		string aux=JsonFx.Json.JsonWriter.Serialize(lista.ConvertAll(r => JsonFx.Json.JsonWriter.Serialize(r)));
		fileManager.save(aux);
		this.changed=false;
	}
	
	/// <summary>
	/// save and load both clear this flag, so in AddUserToPending it is only true when that pass
	/// gave credentials to at least one request.
	/// </summary>
	private bool changed=false;

	public void add(SDKRequest request){
		// A request that cannot be buffered is dropped with no save.
		if(request.canBeBufered()){
			lista.Add(request);
			save();
			Debug.Log("BATCH added: " +JsonFx.Json.JsonWriter.Serialize(lista));
		}
	}
	
	public void AddUserToPending(Authentication auth){
		Debug.Log("BATCH AddUserToPending");
		for(int i=0;i<lista.Count;i++){
			// Only requests with no login get these credentials; requests that already have one
			// keep theirs.
			if(!lista[i].hasUserLogin()){
				lista[i].userKey=auth.userKey;
				lista[i].userPass=auth.userPass;
				changed=true;
			}
		}
		if(changed){
			save();
		}
	}

	public void delete(SDKRequest request){
		// Matches by the list's equality check; a request that is not in the list leaves both the
		// list and the file untouched.
		if (lista.Contains(request)) {
			lista.Remove(request);
			this.changed=true;
			save();
		}
	}
	
}
