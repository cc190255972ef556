// Stand-in for Unity's NavMeshAgent (engine): not the real library.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float baseOffset;
        public bool autoBraking;
        public float stoppingDistance;
        public ObstacleAvoidanceType obstacleAvoidanceType;
        public int agentTypeID;
        public float radius;
        public float height;
        public int avoidancePriority;
        public bool autoTraverseOffMeshLink;
        public bool autoRepath;
        public int areaMask = NavMesh.AllAreas;
        public float speed = 3.5f;
        public float angularSpeed = 120;
        public float acceleration = 8;
        public bool updateRotation = true;
        public Vector3 velocity;
        private Vector3 target;

        public bool hasPath { get; private set; }

        public float remainingDistance { get; private set; }

        // The flat world is all NavMesh, without off-mesh links.
        public bool isOnNavMesh => isActiveAndEnabled;

        public bool isOnOffMeshLink => false;

        public OffMeshLinkData currentOffMeshLinkData => new OffMeshLinkData();

        // The path is a straight line from the agent to its destination.
        public NavMeshPath path => new NavMeshPath(hasPath ? new Vector3[] { transform.position, target } : new Vector3[0]);

        public Vector3 destination
        {
            get
            {
                return target;
            }
            set
            {
                // Unity plans the path asynchronously and sets pathPending meanwhile. Here hasPath
                // and the straight-line remainingDistance are set at once.
                target = value;
                hasPath = true;
                remainingDistance = Vector3.Distance(transform.position, value);
            }
        }

        public void Warp(Vector3 newPosition)
        {
            // Unity's Warp returns a bool that tells whether the agent landed on the NavMesh; this
            // one returns nothing.
            transform.position = newPosition;
            velocity = Vector3.zero;
            ResetPath();
        }

        public void ResetPath()
        {
            hasPath = false;
            remainingDistance = 0;
        }

        // With a path, speeds up by acceleration toward speed and goes straight to the destination, stopping there;
        // without one, keeps the velocity that was set and brakes by acceleration, as Unity's agent does.
        internal override void StandInFrame(float deltaTime)
        {
            Vector3 position = transform.position;
            float currentSpeed = velocity.magnitude;
            if (hasPath)
            {
                Vector3 offset = target - position;
                float distance = offset.magnitude - stoppingDistance;
                // autoBraking is ignored here: the agent keeps its speed right up to the step that
                // reaches the destination.
                currentSpeed = Mathf.Min(currentSpeed + acceleration * deltaTime, speed);
                velocity = offset.normalized * currentSpeed;
                if (currentSpeed * deltaTime >= distance)
                {
                    transform.position = target - offset.normalized * Mathf.Min(stoppingDistance, offset.magnitude);
                    velocity = Vector3.zero;
                    hasPath = false;
                }
                else
                {
                    transform.position = position + velocity * deltaTime;
                }
                remainingDistance = Vector3.Distance(transform.position, target);
            }
            else
            {
                transform.position = position + velocity * deltaTime;
                velocity = velocity.normalized * Mathf.Max(currentSpeed - acceleration * deltaTime, 0);
            }
            if (updateRotation && (velocity.x != 0 || velocity.z != 0))
            {
                float yaw = transform.eulerAngles.y;
                float turn = (MathF.Atan2(velocity.x, velocity.z) * 180 / MathF.PI - yaw + 540) % 360 - 180;
                transform.rotation = Quaternion.Euler(0, yaw + Mathf.Clamp(turn, -angularSpeed * deltaTime, angularSpeed * deltaTime), 0);
            }
        }
    }
}
