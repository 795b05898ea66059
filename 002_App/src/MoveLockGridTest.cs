/*
 * Scene harness for GridLocker. Start blocks an L of three cells at (0,0) plus cell (0,3). Update
 * keeps Target out of those cells by swapping each frame's movement for the resolved one.
 * OnDrawGizmos draws the resolved StartPoint-to-EndPoint move and the cells it visited.
 */
using UnityEngine;

public class MoveLockGridTest : MonoBehaviour {
    public Transform StartPoint;
    public Transform EndPoint;
    public Transform Target;

    /// <summary>
    /// Created only in Start, so the null checks below skip drawing and updating until the scene is
    /// playing.
    /// </summary>
    private App.GridLocker locker;
    private Vector3? lastPosition = null;

    protected void Start() {
        this.locker = new App.GridLocker();

        this.locker.BlockCell(new App.GridPoint(0, 0));
        this.locker.BlockCell(new App.GridPoint(1, 0));
        this.locker.BlockCell(new App.GridPoint(0, 1));

        this.locker.BlockCell(new App.GridPoint(0, 3));
    }

    protected void OnDrawGizmos() {
        if (this.locker == null || this.StartPoint == null || this.EndPoint == null) {
            return;
        }

        Vector3 start = this.StartPoint.position;
        Vector3 end = this.EndPoint.position;

        // This call refills the locker's cell list, so the loops below show the cells of this
        // exact move.
        Gizmos.DrawLine(start, this.locker.ResolveMove(start, end));

        foreach (App.GridPoint cell in this.locker.EnumerateCells()) {
            Vector3 center = App.GridPathfinder.CellToWorld(cell);
            Gizmos.DrawWireCube(center, new Vector3(App.GridPathfinder.CellSize, 0.1f, App.GridPathfinder.CellSize));
        }

        {
            float size = App.GridPathfinder.CellSize;
            // Each later cell is drawn 0.1 smaller, so repeated cells show as nested boxes and the
            // visiting order stays visible.
            foreach (var cell in this.locker.PathCells()) {
                Vector3 center = App.GridPathfinder.CellToWorld(cell);

                size -= 0.1f;

                Gizmos.color = Color.yellow;
                Gizmos.DrawWireCube(center, new Vector3(size, 0.1f, size));
            }
        }
    }

    protected void Update() {
        if (this.Target == null || this.locker == null) {
            return;
        }

        if (!this.lastPosition.HasValue) {
            this.lastPosition = this.Target.transform.position;
        } else if ((this.Target.transform.position - this.lastPosition.Value).magnitude > 0.0001f) {
            this.Target.transform.position = this.locker.ResolveMove(this.lastPosition.Value, this.Target.transform.position);
            this.lastPosition = this.Target.transform.position;
        }
    }
}
