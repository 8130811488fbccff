using UnityEngine;
using System.Collections.Generic;

namespace VehicleDynamics
{
    /// <summary>
    /// Sits on the VehiclePhysics vehicle's object; the joints that collision directions are read
    /// against: 0 swing, 1 boom, 2 arm, 3 bucket.
    /// </summary>
    public class VPPIntegration : MonoBehaviour
    {
        public List<Transform> miscellaneousTransforms = new List<Transform>();
    }
}
