/*
 * Drives a bun icon made of a face sprite, an expression sprite and a count label, each found
 * lazily by child name on first use. Setting NumberCount updates the label and toggles a blinking
 * frame when the count moves onto 1 or 0. StartBlinkFrame saves the panel's colour so that
 * StopBlinkFrame can restore it. SetBunType picks the face sprite, and depending on imageType
 * either an expression sprite or a fixed tint.
 */
using UnityEngine;

public class BunIconController : MonoBehaviour
{
	public int numberCount;
	public int bunType;
	public int imageType;
	int expressionType;
	
	protected UISprite spriteFace;
	protected UISprite spriteExpr;
	protected UILabel labelNumber;
	
	Color baseColorFrame;
	bool isBlinked = false;
	
	private void Awake() {

	}
	
	private void Start () {
		isBlinked = false;
	}
	
	private void Update () {
	
	}

	/// <summary>
	/// The blink reacts only to transitions. Going from 2 to 1 starts it, from 1 to 0 stops it, and
	/// setting 1 while already at 1 does nothing.
	/// </summary>
	public int NumberCount
	{
		get {
			return numberCount;
		}
		
		set {
			if (null == labelNumber) {
				GameObject objLabel = gameObject.transform.
					Find("LabelNumber").gameObject;
				if (null != objLabel) { 
					labelNumber = objLabel.GetComponent<UILabel>();
				}
			}

			// The comparison uses the old numberCount, which is why it must run before the field
			// is overwritten.
			if ( numberCount != 0 && value == 0 ) {
				StopBlinkFrame();
			} else if ( numberCount != 1 && value == 1 ) {
				StartBlinkFrame();
			} else {
			}
			
			numberCount = value;
			
			if (null != labelNumber) {
				labelNumber.text = string.Empty + numberCount;
			}
		}
	}

	public bool IsBlink
	{
		get { return isBlinked; }
	}

	/// <summary>
	/// The guard means baseColorFrame is restored only after StartBlinkFrame has captured it.
	/// </summary>
	public void StopBlinkFrame()
	{
		if ( isBlinked == false ) {
			return;
		}
		
		// Stops every iTween running on this object, not only the blink.
		iTween.Stop( gameObject );
		
		gameObject.transform.Find("SlicedSpritePanel").
			GetComponent<UISlicedSprite>().color = baseColorFrame;
		
		isBlinked = false;
	}
	
	/// <summary>
	/// The guard captures the frame's base colour only once per blink.
	/// </summary>
	public void StartBlinkFrame()
	{
		if ( isBlinked == true ) {
			return;
		}

		baseColorFrame = gameObject.transform.Find("SlicedSpritePanel").
			GetComponent<UISlicedSprite>().color;
		
		// The blink runs from magenta to white in 0.165 seconds each way, ping-ponging without
		// end. Each step is passed by name to SetSpriteColor.
		Color colorA = new Color(1f, 0f, 1f, 1f);
		Color colorB = new Color(1f, 1f, 1f, 1f);
		iTween.ValueTo(gameObject, 
			iTween.Hash(
				"Time"		, 0.165f,
				"From"		, colorA,
	        	"To"		, colorB,
				"LoopType"	, iTween.LoopType.pingPong,
				"EaseType"	, iTween.EaseType.linear,
				"onUpdate"	, "SetSpriteColor"));
		isBlinked = true;
	}
	
	void SetSpriteColor(Color newColor) {
	}
	
	/// <summary>
	/// bunType is stored even when imageType is neither 0 nor 1; in that case no sprite or tint
	/// changes.
	/// </summary>
	public void SetBunType(int t) {
		if (null == spriteFace) {
			spriteFace = gameObject.transform.Find(
				"SpriteFace").GetComponent<UISprite>();
		}

		bunType = t;
		
		if ( 0 == imageType ) {
			// Maps the type to a letter: t=2 gives 'A'+2, which is the sprite "bun-C", and
			// expression 11.
			spriteFace.spriteName = "bun-" + (char)('A' + bunType);
	
			//type에 따른 expression설정
			switch ( t ){
			case 0 : 
				expressionType = 3; break;
			case 1 : 
				expressionType = 6; break;
			case 2 : 
				expressionType = 11; break;
			case 3 : 
				expressionType = 7; break;
			case 4 : 
				expressionType = 4; break;
			case 5 : 
				expressionType = 9; break;
			case 6 : 
				expressionType = 12; break;
			case 7 : 
				expressionType = 10; break;
			case 8 : 
				expressionType = 1; break;
			case 9 : 
			// Type 9 and any unlisted value share expression 5.
			default : 
				expressionType = 5; break;
			}
			SetExpressionType( expressionType );
		} else if ( 1 == imageType ) {
			// Shape mode names the sprite "shape"+t and applies a fixed tint. Type 12 and any
			// unlisted value get the default blue.
			spriteFace.spriteName = "shape" + t;
			switch(t){
			case 0 : 
				// Channels are divided by 255 to map 0–255 onto Unity's 0–1 range; some channels
				// are written directly as fractions.
				spriteFace.color = new Color(255.0f/255.0f, 0.65f,   0.0f/255.0f);
				break;
			case 1 : 
				spriteFace.color = new Color(216.0f/255.0f,   0.0f/255.0f, 255.0f/255.0f);
				break;
			case 2 : 
				spriteFace.color = new Color(  0.0f/255.0f,  62.0f/255.0f, 255.0f/255.0f);
				break;
			case 3 : 
				spriteFace.color = new Color(220.0f/255.0f,   0.0f/255.0f,   0.0f/255.0f);
				break;
			case 4 : 
				spriteFace.color = new Color( 86.0f/255.0f, 255.0f/255.0f,   0.0f/255.0f);
				break;
			case 5 : 
				spriteFace.color = new Color(  0.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
				break;
			case 6 : 
				spriteFace.color = new Color(255.0f/255.0f, 105.0f/255.0f, 105.0f/255.0f);
				break;
			case 7 : 
				spriteFace.color = new Color(255.0f/255.0f,   0.0f/255.0f, 110.0f/255.0f);
				break;
			case 8 : 
				spriteFace.color = new Color(255.0f/255.0f, 0.9921f, 0.3921f);
				break;
			case 9 : 
				spriteFace.color = new Color(200.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
				break;
			case 10 : 
				spriteFace.color = new Color(  6.0f/255.0f, 116.0f/255.0f,   0.0f/255.0f);
				break;
			case 11 : 
				spriteFace.color = new Color(255.0f/255.0f, 125.0f/255.0f,   0.0f/255.0f);
				break;
			case 12 : 
			default :
				spriteFace.color = new Color( 20.0f/255.0f,  20.0f/255.0f, 255.0f/255.0f);
				break;
			}
		}
	}

	/// <summary>
	/// Example: t=11 gives 'A'+11, which is the sprite "expression-L-0".
	/// </summary>
	public void SetExpressionType( int t ) {
		if (null == spriteExpr){
			spriteExpr = gameObject.transform.Find(
				"SpriteExp").GetComponent<UISprite>();
		}
		
		spriteExpr.spriteName = "expression-" + (char)('A' + t) + "-0";
	}
}
