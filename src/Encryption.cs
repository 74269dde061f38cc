/*
 * Encrypts and decrypts strings with Rijndael using a 256-bit block, ECB mode, zero padding and a
 * fixed key and IV held in static fields. EncryptIt writes the text through a CryptoStream into
 * memory and returns the bytes as Base64. DecryptIt decodes the Base64, reads the plaintext back
 * and trims the trailing zero characters left by the padding.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System;
using System.Text;

public class Encryption{
	private static byte[] rijnKey = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_");
	private static byte[] rijnIV = Encoding.UTF8.GetBytes("abcdefg_abcdefg_abcdefg_abcdefgx");

	public static string EncryptIt(string s){
		string output;
		
		RijndaelManaged rijn = new RijndaelManaged();
		rijn.Mode = CipherMode.ECB;
		rijn.Padding = PaddingMode.Zeros;
		// Mode, padding and block size must match in both methods for DecryptIt to read
		// EncryptIt's output.
		rijn.BlockSize = 256;
		
		using (MemoryStream ms = new MemoryStream()){
			using (ICryptoTransform encryptor = rijn.CreateEncryptor(rijnKey, rijnIV)){
				using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write)){
					// Disposing the writer flushes the final padded block into ms before ToArray
					// reads it.
					using (StreamWriter sw = new StreamWriter(cs)){
						sw.Write(s);
					}
				}
			}
			output = Convert.ToBase64String(ms.ToArray());
		}
		
		rijn.Clear();
		
		return output;
	}
	
	public static string DecryptIt(string s){
		string output;
		
		RijndaelManaged rijn = new RijndaelManaged();
		rijn.Mode = CipherMode.ECB;
		rijn.Padding = PaddingMode.Zeros;
		rijn.BlockSize = 256;
		
		using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(s))){
			using (ICryptoTransform decryptor = rijn.CreateDecryptor(rijnKey, rijnIV)){
				using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read)){
					using (StreamReader sr = new StreamReader(cs)){
						// Zero padding fills the last block with null bytes; TrimEnd removes them,
						// along with any nulls that were really at the end of the text.
						output = sr.ReadToEnd().TrimEnd('\0');
					}
				}
			}
		}
		
		rijn.Clear();
		
		return output;
	}
}
