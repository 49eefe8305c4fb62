/// <summary>
/// Maps each TroopSpeed value to a movement speed; any value not matched in the switch yields 0.
/// </summary>
public class EnumValues {

	public EnumValues() {}

	public static float GetTroopSpeed(TroopSpeed troopSpeed) {
		switch (troopSpeed)	{
		case TroopSpeed.Slow:
			return 1;
		case TroopSpeed.Medium:
			return 2.5f;
		case TroopSpeed.Fast:
			return 3.7f;
		case TroopSpeed.VeryFast:
			return 4.8f;
		}
		return 0;
	}
}
