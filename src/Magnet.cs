/*
 * Pulls bodies that enter its trigger, in one of two modes. In BlackHole mode it spins endlessly,
 * and each physics step pulls every tracked body toward its starting position with a sideways
 * swirl and a small torque. In Magnet mode it pushes each body along the negative of its right
 * axis at a contact point, and freezes the body when it collides with the magnet. Trigger enter,
 * stay and exit keep the tracked list, refresh each body's pull center, and fire the first-enter
 * and last-leave callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.puzzle.minigame.CatActor;
using com.puzzle.minigame.model;
using DG.Tweening;
using UnityEngine;

public class Magnet : MonoBehaviour
{
    public Action OnEnterFirstItem;
    public Action OnLeaveLastItem;

    public MagneticType MagneticMode;

    public float MagStrength = 6.0f; // 磁性強度
    public float MagTorque = 3.0f; // 磁力扭矩

    /// <summary>
    /// Holds one entry per tracked object. Enter returns early when SearchGoods already finds the
    /// GameObject, so an object is not listed twice.
    /// </summary>
    private List<MagnetCheckObj> _goods;

    private Vector3 _magOriginPosition;
    private Rigidbody2D _rigidbody2D;

    private Vector2 _checkRange;
    private Vector2 _checkCenter;

    public enum MagneticType
    {
        BlackHole = 0,
        Magnet = 1
    }

    private void Awake()
    {
        _goods = new List<MagnetCheckObj>();
        _rigidbody2D = GetComponent<Rigidbody2D>();
        if (null == _rigidbody2D)
        {
            // A body is added if missing, and Start makes it static, so forces never move the
            // magnet itself.
            _rigidbody2D = gameObject.AddComponent<Rigidbody2D>();
        }
    }

    private Vector2 GetMagnetForward()
    {
        return transform.right;
    }

    private void Start()
    {
        _magOriginPosition = transform.position;
        _rigidbody2D.bodyType = RigidbodyType2D.Static;
        switch (MagneticMode)
        {
            case MagneticType.BlackHole:
                // Incremental loops add another -10 degrees every 0.1 s, forever.
                transform.DOLocalRotate(new Vector3(0, 0, -10), 0.1f).SetLoops(-1, LoopType.Incremental);
                var col = gameObject.GetComponent<CircleCollider2D>();
                // The circle's radius serves on both axes here, while Magnet mode uses the box
                // size. The check center is the collider offset rotated by the z angle through
                // Utils.RotateVector, then added to the position.
                _checkRange = Vector2.one * col.radius;
                _checkCenter = (Vector2) transform.position + Utils
                    .RotateVector(col.offset, transform.rotation.eulerAngles.z);
                break;

            case MagneticType.Magnet:
                var col2 = gameObject.GetComponent<BoxCollider2D>();
                _checkRange = col2.size;
                _checkCenter = (Vector2) transform.position + Utils
                    .RotateVector(col2.offset, transform.rotation.eulerAngles.z);
                break;
        }

        Debug.LogError("_checkCenter" + _checkCenter);
    }

    private void FixedUpdate()
    {
        UpdateMagnet();
    }

    private void UpdateMagnet()
    {
        if (_goods == null || _goods.Count <= 0)
            return;
        for (int i = 0; i < _goods.Count; i++)
        {
            var item = _goods[i];
            if (item.MoveSwitch)
            {
                // The force scales with 5% of each body's mass. A body of mass 2 under strength 6
                // gets 6 × 0.1 = 0.6.
                var mass = (item.RigidBody2D.mass * 0.05f);
                switch (MagneticMode)
                {
                    case MagneticType.BlackHole:
                        // 推力
                        // A lerp factor of 1 returns the cross product alone, a swirl force at
                        // right angles to the last pull direction.
                        Vector3 angleVelocity = Vector3.Lerp(item.RigidBody2D.velocity,
                            Vector3.Cross(item.Force, new Vector3(0, 0, 0.1f)) * MagTorque, 1f);

                        // The swirl uses the direction from the previous step, because Force is
                        // updated only after this line, and the first step uses the direction
                        // captured on enter. With MagTorque 3, a pull of (1,0) gives a swirl of
                        // (0,-0.3).
                        item.RigidBody2D.AddForce(angleVelocity);
                        item.Force = (_magOriginPosition - item.GameObject.transform.position).normalized;
                        item.RigidBody2D.AddTorque(0.1f);
                        float strength = (MagStrength * mass);
                        item.RigidBody2D.AddForce(item.Force * strength);
                        Debug.DrawLine(item.GameObject.transform.position, item.Force * strength, Color.red);
                        break;

                    case MagneticType.Magnet:
                        // Magnet mode uses 80% of that mass factor, so mass 2 gives 0.08 and a
                        // push of 0.48 at strength 6.
                        mass *= 0.8f;
                        // The push runs along the magnet's negative right axis, wherever the body
                        // is.
                        item.Force = -GetMagnetForward().normalized;
                        float strength2 = (MagStrength * mass);
                        // Non-character bodies take the first box-cast hit as the point where
                        // force acts. Characters, and bodies with no hit, use the center set by
                        // the stay callback.
                        var p = item.Center;
                        if (!item.GameObject.GetComponent<Character>())
                        {
                            var hits = Physics2D.BoxCastAll(
                                _checkCenter,
                                new Vector2(_checkRange.x, _checkRange.y), transform.rotation.eulerAngles.z,
                                Vector3.forward, float.PositiveInfinity);
                            foreach (var hit in hits)
                            {
                                Debug.DrawLine(hit.point, (Vector3) hit.point + Vector3.forward, Color.yellow);
                                p = hit.point;
                                break;
                            }

                            item.RigidBody2D.angularVelocity = 0;
                        }

                        item.RigidBody2D.AddForceAtPosition(item.Force * strength2, p);

                        break;
                }
            }
        }
    }

    private MagnetCheckObj SearchGoods(GameObject go)
    {
        if (_goods == null)
            return null;
        return _goods.FirstOrDefault(x => x.GameObject.Equals(go));
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        MagnetCheckObj r = SearchGoods(collision.gameObject);
        if (r != null)
            return;

        var force = (_magOriginPosition - collision.transform.position).normalized;
        var newGo = new MagnetCheckObj(collision.gameObject, force, true,
            collision.gameObject.GetComponent<Rigidbody2D>(), collision);
        // Checked before adding, so the callback fires only when the count goes from 0 to 1.
        if (_goods.Count == 0 && OnEnterFirstItem != null)
            OnEnterFirstItem();
        _goods.Add(newGo);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        MagnetCheckObj r = SearchGoods(collision.gameObject);
        if (r == null)
            return;
        r.Collision = collision;
        // Refreshed on each stay. Objects with anchors are pulled at their anchors' center, and
        // others at their own position.
        r.Center = r.GameObject.transform.position;
        var c = r.GameObject.GetComponent<AnchorObj>();
        if (c != null)
        {
            r.Center = c.GetCenter;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        MagnetCheckObj r = SearchGoods(collision.gameObject);
        if (r == null)
            return;

        _goods.Remove(r);

        // Checked after removal, so the callback fires when the count goes from 1 to 0.
        if (_goods.Count == 0 && OnLeaveLastItem != null)
            OnLeaveLastItem();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only Magnet mode freezes on contact, and BlackHole bodies keep moving.
        if (MagneticMode == MagneticType.Magnet)
        {
            var r = SearchGoods(collision.gameObject);
            if (r != null)
                FreezeObj(r);
        }
    }

    private void FreezeObj(MagnetCheckObj mObj)
    {
        // With MoveSwitch off, UpdateMagnet applies no more force. The static body type and zero
        // gravity keep the body where it hit.
        mObj.MoveSwitch = false;
        var r2 = mObj.RigidBody2D;
        r2.gravityScale = 0;
        r2.bodyType = RigidbodyType2D.Static;
    }

    /// <summary>
    /// Holds per-object tracking state: the pull direction, whether forces apply, and the point
    /// where forces act.
    /// </summary>
    class MagnetCheckObj
    {
        public readonly GameObject GameObject;
        public Vector2 Force;
        public bool MoveSwitch = false;
        public readonly Rigidbody2D RigidBody2D;
        public Collider2D Collision;
        public Vector3 Center;

        public MagnetCheckObj(GameObject gameObject, Vector2 force, bool moveSwitch, Rigidbody2D rigidBody2D,
            Collider2D collision)
        {
            GameObject = gameObject;
            Force = force;
            MoveSwitch = moveSwitch;
            RigidBody2D = rigidBody2D;
            Collision = collision;
            // Pulled at its own position until the first stay callback sets the center.
            Center = gameObject.transform.position;
        }
    }
}
