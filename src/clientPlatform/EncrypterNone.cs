/*
 * An encrypter that does no encryption at all. When the flag is set it only compresses and
 * decompresses; otherwise it returns the input array itself.
 */
using UnityEngine;

namespace clientPlatform{
	public class EncrypterNone: EncrypterAbstract{
		public EncrypterNone(bool usesCompression){
			setUseCompression(usesCompression);
		}
		
		public override byte[] encryptBytes(byte[] input){
			return (usesCompression())?compress(input):input;
		}
		
		public override byte[] decryptBytes(byte[] dataIn){
			return (usesCompression())?decompress(dataIn):dataIn;
		}
	}
}
