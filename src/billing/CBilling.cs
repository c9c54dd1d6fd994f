/*
 * Holds billing helpers: string constants for response messages, a mapping from E_DoItType to
 * Android method names, and a parser that turns an iOS receipt string into a dictionary and then
 * into a JSON object. BillingOmittedReceipt keeps receipts in a dictionary keyed by a payment-info
 * string and loads them from one PlayerPrefs key when constructed. It caps their number at
 * Define.MAXIMUM_SAVE_RECEIPT and passes the list's JSON to SavePrefs after each successful add
 * and after each remove.
 */
using UnityEngine;
using System;//[Serializable], etc...
using System.Collections.Generic;//list , dic....

namespace billing
{
	/// <summary>
	/// Key names and result values that describe a billing response.
	/// </summary>
	public class Respond
	{
		public const string KEY_RESPOND_TYPE		= "KEY_RESPOND_TYPE";
		public const string KEY_RESPOND_RESULT		= "KEY_RESPOND_RESULT";
		public const string KEY_RESPOND_SENDDATA	= "KEY_RESPOND_SENDDATA";
		
		public const string VALUE_RESPOND_ERROR		        = "VALUE_RESPOND_ERROR";
		public const string VALUE_RESPOND_TIMEOUT 	        = "VALUE_RESPOND_TIMEOUT";
		public const string VALUE_RESPOND_DONE		        = "VALUE_RESPOND_DONE";
	}
	
	public class TranAOSName
	{
		public TranAOSName(){}
		/// <summary>
		/// Each of the three E_DoItType values maps to a method name string, and any other value
		/// throws Exception("Not Found Member").
		/// </summary>
		public static string name(E_DoItType id)
		{
			switch(id)
			{
				case E_DoItType.INIT : {return "InitializeBilling";}
				case E_DoItType.BUYITEM : {return "BuyItem";}
				case E_DoItType.TAKEPRODUCKINFO : {return "TakeProductInfo";} 
			}
			throw new Exception("Not Found Member");
		}
	}

	#region 2014-06-27 IOS영수증 데이터 처리
	public class BillingIOSParcing
	{
		/// <summary>
		/// 영수증 Json객체 생성.
		/// </summary>
		/// <param name="dicReceipt">Dic receipt.</param>
		public JSONObject CreateJSONObject(Dictionary<string,string> dicReceipt)
		{
			// Copies each dictionary pair into the JSON object as a string field, so Parse's
			// output can be turned into JSON.
			JSONObject jsonReceipt = new JSONObject();

			foreach(KeyValuePair<string,string> data in dicReceipt)
			{
				jsonReceipt.AddField(data.Key,data.Value);
			}

			return jsonReceipt;
		}

		/// <summary>
		/// Receipt 파싱.dic을 참조
		/// </summary>
		/// <param name="strTarget">Parsing 대상 문자열 Receipt.</param>
		public Dictionary<string ,string> Parse(string strTarget)
		{
			// Example: `{ "a" = "1"; "b" = "2"; }` becomes the inner text, and splitting on ';'
			// gives `"a" = "1"` and others. Splitting that on '"' gives ["", "a", " = ", "1", ""],
			// so index 1 is the key and index 3 is the value.
			strTarget = GetStringBetweenTwoChar(strTarget,'{','}');
			Dictionary<string,string> Dic = new Dictionary<string, string>();

			string[] arrReceipts = strTarget.Split(';');

			for(int indexReceipt = 0 ; indexReceipt < arrReceipts.Length ; indexReceipt ++)
			{
				string[] arrReceipt = arrReceipts[indexReceipt].Split('"');

				// The blank segment after the last ';' is skipped here.
				if(arrReceipts[indexReceipt].Trim().Length <= 0)
				{
					continue;
				}

				if(arrReceipt.Length >= 4)
				{
					// With a repeated key, the first value is kept and later ones are dropped.
					if(!Dic.ContainsKey(arrReceipt[1]))
						Dic.Add(arrReceipt[1],arrReceipt[3]);
				}
			}
			
			return Dic;
		}
		private string GetStringBetweenTwoChar(string strParagraph,char charStart,char charEnd)
		{
			// Uses the first '{' and the first '}', so the result ends at the first closing brace.
			// Example: "{a}" gives indexStart 0 and indexEnd 2, so Substring(1, 1) returns "a".
			int indexStart = strParagraph.IndexOf(charStart);
			int indexEnd = strParagraph.IndexOf(charEnd);

			// When a brace is missing or '}' comes before '{', the string comes back unchanged.
			if(indexStart == -1 || indexEnd == -1 || indexEnd < indexStart)
				return strParagraph;

			string strRtn = strParagraph.Substring(indexStart+1,indexEnd-indexStart-1);
			return strRtn;
		}
	}

	#endregion

	#region 빌링 누락 체크.

	public class BillingOmittedReceipt
	{
		/// <summary>
		/// Maps a payment-info key to the receipt text. The getter creates it lazily, so
		/// listReceipts is never null.
		/// </summary>
		Dictionary<string,string> m_listPaymentReceipts;

		public Dictionary<string,string> listReceipts
		{
			get
			{
				if(m_listPaymentReceipts == null)
					m_listPaymentReceipts  = new Dictionary<string, string>();

				return m_listPaymentReceipts;
			}
			private set
			{m_listPaymentReceipts = value;}
		}

		public BillingOmittedReceipt()
		{
			ReadLocalReceipt();
		}

		private string GetPaymentInfo(string strReceipt)
		{
			// receipt 문자열을 J객체로 변경
			JSONObject jsonReceipt = new JSONObject (strReceipt,-2,false,false);
			string strPaymentInfo = string.Empty; 
			try
			{
				
			}catch
			{
				
			}
			return strPaymentInfo;
		}

		/// <summary>
		/// 영수증 리스트 저장.
		/// </summary>
		/// <param name="strReceipt">String receipt.</param>
		/// <param name="strPaymentInfo">String payment info.</param>
		private void AddReceipt(string strReceipt,string strPaymentInfo)
		{
			// The cap is checked before duplicates. A rejected receipt is neither added nor saved.
			if(listReceipts.Count >= Define.MAXIMUM_SAVE_RECEIPT)
			{
				log.write("Maximum receipt :"+listReceipts.Count);
				return;
			}

			if(listReceipts.ContainsKey(strPaymentInfo))
			{
				log.write("ContainsKey receipt :"+listReceipts.Count);
				return;
			}

			listReceipts.Add(strPaymentInfo,strReceipt);
			
			SaveToLocalWithList();

			log.write("Add receipt ");
		}

		private void RemoveReceipt(string strPaymentInfo)
		{
			if(listReceipts.ContainsKey(strPaymentInfo))
				listReceipts.Remove(strPaymentInfo);

			// Saves even when the key was absent.
			SaveToLocalWithList();
			
			log.write("Deleted");
		}

		/// <summary>
		/// 파일 읽기.
		/// </summary>
		private void ReadLocalReceipt()
		{
			JSONObject jsonReceiptLocal;
			// Starts from an empty list, and each stored JSON element is re-added through
			// AddReceipt, which applies the cap and duplicate rules again.
			listReceipts = new Dictionary<string,string>();
			string strReceiptResource = GetOmittedReceipt();

			// GetOmittedReceipt returns string.Empty when nothing is stored, so an empty JSON
			// object is used instead.
			if(strReceiptResource != string.Empty)
			{
				jsonReceiptLocal = new JSONObject(strReceiptResource,-2,false,false);
			}else{
				jsonReceiptLocal = new JSONObject();
			}

			for(int i = 0 ; i < jsonReceiptLocal.list.Count ; i ++)
			{
				AddReceipt(jsonReceiptLocal[i].ToString(),GetPaymentInfo(jsonReceiptLocal[i].ToString()));
			}

			SaveToLocalWithList();
		}

		private void SaveToLocalWithList()
		{
			JSONObject jsonData = new JSONObject();

			foreach(KeyValuePair<string,string> data in listReceipts)
			{
				jsonData.Add (listReceipts[GetPaymentInfo(data.Value)]);
			}

			SavePrefs(jsonData.ToString());
		}

		public void info()
		{
			log.write("local Receipt count : "+listReceipts.Count);

			foreach(KeyValuePair<string,string> data in listReceipts)
			{
				log.write(string.Format("{0}\n{1}",data.Key,data.Value));
			}
		}

		public void delete(JSONObject jsonReceipt)
		{
			RemoveReceipt(GetPaymentInfo(jsonReceipt.ToString()));
		}

		public void save(JSONObject jsonReceipt)
		{
			try{
				JSONObject jsonData = new JSONObject();
				string strPaymentInfo = string.Empty;

				AddReceipt(jsonData.ToString(),strPaymentInfo);
			}catch{}
		}

		private void SavePrefs(string receipt)
		{
			// Stores the string only when the key has no value yet. Otherwise the stored value
			// stays and only a log call happens.
			if(PlayerPrefs.HasKey(Define.BILLING_PLAYER_PREFS_OMITTED_RECEIPT))
			{
				log.write("PlayerPrefs has key");
			}else{
				PlayerPrefs.SetString(Define.BILLING_PLAYER_PREFS_OMITTED_RECEIPT,receipt);
				log.write("PlayerPrefs saved key");
			}
		}

		private string GetOmittedReceipt()
		{
			if(PlayerPrefs.HasKey(Define.BILLING_PLAYER_PREFS_OMITTED_RECEIPT))
			{
				log.write("PlayerPrefs load key");
				return PlayerPrefs.GetString(Define.BILLING_PLAYER_PREFS_OMITTED_RECEIPT);
			}else{
				log.write("PlayerPrefs doesn't have key");
				return string.Empty;
			}
		}
	}

	#endregion


	#region 유틸	
	/// <summary>
	/// All three methods have empty bodies, so log calls in this file produce no output.
	/// </summary>
	public class log
	{
		public static  void warn(object param){}
		public static void write(object param){}
		public static   void error(object param){}
	}

	public class Util
	{

		public static bool IsWebResponse(string wwwText,out JSONObject jsonObj)
		{
			try{
				jsonObj = new JSONObject (wwwText,-2,false,false);
				return false;
			}catch(Exception e)
			{
				// When parsing throws, jsonObj is set to null and the exception goes to log.write.
				jsonObj = null;
				log.write(e);
				return false;
			}
		}
		
		public static bool IsWebResponse(JSONObject jsonObj)
		{
			try{
				return false;
			}catch(Exception e)
			{
				log.write(e);
				return false;
			}
		}
		
		public static bool IsWebResponse(string wwwText)
		{
			try{
				return false;
			}catch(Exception e)
			{
				log.write(e);
				return false;
			}
		}
	}
	#endregion
}
