/*
 * Defines a product record and a base billing broker whose virtual hooks do nothing, so a platform
 * subclass supplies init, product loading and purchase. This class holds the state those overrides
 * share: the initialized flag, the product table keyed by id, and the receiver method names that
 * results are passed to through SendMessage on this GameObject.
 */
#define USE_DEBUG_LOG

using UnityEngine;
using System.Collections.Generic;


namespace billing
{
public class ProductInfo {
    
    public string id;
    public string price;
    public bool isBuy;

    public ProductInfo(string id, string price, bool isBuy) {
        this.id = id;
        this.price = price;
        this.isBuy = isBuy;
    }
};

public class BillingBroker : MonoBehaviour
{
    protected bool m_Initialized;
	public bool m_productLoad = false;
    private bool m_blProcessing = false;
    /// <summary>
    /// Keyed by product id; it stays empty here and is filled by a subclass when a product list
    /// arrives.
    /// </summary>
    public Dictionary<string, ProductInfo> m_productList = new Dictionary<string, ProductInfo>();

	protected string m_strPurchaseReceiverName = "PurchaseResultReceiver";
	protected string m_strInitializeReceiverName = "InitializeReceiver";
    protected string m_strBundleID = "com.zenberio.testgpgs";
	
    public string m_strTemplateIDs = "100001,100002,100003,100004,100005,100006";
	
    public virtual void InitNative()
    {
		return;
    }

	public virtual void TakeProductInfo()
	{
		m_productLoad = false;
		return;
	}
	
	/// <summary>
	/// Always returns true, so an override that calls it as a first gate carries on to its own
	/// checks.
	/// </summary>
	public virtual bool BuyItem( string item, string payload)
	{
		return ( true );
	}

    public virtual void RestoreCompleted()
    {
        return;
    }

	public virtual void sendOmittedReceipt(string receipt)
	{
		return;
	}

    private bool GetProcessing()
    {
        return ( m_blProcessing );
    }

	protected void RespondSendMessage( string methodName, string param )
	{   
		if ( string.IsNullOrEmpty( methodName ) )
		{
			log.warn ("Method Name is Null or empty");
		}

		gameObject.SendMessage (methodName, param);
	}

    protected void onBillingStart()
    {
        return;
    }

    protected void onBillingEnd()
    { 
        return;
    }


	// Use this for initialization
    private void Start () 
	{
	}
	// Update is called once per frame
	private void Update () 
	{
	}

}
}
