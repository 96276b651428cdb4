using System;
using System.Collections.Generic;
using UnityEngine;

public static class MathHelper
{
    /// <summary>
    /// 判断两条线段是否相交 -- if(line1(A-B) X line1(A-C))*(line1(A-B) X line1(A-D))<0满足 line2与line1不相交，反之相交
    /// </summary>
    /// <param name="line1">线段1</param>
    /// <param name="line2">线段2</param>
    /// <param name="seg1"></param>
    /// <param name="seg2"></param>
    /// <returns></returns>
    private static bool LineSegmentIntersect(Vector2 line1, Vector2 line2, Vector2 seg1, Vector2 seg2)
    {
        // Cross products of (line1 - line2) with each segment end relative to line1. Their signs
        // tell which side of the infinite line each end lies on.
        float value = (seg1.y - line1.y) * (line1.x - line2.x) - (seg1.x - line1.x) * (line1.y - line2.y);
        float result = (seg2.y - line1.y) * (line1.x - line2.x) - (seg2.x - line1.x) * (line1.y - line2.y);
        // A positive product means both ends are on the same side, so there is no crossing. Zero
        // means an end lies on the line, which counts as touching.
        if (value * result > 0)
            return false;
        else
            return true;
    }

    /// <summary>
    ///  同侧法--判断两个线段是否相交
    /// </summary>
    /// <param name="A"></param>
    /// <param name="B"></param>
    /// <param name="C"></param>
    /// <param name="D"></param>
    /// <returns></returns>
    public static bool SegmentsIntersect1(Vector2 A, Vector2 B, Vector2 C, Vector2 D)
    {
        // Both directions are needed. One test only shows that one segment crosses the other's
        // infinite line.
        if (!LineSegmentIntersect(A, B, C, D))
            return false;
        if (!LineSegmentIntersect(C, D, A, B))
            return false;
        return true;
    }

    /// <summary>
    /// 跨立试验判断两线段是否相交
    /// 设两线段为 P1 P2和P3P4, 若两线段相交，则两线段必然相互跨立对方。若P1P2跨立P3P4， 则矢量(P1- P3)和(P2 - P4)位于矢量(P3 - P4)的两侧，即(p1 - p3) × ( p3 - p4) * (p2 - p3) × (p3 - p4)<0。上式可改写成(p3 - p1) × ( p4 - p1) * (p4 - p2) × (p3 - p2)>0。当叉积为0，则说明共线
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <param name="v3"></param>
    /// <param name="v4"></param>
    /// <returns></returns>
    private static float Determinant(float v1, float v2, float v3, float v4)  // 行列式
    {
        return (v1 * v4 - v2 * v3);
    }
    public static bool SegmentsIntersect2(Vector2 A, Vector2 B, Vector2 C, Vector2 D)
    {
        // Solves A + λ(B - A) = C + μ(D - C) by Cramer's rule. E.g. A(0,0) B(2,0) C(1,-1) D(1,1):
        // delta = -4, λ = -2 / -4 = 0.5, μ = 0.5, so they intersect at (1,0).
        float delta = Determinant(B.x - A.x, C.x - D.x, B.y - A.y, C.y - D.y);
        // Parallel and collinear segments always return false here, even when collinear segments
        // overlap.
        if (delta <= (1e-6) && delta >= -(1e-6))  // delta=0，表示两线段重合或平行
        {
            return false;
        }
        float namenda = Determinant(C.x - A.x, C.x - D.x, C.y - A.y, C.y - D.y) / delta;
        // λ and μ must both lie in [0,1]. Ends are inclusive, so touching at an endpoint counts.
        if (namenda > 1 || namenda < 0)
        {
            return false;
        }
        float miu = Determinant(B.x - A.x, C.x - A.x, B.y - A.y, C.y - A.y) / delta;
        if (miu > 1 || miu < 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 判断点是否在线上
    /// </summary>
    /// <param name="line1"></param>
    /// <param name="line2"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    public static bool PointOnLine(Vector2 line1, Vector2 line2, Vector2 point)
    {
        double value = (point.y - line1.y) * (line1.x - line2.x) - (point.x - line1.x) * (line1.y - line2.y);
        // The tolerance is absolute on a cross product, so it tightens relative to long segments
        // and loosens for short ones.
        if ((value < 0.000001) && (value > -0.000001))
            return true;
        else
            return false;
    }

    /// <summary>
    ///  判断点是否在直线段上
    /// </summary>
    /// <param name="seg1"></param>
    /// <param name="seg2"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    public static bool PointOnSegment(Vector2 seg1, Vector2 seg2, Vector2 point)
    {
        if (!PointOnLine(seg1, seg2, point))
            return false;
        // Once collinear, the point is on the segment exactly when it lies inside the segment's
        // bounding box, endpoints included.
        if (point.x > seg1.x && point.x > seg2.x)
            return false;
        if (point.x < seg1.x && point.x < seg2.x)
            return false;
        if (point.y > seg1.y && point.y > seg2.y)
            return false;
        if (point.y < seg1.y && point.y < seg2.y)
            return false;
        return true;
    }



    /// <summary>
    /// 两个圆是否相交
    /// </summary>
    /// <returns></returns>
    public static bool CirclesIntersection(Vector2 center1, float radius1, Vector2 center2, float radius2)
    {
        // Squared distances avoid a square root. Touching circles count as intersecting.
        return (center2 - center1).SqrMagnitude() <= Mathf.Pow((radius1 + radius2), 2);
    }

    /// <summary>
    /// 点是否在圆内
    /// </summary>
    /// <param name="point"></param>
    /// <param name="center"></param>
    /// <param name="sqrRadius"></param>
    /// <returns></returns>
    public static bool PointInCircle(Vector2 point, Vector2 center, double sqrRadius)
    {
        // Takes the squared radius, so callers pass r * r.
        return (point - center).SqrMagnitude() <= sqrRadius;
    }

    /// <summary>
    /// 点到线段的最近点
    /// </summary>
    /// <param name="a">线段始</param>
    /// <param name="b">线端末</param>
    /// <param name="p">外部点</param>
    /// <returns>p到线段的最短距离的平方</returns>
    public static double SqrMinDistanceFromPointToSegment(Vector2 a, Vector2 b, Vector2 p)
    {
        if (a == p || b == p)
        {
            return 0;
        }
        // A zero-length segment is a point. Handling it here keeps sqrMag below from being zero.
        if (a == b)
        {
            return (p - a).SqrMagnitude();
        }

        Vector2 ap = p - a;
        Vector2 ab = b - a;

        double dot = Vector2.Dot(ap, ab);
        double sqrMag = ab.SqrMagnitude();

        // t is where p projects onto ab: below 0 is before a, above 1 is past b. E.g. a(0,0)
        // b(4,0) p(1,3): dot = 4, sqrMag = 16, t = 0.25, result 10 - 16/16 = 9 = 3².
        double t = dot / sqrMag;

        if (t <= 0)
        {
            //C在射线Ab的A端
            return ap.SqrMagnitude();
        }
        else if (t >= 1)
        {
            //C在射线Ab上
            return (p - b).SqrMagnitude();
        }
        else
        {
            //垂足在bc直线上
            return ap.SqrMagnitude() - dot * dot / sqrMag;
        }

    }

    /// <summary>
    /// 判断圆与线段是否相交，相切或相离。
    /// </summary>
    /// <param name="center">圆心</param>
    /// <param name="radius">半径</param>
    /// <param name="a">线段始</param>
    /// <param name="b">线段尾</param>
    /// <returns>相交返回true，否则返回false</returns>
    public static bool CircleSegmentIntersection(Vector2 center, double radius, Vector2 a, Vector2 b)
    {
        // A tangent segment (distance equals radius) counts as intersecting.
        return SqrMinDistanceFromPointToSegment(a, b, center) <= radius * radius;
    }
}

/// <summary>
/// Each item owns the half-open range [Min, Max) of the cumulative weights, e.g. weights 3 and 5
/// give [0,3) and [3,8) with TotalWeight 8.
/// </summary>
public class RandomWeight
{
    /// <summary>
    /// 总权重
    /// </summary>
    private int TotalWeight = 0;
    /// <summary>
    /// 数据列表,key为Item的序号，
    /// </summary>
    private Dictionary<int, WeightItem> Items = new Dictionary<int, WeightItem>();
    private class WeightItem
    {
        public int Id;
        public int Weight;
        public int Min;
        public int Max;
        public WeightItem(int id, int weight)
        {
            this.Id = id;
            this.Weight = weight;
        }
    }

    /// <summary>
    /// 添加权重数据
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="weight"></param>
    public void AddItem(int itemId, int weight)
    {
        // Duplicate ids are ignored, and the first weight is kept.
        if (Items.ContainsKey(itemId))
            return;
        Items.Add(itemId, new WeightItem(itemId, weight));
        CalcWeight();
    }

    /// <summary>
    /// 删除权重数据
    /// </summary>
    /// <param name="itemId"></param>
    public void RemoveItem(int itemId)
    {
        if (!Items.ContainsKey(itemId))
            return;
        Items.Remove(itemId);
        CalcWeight();
    }

    /// <summary>
    /// 获取一个随机ID
    /// </summary>
    /// <returns></returns>
    public int GetRandomId()
    {
        // The int overload of Range excludes TotalWeight, which matches the half-open item ranges.
        int value = UnityEngine.Random.Range(0, TotalWeight);
        foreach (var it in Items)
        {
            WeightItem Item = it.Value;
            if (value >= Item.Min && value < Item.Max)
                return Item.Id;
        }
        // Returns 0 when nothing matches, e.g. with no items or a total weight of 0. A zero-weight
        // item has an empty range and is never picked.
        return 0;
    }

    private void CalcWeight()
    {
        // All ranges are rebuilt after every add or remove so they stay contiguous from 0.
        TotalWeight = 0;
        foreach (var it in Items )
        {
            WeightItem Item = it.Value;
            Item.Min = TotalWeight;
            TotalWeight += Item.Weight;
            Item.Max = TotalWeight;
        }
    }

}
