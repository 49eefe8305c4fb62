/*
 * Turns main-menu button presses into messages. Most buttons broadcast a ClickMessage naming the
 * button. The profile button instead sends the current player on the OnePlayerClicked channel, so
 * listeners can open that player's view.
 */
using CodeControl;
using UnityEngine;

public class MainMenuController : Controller<MainMenuModel>
{
	void Start ()
	{
		ConfigModel config = ValueUtility.Instance.Config;
	}

	protected override void OnInitialize()
	{
		
	}

	public void OtherClick()
	{
		Message.Send<ClickMessage>(new ClickMessage { ButtonClickedName = ButtonName.OtherClick });
	}

	public void BattelClick()
	{
		Message.Send<ClickMessage>(new ClickMessage { ButtonClickedName = ButtonName.Battle });
	}
	public void Clanclick()
	{ 
		Message.Send<ClickMessage>(new ClickMessage { ButtonClickedName = ButtonName.Clan });
	}
	public void Shopclick()
	{
		Message.Send<ClickMessage>(new ClickMessage { ButtonClickedName = ButtonName.Shop});
	}
	public void Cardclick()
	{
		Message.Send<ClickMessage>(new ClickMessage { ButtonClickedName = ButtonName.Card });
	}

	public void ProfileClick()
	{
		// Uses a named channel, unlike the other clicks, so only listeners registered for
		// OnePlayerClicked receive it.
		Message.Send<PlayerChangeMessage>(StaticValue.OnePlayerClicked, new PlayerChangeMessage{Player = ValueUtility.Instance.GetPlayer });
	}

	public void LeaderBordClick()
	{
		Message.Send<ClickMessage>(new ClickMessage { ButtonClickedName = ButtonName.Leaderboard });		
	}
}
