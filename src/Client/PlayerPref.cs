/*
 * Wraps Unity PlayerPrefs in static helpers. Scalar getters read straight through with a default,
 * and every writer stores its value and then calls PlayerPrefs.Save, so each change is flushed at
 * once. Booleans are kept as the ints TRUE and FALSE. Dictionaries and objects are turned into
 * Json.NET text and passed through SafeSaveUtil before storage, then read back by the reverse
 * path. Lists are stored as Base64 of BinaryFormatter output with no SafeSaveUtil step, so each
 * Load method can only read what its matching Save method wrote.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Runtime.Serialization.Formatters.Binary;

using System.IO;
using System;
using Newtonsoft.Json;

namespace Client
{
	/// <summary>
	/// PlayerPrefs 에 대한 처리부분을 모아놨읍니다
	/// </summary>
	public class PlayerPref : object
	{
		/// <summary>
		/// Booleans are persisted as these ints. GetBool treats only 1 as true, so a stored 2 reads
		/// back as false.
		/// </summary>
		public const int TRUE = 1;
		public const int FALSE = 0;
        public PlayerPref() : base()
        {

        }

		/// <summary>
		/// 현재값과 비교합니다
		/// </summary>
		public static bool Equals(string _key, string _value)
		{
			// PlayerPrefs.GetString returns an empty string for a missing key, so a missing key
			// matches only an empty _value.
			return GetString(_key).Equals(_value);
		}

		/// <summary>
		/// 값을 읽어옵니다
		/// </summary>
		public static bool GetBool(string _key, bool _defaultValue = false)
		{
			return PlayerPrefs.GetInt(_key, _defaultValue ? PlayerPref.TRUE : PlayerPref.FALSE).Equals(PlayerPref.TRUE);
		}

		/// <summary>
		/// 값을 읽어옵니다
		/// </summary>
		public static string GetString(string _key)
		{
			return PlayerPrefs.GetString(_key);
		}
		
		/// <summary>
		/// 값을 읽어옵니다
		/// </summary>
		public static string GetString(string _key, string _defaultValue)
		{
			return PlayerPrefs.GetString(_key, _defaultValue);
		}
		
		/// <summary>
		/// 값을 읽어옵니다
		/// </summary>
		public static int GetInt(string _key, int _defaultValue)
		{
			return PlayerPrefs.GetInt(_key, _defaultValue);
		}
		
		/// <summary>
		/// 값을 읽어옵니다
		/// </summary>
		public static float GetFloat(string _key, float _defaultValue)
		{
			return PlayerPrefs.GetFloat(_key, _defaultValue);
		}
		
		/// <summary>
		/// 값을 저장합니다
		/// </summary>
		public static void Set(string _key, string _value)
		{
            PlayerPrefs.SetString(_key, _value);
			// Each Set overload calls Save on its own, so a run of Set calls writes to disk once
			// per call.
			PlayerPrefs.Save();
		}

		/// <summary>
		/// 값을 저장합니다
		/// </summary>
		public static void Set(string _key, bool _value)
		{
			if(_value)
				PlayerPrefs.SetInt(_key, PlayerPref.TRUE);
			else
				PlayerPrefs.SetInt(_key, PlayerPref.FALSE);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// 값을 저장합니다
		/// </summary>
		public static void Set(string _key, int _value)
		{
			PlayerPrefs.SetInt(_key, _value);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// 값을 저장합니다
		/// </summary>
		public static void Set(string _key, float _value)
		{
			PlayerPrefs.SetFloat(_key, _value);
			PlayerPrefs.Save();
		}

        
        /// <summary>
        /// 딕셔너리를 Json으로 변환 및 SafeSaveUtil로 암호화 하여 저장합니다.
        /// </summary>
        public static string SaveDictionaryPref<K,V>(string _prefName, IDictionary<K, V> _dict)
        {
            string Json = JsonConvert.SerializeObject(_dict);
            // The returned string is exactly what was stored under _prefName.
            string Encryption = SafeSaveUtil.SetString(Json);
            PlayerPrefs.SetString(_prefName, Encryption);
            PlayerPrefs.Save();

            return Encryption;
        }

        /// <summary>
        /// SafeSaveUtil로 복호화 하는데 실패시(악용시) 기존데이터를 리셋합니다.
        /// </summary>
		public static Dictionary<K,V> LoadDictionaryPref<K,V>(string _prefName)
		{
            //딕셔너리 로드
			{
				string prefString = GetString(_prefName, String.Empty);
                string plainText = string.Empty;
                
                // An absent or empty entry skips SafeSaveUtil, leaves plainText empty and falls
                // through to return null, not an empty dictionary.
                if(!string.IsNullOrEmpty(prefString))
                    plainText = SafeSaveUtil.GetString(prefString);

				if(!string.IsNullOrEmpty(plainText))
				{                
					return JsonConvert.DeserializeObject<Dictionary<K, V>>(plainText);
				}
			}
			
			return null;
		}

		/// <summary>
		/// 서버와 다른 오프라인 데이터들을 저장합니다
		/// </summary>
		public static void SaveListPref<T>(string _prefName, List<T> _list)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            // Serialize throws if the list or its elements are not serializable by
            // BinaryFormatter.
            bf.Serialize(ms, _list);

            
            PlayerPrefs.SetString(_prefName, Convert.ToBase64String(ms.GetBuffer()));
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// 서버와 다른 오프라인 데이터들을 불러옵니다.
		/// </summary>
		public static List<T> LoadListPref<T>(string _prefName)
        {
			string prefString = PlayerPrefs.GetString(_prefName,  String.Empty);
			// Unlike the dictionary and class loaders, a missing key yields an empty list rather
			// than null.
			List<T> data = new  List<T>();
			if(!string.IsNullOrEmpty(prefString)){
				BinaryFormatter bf = new BinaryFormatter();
                // Convert.FromBase64String throws FormatException if the stored text is not
                // Base64.
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(prefString));

                data = (List<T>)bf.Deserialize(ms);
            }
			
			return data;
		}


		/// <summary>
		/// Class를 저장합니다
		/// </summary>
		public static string SaveClassPref<T>(string _prefName, T _data)
        {
            string Json = JsonConvert.SerializeObject(_data);
            string Encryption = SafeSaveUtil.SetString(Json);
            PlayerPrefs.SetString(_prefName, Encryption);
            PlayerPrefs.Save();

            return Encryption;
        }

        /// <summary>
        /// SafeSaveUtil로 복호화 하는데 실패시(악용시) 기존데이터를 리셋합니다.
        /// </summary>
		public static T LoadClassPref<T>(string _prefName) where T : class
		{
			string prefString = GetString(_prefName,  string.Empty);
            string plainText = string.Empty;

            if (!string.IsNullOrEmpty(prefString))
                plainText = SafeSaveUtil.GetString(prefString);

            if (!string.IsNullOrEmpty(plainText))
            {
				// A decoded body of the JSON literal null deserializes to null and falls through
				// to the final return null.
				T data = JsonConvert.DeserializeObject<T>(plainText);
                if (data != null)
                {
                    return data;
                }
			}
            else
            {
                return null;
            }

            
            return null;
		}
	}
}
