// Stand-in for the EVP vehicle physics package: the parts the golf cart is wired with; no driving physics.
using System;
using UnityEngine;

namespace EVP
{
    [Serializable]
    public class Wheel
    {
        public Transform wheelTransform;
    }

    public class VehicleController : MonoBehaviour
    {
        public Wheel[] wheels = new Wheel[0];

        // The cart stops.
        public void ResetVehicle()
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    public class VehicleDamage : MonoBehaviour
    {
        public MeshFilter[] meshes = new MeshFilter[0];

        // No damage model here, so there are no mesh copies to rebuild.
        public void OnMeshesChanged()
        {
        }
    }

    public class VehicleVisualEffects : MonoBehaviour
    {
        public Transform steeringWheel;
        public Renderer brakesRenderer;
        public Renderer frontRenderer;
        public Light frontLight;
        public Light brakeLight;
    }

    public class VehicleCameraController : MonoBehaviour
    {
        public Transform target;
    }
}
