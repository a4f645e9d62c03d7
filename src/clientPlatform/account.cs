/*
 * Holds one stored login and saves it as JSON through myFileManager. AccountManager survives scene
 * loads and builds its file manager for the current platform in Awake. It loads on Start, or
 * lazily on the first getUser or setUser call. setUser replaces the account and saves it at once.
 */
using UnityEngine;

namespace clientPlatform{
public class account{
	public string key=string.Empty;
	public string pass=string.Empty;
	/// <summary>
	/// Parameterless form for the JSON reader to fill in.
	/// </summary>
	public account(){
		key=string.Empty;
		pass=string.Empty;
	}
	
	public account(string key,string pass){
		this.key=key;
		this.pass=pass;
	}
}

public class AccountManager : MonoBehaviour
{
	private const string ACCOUNTS_FILE = "accounts.xml";
	
	private myFileManager fileManager= null;
	
	public account myAccount=new account();
	
	public bool changed=false;
	
	/// <summary>
	/// Set after the first load so that getUser and setUser do not read the file again.
	/// </summary>
	private bool loaded;

	public void Awake () {
		DontDestroyOnLoad(this.gameObject);
		if (!Application.isEditor) {
			fileManager = new myFileManager("/sdcard/CalvoTia/", Application.persistentDataPath, ACCOUNTS_FILE,"AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=");
		} else if (Application.platform == RuntimePlatform.OSXEditor) {
			fileManager = new myFileManager(Application.dataPath+"/sdcard/CalvoTia/", null, ACCOUNTS_FILE,"AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=");
		} else if (Application.platform == RuntimePlatform.WindowsEditor) {
			fileManager = new myFileManager("/sdcard/CalvoTia/", Application.persistentDataPath, ACCOUNTS_FILE,"AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=");
		}
		myAccount=new account();
	}

	public void Start () {
		load();
	}
	
	public string ToString(){
		return myAccount.ToString();
	}
	
	public account getUser(){
		if(!loaded)
			load();
		return myAccount;
	}
	
	public void setUser(string name,string pass){
		Debug.Log ("seteando user: name:" + name);
		if(!loaded)
			load();
		Debug.Log ("cargado");
		myAccount=new account(name,pass);
		Debug.Log ("seteando user");
		save();
	}
	
	private void load(){
		// This local string hides the bool field of the same name, which is why the field is set
		// as this.loaded below.
		string loaded=this.fileManager.load();
		if(loaded!=null){
			myAccount=JsonFx.Json.JsonReader.Deserialize<account>(loaded);
		}else{
			// A missing or unreadable file leaves myAccount null, so getUser can return null
			// despite the field's initial value.
			myAccount=null;
		}
		this.loaded=true;
	}
	
	private void save(){
		string aux=JsonFx.Json.JsonWriter.Serialize(myAccount);
		fileManager.save(aux);
		// Unlike in Batch, saving sets changed to true, and nothing in this class clears it.
		this.changed=true;
	}
}
}
