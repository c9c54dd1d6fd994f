/*
 * Holds shared billing constants, such as the web timeout in seconds, the success and error codes
 * and the PlayerPrefs keys, plus the kinds of billing action and the reply callback type.
 */
using UnityEngine;

namespace billing
{
public class Define
{
    // 공통 - 웹 요청
    public const float TIME_OUT = 10;           /* TIMEOUT 시간 */
    public const int NUMBER_RETRY = 3;          /* 재시도 횟수 */
    public const int MAXIMUM_SAVE_RECEIPT = 10;

    // 공통 - 공용
    public const int ERROR = 0;
    public const int DONE = 1;

    // 태그
    public  const string BILLING_TAG = "BILLING-";
    
    // PlayerPrefs Define Key
    public const string BILLING_PLAYER_PREFS_OMITTED_RECEIPT = "BILLING_PLAYER_PREFS_OMITTED_RECEIPT";
    public const string BILLING_PLAYER_PREFS_OMITTED_TEMP = "BILLING_PLAYER_PREFS_OMITTED_TEMP";
}

public enum E_DoItType { INIT, BUYITEM, TAKEPRODUCKINFO }
/// <summary>
/// Receives the JSON string built by BillingConnectWeb.RespondWeb, which holds the response type,
/// the result and the sent data.
/// </summary>
public delegate void BillingResponesDelegate(string respond);
}
