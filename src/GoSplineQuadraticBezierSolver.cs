/*
 * Evaluates a quadratic Bezier curve from the first three nodes, draws its control polygon as
 * gizmos and offers a closed-form arc length. The length comes from integrating the speed of the
 * curve's derivative rather than from sampling points.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoSplineQuadraticBezierSolver : AbstractGoSplineSolver
{
    public GoSplineQuadraticBezierSolver(List<Vector3> nodes)
    {
        _nodes = nodes;
    }

    /// <summary>
    /// The derivative is 2(a + b t) with a = control - start and b = start - 2 control + end. Its
    /// squared length is coefA + coefB t + coefC t^2, and the integral of its square root from 0 to
    /// 1 is written out in closed form.
    /// </summary>
    protected float quadBezierLength(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint)
    {
        float length;
        Vector3[] terms = new Vector3[] { controlPoint - startPoint, (startPoint - (2f * controlPoint)) + endPoint };
        // When b is zero the control point is the exact midpoint, so the curve is a straight line
        // at constant speed.
        if (terms[1] != Vector3.zero)
        {
            float coefC = 4f * Vector3.Dot(terms[1], terms[1]);
            float coefB = 8f * Vector3.Dot(terms[0], terms[1]);
            float coefA = 4f * Vector3.Dot(terms[0], terms[0]);
            float discriminant = ((4f * coefA) * coefC) - (coefB * coefB);
            float twoCPlusB = (2f * coefC) + coefB;
            float sumCBA = (coefC + coefB) + coefA;
            float firstFactor = 0.25f / coefC;
            float secondFactor = discriminant / (8f * Mathf.Pow(coefC, 1.5f));
            length = (firstFactor * ((twoCPlusB * Mathf.Sqrt(sumCBA)) - (coefB * Mathf.Sqrt(coefA)))) + (secondFactor * (Mathf.Log((2f * Mathf.Sqrt(coefC * sumCBA)) + twoCPlusB) - Mathf.Log((2f * Mathf.Sqrt(coefC * coefA)) + coefB)));
        }
        else
        {
            // Speed is 2|a| over one unit of t. For start (0,0,0), control (1,0,0) and end
            // (2,0,0), b is zero and the length is 2.
            length = 2f * terms[0].magnitude;
        }
        return length;
    }

    public override void closePath()
    {
    }

    public override Vector3 getPoint(float t)
    {
        float oneMinusT = 1f - t;
        // The weights are (1-t)^2, 2(1-t)t and t^2. At t = 0.5 they give 0.25, 0.5 and 0.25 of the
        // three nodes.
        return (((oneMinusT * oneMinusT) * this._nodes[0]) + ((((2f * oneMinusT) * t) * this._nodes[1])) + (((t * t) * this._nodes[2])));
    }

    public override void drawGizmos()
    {
        Color color = Gizmos.color;
        Gizmos.color = Color.red;
        Gizmos.DrawLine(this._nodes[0], this._nodes[1]);
        Gizmos.DrawLine(this._nodes[1], this._nodes[2]);
        Gizmos.color = color;
    }
}
