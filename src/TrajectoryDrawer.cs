using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a gun's aim line: from the gun along its up direction, as wide as the drone, bouncing off
/// what the drone would meet, as long as the shot's power allows, or full length when improved.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class TrajectoryDrawer : MonoBehaviour
{
    public LayerMask Mask;
    public float MaxLength = 12f;
    public int MaxBounces = 3;
    [HideInInspector] public bool IsImproved;

    private LineRenderer line;

    private void Awake()
    {
        line = GetComponent<LineRenderer>();
        line.positionCount = 0;
    }

    private void Update()
    {
        // The line shows only while the gun is aimed.
        if (GameState.Status != GameState.State.READY)
        {
            line.positionCount = 0;
        }
    }

    public void SetBall()
    {
        line.widthMultiplier = SuperManager.Instance.Gun.Balls.Size * 2;
    }

    /// <summary>
    /// Returns the first point the line meets, or its end when it meets nothing.
    /// </summary>
    public Vector2 Draw(float power, float ballSize)
    {
        float length = IsImproved ? MaxLength : MaxLength * power;
        Vector2 origin = transform.position;
        Vector2 dir = transform.up;
        Vector2 firstHit = origin + dir * length;
        var points = new List<Vector3> { origin };
        for (int i = 0; i <= MaxBounces && length > 0; i++)
        {
            RaycastHit2D hit = Physics2D.CircleCast(origin, ballSize, dir, length, Mask);
            if (!hit)
            {
                points.Add(origin + dir * length);
                break;
            }
            if (i == 0)
            {
                firstHit = hit.point;
            }
            points.Add(hit.centroid);
            length -= hit.distance;
            dir = Vector2.Reflect(dir, hit.normal);
            origin = hit.centroid + hit.normal * 0.01f;
        }
        line.positionCount = 0;
        if (power > 0)
        {
            line.SetPositions(points.ToArray());
        }
        return firstHit;
    }

    /// <summary>
    /// A side gun's line, straight to the main line's first point.
    /// </summary>
    public void Draw(Vector2 target)
    {
        line.SetPositions(new Vector3[] { transform.position, target });
    }
}
