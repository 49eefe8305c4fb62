using UnityEngine;

/// <summary>
/// Scales the slider along x by value over max, and hides the bar sprites when the value reaches
/// the maximum.
/// </summary>
public class ProEnergyBar : MonoBehaviour
{
    private float _minValue;
    private float _maxValue;
    private float _value;
    public Transform SliderTransform;
    public Transform LevelTransform;
    public SpriteRenderer SliderSprite;
    public SpriteRenderer LevelSprite;
    public SpriteRenderer BackgroundSprite;
    public bool IsEnemy;

    public float MinValue
    {
        get
        {
            return _minValue;
        }
        set
        {
            // Negative minimums are raised to 0.
            if (value < 0)
                value = 0f;

            _minValue = value;
        }
    }

    public float MaxValue
    {
        get
        {
            return _maxValue;
        }
        set
        {
            _maxValue = value;
        }
    }

    public float Value
    {
        get
        {
            return _value;
        }
        set
        {

            // Clamps to max before min, so if min is above max the value ends up at min.
            if (value > _maxValue)
                value = _maxValue;

            if (value < _minValue)
                value = _minValue;

            _value = value;

            // A MaxValue of 0 gives NaN or infinity here, so set it before Value.
            float scaleValue = _value / _maxValue;

            SliderTransform.localScale = new Vector3(scaleValue, SliderTransform.localScale.y, SliderTransform.localScale.z);

            if (value < _maxValue)
            {
                LevelSprite.color = new Color(1, 1, 1, 1);
                SliderSprite.color = new Color(1, 1, 1, 1);
                BackgroundSprite.color = new Color(1, 1, 1, 0.7f);
            }
            else {
                // When full, the level sprite stays visible only on the enemy bar.
                LevelSprite.color = IsEnemy ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);
                SliderSprite.color = new Color(1, 1, 1, 0);
                BackgroundSprite.color = new Color(1, 1, 1, 0);
            }
        }
    }

}
