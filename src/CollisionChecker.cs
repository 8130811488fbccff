using UnityEngine;
using System;

namespace VehicleDynamics
{
    /// <summary>
    /// Sits on a collider under the VehiclePhysics vehicle. While in contact its direction is the
    /// mean of the contact normals; when contact ends it is zero. Each change raises OnCollision.
    /// </summary>
    public class CollisionChecker : MonoBehaviour
    {
        public event Action OnCollision;

        public Vector3 CollisionDirection { get; private set; }

        private void OnCollisionStay(Collision collision)
        {
            Vector3 direction = Vector3.zero;
            foreach (ContactPoint contact in collision.contacts)
            {
                direction += contact.normal;
            }
            SetCollisionDirection(direction / collision.contacts.Length);
        }

        private void OnCollisionExit(Collision collision)
        {
            SetCollisionDirection(Vector3.zero);
        }

        private void SetCollisionDirection(Vector3 direction)
        {
            CollisionDirection = direction;
            if (OnCollision != null)
            {
                OnCollision();
            }
        }
    }
}
