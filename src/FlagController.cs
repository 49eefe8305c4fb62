/*
 * Edits a clan flag made of three sprite names (border, pattern image and color) and passes the
 * model to three ClanImageController views. Clicking a swatch copies that swatch's sprite name
 * into the model and redraws. The _reset flag is true until the object is enabled, so ChangeImage
 * from Awake or OnEnable replaces any choices with the player's saved clan image or default names.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class FlagController : Controller<ClanImageModel>
{
	public ClanImageController ClanImage;
	public ClanImageController SettingClanImage;
	public ClanImageController CreateClanImage;
	/// <summary>
	/// True at start and after OnDisable; while true, ChangeImage discards the current choices.
	/// </summary>
	bool _reset = true;
	private void Awake()
	{
		ChangeImage();
	}
	private void ClanProfileClicked(ClanProfileMessage cln)
	{
		
		
	}


	void OnDestroy()
	{
	}

	protected override void OnInitialize()
	{

	}

	void OnEnable()
	{
		ChangeImage();
		
		_reset = false;
	}

	void OnDisable()
	{
		_reset = true;
	}
	
	/// <summary>
	/// The swatch's sprite name is stored as is, so swatch sprites must be named like the clan
	/// image sprites.
	/// </summary>
	public void OnColorClicked(GameObject color)
	{ 
		model.Color = color.GetComponent<Image>().sprite.name;
		
		ChangeImage();

	}
	public void OnFlagClicked(GameObject flag)
	{
		model.Image = flag.GetComponent<Image>().sprite.name;
		
		ChangeImage();

	}
	public void OnBorderClicked(GameObject border)
	{
		model.Border = border.GetComponent<Image>().sprite.name;
		
		ChangeImage();

	}
	
	public void OnSaveButtomclick()
	{
		gameObject.GetComponent<RectTransform>().SetAsFirstSibling();
	}

	public void ChangeImage()
	{
		var playerImage = ValueUtility.Instance.GetPlayer.ClanImage;
		if (model==null)
		{
			model=new ClanImageModel();
		}
		// Each part falls back to the player's saved clan image, or to a fixed default name if the
		// player has none, when it is empty or a reset is pending.
		if (string.IsNullOrEmpty(model.Border)||_reset)
			
		model.Border = playerImage==null?"spr_no_clan":playerImage.Border;
		if (string.IsNullOrEmpty(model.Image)||_reset)
			
		model.Image = playerImage==null?"spr_pattern1":playerImage.Image;
		if (string.IsNullOrEmpty(model.Color)||_reset)
		
		model.Color = playerImage==null?"spr_color1":playerImage.Color;
		// All three views are handed the current model.
		ClanImage.Image = model;
        CreateClanImage.Image = model;
		SettingClanImage.Image = model;
	}
}
