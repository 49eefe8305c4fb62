// Stand-in for the Particle Scaler plug-in (only its component type is referenced).
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
}
