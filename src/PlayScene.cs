/*
 * Holds the game's global player state in static fields and persists it. SaveData serializes the
 * cumulative score and playerData with BinaryFormatter, encrypts each Base64 string with AES and
 * stores the results in PlayerPrefs; LoadData reverses this in Awake. The scene instance is kept
 * in _this so static helpers can reach its skin list and loading cover. playerData also tracks
 * owned characters, and the static bonus getters scale gameplay values by how many are owned.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

public class PlayScene : MonoBehaviour
{
    public skinList skinlist;
    /// <summary>
    /// Set in Awake. GetSelectChar and LoadingScene rely on it, and LoadingScene does nothing while
    /// it is null.
    /// </summary>
    static PlayScene _this = null;
    public GameObject characterbox;

    /// <summary>
    /// Built by the static initializer, so the playerData constructor also resets s_trialIdx and
    /// s_trial before any load.
    /// </summary>
    public static playerData s_playerData = new playerData();
    public static class_secure_xor s_trialIdx;
    public static class_secure_xor s_trial;
    /// <summary>
    /// Kept outside playerData and stored under its own PlayerPrefs key.
    /// </summary>
    public static int s_isLike = 0;
    /// <summary>
    /// Only read in LoadData; this class never writes it back.
    /// </summary>
    public static int showUnlockCollectIdx = 0;
    /// <summary>
    /// Saved in its own blob, separate from playerData.
    /// </summary>
    public static class_secure_xor s_cumulative_score;

    void Awake()
    {
        // Loading happens in Awake so the data is ready before Start methods read it.
        _this = this;
        SoundManager.InitResource();
        LoadData();
    }

    // Use this for initialization
    void Start()
    {
        SoundManager.PlaySoundLoop("bgm");
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static SkinState GetSelectChar()
    {
        return _this.skinlist.GetSelectChar();
    }

    /// <summary>
    /// The whole object graph is written by BinaryFormatter, so every field type must stay
    /// serializable, and renaming fields changes what older saves deserialize into.
    /// </summary>
    [Serializable]
    public class playerData
    {
        public class_secure_xor gold;
        public class_secure_xor max_score;
        public List<CustumData> custumChar = new List<CustumData>();
        public class_secure_xor freegiftCount;
        public class_secure_xor freegift_TimeStamp;
        public class_secure_xor trial_TimeStamp;
        public class_secure_xor save_TimeStamp;
        public class_secure_xor isReviwe;

        public List<class_secure_xor> haveChar = new List<class_secure_xor>();
        public class_secure_xor skinType;
        public class_secure_xor skinIndex;

        public class_secure_xor custumSlotUnlock;

        public class_secure_xor language;
        public class_secure_xor sound;
        public class_secure_xor alram;

        /// <summary>
        /// Besides setting defaults, the constructor resets the static trial state, so ClearData
        /// also ends any active trial. BinaryFormatter does not run constructors, so a loaded
        /// object keeps its saved values and the statics keep theirs.
        /// </summary>
        public playerData()
        {
            s_trialIdx = new class_secure_xor();
            s_trialIdx.i = 0;
            s_trial = new class_secure_xor();
            s_trial.i = 0;

            gold = new class_secure_xor();
            gold.i = 0;
            max_score = new class_secure_xor();
            max_score.i = 0;

            freegiftCount = new class_secure_xor();
            freegiftCount.i = 0;
            freegift_TimeStamp = new class_secure_xor();
            freegift_TimeStamp.i = 0;
            trial_TimeStamp = new class_secure_xor();
            trial_TimeStamp.i = 0;
            save_TimeStamp = new class_secure_xor();
            save_TimeStamp.i = 0;
            isReviwe = new class_secure_xor();
            isReviwe.i = 0;

            skinType = new class_secure_xor();
            skinType.i = 0;
            skinIndex = new class_secure_xor();
            skinIndex.i = 0;

            custumSlotUnlock = new class_secure_xor();
            // One custom slot is open from the start.
            custumSlotUnlock.i = 1;

            // language gets no value here; ClearData assigns it from the system language.
            language = new class_secure_xor();
            sound = new class_secure_xor();
            sound.i = 0;
            alram = new class_secure_xor();
            alram.i = 0;
        }

        public bool ContainHaveChar(int index)
        {
            // Each helper inserts character 0 into an empty list, so every player owns it and the
            // count is at least 1 once any helper has run.
            if (haveChar.Count == 0)
            {
                class_secure_xor s_i = new class_secure_xor();
                s_i.i = 0;
                haveChar.Add(s_i);
            }
            // Owned entries are matched by their stored value, one linear scan per call.
            class_secure_xor haveData = haveChar.Find(delegate(class_secure_xor o) { return o.i == index; });
            if (haveData == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public List<class_secure_xor> GetHaveCharList()
        {
            if (haveChar.Count == 0)
            {
                class_secure_xor s_i = new class_secure_xor();
                s_i.i = 0;
                haveChar.Add(s_i);
            }
            return haveChar;
        }
        public void AddHaveCharList(int addIndex)
        {
            if (haveChar.Count == 0)
            {
                class_secure_xor s_i = new class_secure_xor();
                s_i.i = 0;
                haveChar.Add(s_i);
            }
            class_secure_xor haveData = haveChar.Find(delegate(class_secure_xor o) { return o.i == addIndex; });
            // Indexes already owned are ignored, so the list holds no duplicates.
            if (haveData == null)
            {

                class_secure_xor s_i = new class_secure_xor();
                s_i.i = addIndex;
                haveChar.Add(s_i);
            }
        }
    }
    [Serializable]
    public class CustumData
    {
        public class_secure_xor idx;
        public string fileName;
        public CustumData(int idx, string name)
        {
            this.idx = new class_secure_xor();
            this.idx.i = idx;
            fileName = name;
        }
    }

    public static void LoadingScene()
    {
        if (_this != null)
        {
            SoundManager.StopAll();
            _this.goLoading.gameObject.SetActive(true);
        }
    }

    public Cover goLoading;

    public static void ClearData()
    {
        // Fresh defaults replace the data. The language then follows the system language, and the
        // device language text decides between the two Chinese variants.
        s_playerData = new playerData();
        string lang = GameSingleton<BelraTroManager>.instance.GetDeviceLanguage();
        if (Application.systemLanguage == SystemLanguage.English)
        {
            s_playerData.language.i = (int)Localizing.LocalType.eng;
        }
        else if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            // If the Chinese device language contains neither marker, language keeps whatever the
            // constructor left.
            if (lang.Contains("简体"))
            {
                s_playerData.language.i = (int)Localizing.LocalType.ch_sp;
            }
            else if (lang.Contains("繁體"))
            {
                s_playerData.language.i = (int)Localizing.LocalType.ch_tr;
            }
        }
        else if (Application.systemLanguage == SystemLanguage.French)
        {
            s_playerData.language.i = (int)Localizing.LocalType.fr;
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            // Italian has no entry of its own and falls back to English, as does any unlisted
            // language.
            s_playerData.language.i = (int)Localizing.LocalType.eng;
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            s_playerData.language.i = (int)Localizing.LocalType.ger;
        }
        else if (Application.systemLanguage == SystemLanguage.Korean)
        {
            s_playerData.language.i = (int)Localizing.LocalType.kr;
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            s_playerData.language.i = (int)Localizing.LocalType.jp;
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            s_playerData.language.i = (int)Localizing.LocalType.sp;
        }
        else
        {
            s_playerData.language.i = (int)Localizing.LocalType.eng;
        }
        s_cumulative_score = new class_secure_xor();
        s_cumulative_score.i = 0;
        // Wipes every PlayerPrefs key, including isLike and showUnlockCollectIdx. The new defaults
        // reach storage only on the next SaveData.
        PlayerPrefs.DeleteAll();
    }

    public static void SaveData()
    {

        // Both blobs take the same path: serialize, encode as Base64, encrypt, store. LoadData
        // must undo these steps in exactly the reverse order.
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        bf.Serialize(ms, s_cumulative_score);

        string s2 = Encrypt("uuid", "data", Convert.ToBase64String(ms.GetBuffer()));

        PlayerPrefs.SetString("data2", s2);

        PlayerPrefs.SetInt("isLike", s_isLike);

        BinaryFormatter bf2 = new BinaryFormatter();
        MemoryStream ms2 = new MemoryStream();
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        bf2.Serialize(ms2, s_playerData);

        string s = Encrypt("uuid", "data", Convert.ToBase64String(ms2.GetBuffer()));

        PlayerPrefs.SetString("data", s);
        // A single Save flushes all three keys together.
        PlayerPrefs.Save();
    }

    public static void LoadData()
    {
        // Reset first so that a missing or unreadable data2 leaves the cumulative score at 0
        // rather than an earlier value.
        s_cumulative_score = new class_secure_xor();
        s_cumulative_score.i = 0;

        showUnlockCollectIdx = PlayerPrefs.GetInt("showUnlockCollectIdx", 0);

        string s2 = PlayerPrefs.GetString("data2");
        if (!string.IsNullOrEmpty(s2))
        {
            // A failed decrypt or deserialize is only logged, and the game continues with the
            // default set above.
            try
            {
                string data2 = Decrypt("uuid", "data", s2);
                BinaryFormatter bf2 = new BinaryFormatter();
                MemoryStream ms2 = new MemoryStream(Convert.FromBase64String(data2));
                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                s_cumulative_score = bf2.Deserialize(ms2) as class_secure_xor;
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        s_isLike = PlayerPrefs.GetInt("isLike", 0);

        string s = PlayerPrefs.GetString("data");
        if (!string.IsNullOrEmpty(s))
        {
            try
            {
                string data = Decrypt("uuid", "data", s);
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(data));
                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                // If this step throws, s_playerData keeps the object from the static initializer;
                // ClearData is not called.
                s_playerData = bf.Deserialize(ms) as playerData;
                // A non-zero sound setting mutes all audio through the global listener volume.
                if (s_playerData.sound.i != 0)
                {
                    AudioListener.volume = 0;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
        else
        {
            // No saved data at all means a first run, which gets defaults and a language taken
            // from the system.
            ClearData();
        }
    }

    public static string Encrypt(string key, string iv, string textToEncrypt)
    {
        AesManaged crypto = new AesManaged();
        crypto.Mode = CipherMode.CBC;
        crypto.Padding = PaddingMode.PKCS7;

        // Key and IV strings are left-padded with spaces to 32 and 16 characters. With single-byte
        // characters, their UTF-8 bytes then fit the 256-bit key and the 128-bit block.
        key = key.PadLeft(32);
        iv = iv.PadLeft(16);

        crypto.KeySize = 256;
        crypto.Key = Encoding.UTF8.GetBytes(key);
        crypto.IV = Encoding.UTF8.GetBytes(iv);

        ICryptoTransform encryptor = crypto.CreateEncryptor();

        byte[] textToEncryptBytes = Encoding.UTF8.GetBytes(textToEncrypt);
        // The input is first padded with spaces to the next multiple of 16, always adding at least
        // one byte: 20 bytes become 32, and 32 become 48. PKCS7 then adds another full block, so
        // 20 input bytes produce 48 bytes of ciphertext.
        int paddingCount = (textToEncryptBytes.Length / 16) * 16 + 16;
        byte[] textToEncryptPaddedBytes = new byte[paddingCount];
        for (int i = 0; i < paddingCount; ++i)
        {
            if (i < textToEncryptBytes.Length)
            {
                textToEncryptPaddedBytes[i] = textToEncryptBytes[i];
            }
            else
            {
                textToEncryptPaddedBytes[i] = (byte)' ';
            }
        }

        byte[] encryptedBytes = encryptor.TransformFinalBlock(textToEncryptPaddedBytes, 0, textToEncryptPaddedBytes.Length);

        return Convert.ToBase64String(encryptedBytes);
    }

    public static string Decrypt(string key, string iv, string textToDecrypt)
    {
        AesManaged crypto = new AesManaged();
        crypto.Mode = CipherMode.CBC;
        crypto.Padding = PaddingMode.PKCS7;

        key = key.PadLeft(32);
        iv = iv.PadLeft(16);

        crypto.KeySize = 256;
        crypto.Key = Encoding.UTF8.GetBytes(key);
        crypto.IV = Encoding.UTF8.GetBytes(iv);

        ICryptoTransform decryptor = crypto.CreateDecryptor();

        byte[] textToDecryptBytes = Convert.FromBase64String(textToDecrypt);

        byte[] decryptedBytes = decryptor.TransformFinalBlock(textToDecryptBytes, 0, textToDecryptBytes.Length);

        // The result keeps the trailing spaces added by Encrypt. LoadData passes it to
        // Convert.FromBase64String, which skips whitespace.
        return Encoding.UTF8.GetString(decryptedBytes);
    }

    public static float CloudSpeedRate()
    {
        // Owned counts here include the free character 0; 35 or more owned characters return 0.9
        // instead of 1.0.
        if (s_playerData.GetHaveCharList().Count >= 35)
        {
            return 0.9f;
        }
        return 1.0f;
    }

    /// <summary>
    /// Each of these getters applies one threshold on the owned count: 40 or more returns 1 here, 5
    /// or more gives 1.2 in GetRainbowSpeed, 15 or more returns 1 in GetAddRainbowCount, and 25 or
    /// more returns 10 in GetAddGoldChance.
    /// </summary>
    public static int GetRainbowMore()
    {
        if (s_playerData.GetHaveCharList().Count >= 40)
            return 1;
        return 0;
    }
    public static float GetRainbowSpeed()
    {
        if (s_playerData.GetHaveCharList().Count >= 5)
            return 1.2f;
        return 1.0f;
    }
    public static int GetAddRainbowCount()
    {
        if (s_playerData.GetHaveCharList().Count >= 15)
            return 1;
        return 0;
    }
    public static int GetAddGoldChance()
    {
        if (s_playerData.GetHaveCharList().Count >= 25)
            return 10;
        return 0;
    }
    public static int GetStartBoost()
    {
        // Checked from the highest tier down so that only the largest tier applies: 22 owned gives
        // 200, and 9 owned gives 0.
        if (s_playerData.GetHaveCharList().Count >= 30)
        {
            return 300;
        }
        if (s_playerData.GetHaveCharList().Count >= 20)
        {
            return 200;
        }
        if (s_playerData.GetHaveCharList().Count >= 10)
        {
            return 100;
        }
        return 0;
    }
}
