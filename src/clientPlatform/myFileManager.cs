/*
 * Stores one string per file. The string is wrapped with the device's unique identifier,
 * serialized to JSON, compressed and AES-encrypted, and written as Base64 text in UTF-8. The
 * constructor picks once between the common and the private directory, and both save and load use
 * that choice. load undoes each step and returns null when the file is missing or unreadable,
 * fails to decrypt or parse, or was written on another device.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;


namespace clientPlatform{
/*
el fileManager elige si guardar en el directorio comun (todo lo relativo a paddleheroes) o en
el directorio particular segun tenga o no permisos sdcard: persistent
*/
public class myFileManager{
	private string path;
	private string otherPath;
	/// <summary>
	/// true selects path and false selects otherPath; the constructor sets it and nothing later
	/// changes it.
	/// </summary>
	private bool usePath;
	private string fileName;
	private EncrypterAES encAES;
	private string deviceUUID;
	
	/// <summary>
	/// Shared by save and load, and each of them closes it in finally.
	/// </summary>
	private FileStream file;
	
	
	public myFileManager(string pathToCommon,string pathToPrivate, string fileName, string aesPass){
		if(pathToCommon!=null)
			this.path=addSlashIfMissing(pathToCommon);
		if(pathToPrivate!=null)
			this.otherPath=addSlashIfMissing(pathToPrivate);
		this.fileName=fileName;
		this.deviceUUID=SystemInfo.deviceUniqueIdentifier;
		this.encAES=new EncrypterAES(aesPass,true);
		//el aespas siempre debe ser el mismo
		if(path!=null){
		if(!Directory.Exists(path)){
			try{
				Directory.CreateDirectory(path);
				usePath=true;
			}catch(Exception e){
				if(!Directory.Exists(otherPath)){
					try{
						Directory.CreateDirectory(otherPath);
						usePath=false;
					}catch(Exception e1){
						Debug.LogError("no se pudo crear el directorio path ni el otherPAth!!!!");
					}
				}
			}
			
		}else{
			usePath=true;
		}
		}else{//es con el otherPath q se creo esta instancia
			// usePath stays false on this branch whether or not the directory had to be created.
			if(!Directory.Exists(otherPath)){
				try{
					Directory.CreateDirectory(otherPath);
					usePath=false;
				}catch(Exception e1){
					Debug.LogError("no se pudo crear el directorio path ni el otherPAth!!!!");
				}
			}
		}
	}
	
	private string addSlashIfMissing(string input){
		if(!input.EndsWith("/"))
			return input+"/";
		else
		return input;
	}
	
	public bool save(String input){
		FileData fileD=new FileData(this.deviceUUID,input);
		string finalToSave=JsonFx.Json.JsonWriter.Serialize(fileD);
		finalToSave=encAES.encryptString(finalToSave);
		Debug.Log("Path: "+usePath+"   y "+path+" y other= "+otherPath);
		Debug.Log(usePath?path:otherPath);
		// The directory is created here too in case it was removed after construction; a failure
		// at this step is not caught.
		if(!Directory.Exists(usePath?path:otherPath)){
			Directory.CreateDirectory(usePath?path:otherPath);
		}
		
		try{
			// FileMode.Create overwrites any earlier file with the same name.
			file=new FileStream((usePath?path:otherPath)+fileName, FileMode.Create,FileAccess.Write);
			byte[] info=new UTF8Encoding().GetBytes(finalToSave);
			//guardo
			file.Write(info,0,info.Length);
			file.Close();
			Debug.Log("FileManager saving saved File");
			return true;
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());	
			return false;
		}
		finally{
			if(file!=null) file.Close();
		}
	}
	
	public string load(){
		if(!File.Exists((usePath?path:otherPath)+fileName)){
			return null;
		}
		byte[] dataToLoad=null;
		file=null;
		try{
			file=new FileStream((usePath?path:otherPath)+fileName,FileMode.Open,FileAccess.Read);
			
			int dataLen=(int)file.Length;
			dataToLoad=new Byte[dataLen];
			int readedBytes;
			int readed=0;
			// Read may return fewer bytes than asked for, so this loops until the whole length is
			// read or Read returns 0.
			while((readedBytes=file.Read(dataToLoad,readed,dataLen-readed))>0){
				readed=readed+readedBytes;
			}
			Debug.Log("FileManager has loaded"+(usePath?path:otherPath)+fileName+" File!!!\n");
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());	
			return null;	
		}
		finally{
			if(file!=null) file.Close();
		}
		string encrypted="";
		try{
			 encrypted=new UTF8Encoding().GetString(dataToLoad);
		}catch(ArgumentNullException a){
			// A null here makes decryptString throw below, and that catch turns it into a null
			// result.
			encrypted=null;
		}catch(ArgumentOutOfRangeException e){
			encrypted=null;
		}
		
		try{
			string decrypted= encAES.decryptString(encrypted);
			FileData fileD=JsonFx.Json.JsonReader.Deserialize<FileData>(decrypted);
			// A file written on another device, or before the identifier changed, loads as null.
			if(!fileD.deviceUUID.Equals(deviceUUID))
				return null;
			return fileD.data;
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());	
			return null;	
		}
	}
	
	public class FileData{
		public string deviceUUID;
		public string data;
		
		public FileData(string deviceUUID, string data){
			this.deviceUUID=deviceUUID;
			this.data=data;
		}
		
		/// <summary>
		/// Parameterless form for the JSON reader.
		/// </summary>
		public FileData(){}
	}
}
}
