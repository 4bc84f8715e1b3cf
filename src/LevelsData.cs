/*
 * Keeps level records as a LitJson array in memory, loaded from fileName in the persistent data
 * folder when that file exists and empty otherwise. SetNewItem changes only memory; SaveDataToFile
 * writes the whole array back. GetDataItem matches on level alone, so when several modes share a
 * level it returns the first matching record.
 */
using System.IO;
using UnityEngine;
using LitJson;

/// <summary>
/// 关卡记录文件：每条记录是模式，关卡，分数和星数，用JSON保存.
/// </summary>
public class LevelsData
{
	private string fileName;
	private JsonData items = new JsonData();

	public LevelsData(string fileName)
	{
		this.fileName = fileName;
		items.SetJsonType(JsonType.Array);
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (File.Exists(path)) {
			// The file's JSON replaces the empty array, so the later scans and Add expect it to be
			// an array.
			items = JsonMapper.ToObject(File.ReadAllText(path));
		}
	}

	/// <summary>
	/// 同一模式和关卡的记录被替换.
	/// </summary>
	public void SetNewItem(int mode, int level, ulong score, int stars)
	{
		JsonData item = GetItem(mode, level);
		if (item == null) {
			item = new JsonData();
			items.Add(item);
		}
		item["mode"] = mode;
		item["level"] = level;
		item["score"] = (long)score;
		item["stars"] = stars;
	}

	/// <summary>
	/// 空的路径表示数据目录.
	/// </summary>
	public void SaveDataToFile(string path)
	{
		string folder = path == string.Empty ? Application.persistentDataPath : path;
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, fileName), items.ToJson());
	}

	public JsonData GetDataItem(int level)
	{
		for (int i = 0; i < items.Count; i++) {
			if ((int)items[i]["level"] == level) {
				return items[i];
			}
		}
		return null;
	}

	private JsonData GetItem(int mode, int level)
	{
		for (int i = 0; i < items.Count; i++) {
			if ((int)items[i]["mode"] == mode && (int)items[i]["level"] == level) {
				return items[i];
			}
		}
		return null;
	}
}
