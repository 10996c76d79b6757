// Plain stand-in for Unity's navigation: the walkable surface is the top face of each collider of a
// static object, an agent walks in a straight line to the walkable point nearest its destination,
// sliding along the edges of the floors, and an activated off-mesh link on its way holds it until it
// crosses.
using System.Linq;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit { public Vector3 position; }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// areaMask is ignored here, and every enabled collider of a static object counts as
        /// walkable; Unity's NavMesh.SamplePosition only returns points on the baked areas that the
        /// mask allows.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            float best = maxDistance;
            bool found = false;
            foreach (var c in Engine.Components<Collider>().Where(c => c.enabled && c.gameObject.isStatic))
            {
                Bounds b = c.bounds;
                var top = new Vector3(Mathf.Clamp(sourcePosition.x, b.min.x, b.max.x), b.max.y, Mathf.Clamp(sourcePosition.z, b.min.z, b.max.z));
                float distance = Vector3.Distance(top, sourcePosition);
                if (distance > best) continue;
                best = distance;
                hit.position = top;
                found = true;
            }
            return found;
        }
    }

    public class OffMeshLink : Behaviour
    {
        public bool activated = true;
        public Transform startTransform, endTransform;
    }

    public struct OffMeshLinkData { public OffMeshLink offMeshLink; }

    public class NavMeshAgent : Behaviour
    {
        const float LinkReach = 0.3f;
        public float speed = 3.5f;
        public bool isStopped;
        Vector3 destination_;
        bool hasPath;
        OffMeshLink link, lastLink;
        Vector3 linkExit;

        public Vector3 velocity { get; private set; }
        /// <summary>
        /// This is always PathComplete in this stub, whereas Unity reports PathPartial or
        /// PathInvalid when the destination cannot be fully reached.
        /// </summary>
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public bool isOnOffMeshLink => link != null;
        public OffMeshLinkData currentOffMeshLinkData => new OffMeshLinkData { offMeshLink = link };
        public Vector3 destination { get => destination_; set => SetDestination(value); }

        public bool SetDestination(Vector3 target)
        {
            NavMesh.SamplePosition(target, out NavMeshHit hit, float.MaxValue, NavMesh.AllAreas);
            destination_ = hit.position;
            hasPath = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }

        /// <summary>
        /// This moves the transform by the raw offset, unlike Unity's NavMeshAgent.Move, which
        /// keeps the agent on the NavMesh.
        /// </summary>
        public void Move(Vector3 offset) => transform.position += offset;
        public void Stop() => isStopped = true;

        public void CompleteOffMeshLink()
        {
            if (link == null) return;
            transform.position = linkExit;
            lastLink = link;
            link = null;
        }

        internal void Step()
        {
            velocity = Vector3.zero;
            if (!enabled || isStopped || !hasPath) return;
            if (link != null) { CompleteOffMeshLink(); return; }
            Vector3 to = destination_ - transform.position;
            float step = speed * Time.deltaTime;
            if (to.magnitude < 1e-4f) return;
            velocity = to.normalized * speed;
            NavMesh.SamplePosition(to.magnitude <= step ? destination_ : transform.position + to.normalized * step, out NavMeshHit hit, float.MaxValue, NavMesh.AllAreas);
            transform.position = hit.position;
            if (Mathf.Abs(to.x) + Mathf.Abs(to.z) > 1e-4f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
            TakeLink();
        }

        static Vector3 End(OffMeshLink l, Transform t) => (t != null ? t : l.transform).position;

        void TakeLink()
        {
            if (lastLink != null && Near(End(lastLink, lastLink.startTransform)) > LinkReach && Near(End(lastLink, lastLink.endTransform)) > LinkReach) lastLink = null;
            foreach (var l in Engine.Components<OffMeshLink>().Where(l => l.enabled && l.activated && l != lastLink))
            {
                Vector3 start = End(l, l.startTransform), end = End(l, l.endTransform);
                if (Near(start) <= LinkReach && Vector3.Distance(end, destination_) < Vector3.Distance(start, destination_)) { Enter(l, end); return; }
                if (Near(end) <= LinkReach && Vector3.Distance(start, destination_) < Vector3.Distance(end, destination_)) { Enter(l, start); return; }
            }
        }

        float Near(Vector3 p) => new Vector2(p.x - transform.position.x, p.z - transform.position.z).magnitude;

        void Enter(OffMeshLink l, Vector3 exit)
        {
            link = l;
            linkExit = exit;
            velocity = Vector3.zero;
        }
    }
}
