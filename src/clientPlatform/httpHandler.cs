using UnityEngine;
using System.Collections;
using JsonFx.Json;
using System;
using Responses;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace clientPlatform
{
 
/// <summary>
/// http handler. responsabilidad de este objeto: enviar y recibir datos del ws y trabajar con varios usuarios al mismo tiempo
/// </summary>
public class httpHandler:MonoBehaviour
{
	enum status{		
		SINUSER=0,
		CONUSER
	}

	private string errorNoConexion;
	/// <summary>
	/// usar dominio o ip
	/// </summary>
	public bool usingIpOrDomain = true;
	private string errorNoConexionDomain = "resolve host";
	private string errorNoConexionIp = "connect to";
	/// <summary>
	/// The batch.
	/// </summary>
	private Batch batch;
	/// <summary>
	/// instanciar objeto para debug
	/// </summary>	
	public bool debug = true;
	//debug
	private void UnityDebug(string input)
	{
		if(debug)
			Debug.Log("HTTPHANDLER: "+input);
	}
	/// <summary>
	/// token de session
	/// </summary>
	public string tokenSession = string.Empty;
	/// <summary>
	/// Appends 128 letters to tokenSession rather than replacing it, so only the single call in
	/// Awake keeps the token at 128 letters.
	/// </summary>
	private void generateToken_Session()
	{
		using(RandomNumberGenerator rng = RandomNumberGenerator.Create()){
			byte[] buffer = new byte[1];
			for(int i = 0; i < 128; i++){
				do{
					rng.GetBytes(buffer);
				}while(buffer[0] >= 250);
				// Maps residue 0..24 to 'a'..'y'; for example, byte 130 gives 130 % 25 = 5, which
				// is 'f'.
				int charInt = 97 + buffer[0] % 25;
				tokenSession+=(char)charInt;
			}
		}
	}
	
	void Awake()
	{
		// Keeps the handler, its session token and the Batch queue alive across scene loads.
		DontDestroyOnLoad(this);
		//genera sesion
 		generateToken_Session();
		
		//inicializando objeto de estatisticas
		batch = gameObject.AddComponent<Batch>();
	}
	void Start()
	{
		//errores no conexion
		errorNoConexion = usingIpOrDomain?errorNoConexionDomain:errorNoConexionIp;
		
		if("jhsgadasdigqkjhediuhaascvpoi86324lkjcdsa897213nl423759743895hfwe".Equals(null)){
			Debug.LogError("you must configure game parameters in BELLAVO TAB in Editor prior to use it");
			Destroy(this,0);
		}
	}
	void Update()
	{
	}
	/// <summary>
	/// Adds the error.
	/// </summary>
	/// <returns>
	/// The error.
	/// </returns>
	/// <param name='input'>
	/// Input.
	/// </param>
	/// <param name='numError'>
	/// Lista de errores.
	/// </param>
	int[] addError(int[] input, int numError){
		// Builds an array one slot longer with numError at the end; an empty input gives a
		// single-element result.
		int[] expanded = new int[input.Length+1];		
		for(int i=0;i<input.Length;i++){
			expanded[i]=input[i];
		}
		expanded[expanded.Length-1]=numError;
		return expanded;
	}

	/// <summary>
	/// peticion generica
	/// </summary>
	/// <returns>
	/// The enumerator.
	/// </returns>
	/// <param name='respuesta2'>
	/// Respuesta2.
	/// </param>
	/// <param name='request'>
	/// Request.
	/// </param>
	/// <param name='url'>
	/// URL.
	/// </param>
	/// <param name='gameId'>
	/// Game identifier.
	/// </param>
	/// <param name='userId'>
	/// User identifier.
	/// </param>
	/// <param name='parameters'>
	/// Parameters.
	/// </param>
	/// <typeparam name='T'>
	/// The 1st type parameter.
	/// </typeparam>
	public IEnumerator doRequest<T>(System.Action<object[],string> respuesta2,string request, string url,string gameId,string userId,bool buffered, object[] parameters)where T:SDKResponse{	
		//datos
		WWW requestWWW = null;
		
		Hashtable headers = new Hashtable();		
		headers["game"]=gameId;
		
		if(userId!=null)
			headers["user"]=userId;

		headers["Content-type"]="application/json";
		
		// Every request in this run carries the same token generated in Awake.
		headers["tokenSession"]=tokenSession;
		//debug
		UnityDebug("doRequest: "+request+"url"+url);
		
		float init = Time.time;

		requestWWW = new WWW(url,System.Text.Encoding.UTF8.GetBytes(request),headers);
		yield return requestWWW;	
		
		//si hay error 
		if(requestWWW.error!=null){
			UnityDebug("requestAAAAAAAAAA: "+request+" error=="+requestWWW.error);
			//si estamos en post pre-login 
			if(buffered){
				//y la añadimos a la lista de no enviados	
				batch.add(url,request);
				// A buffered request is queued for resending, and the caller gets a non-error
				// response instead of a failure.
				respuesta2(parameters,JsonWriter.Serialize(new SDKResponse(true)));
				yield break;
			}
			//no hay conexion devuelve  error no conexion OJO! NO SE ALMACENA EL ERROR
			if(requestWWW.error.Contains(errorNoConexion)){
				// Connection failures are recognised by the error text chosen in Start, so
				// requests made before Start runs cannot match it.
				UnityEngine.Debug.Log("lanazando conection_failed request: "+request);
				ErrorList lista_errores = new ErrorList();
				lista_errores.addError(new Error("CONNECTION_FAILED", string.Empty));
				respuesta2(parameters,JsonWriter.Serialize(new SDKResponse( lista_errores)));
				yield break;			
			//hay conexion pero falla el server
			}else{
				// Any other WWW error is reported as a server failure.
				ErrorList lista_errores = new ErrorList();
				lista_errores.addError(new Error("SERVER_FAILED", string.Empty));
				respuesta2(parameters,JsonWriter.Serialize(new SDKResponse( lista_errores)));
			}
			yield break;			
		}		
		
		
		//en caso de requerir sincronización del contrato
		StartCoroutine(batch.process());

		// Only reached on success, after the queued requests have been handed to Batch for
		// resending.
		string output = requestWWW.text;
		//debug
		UnityDebug("doRequest: "+request+"userToken: "+userId+" respuesta: "+output);
		respuesta2(parameters,output);	
		yield break;
	}
}
}
