/*
 * Does AES encryption in CBC mode, with a key that is either generated at a chosen size or given
 * in Base64, and with the base class's optional zlib compression. Encryption compresses, draws a
 * fresh IV and puts that 16-byte IV in front of the ciphertext. Decryption splits the IV back off,
 * decrypts, trims the result to the bytes actually produced and then decompresses.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System;

namespace clientPlatform{
public class EncrypterAES : EncrypterAbstract{
	
	/// <summary>
	/// This key is passed explicitly to every CreateEncryptor and CreateDecryptor call.
	/// </summary>
	private byte[] password;
	
	public byte[] getPassword(){
		return password;
	}
	
	private RijndaelManaged rijn;
	
	private static String ByteArrayToStr(byte[] input){
	    System.Text.Encoding enc=System.Text.Encoding.GetEncoding("Windows-1252");  
		return enc.GetString(input);
	}
	
	private static byte[] StrToByteArray(String str){
	    System.Text.Encoding enc=System.Text.Encoding.GetEncoding("Windows-1252");  
		return enc.GetBytes(str);
	}
	public EncrypterAES(int passwordBits,bool usesCompression){
		rijn = new RijndaelManaged();
		rijn.KeySize=passwordBits;
		rijn.GenerateKey();
		rijn.Mode= CipherMode.CBC;
		password=rijn.Key;
		setUseCompression(usesCompression);
	}
	
	public EncrypterAES(String pass,bool usesCompression){
		setUseCompression(usesCompression);
		rijn =new RijndaelManaged();
		rijn.KeySize=256;
		// The key must decode from Base64; an invalid string throws here.
		rijn.Key=Convert.FromBase64String(pass);
		rijn.Mode= CipherMode.CBC;
		password=rijn.Key;
	}
	
	public override byte[] encryptBytes(byte[] input){
		try {
			byte[] inputB=(usesCompression())?compress(input):input;
			// A new IV is drawn for each call, so encrypting the same input twice gives different
			// outputs.
			rijn.GenerateIV();
			byte[] iv=rijn.IV;
			ICryptoTransform encryptor = rijn.CreateEncryptor(password, iv);
			//seting crypted memory space to store data;
			MemoryStream msEncrypt = new MemoryStream();
			//CryptoStream is the link between memoryStream and Crypter
			CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
			csEncrypt.Write(inputB, 0, inputB.Length);
			csEncrypt.FlushFinalBlock();
			byte[] msEncryptArray = msEncrypt.ToArray();
			msEncrypt.Close();
			csEncrypt.Close();
			return concat(iv,msEncryptArray);
		}catch(Exception e) {
			Debug.Log(e);
		}
		return null;
	}

	public override byte[] decryptBytes(byte[] dataIn){
		// The first 16 bytes are the IV written by encryptBytes; input shorter than 16 bytes gives
		// a negative array size and throws.
		byte[] iv=new Byte[16];
		byte[] dataEnc=new Byte[dataIn.Length-16];
		Array.Copy(dataIn,iv,16);
		Array.Copy(dataIn,16,dataEnc,0,dataIn.Length-16);
		
		rijn.Mode= CipherMode.CBC;
		ICryptoTransform decryptor = rijn.CreateDecryptor(password, iv);
		MemoryStream msDecrypt = new MemoryStream(dataEnc);
		CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
		
		byte[] dataDec=new Byte[dataEnc.Length];
		// Padding makes the plaintext shorter than the ciphertext buffer: 32 ciphertext bytes
		// holding 20 plaintext bytes give a count of 20, and the buffer is cut to 20 below.
		int decryptedByteCount=csDecrypt.ReadAtLeast(dataDec, dataDec.Length, false);
		msDecrypt.Close();
		csDecrypt.Close();
		//sin el relleno: solo los bytes descifrados
		Array.Resize(ref dataDec,decryptedByteCount);
		return (usesCompression())?decompress(dataDec):dataDec;
	}
}
}
