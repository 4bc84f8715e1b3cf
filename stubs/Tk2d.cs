// Small working replacement of 2D Toolkit (not the real plug-in): a sprite shows one named sprite
// of its collection; any name is taken, since the art is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData
{
	public static readonly tk2dSpriteCollectionData Shared = new tk2dSpriteCollectionData();
	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	public int GetSpriteIdByName(string name)
	{
		int id = spriteDefinitions.FindIndex(d => d.name == name);
		if (id < 0) {
			spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
			id = spriteDefinitions.Count - 1;
		}
		return id;
	}
}

public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection = tk2dSpriteCollectionData.Shared;
	public int spriteId = -1;
	public Color color = Color.white;

	public tk2dSpriteDefinition CurrentSprite {
		get { return spriteId < 0 ? null : collection.spriteDefinitions[spriteId]; }
	}

	public int GetSpriteIdByName(string name)
	{
		return collection.GetSpriteIdByName(name);
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}
}
