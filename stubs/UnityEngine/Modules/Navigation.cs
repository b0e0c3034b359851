// Stand-in for Unity's navigation agent (in the UnityEngine namespace, as the project's Unity version has it): no navigation mesh, so an agent walks straight to its destination at its speed with the player loop.
namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public class NavMeshAgent : Behaviour, IFrameTicked
    {
        private Vector3 target;
        private bool moving;

        public float speed = 3.5f;

        public Vector3 destination
        {
            get => moving ? target : transform.position;
            set => SetDestination(value);
        }

        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            moving = true;
            FrameTicker.Add(this);
            return true;
        }

        bool IFrameTicked.Tick(float dt)
        {
            if (this == null || !moving) return false;
            if (!isActiveAndEnabled) return true;
            transform.position = Vector3.MoveTowards(transform.position, target, speed * dt);
            if (transform.position == target) moving = false;
            return moving;
        }
    }
}
