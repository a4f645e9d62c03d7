/*
 * Pairs an endpoint URL with its serialized request body for Batch's queue.
 */
namespace clientPlatform {
	using JsonFx.Json;
	
	public class URLRequest {
		public string url;
		public string request;

		public URLRequest(string url, string request){
			this.url=url;
			this.request=request;
		}

		public URLRequest(){
		}
				
	}

	
}
