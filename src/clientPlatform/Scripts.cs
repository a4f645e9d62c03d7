/*
 * A Unity component that acts as the client's single gateway to a game server, reached through the
 * static instance once Awake has run. Each public coroutine checks its arguments locally and
 * builds a typed request around the shared static Authentication. doRequest posts the request to
 * the server as JSON form fields, and doConnectGenericHandler deserializes the reply into the
 * typed response and invokes the caller's callback. When no user is loaded, or the server refuses
 * the current one, newUser creates an account and doNewUserGenericHandler stores the credentials
 * and retries the original request. Bufferable requests that fail to connect are queued in a Batch
 * component, and processBatch posts them together after a later successful reply while statusLogin
 * is CONUSER.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using JsonFx.Json;
using System.Linq;

namespace clientPlatform{
	/// <summary>
	/// Must sit on a GameObject, because Awake adds the Batch and AccountManager components to that
	/// same GameObject. The public methods returning IEnumerator do nothing until they are run with
	/// StartCoroutine.
	/// </summary>
	public class Scripts : MonoBehaviour {


		/// <summary>
		/// Each Awake assigns this, so if two copies exist, the one that woke last is the one
		/// getInstance returns.
		/// </summary>
		public static Scripts instance=null;

		
        //para no tener que cargar una scene específica d eprincipio tenemso el singleton
        
		

		private Batch batch;
		/// <summary>
		/// Set only while a batch post is waiting for its reply. processBatch checks it so that two
		/// successful replies arriving close together do not both post the same queue.
		/// </summary>
		private bool batchInFlight=false;
        /// <summary>
        /// Created in Awake. It is the persistent store of the account: loginDefault reads it, and
        /// it is written whenever a new user is created.
        /// </summary>
        private AccountManager accountManager;
       
		/// <summary>
		/// Static and true here. It makes Awake add the Batch component, lets doRequest queue
		/// bufferable requests after a connection error, and lets doConnectGenericHandler queue a
		/// request the server refused for user reasons.
		/// </summary>
		private static Boolean useBatch= true;
		private enum status{SINUSER,CONUSER};
		
		/// <summary>
		/// Starts as SINUSER, the enum's first member. It becomes CONUSER once credentials are
		/// loaded or created, and processBatch sends nothing until it does.
		/// </summary>
		private status statusLogin;
		
		private static EncrypterAES encAES = null;
		private static EncrypterRSA encRSA= null;
		private static EncrypterNone encNone= new EncrypterNone(true);


        /// <summary>
        /// One Authentication shared by every request built in this class. Its userKey and userPass
        /// are assigned in loginDefault, newUserHandler and doNewUserGenericHandler, so every later
        /// request sees the newest credentials.
        /// </summary>
        private static Authentication auth = new Authentication(null, null, "YOUR_GAME_KEY", "YOUR_GAME_SECRET");
		
	    
        private string errorNoConexion="resolve host";//hay dos posibles versiones del server, en unas responde x y n o, sacar del mensaje de error el host
		
		public int wwwTimeOutseconds=10;

		/// <summary>
		/// Must run before any other method here is used. Until it runs, instance is null, batch
		/// and accountManager are unset, and getInstance returns null.
		/// </summary>
		private void Awake() {
			instance=this;
			if(useBatch){
				batch = gameObject.AddComponent<Batch>();
			}
			accountManager=gameObject.AddComponent<AccountManager>();
            // From here on, a WWW error containing "couldn't connect" is reported as
            // COULDNT_CONNECT, and any other error as UNKNOW_ERROR.
            errorNoConexion = "couldn't connect";
			Debug.Log("Scripts inited");

		}



		void Start () 
		{
			
		}
		

		/// <summary>
		/// Returns null, after logging, if no Scripts component has woken yet. Callers must check
		/// for null before starting any coroutine on it.
		/// </summary>
		public static Scripts getInstance(){
			if(instance==null){
                Debug.Log("llamando a getInstance de Script sin haberlo construido");
				return null;
			}
			else{
				return instance;
			}
		    
		}

        /// <summary>
        /// Returns a copy of input with numError appended when valor is null, empty or only
        /// whitespace, and returns input itself otherwise. For example, input [] with valor "  "
        /// gives [numError], while input [5] with valor "x" gives back [5]. Chaining calls collects
        /// every failed check in order.
        /// </summary>
        private int[] rejectIfEmpty(int[] input, string valor,int numError) {
            if (valor == null || valor.Trim().Length == 0)
            {
                int[] output = new int[input.Length + 1];
                for (int i = 0; i < input.Length; i++)
                {
                    output[i] = input[i];
                }

                output[output.Length - 1] = numError;
                return output;
            }
            else {
                return input;
            }
        
        }
        /// <summary>
        /// Like rejectIfEmpty, but it also fails when valor lacks either '@' or '.'. It only checks
        /// that each character is present, not their order: "a@b" gets numError appended because it
        /// has no '.', while "a.b@c" passes.
        /// </summary>
        private int[] rejectIfNotEmail(int[] input, string valor, int numError)
        {
            if (valor == null || valor.Trim().Length == 0 || !valor.Contains("@") || !valor.Contains("."))
            {
                int[] output = new int[input.Length + 1];
                for (int i = 0; i < input.Length; i++)
                {
                    output[i] = input[i];
                }

                output[output.Length - 1] = numError;
                return output;
            }
            else
            {
                return input;
            }

        }

        /// <summary>
        /// Always appends numError to a fresh copy of input, one element longer. For example, [3]
        /// with 7 gives [3, 7]. The callers start from an empty array, so the result is a single
        /// error code.
        /// </summary>
        private int[] addError(int[] input, int numError)
        {
            int[] output = new int[input.Length + 1];
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = input[i];
            }

            output[output.Length - 1] = numError;
            return output;
        }
        /// <summary>
        /// Sends one request and passes the raw response text to respuesta, which then deserializes
        /// it and calls respuesta2. If the request needs a user and none is loaded, it creates the
        /// account first and the request is retried from doNewUserGenericHandler.
        /// </summary>
        public IEnumerator doRequest<T>(Action<string, System.Action<T>, Requests.SDKRequest> respuesta, Action<T> respuesta2, Requests.SDKRequest request) where T:Responses.SDKResponse{
            // The request goes out now if it needs no user, or if it needs one and auth reports a
            // user login. Only a request that needs a user while auth has none falls through to
            // the account-creation branch.
            if ((request.needUserAuth() && auth.hasUserLogin()) || request.needUserAuth()==false)
            {//si no necesita usuario o si estand o necesitadno se tiene llama a la request

                WWW requestWWW = null;//lo ponemso fuera para liberar memoria en el catch y evitar duplicacion de codigo




                WWWForm aux = new WWWForm();

                // The whole request object is serialized with JsonFx into the "message" field. If
                // the serialization comes out empty, the field is left out and only "time" is
                // posted.
                string body = JsonWriter.Serialize(request);

                Debug.Log("doRequest: " + body);
                if (body != string.Empty)
                {
                    aux.AddField("message", body);
                }
                // The client's local DateTime.Now is sent with every post, serialized to JSON, in
                // the "time" field.
                aux.AddField("time", JsonWriter.Serialize(DateTime.Now));//hasta que no estemos con AES...

                // Requests that need a user are posted to the player-session page, and all others
                // to the game-session page.
                string url = (request.needUserAuth() == true ? Requests.pageSessionPlayer : Requests.pageSessionGame);

                // A WWW built with a WWWForm issues a POST. Yielding it suspends this coroutine
                // until the transfer finishes or fails.
                requestWWW = new WWW(url, aux);
                yield return requestWWW;

                // Every failure ends with respuesta being invoked exactly once. Any successful
                // reply first starts processBatch, so queued requests get sent whenever the
                // connection is shown to work.
                if (requestWWW.error != null)
                {
                    Debug.Log("request.error==" + requestWWW.error);
                    // A bufferable request is queued for the next batch. The caller still gets an
                    // answer right away: a serialized SDKResponse built with true, which goes
                    // through respuesta like a server reply.
                    if (request.canBeBufered() && useBatch == true)
                    {
                        batch.add(request);//porque ha habido un error de conexion no por que se necesitara un play validado en buffered

                        respuesta.Invoke(JsonWriter.Serialize(new Responses.SDKResponse(true)), respuesta2, request);

                    }
                    else
                    {//si han habido problemas de conexion y no puede ser bufereado se devuelve una respuesta en que el error es no hay conexion
                        
                            // Non-bufferable failures become a one-element error list, such as
                            // [COULDNT_CONNECT] when the error text contains errorNoConexion. That
                            // list is serialized so respuesta can deserialize it into T like any
                            // server reply.
                            if (requestWWW.error.Contains(errorNoConexion))
                            {
                                int[] lista_errores = new int[0];
                                lista_errores = addError(lista_errores, (int)Responses.errorCode.COULDNT_CONNECT);

                                respuesta.Invoke(JsonWriter.Serialize(new Responses.SDKResponse(lista_errores)), respuesta2, request);
                            }
                            else
                            {
                                int[] lista_errores = new int[0];
                                lista_errores = addError(lista_errores, (int)Responses.errorCode.UNKNOW_ERROR);

                                respuesta.Invoke(JsonWriter.Serialize(new Responses.SDKResponse(lista_errores)), respuesta2,request);
                            }
                            
                        
                        
                    }
                }
                else
                {
                    //si no ha habido error es que hay conexion, por tanto procesamos el batch
                    StartCoroutine(processBatch(batch));

                    // The response text is passed on unchanged. Deserializing it and acting on
                    // server-side errors is left to respuesta.
                    string output = requestWWW.text;
                    Debug.Log("doRequest: " + request.tostring() + " respuesta: " + output);


                    if (output == null)
                    {
                        output = encNone.decryptString(requestWWW.text);
                    }

                    // In every call site in this class, respuesta is doConnectGenericHandler<T>,
                    // which turns the text into T and eventually calls respuesta2.
                    respuesta.Invoke(output, respuesta2, request);


                }
        
            }
            else
            {//si necesita autenticacion y no la tiene entonces se crea usuario y se hace la request

                //creamso el usuario y lo añadimso en el acuuentmanager
                //pero lanzamos una des estas del create user para que a callback la request real
                object[] aux = new object[1];
                // doNewUserGenericHandler reads parameters[0] and casts it back to SDKRequest, so
                // the request must be the only element of this array.
                aux[0] = request;
                // The account is created first, and doNewUserGenericHandler then re-runs
                // doRequest with the new credentials. The response reaches respuesta2 only through
                // that retry.
                StartCoroutine(newUser<T>(doNewUserGenericHandler, respuesta2, aux));

        }
            
        }
        //La corrutina del apartdao en el que se hace el Request tras haber autanticado
        private IEnumerator processBatch(Batch batch){
            // The queue is copied into a new list. The same indices then refer to the requests
            // that were sent, even if the batch changes while the post is pending.
            List<Requests.SDKRequest> lista = new List<Requests.SDKRequest>(batch.getRequests());

            Debug.Log("processBatch lista==null???" + (lista==null?"true":"false")+"\n");

            Debug.Log("bacth. lista de cosas por enviar: " + lista.Count);
            // An empty queue sends nothing. A non-empty queue waits until a user is logged in and
            // no other batch post is outstanding.
            if (lista.Count == 0)
            {
                
            }
            else
            {
                
                // If either condition fails, the requests stay queued. The next successful
                // doRequest starts processBatch again and retries them.
                if(statusLogin==status.CONUSER && !batchInFlight){
                    //se prepara algo auxiliar para enviar unica y exclusivamente la parte de las request que interesa
                    Requests.BatchRequest request=new Requests.BatchRequest(lista);



                    // All queued requests are wrapped in one BatchRequest and posted as a single
                    // "message" field to Requests.pageBatch, with the same "time" field as
                    // doRequest.
                    string body = JsonWriter.Serialize(request);
                    WWW requestWWW = null;
                    
                    WWWForm aux = new WWWForm();
                    if (body != string.Empty)
                    {
                        aux.AddField("message", body);
                    }
                    aux.AddField("time", JsonWriter.Serialize(DateTime.Now));//hasta que no estemos con AES...
                    
                    string url = Requests.pageBatch;
            
                    requestWWW = new WWW(url, aux);
                    
                    // One batch post at a time, so another answer meanwhile does not send the same queue again.
                    batchInFlight=true;
                    yield return requestWWW;
                    batchInFlight=false;


                    // On an HTTP error nothing is removed from the queue, so every request in the
                    // snapshot will be sent again later.
                    if (requestWWW.error != null)
                    {
                        Debug.Log("conexion process error" + requestWWW.error);
                    }
                    else{
                        Debug.Log("processBatch5 respuesta: " + requestWWW.text);
                        string output=requestWWW.text;
                        Debug.Log("processBatch6 out:"+output);

                        // The first N entries of the snapshot are removed, where N is the number
                        // of responses in the reply. For example, with 3 queued and 2 responses,
                        // lista[0] and lista[1] are deleted and lista[2] stays for the next batch.
                        // The response contents themselves are not examined.
                        Responses.BatchResponse batchresponses = JsonReader.Deserialize<Responses.BatchResponse>(output);
                        for(int i=0;i<batchresponses.responses.Count;i++){
                            batch.delete(lista[i]);
                        }
                    }
                    
                }
                else{
                    //no se puede enviar aun debido a que se está trabajando en la creacion el batch se mantiene.
                    
                }
            }

            
        }
        /// <summary>
        /// Posts a UserCreateRequest and hands the result to action, along with action2 and
        /// parameters unchanged. The result is either a deserialized UserCreateResponse or one
        /// built from a single error code. action is doNewUserGenericHandler when a request is
        /// waiting to be retried, and newUserHandler from loginDefault.
        /// </summary>
        public IEnumerator newUser<T>( Action<Responses.UserCreateResponse,Action<T>, object[]> action, Action<T> action2, object[] parameters) {
            
            
            WWW requestWWW = null;

            
            // It is built from the shared auth before any user exists, which is why it always goes
            // to the game-session page below.
            Requests.UserCreateRequest request = new Requests.UserCreateRequest(auth);

            WWWForm aux = new WWWForm();
            
            string body = JsonWriter.Serialize(request);
            Debug.Log("llamando a newUser body = " + body);
            Debug.Log("llamando a newUser\n");
            if (body != string.Empty)
            {
                aux.AddField("message", body);
            }
            aux.AddField("time", JsonWriter.Serialize(DateTime.Now));//hasta que no estemos con AES...
            

            requestWWW = new WWW(Requests.pageSessionGame, aux);

            Debug.Log("esperando a request\n");
            
            yield return requestWWW;
            Debug.Log("la request llegó\n");
            //error de http
            if (requestWWW.error != null)
            {
                Debug.Log("error en la respuesta de newUser: " + requestWWW.error);
                // The same mapping as doRequest: a "couldn't connect" error gives
                // [COULDNT_CONNECT], and anything else gives [UNKNOW_ERROR]. In both cases action
                // still runs, so the waiting request's caller gets an answer.
                if(requestWWW.error.Contains(errorNoConexion)){
                //no hay conexion, no hacemos nada mas

                int[] lista_errores = new int[0];
                lista_errores = addError(lista_errores, (int)Responses.errorCode.COULDNT_CONNECT);
                

                action.Invoke(new Responses.UserCreateResponse(lista_errores), action2, parameters);
                }
                else
                {
                    //error generico
                    int[] lista_errores = new int[0];
                    lista_errores = addError(lista_errores, (int)Responses.errorCode.UNKNOW_ERROR);

                    action.Invoke(new Responses.UserCreateResponse(lista_errores), action2, parameters);
                }

                // This stops the coroutine after the error callback, so action is never invoked a
                // second time with the missing response text.
                yield break;
            }
            
            
            
            Debug.Log(requestWWW.text);
			string output=requestWWW.text;
            Debug.Log("la salida es  :" + output);                

            if (output == null) { 
				output=encNone.decryptString(requestWWW.text); 
			}


            // The server reply is expected to carry key and password. doNewUserGenericHandler and
            // newUserHandler read those fields only when done() is true.
            Responses.UserCreateResponse response = JsonReader.Deserialize<Responses.UserCreateResponse>(output);

		    action.Invoke(response, action2,parameters);    
            
		   
		}
        //lo unico q hacemos aqui es sacar los datos del componente. Es en la definida en el apartado en el q se deserializa y
        //se convierten en objetos explicitamente el json
        public void doConnectGenericHandler<T>(string response, System.Action<T> action, Requests.SDKRequest request) where T : Responses.SDKResponse
        {
            // The single point where raw response text becomes T. Every public request method
            // reaches its callback through here, or through constructResponse when account
            // creation fails.
            Debug.Log("doConnectGenericHandler"+response);

            T output=JsonReader.Deserialize<T>(response);
            

            // A successful response has Sort() called on it before it is passed to action.
            if (output.done()) {
                //llamamos al handler de la solicitud
                output.Sort();
            }
            else
            {
                Boolean user = false;
                // Scans the error codes for a user problem and stops at the first hit. For
                // example, [LEADERBOARD_NOT_FOUND, PASSWORD_MISMATCH] sets user at index 1. A list
                // with neither NO_USER_KEY nor PASSWORD_MISMATCH leaves user false.
                for(int i=0;i<output.errors.Length;i++){
                    if(output.errors[i] == (int)Responses.errorCode.NO_USER_KEY ||
                        output.errors[i] == (int)Responses.errorCode.PASSWORD_MISMATCH
                        ) {
                            user=true;
                            break;
                        }
                }
                
                    
                if(user==true){//no llega a ser successful, vemos si hay que crear usuario y lanzar el batch
                    // The request is queued before the retry; doNewUserGenericHandler takes the
                    // queued copy out again when the new account is made and the retry is sent.
                    if(useBatch){
                        batch.add(request);
                    }
                    

                
                    //si no hay usuario se lanza un crear usuario y cuando se recibe la respuesta se invoca "doConnectGenericHandler"

                    object[] aux = new object[1];
                    aux[0] = request;
                    // action travels with the new-user coroutine, so the retried request's result
                    // reaches the original callback. The return skips the action.Invoke below, so
                    // the caller is answered only once.
                    StartCoroutine(newUser<T>(doNewUserGenericHandler, action, aux));
                    return;

                    


                }//si no es un fallo facil de tema de usuarios no se llama a la solicitud
            }
            // Reached for successful responses and for failures unrelated to the user. The caller
            // receives the response with its errors array and decides what to do.
            action.Invoke(output);

        }

        /// <summary>
        /// Builds an error-only response of the exact type T that the caller expects, by testing T
        /// against each known response type in turn. For example, T = ScoreCreateResponse gives new
        /// ScoreCreateResponse(errors). A T missing from the list gives null, and that null is what
        /// the callback receives.
        /// </summary>
        public T constructResponse<T>(int[] errors) where T:Responses.SDKResponse{
                if(typeof(T) == typeof(Responses.AchievementCreateResponse))
                    return (new Responses.AchievementCreateResponse(errors) as T);
                if(typeof(T) == typeof(Responses.AdGetResponse))
                    return (new Responses.AdGetResponse(errors) as T);
                if(typeof(T) == typeof(Responses.AchievementGetAllResponse))
                    return (new Responses.AchievementGetAllResponse(errors) as T);
                if(typeof(T) == typeof(Responses.BotCreateResponse))
                    return (new Responses.BotCreateResponse(errors) as T);
                if(typeof(T) == typeof(Responses.BotGetResponse))
                    return (new Responses.BotGetResponse(errors) as T);
                if(typeof(T) == typeof(Responses.GameGetResponse))
                    return (new Responses.GameGetResponse(errors) as T);
                if(typeof(T) == typeof(Responses.LeaderboardGetNamesResponse))
                    return (new Responses.LeaderboardGetNamesResponse(errors) as T);
                if(typeof(T) == typeof(Responses.PlayerGetConfigurationResponse))
                    return (new Responses.PlayerGetConfigurationResponse(errors) as T);
                if(typeof(T) == typeof(Responses.PlayerSetConfigurationResponse))
                    return (new Responses.PlayerSetConfigurationResponse(errors) as T);
                if(typeof(T) == typeof(Responses.ScoreCreateResponse))
                    return (new Responses.ScoreCreateResponse(errors) as T);
                if(typeof(T) == typeof(Responses.ScoreGetRankingResponse))
                    return (new Responses.ScoreGetRankingResponse(errors) as T);
                if(typeof(T) == typeof(Responses.UserGetResponse))
                    return (new Responses.UserGetResponse(errors) as T);
                if(typeof(T) == typeof(Responses.UserUpdateResponse))
                    return (new Responses.UserUpdateResponse(errors) as T);  
                if(typeof(T) == typeof(Responses.MatchCreateResponse))
                    return (new Responses.MatchCreateResponse(errors) as T);
                if(typeof(T) == typeof(Responses.MatchGetResponse))
                    return (new Responses.MatchGetResponse(errors) as T);
                if(typeof(T) == typeof(Responses.MatchUpdateResponse))
                    return (new Responses.MatchUpdateResponse(errors) as T);
                if(typeof(T) == typeof(Responses.MatchGetStatsResponse))
                    return (new Responses.MatchGetStatsResponse(errors) as T);
                if(typeof(T) == typeof(Responses.AdHitCreateClickResponse))
                    return (new Responses.AdHitCreateClickResponse(errors) as T);
                else
                    return null;
        }
        //crea el usuario ppor naturaleza y la respuesta tipada a la que se le pasa una lambda por si se tiene 
        //que llmar a ella como respuesta a una request en la que estado falta de usuario
        //ha sido hecho para ser invocado como lambda en el newUser
        
        
        //genérica
        
        public void doNewUserGenericHandler<T>(Responses.UserCreateResponse response, Action<T> action, object[]parameters) where T:Responses.SDKResponse{
            // parameters[0] is the request whose sending waited for account creation.
            Requests.SDKRequest request =(Requests.SDKRequest)parameters[0];


            // On success the same credentials go to three places. AccountManager keeps them for
            // later sessions, the waiting request carries them on the retry, and the shared auth
            // passes them to every request built afterwards.
            if (response.done()) {
                //se añade a la request el usuario y se expeculu la request
                accountManager.setUser(response.key, response.password);

                //las request son generales y necesitan los dos pero las pasamos al constructor explicitamente
                request.userKey=response.key;
                request.userPass = response.password;

                auth.userKey = response.key;
                auth.userPass = response.password;

                // The retry below sends this request, so a copy queued when the old user was
                // refused must not be sent again by the batch.
                batch.delete(request);
                batch.AddUserToPending(auth);

                // Switching to CONUSER lets processBatch post the queue after the retry's reply
                // arrives.
                statusLogin = status.CONUSER;

                //y se llama a la request ahora con el usuario y el password
                StartCoroutine(doRequest<T>(doConnectGenericHandler<T>, action, request));
            
            }
            else
            {
                //el usuario no se ha creado por lo tanto la request que la hizo tenemso que componer una respuesta falsa

                {

                    // When account creation fails, bufferable requests are kept for a later batch,
                    // once (doConnectGenericHandler may have queued it already).
                    // The caller still gets a typed response carrying the creation errors.
                    if (request.canBeBufered() && !batch.getRequests().Contains(request))
                    {
                        batch.add(request);
                    }


                    // The caller gets a response of its own type, holding the account-creation
                    // errors, such as [COULDNT_CONNECT], instead of a server reply.
                    action.Invoke(constructResponse<T>(response.errors));
                    Debug.Log("error creando usuario anbte un fallo en la llamada");
                    // Going back to SINUSER keeps processBatch from posting anything until a user
                    // exists again.
                    statusLogin = status.SINUSER;

                }
            }
        }

        
        //###################################################################
        //LLAMADAS SOBRE EL SCRIPT
        //###################################################################
        //no comprobamso si esta la key porque posiblemente necesite usuario y se genere automaticamente desde el doRequest...
        
        //###############bot
        public IEnumerator getBot(string type,long skill,bool acceptOwn,Action<Responses.BotGetResponse> action) {
            int[] lista_errores=new int[0];
            
            
            // The only local check is that type is not blank. A blank type yields [BOT_NO_TYPE]
            // and no network traffic at all.
            lista_errores = rejectIfEmpty(lista_errores, type, (int)Responses.errorCode.BOT_NO_TYPE);


            if(lista_errores.Length>0){//se envia la respuesta con los errores y no se conecta con el server!(esto es para no mandarle el trabajo al server que ya tiene bastante)
                
                action.Invoke(new Responses.BotGetResponse(lista_errores));
                yield break;//no se sigue ejecuntando la corrutina si hay errores en local
            }

            Requests.BotGetRequest request=new Requests.BotGetRequest(type,skill,acceptOwn,auth);
                        

			// Without a user, the request is handed to newUser and sent later by
			// doNewUserGenericHandler. This StartCoroutine is not yielded, so getBot ends at once
			// while account creation runs on its own.
			if(auth.hasUserLogin()==false){
				object[] aux= new object[1];
				aux[0]=request;
				StartCoroutine(newUser<Responses.BotGetResponse>(doNewUserGenericHandler,action,aux));
			}
			else{
				yield return StartCoroutine(doRequest<Responses.BotGetResponse>(doConnectGenericHandler<Responses.BotGetResponse>,action, request));
			}
		}
        public IEnumerator setBot(string type, long skill, string match, Action<Responses.BotCreateResponse> action)
        {
            int[] lista_errores = new int[0];


            lista_errores = rejectIfEmpty(lista_errores, type, (int)Responses.errorCode.BOT_NO_TYPE);
            // Both checks always run, so blank values for both type and match give [BOT_NO_TYPE,
            // MATCH_NOT_FOUND] in that order.
            lista_errores = rejectIfEmpty(lista_errores, match, (int)Responses.errorCode.MATCH_NOT_FOUND);
            if (lista_errores.Length > 0)
            {//se envia la respuesta con los errores y no se conecta con el server!(esto es para no mandarle el trabajo al server que ya tiene bastante)

                action.Invoke(new Responses.BotCreateResponse(lista_errores));
                yield break;//no se sigue ejecuntando la corrutina si hay errores en local
            }

            Requests.BotCreateRequest request = new Requests.BotCreateRequest(type, skill, match,auth);

			if(auth.hasUserLogin()==false){
				object[] aux= new object[1];
				aux[0]=request;
				yield return StartCoroutine(newUser<Responses.BotCreateResponse>(doNewUserGenericHandler,action,aux));
			}
			else{
            yield return StartCoroutine(doRequest<Responses.BotCreateResponse>(doConnectGenericHandler<Responses.BotCreateResponse>, action, request));
            }
        }

        //###############achievement
        public IEnumerator getAchievements(Action<Responses.AchievementGetAllResponse> action) {
			
			
			//no hay que validar nada, es busqueda de registros.

			Requests.AchievementGetAllRequest request=new Requests.AchievementGetAllRequest(auth);
			
            if (auth.hasUserLogin() == false)
            {
				object[] aux= new object[1];
				aux[0]=request;
				// As in getBot, account creation is started without yielding, so this coroutine
				// finishes before the request is sent.
				StartCoroutine(newUser<Responses.AchievementGetAllResponse>(doNewUserGenericHandler,action,aux));
			}
			else{
				yield return StartCoroutine(doRequest<Responses.AchievementGetAllResponse>(doConnectGenericHandler<Responses.AchievementGetAllResponse>,action, request));
			}
		}

        public IEnumerator setAchievements(string goalKey, Action<Responses.AchievementCreateResponse> action) {
            Debug.Log("setAchievement goalkey:"+goalKey);

            int[] lista_errores = new int[0];


            // A blank goalKey is reported as [GOAL_NOT_FOUND] without contacting the server.
            lista_errores = rejectIfEmpty(lista_errores, goalKey, (int)Responses.errorCode.GOAL_NOT_FOUND);
			
            

			if(lista_errores.Length>0){
				action.Invoke(new Responses.AchievementCreateResponse(lista_errores));
				yield break;
			}
			
			Requests.AchievementCreateRequest request=new Requests.AchievementCreateRequest(goalKey,auth);
			
            if (auth.hasUserLogin() == false)
            {
				object[] aux= new object[1];
				aux[0]=request;
				yield return StartCoroutine(newUser<Responses.AchievementCreateResponse>(doNewUserGenericHandler,action,aux));
			}
			else{
				yield return StartCoroutine(doRequest<Responses.AchievementCreateResponse>(doConnectGenericHandler<Responses.AchievementCreateResponse>,action, request));
			}
		}
		//##################game
		public IEnumerator getGame(Action<Responses.GameGetResponse> action) {
			//no hay que comprobar errrores, es busqueda de registros

		
            Requests.GameGetRequest request = new Requests.GameGetRequest(auth);
			
			
				
			// There is no login branch here. doRequest itself checks needUserAuth and creates an
			// account first if this request needs one and none is loaded.
			yield return StartCoroutine(doRequest<Responses.GameGetResponse>(doConnectGenericHandler<Responses.GameGetResponse>, action, request));
			
		}
        public IEnumerator getNamesLeaderboard(Action<Responses.LeaderboardGetNamesResponse> action)
        {
            //no hay que comprobar errrores, es busqueda de registros

            Debug.Log("getNameLEaderboard auth tiene user??: " + (auth.hasUserLogin() ? "true" : "false"));
            Requests.LeaderboardGetNamesRequest request = new Requests.LeaderboardGetNamesRequest(auth);

            // Like getGame, this relies on doRequest for any account creation, and does no local
            // validation.
            yield return StartCoroutine(doRequest<Responses.LeaderboardGetNamesResponse>(doConnectGenericHandler<Responses.LeaderboardGetNamesResponse>, action, request));

        }
            //#######################player
        public IEnumerator getConfigPlayer(Action<Responses.PlayerGetConfigurationResponse> action)
        {

            Requests.PlayerGetConfigurationRequest request = new Requests.PlayerGetConfigurationRequest(auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.PlayerGetConfigurationResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.PlayerGetConfigurationResponse>(doConnectGenericHandler<Responses.PlayerGetConfigurationResponse>, action, request));
            }
        }
        public IEnumerator setConfigPlayer(byte[] config,Action<Responses.PlayerSetConfigurationResponse> action)
        {
            int[] lista_errores = new int[0];
            
            
            
            // Both null and a zero-length array are rejected. The code comes from Errors, not from
            // Responses.errorCode like the other checks.
            if (config == null || config.Length==0)
            {
                lista_errores=addError(lista_errores, Errors.PLAYER_CONFIGURATION_REQUIRED);

            }

            if (lista_errores.Length > 0)
            {
                action.Invoke(new Responses.PlayerSetConfigurationResponse(lista_errores));
                yield break;
            }

            Requests.PlayerSetConfigurationRequest request = new Requests.PlayerSetConfigurationRequest(config,auth);
            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.PlayerSetConfigurationResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.PlayerSetConfigurationResponse>(doConnectGenericHandler<Responses.PlayerSetConfigurationResponse>, action, request));
            }
        }

            //#####################score
        public IEnumerator setScore(string leaderboardKey, long valor, Action<Responses.ScoreCreateResponse> action)
        {
            int[] lista_errores = new int[0];
            
            // A blank leaderboardKey gives [LEADERBOARD_NOT_FOUND] without sending anything. Any
            // value, including negative ones, is accepted for valor.
            lista_errores = rejectIfEmpty(lista_errores, leaderboardKey, (int)Responses.errorCode.LEADERBOARD_NOT_FOUND);
            
            if (lista_errores.Length > 0)
            {
                action.Invoke(new Responses.ScoreCreateResponse(lista_errores));
                yield break;
            }

            Requests.ScoreCreateRequest request = new Requests.ScoreCreateRequest(leaderboardKey,valor,auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.ScoreCreateResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.ScoreCreateResponse>(doConnectGenericHandler<Responses.ScoreCreateResponse>, action, request));
            }

        }
        public IEnumerator getGlobalHistoricalRanking(string leaderboardKey, string start, int count, bool reversed,Action<Responses.ScoreGetRankingResponse> action)
        
        {
            int[] lista_errores = new int[0];
            
            lista_errores = rejectIfEmpty(lista_errores, leaderboardKey, (int)Responses.errorCode.LEADERBOARD_NOT_FOUND);

            Debug.Log("getGlobalhistaoricalranking auth tiene usuario:??" + (auth.hasUserLogin() ? "true" : "false")+auth.userKey);
            
            if (lista_errores.Length > 0)
            {
                Debug.Log("getglobalhistorical devolviendo error!!!");
                action.Invoke(new Responses.ScoreGetRankingResponse(lista_errores));
                yield break;
            }
            // The six ranking methods differ only in the first string given to
            // ScoreGetRankingRequest: historical or weekly, crossed with global, national or
            // local. start and count are passed through unchecked.
            Requests.ScoreGetRankingRequest request = new Requests.ScoreGetRankingRequest("historical_global", leaderboardKey, start, count, reversed, auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.ScoreGetRankingResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                Debug.Log("getglobalhistorical realizando request!!!");
                yield return StartCoroutine(doRequest<Responses.ScoreGetRankingResponse>(doConnectGenericHandler<Responses.ScoreGetRankingResponse>, action, request));
            }
        }
        public IEnumerator getGlobalWeeklyRanking(string leaderboardKey, string start, int count, bool reversed, Action<Responses.ScoreGetRankingResponse> action)
        {

            int[] lista_errores = new int[0];
            
            lista_errores = rejectIfEmpty(lista_errores, leaderboardKey, (int)Responses.errorCode.LEADERBOARD_NOT_FOUND);
            if (lista_errores.Length > 0)
            {
                action.Invoke(new Responses.ScoreGetRankingResponse(lista_errores));
                yield break;
            }
            // Same flow as getGlobalHistoricalRanking, with the ranking kind "weekly_global".
            Requests.ScoreGetRankingRequest request = new Requests.ScoreGetRankingRequest("weekly_global", leaderboardKey, start, count, reversed, auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.ScoreGetRankingResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.ScoreGetRankingResponse>(doConnectGenericHandler<Responses.ScoreGetRankingResponse>, action, request));
            }
        }
        public IEnumerator getNationalHistoricalRanking(string leaderboardKey, string start, int count, bool reversed, Action<Responses.ScoreGetRankingResponse> action)
        {

            int[] lista_errores = new int[0];
            
            lista_errores = rejectIfEmpty(lista_errores, leaderboardKey, (int)Responses.errorCode.LEADERBOARD_NOT_FOUND);
            if (lista_errores.Length > 0)
            {
                action.Invoke(new Responses.ScoreGetRankingResponse(lista_errores));
                yield break;
            }
            // Same flow, with "historical_national".
            Requests.ScoreGetRankingRequest request = new Requests.ScoreGetRankingRequest("historical_national", leaderboardKey, start, count, reversed, auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.ScoreGetRankingResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.ScoreGetRankingResponse>(doConnectGenericHandler<Responses.ScoreGetRankingResponse>, action, request));
            }
        }
        public IEnumerator getNationalWeeklyRanking(string leaderboardKey, string start, int count, bool reversed, Action<Responses.ScoreGetRankingResponse> action)
        {

            int[] lista_errores = new int[0];
            
            lista_errores = rejectIfEmpty(lista_errores, leaderboardKey, (int)Responses.errorCode.LEADERBOARD_NOT_FOUND);
            if (lista_errores.Length > 0)
            {
                action.Invoke(new Responses.ScoreGetRankingResponse(lista_errores));
                yield break;
            }
            // Same flow, with "weekly_national".
            Requests.ScoreGetRankingRequest request = new Requests.ScoreGetRankingRequest("weekly_national", leaderboardKey, start, count, reversed, auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.ScoreGetRankingResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.ScoreGetRankingResponse>(doConnectGenericHandler<Responses.ScoreGetRankingResponse>, action, request));
            }
        }
        public IEnumerator getLocalHistoricalRanking(string leaderboardKey, string start, int count, bool reversed, Action<Responses.ScoreGetRankingResponse> action)
        {

            int[] lista_errores = new int[0];
            
            lista_errores = rejectIfEmpty(lista_errores, leaderboardKey, (int)Responses.errorCode.LEADERBOARD_NOT_FOUND);
            if (lista_errores.Length > 0)
            {
                action.Invoke(new Responses.ScoreGetRankingResponse(lista_errores));
                yield break;
            }
            // Same flow, with "historical_local".
            Requests.ScoreGetRankingRequest request = new Requests.ScoreGetRankingRequest("historical_local", leaderboardKey, start, count, reversed, auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.ScoreGetRankingResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.ScoreGetRankingResponse>(doConnectGenericHandler<Responses.ScoreGetRankingResponse>, action, request));
            }
        }
        public IEnumerator getLocalWeeklyRanking(string leaderboardKey, string start, int count, bool reversed, Action<Responses.ScoreGetRankingResponse> action)
        {

            int[] lista_errores = new int[0];
            
            lista_errores = rejectIfEmpty(lista_errores, leaderboardKey, (int)Responses.errorCode.LEADERBOARD_NOT_FOUND);
            if (lista_errores.Length > 0)
            {
                action.Invoke(new Responses.ScoreGetRankingResponse(lista_errores));
                yield break;
            }
            // Same flow, with "weekly_local".
            Requests.ScoreGetRankingRequest request = new Requests.ScoreGetRankingRequest("weekly_local", leaderboardKey, start, count, reversed, auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.ScoreGetRankingResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.ScoreGetRankingResponse>(doConnectGenericHandler<Responses.ScoreGetRankingResponse>, action, request));
            }
        }

            //########################match





        public IEnumerator createMatch(string type, long skill, Action<Responses.MatchCreateResponse> action)
        {
            // The match methods do no local validation, so any type, key or skill value goes to
            // the server as given.
            Requests.MatchCreateRequest request = new Requests.MatchCreateRequest(type, skill,auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.MatchCreateResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.MatchCreateResponse>(doConnectGenericHandler<Responses.MatchCreateResponse>, action, request));
            }
        }
        public IEnumerator getMatch(string key , Action<Responses.MatchGetResponse> action)
        {
            Requests.MatchGetRequest request = new Requests.MatchGetRequest(key,auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.MatchGetResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.MatchGetResponse>(doConnectGenericHandler<Responses.MatchGetResponse>, action, request));
            }
        }

        public IEnumerator updateMatch(string key, bool wins,Action<Responses.MatchUpdateResponse> action)
        {
            Requests.MatchUpdateRequest request = new Requests.MatchUpdateRequest(key, wins,auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.MatchUpdateResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.MatchUpdateResponse>(doConnectGenericHandler<Responses.MatchUpdateResponse>, action, request));
            }
        }

        public IEnumerator getMatchStat(string type, Action<Responses.MatchGetStatsResponse> action)
        {
            Requests.MatchGetStatsRequest request = new Requests.MatchGetStatsRequest(type,auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.MatchGetStatsResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.MatchGetStatsResponse>(doConnectGenericHandler<Responses.MatchGetStatsResponse>, action, request));
            }

            
        }

        /// <summary>
        /// The callback newUser runs for loginDefault, where there is no waiting request and
        /// parameters is empty. On success it stores the credentials the same way
        /// doNewUserGenericHandler does, but it retries nothing.
        /// </summary>
        public void newUserHandler(Responses.UserCreateResponse response, Action<Responses.LoginResponse> action, object[] parameters){
			
            if (response.done()) {
                //se añade la key a la request y se lanza
                auth.userKey = response.key;
                auth.userPass=response.password;
				
				statusLogin = status.CONUSER;
				Debug.Log("auth seteado user :"+auth.userKey) ;
				accountManager.setUser(response.key, response.password);
				// Requests queued before there was a user are sent under the new one.
				batch.AddUserToPending(auth);
            }
			else{
				statusLogin = status.SINUSER;
			}
                // A new LoginResponse is sent in both cases. Success or failure shows up only in
                // statusLogin and in whether auth now holds a user.
                action.Invoke(new Responses.LoginResponse());
            
		}
        //ésta al no tener nada invocadora llama a la callback final y esta 
		//tiene que recopilar lo que tenga en durante y llamar a la llamada
        public IEnumerator loginDefault(Action<Responses.LoginResponse> respuesta) {

            Debug.Log("loginDefault cargando usuario\n");
            // Credentials saved by AccountManager from an earlier session are reused. Only when
            // there are none is a new account created.
            account aux = accountManager.getUser();//monobehavior no permite invocar el constructor, si javascript

            if (aux == null) {

                //lanzar login . la request es obligatoria aunque se llame loginDefault
                Debug.Log("loginDefault usuario nulo\n");
                object[] parameters = new object[0];
                // The callback fires later, from newUserHandler, once the server answers the
                // account request.
                StartCoroutine(newUser<Responses.LoginResponse>(newUserHandler,respuesta,parameters));
            }
            else
            {
                Debug.Log("loginDefault usuario name: "+aux.key);
                Debug.Log("loginDefault usuario no nulo\n");
                // The stored key and password are put into the shared auth without asking the
                // server. The callback runs immediately.
                auth.userKey = aux.key;
                auth.userPass = aux.pass;
                statusLogin = status.CONUSER;
                respuesta.Invoke(new Responses.LoginResponse());
            }
            // The coroutine never waits itself. Any account creation continues in its own
            // coroutine after this one has ended.
            yield break;

        }

        public IEnumerator getInfoUser(Action<Responses.UserGetResponse> action){


            Requests.UserGetRequest request = new Requests.UserGetRequest(auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.UserGetResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.UserGetResponse>(doConnectGenericHandler<Responses.UserGetResponse>, action, request));
            }
        }

        public IEnumerator updateUser(string nick, string country, string region, Action<Responses.UserUpdateResponse> action)
        {
            Requests.UserUpdateRequest request = new Requests.UserUpdateRequest(nick,country,region, auth);

            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.UserUpdateResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.UserUpdateResponse>(doConnectGenericHandler<Responses.UserUpdateResponse>, action, request));
            }
        }
        /// <summary>
        /// Returns false for a country missing from CountriesLoader's map. Otherwise it compares
        /// region with each of that country's regions using string Equals, which is case-sensitive.
        /// For example, regions ["A", "B"] with region "B" match at index 1 and return true, while
        /// "b" returns false.
        /// </summary>
        private Boolean validateCountryRegion(string country,string region) {
            if (!CountriesLoader.getRegions().ContainsKey(country))
            {
                return false;
            }

            string[] regions = CountriesLoader.getRegions()[country].ToArray();//se recupera la lista de regions del pais en cuestion
            for (int i = 0; i < regions.Length; i++)
            {
                if (regions[i].Equals(region))
                {
                    return true;
                }
            }

            return false;//region incorrecta

        }

        /// <summary>
        /// The list comes straight from CountriesLoader, with no request to the server.
        /// </summary>
        public string[] getCountries()
        {
            //no necesitamos comprobar nada
            
            Debug.Log("getCountries devuielve:" + CountriesLoader.getCountries());

            return CountriesLoader.getCountries();
        } 
        public string[] getRegions(string country)
        {
            // An unknown country gives null instead of an empty array, so callers must check for
            // null.
            if (CountriesLoader.getRegions().ContainsKey(country))
            {
                Debug.Log("getRegions existe Country" + country);

                return CountriesLoader.getRegions()[country].ToArray();
            }
            else {
                Debug.Log("getRegions  NO existe Country" + country);
                return null;
            }
        }


        //######ADS
        //##getAd y ClickAd
        public IEnumerator getAd(string type, Action<Responses.AdGetResponse> action){
            // getAd and clickAd follow the common pattern: create an account first if auth has no
            // user, otherwise send straight through doRequest.
            Requests.AdGetRequest request=new Requests.AdGetRequest(type,auth);
            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.AdGetResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.AdGetResponse>(doConnectGenericHandler<Responses.AdGetResponse>, action, request));
            }
        }

        public IEnumerator clickAd(string key,Action<Responses.AdHitCreateClickResponse> action)
        {
            Requests.AdHitCreateClickRequest request = new Requests.AdHitCreateClickRequest(key,auth);
            if (auth.hasUserLogin() == false)
            {
                object[] aux = new object[1];
                aux[0] = request;
                yield return StartCoroutine(newUser<Responses.AdHitCreateClickResponse>(doNewUserGenericHandler, action, aux));
            }
            else
            {
                yield return StartCoroutine(doRequest<Responses.AdHitCreateClickResponse>(doConnectGenericHandler<Responses.AdHitCreateClickResponse>, action, request));
            }
        }

    }
}
