/*
 * Sends one HTTP request with Unity's WWW class inside a coroutine and reports the outcome to a
 * callback as a JSON string. RequestWebpage sends a GET when data is empty and a POST with a UTF-8
 * body and JSON headers otherwise. It then polls every frame until the request finishes or
 * Define.TIME_OUT seconds pass. RespondWeb wraps the state, the response and the sent data into
 * one JSON object under the Respond keys, so callers always receive the same shape. Because
 * RequestWebpage yields, it has to be run as a coroutine for any request to be made.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

namespace billing
{
#region remark
/// ========================================================================
/// 네트워크 연결을 담당하는 솔루션입니다. 
/// WWW 객체를 이용해 요청/응답을 처리합니다.
/// 
/// << 주요변경점 >>
/// Callback형식으로 동작합니다. 콜백메서드를 파라미터로 전송하시면 됩니다.
/// 콜백메서드는 응답 결과를 JSON 문자열로 전달받습니다.
/// ========================================================================
#endregion

public class BillingConnectWeb
{
    private enum E_RespondState
    {
        DONE,
        ERROR,
        TIMEOUT,
    };

	public BillingConnectWeb(){}

    /// <summary>
    /// URL에 요청하는 함수, WebPage(Database, Server)
    /// Wait,timeout,수행 실패에 대해 1번 수행 한다.
    /// </summary>
    /// <param name="url">요청 URL</param>
    /// <param name="data">전송할 데이타</param>
    public IEnumerator RequestWebpage(string url, string data, BillingResponesDelegate callBack)
    {
        WWW www = null;

        // Counts down real time rather than scaled game time, so changing timeScale does not
        // stretch the wait; with TIME_OUT at 10, ten real seconds of polling end it.
        float WaitingTime = Define.TIME_OUT;
        float RealTime = Time.realtimeSinceStartup;

        // data must not be null, because its Length is read; an empty string selects the GET form.
        if(data.Length == 0){
            www = new WWW(url);
        }else{
            www = new WWW(url, Encoding.UTF8.GetBytes(data), CreateHashData(data.Length));
        }

        while(www.isDone == false){
            float DeltaTime = Time.realtimeSinceStartup - RealTime;
            RealTime = Time.realtimeSinceStartup;
            WaitingTime -= DeltaTime;
            if(WaitingTime < 0) {
                RespondWeb(E_RespondState.TIMEOUT, "Time Out", data, callBack);
                break;
            }
            // Yields once per frame, so the remaining time is checked and reduced in whole-frame
            // steps.
            yield return null;
        }

        // 웹접속 도중 에러가 발생하는 경우,
        if(www.error != null) {
            RespondWeb(E_RespondState.ERROR, www.error, data, callBack);
        }

        // 웹접속이 완료되면 텍스트를 돌려줍니다.
        if(www.isDone && string.IsNullOrEmpty(www.error)){
            RespondWeb(E_RespondState.DONE, www.text, data, callBack);
        }

        // Reached on every path, including timeout and error, after the callback has run.
        www.Dispose();
	
	}
    
    /// <summary>
    /// 웹 응답에 대해 요청한 함수로 콜백을 해줍니다.
    /// 타입을 확인하고, 필요 데이타를 조합해 주는 함수
    /// </summary>
    /// <param name="eRespondState">웹 정보</param>
    /// <param name="wwwText">웹 응답 텍스트</param>
    /// <param name="data">보낸 데이타</param>
    void RespondWeb(E_RespondState eRespondState, string wwwText, string data, BillingResponesDelegate callBack)
    {
        // 실제 사용하는 경우에 웹 리스폰 데이타가 있으면 이쪽에서 처리해주어야 한다.
        JSONObject respondValue = new JSONObject();

        try {
            switch(eRespondState){
                case E_RespondState.DONE : {
                    log.write("Request Done : " + wwwText);
                    respondValue.AddField(Respond.KEY_RESPOND_TYPE, Respond.VALUE_RESPOND_DONE);
                    // The response text and the sent data are parsed as JSON, so a DONE reply
                    // nests them as objects, while the error case keeps the error text as a plain
                    // string.
                    respondValue.AddField(Respond.KEY_RESPOND_RESULT, new JSONObject(wwwText));
                    respondValue.AddField(Respond.KEY_RESPOND_SENDDATA, new JSONObject(data));
                    break;
                }
                case E_RespondState.ERROR : {
                    log.write("Request Error : " + wwwText);
                    respondValue.AddField(Respond.KEY_RESPOND_TYPE, Respond.VALUE_RESPOND_ERROR);
                    respondValue.AddField(Respond.KEY_RESPOND_RESULT, wwwText);
                    respondValue.AddField(Respond.KEY_RESPOND_SENDDATA, new JSONObject(data));
                    break;
                }
                case E_RespondState.TIMEOUT : {
                    log.write("Request TimeOut : " + wwwText);
                    respondValue.AddField(Respond.KEY_RESPOND_TYPE, Respond.VALUE_RESPOND_TIMEOUT);
                    respondValue.AddField(Respond.KEY_RESPOND_RESULT, string.Empty);
                    respondValue.AddField(Respond.KEY_RESPOND_SENDDATA, new JSONObject(data));
                    break;
                }
            }
        } catch {
            Debug.LogError("Billding-Error :: RespondWeb()");
        }
        
        // 콜백이 있으면 결과를 전달한다.
        if(callBack != null)
            callBack(respondValue.ToString());
    }
    
    /// <summary>
    /// 요청 헤더 내용을 만듭니다.
    /// </summary>
    /// <param name="length">전송할 데이타 길이</param>
    /// <returns>헤더 목록</returns>
    Hashtable CreateHashData(int length){
        Hashtable headerFields = new Hashtable();
        headerFields.Add("Content-Type", "text/json");
        headerFields.Add("Content-Length", length);
        return headerFields;
    }
}

}
