using System;
using CodeControl;

/// <summary>
/// The end-of-battle state: reports both players' crowns to the server, reloads the player and
/// sends GameFinished with the crowns won.
/// </summary>
public class FinishBattle : MyFsmStateAction
{
    public override void OnEnter()
    {
        try
        {
            var stars = CharactersObjects.Instance;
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
                    ValueUtility.Instance.UpdatePlayer();
                    Message.Send(StaticValue.GameFinished, new WinMessage() { NumberOne = stars.PlayerStarsCount });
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
