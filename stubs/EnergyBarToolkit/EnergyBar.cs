// Stand-in for Energy Bar Toolkit's EnergyBar (global here, as the files use it): holds the values, draws nothing.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public float valueMin = 0f;
    public float valueMax = 100f;
    public float valueCurrent = 100f;

    public void ChangeValueCurrent(float value)
    {
        valueCurrent = value;
    }
}
