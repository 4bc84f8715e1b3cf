/*
 * Keeps a background sprite name and a state for a bun's frame, and shows that sprite by switching
 * the tk2dSprite to it within the sprite's own collection. Setting ImageName changes nothing on
 * screen; only setting State to Born, or calling setFrameBackground, does. RemoveBack resets both
 * fields and shows the empty background.
 */
using UnityEngine;

/// <summary>
/// 方块的背景格.
/// </summary>
public class SpriteBunFrame : MonoBehaviour
{
	public const string BUN_BACK_EMPTY = "bun_back_empty";

	private string imageName = BUN_BACK_EMPTY;
	private BunFrameState state = BunFrameState.Empty;

	public string ImageName
	{
		get { return this.imageName; }
		set { this.imageName = value; }
	}

	/// <summary>
	/// Born shows ImageName.
	/// </summary>
	public BunFrameState State
	{
		get { return this.state; }
		set {
			this.state = value;
			if (value == BunFrameState.Born) {
				setFrameBackground(this.imageName);
			}
		}
	}

	public void setFrameBackground(string name)
	{
		tk2dSprite sprite = gameObject.GetComponent<tk2dSprite>();
		if (null != sprite) {
			sprite.SwitchCollectionAndSprite(sprite.collection, sprite.GetSpriteIdByName(name));
		}
	}

	public void RemoveBack()
	{
		this.imageName = BUN_BACK_EMPTY;
		this.state = BunFrameState.Empty;
		setFrameBackground(BUN_BACK_EMPTY);
	}
}
