using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// An anchor point for cargo; releasing clears the cargo's anchor only when it is this one.
    /// </summary>
    public class CargoAnchorSwitcher : MonoBehaviour
    {
        public void Anchor(CargoManager cargoManager)
        {
            cargoManager.CargoAnchor = transform;
        }

        public void Release(CargoManager cargoManager)
        {
            if (cargoManager.CargoAnchor == transform)
            {
                cargoManager.CargoAnchor = null;
            }
        }
    }
}
