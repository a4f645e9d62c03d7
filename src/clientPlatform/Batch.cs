/*
 * Keeps a first-in, first-out queue of URL and body pairs that outlives scene loads. add appends a
 * pair and rewrites the whole queue to a file as a JSON array, and Start reads that array back.
 * process drains the queue by resending each pair through AccountManager.doRequest. The file is
 * rewritten after every add and every dequeue, so it follows the in-memory queue. Awake has to run
 * before Start, because load reads through the file manager that Awake picks by platform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace clientPlatform {
	using JsonFx.Json;
	using UnityEngine;
	
	public class Batch:MonoBehaviour {
		
		private const string 		BATCH_FILE = "batch.xml";
		 	
		private myFileManager 		fileManager;
		private AccountManager 		accountManager;
		
		/// <summary>
		/// Pending requests in arrival order. load replaces the whole queue, so a reference taken
		/// before Start points at the old queue.
		/// </summary>
		public Queue<URLRequest> lista = new Queue<URLRequest>();
		
		/// <summary>
		/// Gates only UnityDebug; the direct Debug.Log lines in load and process always print.
		/// </summary>
		public bool debug = true;
		
		/// <summary>
		/// Every item but the last gets a trailing comma, and the last is written only when the
		/// queue is non-empty. An empty queue therefore gives "{}".
		/// </summary>
		public override string ToString()	{
			URLRequest[] dir = this.lista.ToArray();
			string salida="{";
			for (int i=0; i<dir.Length-1; i++){
				salida=salida+JsonWriter.Serialize(dir[i])+",";	
			}
			if (this.lista.Count>0){
				salida+=JsonWriter.Serialize(dir[dir.Length-1]);
			}
			return salida+"}";
		}
		
		private void UnityDebug(string input){
			if (debug){
				Debug.Log(input);	
			}
		}
		
		public void Awake() {
			UnityDebug("BATCH Awake");
			accountManager = this.gameObject.GetComponent<AccountManager>();
			DontDestroyOnLoad(this);
			if (!Application.isEditor){
			    fileManager = new myFileManager("/sdcard/G4M3World/lorleza/",Application.persistentDataPath,BATCH_FILE,"SIGNING_KEY_PLACEHOLDER");
			}else if (Application.platform == RuntimePlatform.OSXEditor)    {
     			fileManager = new myFileManager(Application.dataPath+"/sdcard/G4M3World/lorleza/",null,BATCH_FILE,"SIGNING_KEY_PLACEHOLDER");
			}else if (Application.platform == RuntimePlatform.WindowsEditor)    {
     			fileManager = new myFileManager("C:/sdcard/G4M3World/lorleza/",Application.persistentDataPath,BATCH_FILE,"SIGNING_KEY_PLACEHOLDER");
			}
			UnityDebug("batch Awake \n");
			
		}
		
		
		public void Start(){
			load();	
		}
		
		/// <summary>
		/// A null from the file manager gives an empty queue. Otherwise the saved JSON array is
		/// rebuilt as a queue in its saved order.
		/// </summary>
		private void load(){
			string aux = fileManager.load();
			Debug.Log("batch leyendo fichero: "+aux);
			if (aux!=null){
				Debug.Log("deserializando batch");
				URLRequest[] dir = JsonReader.Deserialize<URLRequest[]>(aux);
				this.lista=new Queue<URLRequest>(dir);
				Debug.Log("deserializado batch");
			}else{
				Debug.Log("batch aux es nula");
				this.lista=new Queue<URLRequest>();	
			}
			UnityDebug("lista cargada: "+JsonWriter.Serialize(this.lista));
		}
		
		private void save(){
			URLRequest[] dir = this.lista.ToArray();
			string aux = JsonWriter.Serialize(dir);
			fileManager.save(aux);
		}
		
		public void add (string url,string request){
			URLRequest item = new URLRequest(url,request);
			this.lista.Enqueue(item);
			this.save();
			UnityDebug ("BATCH added: "+JsonWriter.Serialize(this.lista));
		}
	
		public URLRequest[] getRequests (){
			return this.lista.ToArray();
		}
		
		public IEnumerator process(){
			UnityDebug ("processBatch lenght(lista)==0???"+(lista.Count==0?"true":"false")+"\n");
			UnityDebug ("bacth. lista de cosas por enviar: "+(this.lista.Count));
			// The count is fixed before the loop. For example, with 3 queued and 1 added mid-pass,
			// 3 are dequeued and 1 stays for a later call.
			int size = this.lista.Count;
			UnityDebug ("BATCH process: "+JsonWriter.Serialize(this.lista));
			for (int i=0;i<size;i++){
				Debug.Log ("process index: "+i);
				if (this.lista.Count>0){
	    			URLRequest  item = lista.Dequeue();
					// Saving right after the dequeue drops the item from the file before its
					// request is awaited.
					this.save();
	    			// The URL picks the request and response types used to rebuild and resend the
	    			// body. An item whose URL matches none of the four is dequeued and sent
	    			// nowhere.
	    			if (item.url.Equals ("https://gameservice.example/api/v1/createScore")){
	    				Requests.ScoreCreateRequest res = JsonReader.Deserialize<Requests.ScoreCreateRequest>(item.request);
						yield return StartCoroutine(accountManager.doRequest<Responses.ScoreCreateResponse>(null, res, item.url, true));
	    			}else if (item.url.Equals ("https://gameservice.example/api/v1/createAchievement")){
						Requests.AchievementCreateRequest res = JsonReader.Deserialize<Requests.AchievementCreateRequest>(item.request);
						yield return StartCoroutine(accountManager.doRequest<Responses.AchievementCreateResponse>(null, res, item.url, true));
					}else if (item.url.Equals ("https://gameservice.example/api/v1/setPlayerConfiguration")){
						Requests.PlayerSetConfigurationRequest res = JsonReader.Deserialize<Requests.PlayerSetConfigurationRequest>(item.request);
						yield return StartCoroutine(accountManager.doRequest<Responses.PlayerSetConfigurationResponse>(null, res, item.url, true));
					}else if (item.url.Equals ("https://gameservice.example/api/v1/createBot")){
						Requests.BotCreateRequest res = JsonReader.Deserialize<Requests.BotCreateRequest>(item.request);
						yield return StartCoroutine(accountManager.doRequest<Responses.BotCreateResponse>(null, res, item.url, true));
					}
	
				}
			}
		}
			
	}
	
	
	
}
