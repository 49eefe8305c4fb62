// Stand-in for Energy Bar Toolkit's EnergyBarToolkit.EnergyBarFollowObject: holds what to follow, moves nothing.
using UnityEngine;

namespace EnergyBarToolkit
{
    public class EnergyBarFollowObject : MonoBehaviour
    {
        public GameObject followObject;
        public ObjectFinder worldCamera = new ObjectFinder();
    }

    public class ObjectFinder
    {
        public GameObject reference;
    }
}
