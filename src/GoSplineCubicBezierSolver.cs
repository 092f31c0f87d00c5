/*
 * Evaluates a cubic Bezier curve from the first four entries of the node list and draws its two
 * handle lines as editor gizmos.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoSplineCubicBezierSolver : AbstractGoSplineSolver
{
    public GoSplineCubicBezierSolver(List<Vector3> nodes)
    {
        _nodes = nodes;
    }

    public override void closePath()
    {
    }

    public override Vector3 getPoint(float t)
    {
        float oneMinusT = 1f - t;
        // Bernstein form with weights (1-t)^3, 3(1-t)^2 t, 3(1-t)t^2 and t^3. At t = 0.5 these are
        // 0.125, 0.375, 0.375 and 0.125, so the curve passes node 0 at t = 0 and node 3 at t = 1
        // but never touches nodes 1 and 2.
        return (((((oneMinusT * oneMinusT) * oneMinusT) * this._nodes[0]) + ((((3f * oneMinusT) * oneMinusT) * t) * this._nodes[1])) + ((((3f * oneMinusT) * t) * t) * this._nodes[2])) + (((t * t) * t) * this._nodes[3]);
    }

    public override void drawGizmos()
    {
        Color color = Gizmos.color;
        // Each handle joins an end point to its neighbouring control point, and the previous gizmo
        // color is restored afterwards.
        Gizmos.color = Color.red;
        Gizmos.DrawLine(this._nodes[0], this._nodes[1]);
        Gizmos.DrawLine(this._nodes[2], this._nodes[3]);
        Gizmos.color = color;
    }
}
