/*
 * Base class for the encrypters, holding the compression flag and shared byte helpers.
 * encryptString turns text into UTF-8 bytes, calls the subclass's encryptBytes and returns Base64.
 * decryptString reverses those steps, so a string can only be read back by an encrypter with the
 * same key and compression setting.
 */
using System;
using System.Text;
using Ionic.Zlib;
using UnityEngine;

namespace clientPlatform{
public abstract class EncrypterAbstract
{
	protected bool useCompression=false;
	
	protected EncrypterAbstract(){
	}
	
	public bool usesCompression(){
		return this.useCompression;
	}
	
	public void setUseCompression(bool use){
		this.useCompression=use;
	}
	
	public abstract byte[] encryptBytes(byte[] input);
	
	public abstract byte[] decryptBytes(byte[] input);
	
	/// <summary>
	/// A null result from encryptBytes makes ToBase64String throw.
	/// </summary>
	public string encryptByteToString(byte[] clearBytes) {
		return Convert.ToBase64String(encryptBytes(clearBytes));
	}
	
	public String encryptString(String input) {
		UTF8Encoding utf8Encoding = new UTF8Encoding();
		byte[] inputB=utf8Encoding.GetBytes(input);
		byte[] cryptedInput=encryptBytes(inputB);
		return Convert.ToBase64String(cryptedInput);
	}
	
	public String decryptString(String input) {
		UTF8Encoding utf8Encoding = new UTF8Encoding();
		byte[] inputB=Convert.FromBase64String(input);
		byte[] cryptedInput=decryptBytes(inputB);
		return utf8Encoding.GetString(cryptedInput);
	}
	
	protected static byte[] concat(byte[]one, byte[] other){
		byte [] toRet=new byte[one.Length+other.Length];
		for(int i=0;i<toRet.Length;i++){
			// Copies one and then other: arrays of lengths 2 and 3 give five bytes, with indices
			// 0-1 taken from one and 2-4 from other.
			toRet[i]=(i<one.Length)?one[i]:(other[i-one.Length]);
		} 
		return toRet;
	}
	
	protected static byte[] subsequence(byte[] bytes, int start){
		byte[] toReturn=new byte[bytes.Length-start];
		for(int i=0;i<toReturn.Length;i++){
			toReturn[i]=bytes[i+start];
		}
		return toReturn;
	}
	/// <summary>
	/// end is exclusive: start 2 and end 5 give three bytes, indices 2 to 4.
	/// </summary>
	protected static byte[] subsequence(byte[] bytes, int start, int end){
		byte[] toReturn=new byte[end-start];
		for(int i=0;i<toReturn.Length;i++){
			toReturn[i]=bytes[i+start];
		}
		return toReturn;
	}

	/// <summary>
	/// Uses Ionic.Zlib's zlib format, which is the format decompress expects.
	/// </summary>
	protected static byte[] compress(byte[] input){
		return ZlibStream.CompressBuffer(input);
	}
	protected static byte[] decompress(byte[] input){
		return ZlibStream.UncompressBuffer(input);
	}
}
}
