using System;
using UnityEngine;

/// <summary>
/// Static geometry helpers used for straight-line movement and for telling a click apart from a
/// drag.
/// </summary>
class GameUtils
{
    //uses the points to calculate a slope
    public static float GetSlope(float x1, float y1, float x2, float y2)
    {
        // A vertical line (x1 == x2) divides by zero and gives infinity or NaN under float rules,
        // not an exception.
        return (y2 - y1) / (x2 - x1);
    }

    //uses vector2 points to calculate a slope
    public static float GetSlope(Vector2 pt1, Vector2 pt2)
    {
        return (pt2.y - pt1.y)/(pt2.x - pt1.x);
    }

    //returns a movementX based on traveling a straight line by drawing a hypotenus
    //based on slope and hypotenus
    public static float GetMovementX(float speed, float slope)
    {
        // Splits a step of length speed along the slope so that x² + y² = speed². The result is
        // never negative, so the caller must supply the sign. Example: speed 5, slope 0.75 gives
        // 4.
        return (float)Math.Sqrt(speed * speed / (1 + slope * slope));
    }

    //calculates a movementY based on what the speed is, and based on the movementX
    //since it needs to add up exactly to the hypotenus
    public static float GetMovementY(float speed, float movementX)
    {
        // With movementX from GetMovementX this gives the other side of the triangle. Example:
        // speed 5, x 4 gives 3. If movementX is larger than speed, the value under the root is
        // negative and the result is NaN.
        return (float)Math.Sqrt(speed * speed - movementX * movementX);
    }

    public static float GetDistance(Vector2 startpt, Vector2 endpt)
    {
        float dist = 0;
        float xPart = (endpt.x - startpt.x) * (endpt.x - startpt.x);
        float yPart = (endpt.y - startpt.y) * (endpt.y - startpt.y);
        dist = (float)Math.Sqrt(xPart + yPart);
        return dist;
    }

    /// <summary>
    /// Good for comparing distances, since squaring keeps the order for values that are not
    /// negative.
    /// </summary>
    public static float GetSquaredDistance(Vector2 startpt, Vector2 endpt)
    {
        //faster version of above, no square root
        float dist = 0;
        float xPart = (endpt.x - startpt.x) * (endpt.x - startpt.x);
        float yPart = (endpt.y - startpt.y) * (endpt.y - startpt.y);
        dist = (xPart + yPart);
        return dist;
    }

    public static bool ConsiderClick(float x1, float y1, float x2, float y2)
    {
        //If 2 points are quite close, return true
        //useful for determining if a mouse press and mouse release should count as a click
        float deltaX = x1 - x2;
        float deltaY = y1 - y2;
        // The check is strict on each axis, so a 20 px move in either direction no longer counts
        // as a click.
        float maxDelta = 20;
        return (deltaX > -maxDelta) && (deltaX < maxDelta) && (deltaY > -maxDelta) && (deltaY < maxDelta);
    }//consider click
}//class
