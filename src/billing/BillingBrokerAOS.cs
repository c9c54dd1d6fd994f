/*
 * Android billing broker that forwards init, product query and purchase requests to the current
 * Unity Android activity through JNI, with method names taken from TranAOSName, and receives
 * results through private methods called by name. A purchase result arrives in pieces: the
 * response code, item id and purchase data calls add fields to one JSON object, and the signature
 * call completes it, sends it to the purchase receiver and starts a fresh object. The product list
 * callback fills the inherited product table and sets the loaded flag.
 */
#define USE_SIGNTYURE
#define USE_DEBUG_LOG

using UnityEngine;
using System;


namespace billing
{
public class BillingBrokerAOS : BillingBroker
{
    //Purchase 정보
    JSONObject m_JsonBillingResult = new JSONObject();


	public override void InitNative ()
	{
        // A second call returns early, so once the flag below is set the activity init method is
        // not called again for this broker.
        if ( m_Initialized )
        {
            log.write(" Initialized");
            return;
        }

		using ( AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using ( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{

                //KEY검증
                //개발자 센터에서 키를 받아서 넣어야한다
                //검증 없이 진행한다면 백그라운드에서 구매했을때 Signature값을 전달하지 않아 해당 구매가 검증 실패를 하게됨
                jo.Call(TranAOSName.name( E_DoItType.INIT ), new object[] 
                {
                	gameObject.name,
                	"YOUR_BASE64_LICENSE_PUBLIC_KEY",
					"custum_unlock_slot_1,custum_unlock_slot_2,item_angel,item_axe,item_basketball,item_bat,item_bee,item_blackchicken,item_blackdog,item_blenddog,item_blue_balloon,item_boomerang,item_bowlingball,item_bread,item_brush,item_bug,item_candy,item_chick,item_chicken,item_chocolate,item_combataircraft,item_deathangel,item_devil,item_dove,item_dragon,item_drink,item_elephant,item_football,item_frog,item_golfball,item_hermit,item_hotairballoon,item_jack,item_kite,item_koi,item_lion,item_ninja,item_orientaldragon,item_owl,item_panda,item_pegasus,item_penguin,item_pig,item_pinkcat,item_rabbit,item_redballoon,item_santa,item_sheep,item_skunk,item_slime,item_snowman,item_soccer,item_spaceship,item_star,item_steak,item_sun,item_unicorn,item_watermelon,item_whitedog,item_wizard,item_yellowdog"
                });
                
			}
		}

        m_Initialized = true;

	}

	public override void TakeProductInfo()
	{
		using ( AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using ( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call(TranAOSName.name( E_DoItType.TAKEPRODUCKINFO ),new object[] {} );

			}
		}

	}

	public override bool BuyItem( string templateID, string payload )
	{

		log.write("TEMPLATE_ID  1 " + templateID + " m_Initialized : " + m_Initialized);
		// The base BuyItem always returns true, so the real gate is the initialized check below; a
		// false return means nothing was sent to the activity.
		if ( !base.BuyItem(templateID, payload) ) { return ( false ); }
		log.write("TEMPLATE_ID  2 " + templateID);

        if ( !m_Initialized ) {log.write("BuyItem : Not initialized");return ( false );}

        onBillingStart();

        using ( AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using ( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call(TranAOSName.name( E_DoItType.BUYITEM ), new object[] { templateID,payload});   
            }
        }

        return ( true );
	}

    /// <summary>
    /// Uses the text before the first ':' as the error category, and every branch only logs the
    /// full text before the billing-end hook runs. A text with no ':' is its own category, so for
    /// example "timeout" falls to the last branch.
    /// </summary>
    private void BillingError(string error)
    {
        //ERROR Handleing
        string[] param = error.Split(':');

        // BuyItem error
        if ( param[0] == "BuyItem" )
        {

			log.write( error );

        } else if (param[0] == "PublicKey")
        {
			log.write( error );

        //기타 알지못하는 에러
        } else
        {
			log.write( error );

        }

        onBillingEnd();
    }

    private void BillingInitialized(string respond)
    {
        log.write("BillingInitialized");
    }

	
	private void BillingLog( string respond )
	{
		log.write ("AOS Respond : " + respond);
	}

    //Billing Responce code
    private void BillingResultResponseCode(string responseCode)
    {
        m_JsonBillingResult.AddField("RESPONSE_CODE", responseCode);
    }

    //Buy Product templateID
    private void BillingResultItemID(string itemID)
    {
        m_JsonBillingResult.AddField("sku", itemID);
    }

    //Data For Purchase ( includeign template ID )
    private void BillingResultPurchaseData(string purchaseInfo)
    {
        m_JsonBillingResult.AddField("payment_info", new JSONObject(purchaseInfo));
    }

    // Signature : converted to base64 encoded string
    private void BillingResultSignature(string signature)
    {
        m_JsonBillingResult.AddField("signature", signature);

        // Sending before the reset below means the receiver gets the whole record, e.g.
        // RESPONSE_CODE, sku, payment_info and signature when all four callbacks ran in that
        // order.
        RespondSendMessage(m_strPurchaseReceiverName, m_JsonBillingResult.ToString());

        m_JsonBillingResult = new JSONObject();
    }

	void BillingPurchaseItemList(string itemList)
	{
		// Expects a JSON array whose entries carry sku, price and isBuy fields; each entry becomes
		// a ProductInfo stored under its sku.
		JSONObject product = new JSONObject(itemList);

		for (int i = 0; i < product.list.Count; i++)
		{
			JSONObject item = product.list[i];

			string id = item.GetField("sku").str;
			string price = item.GetField("price").str;
			bool isBuy = item.GetField("isBuy").b;

			// Dictionary.Add throws on a key already present, so a second delivery of the list
			// into the same table stops at the first repeated sku and leaves m_productLoad
			// unchanged.
			m_productList.Add(id, new ProductInfo(id, price, isBuy));
		}

		m_productLoad = true;
	}

	private void BillingFalse(string respond)
	{
        onBillingEnd();
	}

	// Use this for initialization
	private new void Start () 
	{
        // Attaches the calling thread to the Java VM so the JNI calls in this class can be made
        // from it.
        AndroidJNI.AttachCurrentThread();
   }


	// Update is called once per frame
	private new void Update () 
	{


	}


}
}
