// Stand-in for UnityEngine's 2D physics: bodies, colliders and joints hold their values, nothing is simulated, queries find nothing; contacts come from the player.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rigidbody2D reads and writes its pose straight through the transform, so changes to position
    /// and rotation show at once. Of the force methods, only an impulse on a dynamic body with
    /// positive mass changes velocity. Each collider turns its own shape and offset into a world
    /// box through StandInBounds, and OverlapPoint tests a point against that box. Collision2D and
    /// RaycastHit2D find their transform and game object through the body or collider they hold.
    /// LayerMask hands out layer numbers from one static table that every caller shares.
    /// </summary>
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
        Continuous = 1
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public float drag { get; set; }
        public bool useFullKinematicContacts { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { MovePosition(value); }
        }

        // The z angle in degrees.
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        // Moves at once (there is no physics step to wait for); z is kept.
        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }

        // A continuous force needs a simulation and does nothing; an impulse changes a dynamic body's velocity.
        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse && bodyType == RigidbodyType2D.Dynamic && mass > 0f)
            {
                velocity += force / mass;
            }
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            // The position is ignored, and because the force is continuous it has no effect; Unity
            // also applies the torque that comes from the point's offset.
            AddForce(force, ForceMode2D.Force);
        }

        /// <summary>
        /// This does nothing, unlike Unity, where a torque changes angularVelocity at the next
        /// physics step.
        /// </summary>
        public void AddTorque(float torque)
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return gameObject == null ? null : GetComponentInParent<Rigidbody2D>(); }
        }

        // The world box of the shape; a plain Collider2D is a point at its offset.
        public virtual Bounds bounds
        {
            get { return StandInBounds.FromLocalRect(transform, offset, Vector2.zero); }
        }

        /// <summary>Whether the world point lies in the shape (its world box; a circle exactly), as the mouse events test.</summary>
        public virtual bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return b.size != Vector3.zero && b.Contains(new Vector3(point.x, point.y, b.center.z));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get { return StandInBounds.FromLocalRect(transform, offset, size); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                if (transform == null)
                {
                    return new Bounds(offset, Vector2.one * radius * 2f);
                }
                Vector3 scale = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
                return new Bounds(transform.TransformPoint(offset), new Vector3(r * 2f, r * 2f, 0f));
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return Vector2.Distance(b.center, point) <= b.extents.x;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        // A blank polygon is the one-unit square of blank art.
        private Vector2[][] m_Paths =
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        public int pathCount
        {
            get { return m_Paths.Length; }
            set
            {
                Vector2[][] resized = new Vector2[Math.Max(0, value)][];
                for (int i = 0; i < resized.Length; i++)
                {
                    resized[i] = i < m_Paths.Length ? m_Paths[i] : new Vector2[0];
                }
                m_Paths = resized;
            }
        }

        public Vector2[] GetPath(int index)
        {
            return (Vector2[])m_Paths[index].Clone();
        }

        public void SetPath(int index, Vector2[] points)
        {
            m_Paths[index] = (Vector2[])points.Clone();
        }

        public override Bounds bounds
        {
            get
            {
                List<Vector2> all = new List<Vector2>();
                foreach (Vector2[] path in m_Paths)
                {
                    foreach (Vector2 p in path)
                    {
                        all.Add(p + offset);
                    }
                }
                return StandInBounds.FromLocalPoints(transform, all);
            }
        }
    }

    [RequireComponent(typeof(Rigidbody2D))]
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return gameObject == null ? null : GetComponent<Rigidbody2D>(); }
        }
    }

    public class AnchoredJoint2D : Joint2D
    {
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance { get; set; } = 1f;
        public bool autoConfigureDistance { get; set; } = true;
        public bool maxDistanceOnly { get; set; }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }

        public Transform transform
        {
            get
            {
                Rigidbody2D body = rigidbody;
                if (body != null)
                {
                    return body.transform;
                }
                return collider == null ? null : collider.transform;
            }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
    }

    // Built by the player's `touch` command; every part can be set. collider/rigidbody are the other
    // object's, otherCollider the receiver's, as in Unity.
    public class Collision2D
    {
        private GameObject m_GameObject;
        private Transform m_Transform;

        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public Rigidbody2D rigidbody { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];

        // The other object: as set, else the one of its body, else of its collider.
        public GameObject gameObject
        {
            get
            {
                if (m_GameObject != null)
                {
                    return m_GameObject;
                }
                if (rigidbody != null)
                {
                    return rigidbody.gameObject;
                }
                return collider == null ? null : collider.gameObject;
            }
            set { m_GameObject = value; }
        }

        public Transform transform
        {
            get
            {
                if (m_Transform != null)
                {
                    return m_Transform;
                }
                GameObject go = gameObject;
                return go == null ? null : go.transform;
            }
            set { m_Transform = value; }
        }
    }

    // Nothing is simulated, so every query finds nothing.
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D[0];
        }

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D[0];
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers, plus the game's own ones given numbers from 8 up the first time
        // they are named ("GameView" is 8).
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "GameView", 8 }
        };

        private int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        /// <summary>
        /// An unknown name gets the lowest free layer from 8 up, so the first such name gets 9
        /// because GameView holds 8, and layers 3, 6 and 7 are never handed out. As a result, -1
        /// comes only for a null or empty name or when layers 8 to 31 are all taken. Unity instead
        /// gives -1 for any name that is not set up in the project.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int layer;
            if (!s_Layers.TryGetValue(layerName, out layer))
            {
                layer = 8;
                while (s_Layers.ContainsValue(layer) && layer < 32)
                {
                    layer++;
                }
                if (layer >= 32)
                {
                    return -1;
                }
                s_Layers[layerName] = layer;
            }
            return layer;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
