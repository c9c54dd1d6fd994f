/*
 * Holds one int or float as three differently masked Base64 strings and checks them against each
 * other when read. The setter turns the value into text and stores three encodings. Each one XORs
 * the low bit of different byte positions: all bytes, odd indices, and indices 1, 4, 7 and so on.
 * The getter decodes all three and returns the parsed value only when they agree, else 0.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;

[System.Serializable]
public class class_secure_xor
{
	/// <summary>
	/// Before any set, all three are null. Each decode then gives an empty string, the three match,
	/// parsing fails, and the getter returns 0.
	/// </summary>
	private string encrypt_value1;
	private string encrypt_value2;
	private string encrypt_value3;

	/// <summary>
	/// Plain text of the last value set, exposed through ShowStr.
	/// </summary>
	private string showValue = string.Empty;


	// -----------
	// 디버깅용
	public string ShowStr
	{
		get
		{ return showValue; }
	}

	public int i
	{
		get
		{ 
			// Example: setting i = 12 stores "12" as bytes 0x31,0x32. Encrypt1 makes 0x30,0x33,
			// while Encrypt2 and Encrypt3 flip only index 1 and give 0x31,0x33. Decoding reverses
			// each to "12", so 12 is returned. If any one string changes, the decodings differ and
			// 0 is returned.
			if(Decrypt1(encrypt_value1) == Decrypt2(encrypt_value2) &&
				Decrypt1(encrypt_value1) == Decrypt3(encrypt_value3))
				return ConvertStringToInt(Decrypt1(encrypt_value1));
			else return 0;
		}
		set
		{
			// i and f share the same storage. Reading f after setting i = 12 parses "12" as 12f,
			// while reading i after setting f = 1.5 fails to parse "1.5" and gives 0.
			string str = value.ToString ();
			showValue = str;

			this.encrypt_value1 = Encrypt1(str);
			this.encrypt_value2 = Encrypt2(str);
			this.encrypt_value3 = Encrypt3(str);
		}
	}

	public float f
	{
		get
		{
			if(Decrypt1(encrypt_value1) == Decrypt2(encrypt_value2) &&
				Decrypt1(encrypt_value1) == Decrypt3(encrypt_value3))
				return ConvertStringToFloat(Decrypt1(encrypt_value1));
			else return 0f;
		}
		set
		{ 
			string str = value.ToString ();
			showValue = str;

			this.encrypt_value1 = Encrypt1(str);
			this.encrypt_value2 = Encrypt2(str);
			this.encrypt_value3 = Encrypt3(str);
		}
	}

	private string Encrypt1(string input)
	{
		if (input == null)
		{
			return string.Empty; 
		}
		
		byte[] bytes = Encoding.UTF8.GetBytes(input);
		
		for (int x = 0; x < bytes.Length; x++)
		{
			// XOR with 1 undoes itself, so Decrypt1 runs the same loop.
			bytes[x] = (byte)(bytes[x] ^ 1);
		}

		string tmpStr = Convert.ToBase64String(bytes);
		return tmpStr;
	}

	private string Decrypt1(string input)
	{ 
		if (input == null)
		{
			return string.Empty; 
		}
		
		// Convert.FromBase64String throws on text that is not valid Base64.
		byte[] bytes = Convert.FromBase64String(input);
		
		for (int x = 0; x < bytes.Length; x++)
		{
			bytes[x] = (byte)(bytes[x] ^ 1);
		}
		
		string result = Encoding.UTF8.GetString(bytes);
		return result;
	}

	private string Encrypt2(string input)
	{
		if (input == null)
		{
			return string.Empty; 
		}
		
		byte[] bytes = Encoding.UTF8.GetBytes(input);
		
		for (int x = 0; x < bytes.Length; x++)
		{
			// Only odd indices change, so a one-character value is stored unmasked.
			if(x%2 == 1)
				bytes[x] = (byte)(bytes[x] ^ 1);
		}
		
		string tmpStr = Convert.ToBase64String(bytes);
		return tmpStr;
	}
	
	private string Decrypt2(string input)
	{ 
		if (input == null)
		{
			return string.Empty; 
		}
		
		byte[] bytes = Convert.FromBase64String(input);
		
		for (int x = 0; x < bytes.Length; x++)
		{
			
			if(x%2 == 1)
				bytes[x] = (byte)(bytes[x] ^ 1);
		}
		
		string result = Encoding.UTF8.GetString(bytes);
		return result;
	}

	private string Encrypt3(string input)
	{
		if (input == null)
		{
			return string.Empty; 
		}
		
		byte[] bytes = Encoding.UTF8.GetBytes(input);
		
		for (int x = 0; x < bytes.Length; x++)
		{
			// Flips indices 1, 4, 7 and so on.
			if(x%3 == 1)
				bytes[x] = (byte)(bytes[x] ^ 1);
		}
		
		string tmpStr = Convert.ToBase64String(bytes);
		return tmpStr;
	}
	
	private string Decrypt3(string input)
	{ 
		if (input == null)
		{
			return string.Empty; 
		}
		
		byte[] bytes = Convert.FromBase64String(input);
		
		for (int x = 0; x < bytes.Length; x++)
		{
			if(x%3 == 1)
				bytes[x] = (byte)(bytes[x] ^ 1);
		}
		
		string result = Encoding.UTF8.GetString(bytes);
		return result;
	}


	public static int ConvertStringToInt(string s)
	{
		int result;
		// A failed parse gives 0, the same as a genuine 0.
		bool success = Int32.TryParse(s, out result);
		if (success)
			return result;
		else
			return 0;
	}

	public static float ConvertStringToFloat(string s)
	{
		double result;
		bool success = Double.TryParse(s, out result);
		if (success)
			return (float) result;
		else
			return 0;
	}

	/// <summary>
	/// Parses as a double and then truncates toward zero, so "3.9" gives 3.
	/// </summary>
	public static long ConvertStringToLong(string s)
	{
		double result;
		bool success = Double.TryParse(s, out result);
		if (success)
			return (long)result;
		else
			return 0;
	}

	public static bool ConvertStringToBool(string s)
	{
		bool result;
		// Accepts "true" or "false" in any letter case; anything else gives false.
		bool success = bool.TryParse (s, out result);
		if (success)
			return result;
		else
			return false;
	}
}
