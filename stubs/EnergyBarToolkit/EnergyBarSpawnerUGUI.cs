// Stand-in for Energy Bar Toolkit's EnergyBarToolkit.EnergyBarSpawnerUGUI: holds the spawned bar.
using UnityEngine;

namespace EnergyBarToolkit
{
    public class EnergyBarSpawnerUGUI : MonoBehaviour
    {
        public EnergyBar instance;
    }
}
