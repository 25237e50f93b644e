/*
 * Loads and saves the game state as JSON under the PlayerPrefs key SaveData, and falls back to the
 * NewGameData template when nothing is stored or parsing fails. Both load paths call Init, and
 * every save stamps the current UTC ticks.
 */
using System;
using UnityEngine;

public class SaveGameManager : MonoBehaviour
{
	public TextAsset NewGameData;

	public GameData LoadData()
	{
		// These converters make LitJson write floats as doubles and read doubles back as floats.
		LitJson.JsonMapper.RegisterExporter<float>((obj, writer) => writer.Write(Double.Parse(obj.ToString())));
		LitJson.JsonMapper.RegisterImporter<double, float>(Convert.ToSingle);

		GameData data = null;

		string jsonData = PlayerPrefs.GetString("SaveData", string.Empty);
		if (jsonData != string.Empty)
		{
			try
			{
				data = LitJson.JsonMapper.ToObject<GameData>(jsonData);
			}
			catch(Exception ex)
			{
				Debug.LogError("Failed to parse save game from PlayerPrefs, creating new game.\n" + ex);
			}
		}

		if (data == null)
		{
			data = LitJson.JsonMapper.ToObject<GameData>(NewGameData.text);

			data.TimeStamp = DateTime.UtcNow.Ticks;
		}

		data.Init();

		return data;
	}

	public static void DeleteData()
	{
		PlayerPrefs.DeleteKey("SaveData");
		PlayerPrefs.Save();
	}
	
	public void SaveData()
	{
		SaveData(GameManager.I.SaveGame);
	}

	void SaveData(GameData saveData)
	{
		saveData.TimeStamp = DateTime.UtcNow.Ticks;

		PlayerPrefs.SetString("SaveData", LitJson.JsonMapper.ToJson(saveData));
		PlayerPrefs.Save();
	}
}
