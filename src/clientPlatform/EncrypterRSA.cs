/*
 * An RSA encrypter built on RSACryptoServiceProvider, which compresses before encrypting and
 * decompresses after decrypting when the flag is set. One constructor imports a fixed key pair
 * from XML; the other generates a new pair of the given size.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;


namespace clientPlatform{
	public class EncrypterRSA: EncrypterAbstract{
		/// <summary>
		/// Key size in bits, used only by the constructor that imports the fixed key.
		/// </summary>
		private int passwordBits=2048;
		private RSACryptoServiceProvider kpg;
		private RSAParameters parameters=new RSAParameters();
		private byte[] defaultPublicExponent;
		
		public EncrypterRSA(bool usesCompression){
			try{
				this.kpg= new RSACryptoServiceProvider(this.passwordBits);
				kpg.FromXmlString("<RSAKeyValue><Modulus>RSA_MODULUS_PLACEHOLDER</Modulus><Exponent>RSA_EXPONENT_PLACEHOLDER</Exponent><P>RSA_P_PLACEHOLDER</P><Q>RSA_Q_PLACEHOLDER</Q><DP>RSA_DP_PLACEHOLDER</DP><DQ>RSA_DQ_PLACEHOLDER</DQ><InverseQ>RSA_INVERSEQ_PLACEHOLDER</InverseQ><D>RSA_D_PLACEHOLDER</D></RSAKeyValue>");
				this.parameters=kpg.ExportParameters(true);
				this.useCompression=usesCompression;
			}catch(Exception e){
				throw e;
			}
		}
		
		public EncrypterRSA(int passwordBits,bool usesCompression){
			try{
				this.kpg= new RSACryptoServiceProvider(passwordBits);
				this.parameters=this.kpg.ExportParameters(true);
				this.useCompression=usesCompression;
			}catch(Exception e){
				throw e;
			}
		}
		
		public override byte[] encryptBytes(byte[] input){
			try{
				byte[] aux=(useCompression)?compress(input):input;
				// true selects OAEP padding, which caps the input size: with a 2048-bit key and
				// OAEP-SHA1 the limit is 214 bytes, counted after any compression.
				return this.kpg.Encrypt(aux,true);
			}catch(Exception e){
				throw e;
			}
		}	
		
		public override byte[] decryptBytes(byte[] input){
			try{	
				// Decryption needs the private key, and both constructors hold one.
				byte[] output=this.kpg.Decrypt(input,true);
				return usesCompression()?decompress(output):output;
			}catch(Exception e){
				throw e;
			}
		}
	}
}
