using System;
using CodeControl;

/// <summary>
/// The end-of-battle state: ends the battle, reports both players' crowns to the server, reloads
/// the player (a won chest is shown as new) and sends GameFinished with the crowns won.
/// </summary>
public class FinishBattle : MyFsmStateAction
{
    public override void OnEnter()
    {
        try
        {
            var stars = CharactersObjects.Instance;
            PomeloScript.Instance.EndBattle();
            PlayerService.GameOver(new EndBattleModel
            {
                PlayerOneID = ValueUtility.Instance.GetPlayer.PlayerId,
                PlayerTwoID = PomeloScript.Instance.GuestPlayerID,
                PlayerOneCrown = stars.PlayerStarsCount,
                PlayerTwoCrown = stars.EnemyStarsCount
            }, result =>
            {
                if (result != null)
                {
                    PomeloScript.Instance.ShowChestAnimation = result.WinChest != null;
                    ValueUtility.Instance.UpdatePlayer();
                    Message.Send(StaticValue.GameFinished, new WinMessage() { Crowns = stars.PlayerStarsCount });
                    Fsm.Event(Success);
                }
                else
                {
                    Fsm.Event(Failed);
                }
            });
        }
        catch (Exception e)
        {
            Fsm.Event(Failed);
        }
        base.Finish();
    }
}
