using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TorvaLix
{
    public class PlatformerPhysics : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every instance.
        /// </summary>
        public static bool DrawDebugRays = true;
        /// <summary>
        /// Largest spacing between rays along one edge, in world units. A smaller value casts more
        /// rays.
        /// </summary>
        public static float MinRaycastResolution = 10f;

        /// <summary>
        /// Shared by all instances and cleared on every RaycastHitsForMovement call. Results
        /// survive the next call only because ToArray copies them out.
        /// </summary>
        static Dictionary<Transform, RaycastHit2D> _uniqueHits = new Dictionary<Transform, RaycastHit2D>();

        [Tooltip("Layers that this object will collide with.")]
        public LayerMask CollisionMask;

        /// <summary>
        /// Vertical step allowed per unit of blocked horizontal distance. 1 lets the body climb a
        /// 45 degree slope, and 0 turns slope handling off.
        /// </summary>
        [SerializeField]
        float _slopeTolerance = 1f;

        /// <summary>
        /// Insets the outer rays from the corners, so side rays don't hit a floor flush with the
        /// bottom edge and down rays don't hit a wall flush with the side.
        /// </summary>
        [SerializeField]
        float _raycastMargin = 0.01f;

        Collider2D _collider;

        //
        // How Moving works (in general):
        //  1) Perform raycast(s) along the direction of travel, using the
        //     CollisionMask to determine which layers we should collide with
        //  2) call the ICollidable.AllowedMovementInto on all objects that
        //     are hit, to get how much movement is allowed on that collider
        //     given the overlap between that object and this.
        //  3) Move the transform by the minimum of (requested movement, all
        //     collider's returned movement)
        //  4) Call the ICollidable.MovementInto (to notify an object that
        //     movement into it just occurred, ignoring returned movement)
        //
        // Slope handling (horizontal movement, slope tolerance above 0):
        //  If the movement is blocked, we move up by up to the blocked distance
        //  times the slope tolerance, retry the blocked movement, then move back
        //  down as far as allowed. If the whole way down is free, nothing was
        //  climbed and the position is reverted.
        //  If the movement is not blocked, we move down (within the same
        //  tolerance) so that downward slopes are followed.
        //

        #region Movement

        public float TryMove(Direction4 direction, float distance)
        {
            if (distance == 0)
                return 0;
            else if (distance < 0)
            {
                Debug.LogWarningFormat("TryMove with negative distance {0}; inverting...", distance);
                distance = -distance;
                direction = direction.Opposite();
            }

            // The straight move happens first. Slope handling below only deals with what it left
            // over.
            float allowedDistance = AllowedMove(direction, distance);
            ForceMove(direction, allowedDistance);

            float unallowedDistance = distance - allowedDistance;
            if (_slopeTolerance > 0 && direction.IsHorizontal())
            {
                if (unallowedDistance > 0)
                {
                    Vector3 origin = transform.position;

                    // Example: 2 units blocked with tolerance 1 lets the body rise by up to 2
                    // units before retrying.
                    float verticalTolerance = unallowedDistance * _slopeTolerance + float.Epsilon;
                    float upMovement = AllowedMove(Direction4.Up, verticalTolerance);

                    ForceMove(Direction4.Up, upMovement);

                    // Retries only the blocked remainder, from the raised position.
                    float perpmov = AllowedMove(direction, unallowedDistance);

                    ForceMove(direction, perpmov);

                    float undoMovement = AllowedMove(Direction4.Down, upMovement);
                    // Less than the full way down free means there is ground within the raised
                    // height: a slope was climbed, so the body drops onto it. Otherwise the retry
                    // happened in the air and is discarded. The straight move from before is kept,
                    // because origin was taken after it.
                    if (undoMovement < upMovement)
                    {
                        ForceMove(Direction4.Down, undoMovement);
                    }
                    else
                    {
                        transform.position = origin;
                    }
                }
                else
                {
                    // Unblocked: snaps down by up to distance times tolerance so descending slopes
                    // are followed. If nothing lies within reach, the body is airborne and stays
                    // put.
                    float verticalTolerance = distance * _slopeTolerance + float.Epsilon;
                    float downMovement = AllowedMove(Direction4.Down, verticalTolerance);

                    if (downMovement < verticalTolerance)
                        ForceMove(Direction4.Down, downMovement);
                }
            }

            // Returns only the straight move. Any distance gained by the slope retry is not
            // counted, so callers see a smaller value.
            return allowedDistance;
        }
        
        public Vector2 TryMoveTo(Vector2 position)
        {
            // z is ignored. Only x and y are moved.
            Vector2 delta = new Vector2(position.x - transform.position.x, position.y - transform.position.y);
            return TryMove(delta);
        }

        public Vector2 TryMove(Vector2 delta)
        {
            // X moves before Y, so the Y rays start from the already shifted position.
            float dx = TryMoveX(delta.x);
            float dy = TryMoveY(delta.y);

            return new Vector2(dx, dy);
        }

        public float TryMoveX(float delta)
        {
            Direction4 direction = delta >= 0 ? Direction4.Right : Direction4.Left;

            float distanceMoved = TryMove(direction, Mathf.Abs(delta));

            return Mathf.Sign(delta) * distanceMoved;
        }

        public float TryMoveY(float delta)
        {
            Direction4 direction = delta >= 0 ? Direction4.Up : Direction4.Down;

            float distanceMoved = TryMove(direction, Mathf.Abs(delta));

            return Mathf.Sign(delta) * distanceMoved;
        }

        //
        // Whether or not a small distance can be moved in the given direction.
        //
        public bool CanMoveInDirection(Direction4 direction)
        {
            // Probes 0.02 and requires more than 0.01 free, so a gap of 0.01 or less counts as
            // blocked.
            return AllowedMove(direction, 0.02f) > 0.01f;
        }

        //
        // Whether or not this component is grounded.
        //
        // Grounded is defined as NOT being able to move down.
        //
        public bool IsGrounded()
        {
            // So a body resting up to 0.01 above ground is grounded.
            return !CanMoveInDirection(Direction4.Down);
        }

        public float AllowedMove(Direction4 direction, float distance)
        {
            if (distance == 0)
                return 0;
            else if (distance < 0)
            {
                Debug.LogWarningFormat("AllowedMove with negative distance {0}; inverting...", distance);
                distance = -distance;
                direction = direction.Opposite();
            }

            RaycastHit2D[] hits = RaycastHitsForMovement(direction, distance);

            // Hits come sorted nearest first (sortByDistance defaults to true), which makes the
            // early break below valid.
            foreach (RaycastHit2D hit in hits)
            {
                // A hit lying exactly at the remaining distance is also ignored.
                if (distance <= hit.distance)
                    break; // Hit further than we want to move - stop processing

                ICollidable collidable = hit.transform.GetComponent<ICollidable>();
                
                if (collidable == null)
                    collidable = DefaultCollidable.Get();

                // distance may already have been lowered by nearer hits, so each collidable only
                // sees what is left past its own hit point. Example: request 5 down, one-way
                // platform hit at 2, allows 0, so distance becomes 2.
                float distanceAllowedFromCurrent = Mathf.Max(0, distance - hit.distance);
                float distanceAllowedByCollidable = collidable.AllowedMovementInto(transform, direction, distanceAllowedFromCurrent);

                float newCappedDistance = distanceAllowedByCollidable + hit.distance;
                // A later hit can only lower the cap, never raise it.
                if (newCappedDistance < distance)
                {
                    distance = newCappedDistance;
                }
            }

            return distance;
        }

        public void ForceMove(Direction4 direction, float distance)
        {
            if (distance == 0)
                return;
            else if (distance < 0)
            {
                Debug.LogWarningFormat("Move with negative distance {0}; inverting...", distance);
                distance = -distance;
                direction = direction.Opposite();
            }

            RaycastHit2D[] hits = RaycastHitsForMovement(direction, distance);

            // Every hit within the distance is notified, even objects that would block. ForceMove
            // itself never limits the move.
            foreach (RaycastHit2D hit in hits)
            {
                ICollidable collidable = hit.transform.GetComponent<ICollidable>();

                if (collidable == null)
                {
                    collidable = DefaultCollidable.Get();
                }

                float distanceAllowedFromCurrent = Mathf.Max(0, distance - hit.distance);

                collidable.MovementInto(transform, direction, distanceAllowedFromCurrent);
            }

            // Perform actual movement
            transform.position += (Vector3) direction.ToVector2(distance);
        }

        public RaycastHit2D[] RaycastHitsForMovement(Direction4 direction, float distance, bool sortByDistance = true)
        {
            if (distance == 0)
                return new RaycastHit2D[0];
            else if (distance < 0)
            {
                Debug.LogWarningFormat("RaycastHitsForMovement with negative distance {0}; inverting...", distance);
                distance = -distance;
                direction = direction.Opposite();
            }

            _uniqueHits.Clear();
            
            Bounds bounds = _collider.bounds;

            Vector2[] raycastOrigins = RaycastOrigins(bounds, direction);

            foreach (Vector2 origin in raycastOrigins)
            {
                // RaycastAll also returns this object's own collider, which is filtered out below.
                RaycastHit2D[] hits = Physics2D.RaycastAll(origin, direction.ToVector2(1), distance, CollisionMask);

                if (DrawDebugRays)
                    Debug.DrawLine(origin, origin + direction.ToVector2(distance), Color.magenta);

                foreach (RaycastHit2D hit in hits)
                {
                    if (hit.transform == transform)
                        continue;

                    // Keeps only the nearest hit per transform, so an object struck by several
                    // rays is handled once.
                    if (!_uniqueHits.ContainsKey(hit.transform))
                        _uniqueHits.Add(hit.transform, hit);
                    else if (_uniqueHits[hit.transform].distance > hit.distance)
                        _uniqueHits[hit.transform] = hit;
                }
            }

            RaycastHit2D[] output = _uniqueHits.Values.ToArray();

            if (sortByDistance)
            {
                Array.Sort(output, (hit1, hit2) => hit1.distance.CompareTo(hit2.distance));
            }

            return output;
        }

        Vector2[] RaycastOrigins(Bounds bounds, Direction4 direction)
        {
            Vector2 start;
            Vector2 end;
            float perpJumpDistance;

            switch (direction)
            {
                case Direction4.Down:
                    start = new Vector2(bounds.min.x + _raycastMargin, bounds.min.y);
                    end = new Vector2(bounds.max.x - _raycastMargin, bounds.min.y);
                    perpJumpDistance = bounds.size.x;
                    break;
                case Direction4.Left:
                    start = new Vector2(bounds.min.x, bounds.min.y + _raycastMargin);
                    end = new Vector2(bounds.min.x, bounds.max.y - _raycastMargin);
                    perpJumpDistance = bounds.size.y;
                    break;
                case Direction4.Right:
                    start = new Vector2(bounds.max.x, bounds.min.y + _raycastMargin);
                    end = new Vector2(bounds.max.x, bounds.max.y - _raycastMargin);
                    perpJumpDistance = bounds.size.y;
                    break;
                case Direction4.Up:
                    start = new Vector2(bounds.min.x + _raycastMargin, bounds.max.y);
                    end = new Vector2(bounds.max.x - _raycastMargin, bounds.max.y);
                    perpJumpDistance = bounds.size.x;
                    break;
                default:
                    Debug.LogErrorFormat("Unhandled enum value: {0}", direction);
                    return null;
            }

            // At least space for the ends
            int numRaycasts = Mathf.CeilToInt(perpJumpDistance / MinRaycastResolution) + 1;

            Vector2[] raycastOrigins = new Vector2[numRaycasts];
            for (int i = 0; i < numRaycasts; i++)
            {
                float lerp = i / (numRaycasts - 1f);
                raycastOrigins[i] = Vector2.Lerp(start, end, lerp);
            }

            return raycastOrigins;
        }
        #endregion


        #region MonoBehaviour Functions

        // NOTE: If you override this or any other MonoBehaviour function in a child class, be sure
        // to call the corresponding ConstructComponent() function (for Unity API calls like renderer, etc),
        // or your own ConstructYourComponent() function for any other field initialization you need.
        protected void ConstructPlatformerPhysics()
        {
            // The collider's world bounds define the edges the rays start from.
            _collider = this.GetRequiredComponent<Collider2D>();
        }

        protected virtual void Awake()
        {
            ConstructPlatformerPhysics();
        }
        #endregion
    }
}
