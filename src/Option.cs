using UnityEngine;

/// <summary>
/// Settings panel. Start shows the saved sound and alarm flags, where 0 means on, in the icons, the
/// audio volume and the alarm manager, and hides the restore-purchases button. Each toggle inverts
/// its flag, applies it and saves. Escape closes the panel only when neither the language window
/// nor the staff window is open. The promotion button asks the manager for a code; for a code not
/// yet stored in PlayerPrefs, it sends the code to the server and, on response, grants 100 gold and
/// marks the code used.
/// </summary>
public class Option: MonoBehaviour
{
	public GameObject languageWIndow;
	public GameObject staffWIndow;
	public tk2dTextMesh languageText;
	public tk2dSprite soundImage;
	public tk2dSprite alramImage;
	public GameObject soundWave;
	public GameObject alramWave;
	public GameObject restore_purchasesBtn;
	
	// Use this for initialization
	void Start () {
		languageText.text = GameSingleton<Localizing>.instance.GetText("language")+" - "+
				GameSingleton<Localizing>.instance.LocalTypeText[PlayScene.s_playerData.language.i];
		SetSound(PlayScene.s_playerData.sound.i == 0);
		SetAlram(PlayScene.s_playerData.alram.i == 0);
		
		restore_purchasesBtn.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(languageWIndow.activeSelf == false)
		{
			if(staffWIndow.activeSelf == false)
			{
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					clickBack();
				}
			}
		}
	}
	
	void clickBack()
	{
		gameObject.SetActive(false);
	}
	
	void clickLanguage()
	{
		languageWIndow.SetActive(true);
	}
	
	void clickSound()
	{
		ChangeSound();
	}
	
	void clickAlram()
	{
		ChangeAlram();
	}
	void clickStaff()
	{
		staffWIndow.gameObject.SetActive(true);
	}
	
	void clickPromotionCode()
	{
		GameSingleton<BelraTroManager>.instance.Promotion((code)=>{
			// The code itself is the PlayerPrefs key, so a redeemed code is not sent again.
			if(string.IsNullOrEmpty(PlayerPrefs.GetString(code)))
			{
				Network.SendProtocol(new Protocol_Promotion(code, (protocol)=>
				{
					// The code is marked used and the gold granted only inside the response
					// callback.
					PlayerPrefs.SetString(code, code);
					PlayScene.s_playerData.gold.i += 100;
					PlayScene.SaveData();
					
					GameSingleton<BelraTroManager>.instance.SystemMessageOk(string.Format(GameSingleton<Localizing>.instance.GetText("getGoldMsg"), 100));
				})
				);
			}
				
		});

	}

	void clickRestoreProduct()
	{
		GameSingleton<BelraTroManager>.instance.RestoreBilling();
	}
	
	void ChangeSound()
	{
		// For example, stored 0 (on) gives true, which flips to false, so sound is switched off
		// and 1 is stored.
		bool value = PlayScene.s_playerData.sound.i == 0;
		value = !value;
		
		if(value == true)
		{
			SetSound(true);
			PlayScene.s_playerData.sound.i = 0;
		}
		else
		{
			SetSound(false);
			PlayScene.s_playerData.sound.i = 1;
		}
		PlayScene.SaveData();
	}
	
	void ChangeAlram()
	{
		bool value = PlayScene.s_playerData.alram.i == 0;
		value = !value;
		
		if(value == true)
		{
			SetAlram(true);
			PlayScene.s_playerData.alram.i = 0;
		}
		else
		{
			SetAlram(false);
			// Turning alarms off also cancels any pending alarm, beyond the useAlarm(false) call
			// in SetAlram.
			GameSingleton<BelraTroManager>.instance.cancelAlarm();
			PlayScene.s_playerData.alram.i = 1;
		}
		PlayScene.SaveData();
	}
	
	void SetSound(bool on)
	{
		if(on)
		{
			soundImage.color = new Color(48f/255f, 206f/255f, 253f/255f);
			soundWave.SetActive(true);
			// Muting goes through AudioListener.volume, so it affects all audio.
			AudioListener.volume = 1f;
		}
		else
		{
			soundImage.color = Color.red;
			soundWave.SetActive(false);
			AudioListener.volume = 0f;
		}
	}
	void SetAlram(bool on)
	{
		if(on)
		{
			alramImage.color = new Color(48f/255f, 206f/255f, 253f/255f);
			alramWave.SetActive(true);
			GameSingleton<BelraTroManager>.instance.useAlarm(true);
		}
		else
		{
			alramImage.color = Color.red;
			alramWave.SetActive(false);
			GameSingleton<BelraTroManager>.instance.useAlarm(false);
		}
	}
	
}
