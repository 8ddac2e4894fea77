// A stand-in for the Unity engine: NavMeshAgent without a navmesh, walking straight lines.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 dest;
        readonly Dictionary<int, float> areaCosts = new Dictionary<int, float>();

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public int avoidancePriority { get; set; } = 50;
        public Vector3 velocity { get; set; }
        public bool hasPath { get; private set; }

        public Vector3 destination
        {
            get => dest;
            set
            {
                dest = value;
                hasPath = true;
            }
        }

        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, dest) : 0f;

        // Towards the destination at speed while a path exists and it is farther than stoppingDistance.
        public Vector3 desiredVelocity => hasPath && remainingDistance > stoppingDistance ? (dest - transform.position).normalized * speed : Vector3.zero;

        public void Move(Vector3 offset) => transform.position += offset;
        public void ResetPath() => hasPath = false;
        public void SetAreaCost(int areaIndex, float areaCost) => areaCosts[areaIndex] = areaCost;
        public float GetAreaCost(int areaIndex) => areaCosts.TryGetValue(areaIndex, out float cost) ? cost : 1f;

        // After OnAnimatorMove: moves by velocity, ends the path within stoppingDistance, then steers.
        internal void EngineMove(float dt)
        {
            transform.position += velocity * dt;
            if (hasPath && remainingDistance <= stoppingDistance)
            {
                hasPath = false;
            }
            velocity = desiredVelocity;
        }
    }
}
