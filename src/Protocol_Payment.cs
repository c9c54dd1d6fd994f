/*
 * Server request objects. Each one builds its JSON body once in its constructor through
 * SettingSendData, names its endpoint with addUrl, and handles the reply JSON in ReceiveData.
 * ReceiveData passes the result to the listener given to the constructor. Payment wraps the
 * purchase JSON and reports its result flag; Promotion sends a code and calls back only on
 * success.
 */
using UnityEngine;

public class Protocol {
	public const string KEY_PAYMENT_INFO			= "PAYMENT_INFO";
	public const string KEY_PAYMENT_SIGNATURE		= "PAYMENT_SIGNATURE";
}

public class ProtocolBase {
	protected string sendData = string.Empty;

	public virtual string addUrl() 
	{
		return string.Empty;
	}

	public string SendDataString() 
	{
		return sendData;
	}

	/// <summary>
	/// Serializes once, so later changes to dataJson do not reach sendData.
	/// </summary>
	public void SettingSendData(JSONObject dataJson) 
	{
		sendData = dataJson.ToString ();
	}

	public virtual void ReceiveData(JSONObject obj) 
	{
	}
}

public class Protocol_Payment : ProtocolBase {
	public string sku;
	System.Action<Protocol_Payment, bool> m_listener = null;

	protected string m_SendData = string.Empty;
	public Protocol_Payment(JSONObject payment, System.Action<Protocol_Payment, bool> listener)
	{
		m_listener = listener;
		// The payment JSON must hold a "sku" field, because its value is read directly.
		sku = payment.GetField ("sku").str;

		JSONObject sendJson = new JSONObject();
		sendJson.AddField ("title", "jump sky");
		sendJson.AddField ("os", "android");
		sendJson.AddField ("payment", payment);

		SettingSendData (sendJson);
	}

	public override string addUrl() {
		return "payment";
	}

	public override void ReceiveData(JSONObject obj)
	{
		if (m_listener != null) {
			// The listener gets this request and the reply's boolean "result".
			m_listener (this, obj.GetField ("result").b);
		}
	}
}

public class Protocol_Promotion : ProtocolBase {
	System.Action<Protocol_Promotion> m_listener = null;

	protected string m_SendData = string.Empty;
	public Protocol_Promotion(string code, System.Action<Protocol_Promotion> listener)
	{
		m_listener = listener;

		JSONObject sendJson = new JSONObject();
		sendJson.AddField ("title", "jump sky");
		sendJson.AddField ("code", code);

		SettingSendData (sendJson);
	}

	public override string addUrl() {
		return "promotion";
	}

	public override void ReceiveData(JSONObject obj)
	{
		// The listener runs only when "result" is true; a failure gives no callback.
		if (obj.GetField ("result").b == true) {
			if (m_listener != null) {
				m_listener (this);
			}
		}
	}
}
