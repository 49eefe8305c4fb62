using CodeControl;

/// <summary>
/// A battle: the cards in play, the hand and both towers.
/// </summary>
public class LevelModel : Model
{
    public ModelRefs<LevelCardModel> LevelCards;
    public ModelRefs<CardModel> Cards;
    public ModelRef<TowerModel> PlayerTower;
    public ModelRef<TowerModel> EnemyTower;
}
