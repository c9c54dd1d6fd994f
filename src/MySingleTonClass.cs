using System;
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;


public class Localizing : GameSingleton<Localizing>
{
	/// <summary>
	/// Selects which slot of each LocalTextUnit.text GetText returns; it stays eng until
	/// loadLanguageType overwrites it after a successful Load.
	/// </summary>
	private LocalType baseType = LocalType.eng;
	public string[] LocalTypeText = {
		"한국어",
		"english",
		"中国(简体)",
		"中國(傳統)",
		"日本語",
		"русский язык",
		"français",
		"español",
		"Deutsch",
		"português"
	};

	/// <summary>
	/// Each value is also an index into LocalTextUnit.text, and its ToString name is the XML
	/// element name Load matches, so renaming a member changes which element is read; count only
	/// sizes the arrays.
	/// </summary>
	public enum LocalType
	{
		kr = 0,
		eng = 1,
		ch_sp = 2,
		ch_tr = 3,
		jp = 4,
		ru = 5,
		fr = 6,
		sp = 7,
		ger = 8,
		pr = 9,
		count = 10
	}

	public Dictionary<string, LocalTextUnit> m_localText = new Dictionary<string, LocalTextUnit>();

	public class LocalTextUnit
	{
		public string cid;
		/// <summary>
		/// Sized to LocalType.count by Load; a language whose element is absent for this unit stays
		/// null.
		/// </summary>
		public string[] text;
	}

	public override void Init ()
	{
		Load();
	}

	/// <summary>
	/// 플레이어 국가별 코드를 불러온다.
	/// </summary>
	public void loadLanguageType()
	{
		baseType = (LocalType)PlayScene.s_playerData.language.i;
	}

	/// <summary>
	/// 현재 쓰는 국가코드를 반환
	/// </summary>
	public LocalType LanguageType()
	{
		return baseType;
	}


	/// <summary>
	/// 로컬 로딩
	/// </summary>
	public void Load()
	{
		//1. 로컬문서 XML파일에서 로드한다
		var getData = Resources.Load("local") as TextAsset;

		var xmlParser = new XmlDocument();
		// Set to null so LoadXml does not resolve external resources the document refers to.
		xmlParser.XmlResolver = null;
		xmlParser.LoadXml(getData.text);

		// The last top-level node is taken as the root, and each of its children becomes one text
		// unit.
		var				rootNode = xmlParser.LastChild;
		if(rootNode.HasChildNodes)
		{
			m_localText = new Dictionary<string, LocalTextUnit>();
			for(var i=0; i<rootNode.ChildNodes.Count; ++i)
			{
				var		unitNode = rootNode.ChildNodes[i];
				var		locaText = new LocalTextUnit();
				locaText.text = new string[(int)Localizing.LocalType.count];

				for(var n=0; n<unitNode.ChildNodes.Count; ++n)
				{
					// If a unit has several cid elements, the last one wins.
					if(unitNode.ChildNodes[n].LocalName.Equals("cid"))	locaText.cid = unitNode.ChildNodes[n].InnerText;

					for(var t=0;t<(int)(Localizing.LocalType.count);++t)
					{
						if(unitNode.ChildNodes[n].LocalName.Equals(((Localizing.LocalType)t).ToString()))
						{
							locaText.text[t] = unitNode.ChildNodes[n].InnerText;
						}
					}
				}

				// Add throws on a duplicate cid, or on a null key when the unit has no cid
				// element, and the exception propagates out of Load.
				m_localText.Add(locaText.cid, locaText);
			}

			// Runs only when the root had children, so an empty document leaves baseType
			// unchanged.
			loadLanguageType();
		}

		Resources.UnloadUnusedAssets();
	}

	public string GetText(string cid)
	{
		LocalTextUnit result;

		// An unknown cid yields string.Empty, while a known cid with no text for the current
		// language yields null or empty; both cases are logged.
		if(m_localText.TryGetValue(cid, out result))
		{
			if(string.IsNullOrEmpty(result.text[(int)baseType])) 
				Debug.Log("localizing:["+cid+"] is Null");
			
			return result.text[(int)baseType];
		}
		Debug.Log("localizing:["+cid+"] Not Found");
		return string.Empty;
	}

}


public class RecivedData
{
	public bool	userDataReset;
	public string userNum = string.Empty;
	public RecivedData()
	{
	}
}



public class Network : GameSingleton<Network>
{
	#region 인스톨 메소드
	/// <summary>
	/// Seconds of real time, counted with realtimeSinceStartup so timeScale does not affect it.
	/// </summary>
	private const float DefaultWaitingTime = 120f; //패킷 타임아웃 설정
	private int requestCount = 0;
	private string game_server_url = "https://gameserver.example/";

	public void SetGameServerURL(string url)
	{
		this.game_server_url = url;
	}

	IEnumerator ClientToServerProtocol(string Url, ProtocolBase protocol)
	{
		byte[] sendData	= System.Text.Encoding.UTF8.GetBytes(protocol.SendDataString());

		Hashtable Hash = new Hashtable();
		Hash.Add("Content-Type", "application/json");
		Hash.Add("Content-Length", sendData.Length);
		requestCount++;
		Url +=protocol.addUrl ();
		
		using (WWW www = new WWW(Url, sendData, Hash))
		{
			float WaitingTime = DefaultWaitingTime;

			float RealTime = Time.realtimeSinceStartup;
			// Each frame subtracts the elapsed real time from the budget; at 60 fps, about 7200
			// frames pass before 120 seconds run out and the loop stops waiting.
			while (!www.isDone)
			{
				float DeltaTime = Time.realtimeSinceStartup - RealTime;
				RealTime = Time.realtimeSinceStartup;

				WaitingTime -= DeltaTime;
				if (WaitingTime < 0.0f)
				{
					break;
				}

				yield return null;
			}
			// Cleared after success, error or timeout alike, so _SendProtocol accepts the next
			// request.
			requestCount = 0;
			try
			{
				if( www.error != null )
				{
					//만약 에러가 발생했다면!
					Debug.Log(www.error);
				}
				else
				{
					// Reached only when error is null; a parse failure or an exception thrown in
					// ReceiveData is caught and logged.
					JSONObject jsonObj = new JSONObject(www.text);
					if(jsonObj != null)
					{
						protocol.ReceiveData( jsonObj );
					}
				}
			} catch(Exception e) {
				Debug.Log("Exception : " + e.Message);
			}
		}
	}
		/// <summary>
	/// 프로토콜 전송 static.
	/// </summary>
	/// <param name="protocol">Protocol.</param>
	public static void SendProtocol(ProtocolBase protocol)
	{
		GameSingleton<Network>.instance._SendProtocol(protocol);
	}



	protected void _SendProtocol(ProtocolBase protocol)
	{
		// While a request is in flight, further calls are dropped rather than queued.
		if(requestCount != 0)return;
		StartCoroutine(ClientToServerProtocol(this.game_server_url, protocol));
	}
	#endregion
}
