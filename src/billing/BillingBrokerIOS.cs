/*
 * Bridges the shared billing broker to native iOS in-app purchase code through four imported
 * functions. InitNative passes this GameObject's name to the native side and asks for prices of a
 * fixed comma-separated list of product ids. The private Result* methods and InvalidProductID take
 * the string replies sent back to that object. A purchase sets m_strCurrentItem, calls
 * onBillingStart and then the native buy, and each reply path that ends a purchase calls
 * onBillingEnd. Product info fills m_productList and sets m_productLoad, and restore replies then
 * mark entries in that list as bought.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace billing
{
public class BillingBrokerIOS : BillingBroker
{
	public override void InitNative(){
		m_strCurrentItem = string.Empty;

        // The GameObject name goes to native code before any request, because the reply handlers
        // below are methods of this object reached by that name.
        iOSInAppInit(gameObject.name);
        iOSGetItemInfo("custum_unlock_slot_1,custum_unlock_slot_2,item_angel,item_axe,item_basketball,item_bat,item_bee,item_blackchicken,item_blackdog,item_blenddog,item_blue_balloon,item_boomerang,item_bowlingball,item_bread,item_brush,item_bug,item_candy,item_chick,item_chicken,item_chocolate,item_combataircraft,item_deathangel,item_devil,item_dove,item_dragon,item_drink,item_elephant,item_football,item_frog,item_golfball,item_hermit,item_hotairballoon,item_jack,item_kite,item_koi,item_lion,item_ninja,item_orientaldragon,item_owl,item_panda,item_pegasus,item_penguin,item_pig,item_pinkcat,item_rabbit,item_redballoon,item_santa,item_sheep,item_skunk,item_slime,item_snowman,item_soccer,item_spaceship,item_star,item_steak,item_sun,item_unicorn,item_watermelon,item_whitedog,item_wizard,item_yellowdog");
     }
	
	[DllImport ("__Internal")]
	static extern void iOSInAppInit(string strGetterName);
    
    [DllImport ("__Internal")]
    static extern void iOSBuyItem(string strProductId);
	
    [DllImport ("__Internal")]
    static extern void iOSGetItemInfo(string strProductId);
	
    [DllImport ("__Internal")]
    static extern void iOSRestoreCompletedTransactions();
	
	
	/// <summary>
	/// Product id of the purchase in progress; cleared in InitNative and set in BuyItem before the
	/// native buy call.
	/// </summary>
	string m_strCurrentItem = string.Empty;
	
	
	
	
	/**
	 * interface
	 */ 
	/// <summary>
	/// 아이템 구매
	/// </summary>
	/// <param name="item">구매 하고자하는 아이템</param>
	/// <param name="payload">결제 완료 시 영수증과 함께 전달받고 싶은 임의의 문구</param>
    public override bool BuyItem( string item, string payload ){
		// The base class decides whether a purchase may start; when it returns false, no native
		// call is made and the item is not recorded.
		if( !base.BuyItem(item, payload) )	return false;
		
		m_strCurrentItem = item;
		onBillingStart();
		iOSBuyItem( m_strCurrentItem );
		return true;
   }
   
   public override void RestoreCompleted(){
		base.RestoreCompleted();
		iOSRestoreCompletedTransactions();
	}
	
	public override void sendOmittedReceipt( string receipt ){
		base.sendOmittedReceipt(receipt);
	}
	
	
	
	void InvalidProductID(string message) {
		log.write("InvalidProductID : " + message);
		onBillingEnd();
	}
	/// <summary>
	/// 구매를 완료한 아이템을 리스트에 표시합니다.
	/// NOTE) "비소모품" 결제 시, 차단을 막기위해 구매여부 Flag처리를 합니다.
	/// </summary>
	/// <param name="sku">응답 데이터_SKU</param>
	void ResultRestoreItem(string sku) {
		// Indexes by sku, so the sku must already be a key added by ResultGetProductInfo; while
		// the list is still null, the reply is ignored.
		if( m_productList != null ) m_productList[sku].isBuy = true;
	}
	/// <summary>
	/// 구매 목록 복원을 완료했습니다.
	/// NOTE) 복원을 성공 한 경우, SKU 스트링을 통해 이미 구매한 아이템에 한해 정상적으로 받아짐.(응답 실패 주의)
	/// </summary>
	void ResultRestoreItemFinish() {
		PlayScene.LoadingScene();
	}
	/// <summary>
	/// 구매 과정 중 장애 발생
	/// </summary>
	/// <param name="message">응답 데이터</param>
	void ResultFailedTransaction( string message ) {
		log.write(message);
	
		onBillingEnd();
	}
	/// <summary>
	/// 구매 성공
	/// </summary>
	/// <param name="message">응답 데이터</param>
	void ResultBuyItem( string message ) {
		JSONObject jsonObj = new JSONObject(message);
		
		log.write( jsonObj.ToString() );

        // The purchase reply is saved under the "billing" PlayerPrefs key before it is forwarded,
        // and a later purchase overwrites it.
        PlayerPrefs.SetString("billing", jsonObj.ToString());

        RespondSendMessage(m_strPurchaseReceiverName, jsonObj.ToString());

		onBillingEnd();
	}

    /// <summary>
    /// 상점 로드 시 상품 로드 
    /// </summary>
    /// <param name="message">응답 데이터</param>
    void ResultGetProductInfo( string message ) {
		JSONObject jsonObj = new JSONObject(message);
		
		for( int iLoop = 0; iLoop < jsonObj.list.Count; iLoop++ ) {
			JSONObject tmpObj = jsonObj.list[iLoop];
			string tmpSku = tmpObj.GetField("sku").str;
			string tmpPrice = tmpObj.GetField("price").str;
			// Every product starts as not bought; restore replies set the flag later through
			// ResultRestoreItem.
			bool tmpBuy = false;

			m_productList.Add( tmpSku, new ProductInfo(tmpSku, tmpPrice, tmpBuy));
		}
		
		// Set only after the whole list has been parsed, so code that checks m_productLoad sees a
		// complete list.
		m_productLoad = true;
	}
	
    void Start()
    {

    }

    void Update()
    {

    }
}

}
