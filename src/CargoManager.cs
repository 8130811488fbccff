using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Holds the transform that the vehicle's cargo is anchored to.
    /// </summary>
    public class CargoManager : MonoBehaviour
    {
        public Transform CargoAnchor { get; set; }
    }
}
