/*
 * Places a prefab track segment by its start and end points. These come from optional marker
 * transforms, or else from the bounds of the first child MeshCollider. LevelBuilder moves each
 * instance with SetStartPoint and reads GetEndPoint to place the next one; both points are drawn
 * in the Scene view.
 */
using Entities.LevelDesign;
using UnityEngine;


namespace LevelDesign
{
    [SelectionBase]
    public class Pattern : MonoBehaviour
    {
        public Difficulty Difficulty;
        [SerializeField] private Transform manualStartPoint;
        [SerializeField] private Transform manualEndPoint;

        private Bounds Bounds
        {
            get => GetComponentInChildren<MeshCollider>().bounds;
        }

        public Vector3 GetStartPoint()
        {
            // Without a marker, the start is the top of the near (minimum z) edge, centred in x;
            // the end below is the bottom of the far (maximum z) edge.
            return manualStartPoint != null
                ? manualStartPoint.position
                : new Vector3(Bounds.center.x, Bounds.max.y, Bounds.min.z);
        }

        public Vector3 GetEndPoint()
        {
            return manualEndPoint != null
                ? manualEndPoint.position
                : new Vector3(Bounds.center.x, Bounds.min.y, Bounds.max.z);
        }

        public void SetStartPoint(Vector3 point)
        {
            // The current start point's offset from the transform is kept, and the transform is
            // moved so that this point lands on the given position.
            Vector3 differenceToCenter = GetStartPoint() - this.transform.position;
            // Example: transform at the origin, start point (0, 5, -10) and target (0, 0, 100)
            // move the transform to (0, -5, 110).
            this.transform.position = point - differenceToCenter;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = new Color(0, 0, 1, 0.25f);
            Gizmos.DrawSphere(GetStartPoint(), 10f);
            Gizmos.color = new Color(1, 0, 0, 0.25f);
            Gizmos.DrawSphere(GetEndPoint(), 10f);
        }
    }
}
