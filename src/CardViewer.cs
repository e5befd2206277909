using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card display: caches its child UI parts on Awake, so every public method expects Awake to have
/// run and the CardFrame hierarchy to exist.
/// </summary>
public class CardViewer : MonoBehaviour
{
	// Cache references to objects in the card
	private Text            lifeLabel;
	private Text            valueLabel;
	private Image           cardImage;
	// Editor-configurable list of sprites
	public  Sprite[]        cardSprites;
	public  float           spriteRotation;

	private int statusEffects = 0;

	private void Awake()
	{
		this.lifeLabel = this.gameObject.transform.Find("CardFrame/Life").GetComponent<Text>();
		this.valueLabel = this.gameObject.transform.Find("CardFrame/Value").GetComponent<Text>();
		this.cardImage = this.gameObject.transform.Find("CardFrame/CardImage").GetComponent<Image>();
	}

	public void SetCardType(string cardType)
	{
		// Unknown type strings leave both labels as they were.
		switch (cardType)
		{
			case "player":
				ShowLife();
				HideValue();
				break;
			case "trap":
				HideLife();
				ShowValue();
				break;
			case "resource":
				HideLife();
				ShowValue();
				break;
			case "enemy":
				ShowLife();
				HideValue();
				break;
			case "empty":
				HideLife();
				HideValue();
				break;
			case "heal_item":
				HideLife();
				ShowValue();
				break;
			case "weapon":
				HideLife();
				ShowValue();
				break;
			case "chest":
				HideLife();
				HideValue();
				break;
		}
	}

	/// <summary>
	/// Sets the text of the 'life' label on the card
	/// </summary>
	/// <param name="lifeText">Text to set</param>
	public void SetLifeText(string lifeText, bool animate = true)
	{
		// An inactive label keeps its old text, so a hidden label that is shown again displays
		// whatever it held before it was hidden.
		if (!lifeLabel.IsActive()) {
			return;
		}
		// Skipping unchanged text keeps the bounce from replaying when the same number is set
		// twice.
		if (lifeLabel.text == lifeText) {
			return;
		}
		lifeLabel.text = lifeText;
		if(animate)
			lifeLabel.GetComponent<TextScaler>().BounceText();
	}

	/// <summary>
	/// Sets the text of the 'value' label on the card
	/// </summary>
	/// <param name="valueText">Text to set</param>
	public void SetValueText(string valueText, bool animate = true)
	{
		if (!valueLabel.IsActive()) {
			return;
		}
		if (valueLabel.text == valueText) {
			return;
		}
		valueLabel.text = valueText;
		if (animate)
			valueLabel.GetComponent<TextScaler>().BounceText();
	}

	/// <summary>
	/// Sets the card's image to any resource in the Sprites/CardImages folder. When no image
	/// with the given name exists, the function tries to fetch a variant of the image using
	/// the cardState as a suffix
	/// </summary>
	/// <param name="assetName">Asset name without the file path</param>
	/// <param name="cardState">Number used as '_x' suffix when the plain image is not found</param>
	public void SetCardImage(string assetName, int cardState = 0)
	{
		var path = "Sprites/CardImages/" + assetName;
		// The plain name is tried first; the suffixed variant, e.g. "Chest" with state 1 becomes
		// "Chest_1", is only loaded when no plain sprite exists.
		var sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
		if (sprite == null) {
			path = "Sprites/CardImages/" + assetName + "_" + cardState;
			sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
		}
		// The exception reports the suffixed path, since that is the last one tried.
		if (sprite == null)
			throw new UnityException("Sprite not found: " + path);
		this.cardImage.sprite = sprite;
	}

	/// <summary>
	/// Hides the 'life' label (bottom left corner of card)
	/// </summary>
	public void HideLife()
	{
		this.lifeLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the 'life' label (bottom left corner of card)
	/// </summary>
	public void ShowLife()
	{
		this.lifeLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the 'value' label (bottom right corner of card)
	/// </summary>
	public void HideValue()
	{
		this.valueLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the 'value' label (bottom right corner of card)
	/// </summary>
	public void ShowValue()
	{
		this.valueLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Spawns a particle effect inside the card
	/// </summary>
	/// <param name="vfxName">Name of the .prefab in the Resources/Prefabs folder</param>
	/// <param name="xRotation">Effect X Rotation</param>
	/// <param name="yRotation">Effect Y Rotation</param>
	/// <param name="zRotation">Effect Z Rotation</param>
	public void SpawnVfx(string vfxName, int xRotation = 0, int yRotation = 0, int zRotation = 0)
	{
		Quaternion rotation = Quaternion.identity;
		// The int angles are taken in degrees, as Unity's eulerAngles expects.
		rotation.eulerAngles = new Vector3(xRotation, yRotation, zRotation);
		var vfxObj = Resources.Load("Prefabs/"+vfxName, typeof(GameObject)) as GameObject;
		// Parented to the card so the effect moves and is destroyed with it.
		Instantiate(vfxObj, transform.position, rotation, transform);
	}

	/// <summary>
	/// Adds a status effect graphic. Max of 2 per card
	/// </summary>
	/// <param name="spritePath">Sprite asset passed to the status effect</param>
	public void AddStatusEffect(string spritePath)
	{
		// The counter only grows, so after two effects every later call is ignored for the life of
		// this card.
		if (this.statusEffects >= 2) {
			return;
		}
		// Counted before loading, so a failed load or spawn still uses up one of the two slots.
		this.statusEffects += 1;

		var effectObj = Resources.Load("Prefabs/StatusEffect", typeof(GameObject)) as GameObject;
		var container = transform.Find("CardFrame/StatusEffects");
		var spawnedEffect = Instantiate(effectObj, container);
		spawnedEffect.GetComponent<StatusEffect>().LoadSprite(spritePath);
	}
}
