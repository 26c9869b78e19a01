/*
 * Converts between pixel coordinates of a fixed 1024 by 768 screen and world units, and derives
 * sprite depth from screen height. Screen pixel (512, 384) maps to the world origin and 384 pixels
 * make one world unit, so world y runs from -1 at the bottom to 1 at the top. The layering methods
 * turn an object's screen y into a z value. The AdjustTo methods shift objects by screen edge
 * offsets or by the main camera's position.
 */
using UnityEngine;





class ScreenUtils
{
    public static int SCREEN_WIDTH = 1024;
    public static int SCREEN_HEIGHT = 768;
    public static int HALF_WIDTH = 512;
    public static int HALF_HEIGHT = 384;
    /// <summary>
    /// Distance conversions use this constant, while point conversions use the public
    /// NUM_PIXELS_PER_WORLD_UNIT, so changing that field alters only the point conversions.
    /// </summary>
    private const int NUM_PIXELS_PER_WORLD_UNIT_CONST = 384;
    public static int NUM_PIXELS_PER_WORLD_UNIT = 384;

    /**
        Translate the screen coordinates to world coordinates
        
    **/


    public static Vector3 ScreenToWorld(float screenX, float screenY)
    {
        // For example, screen (896, 768) gives ((896 - 512) / 384, (768 - 384) / 384) = (1, 1).
        float offsetX = screenX - HALF_WIDTH;
        float offsetY = screenY - HALF_HEIGHT;
        float ratioX = offsetX / NUM_PIXELS_PER_WORLD_UNIT;
        float ratioY = offsetY / NUM_PIXELS_PER_WORLD_UNIT;

        return new Vector3(ratioX, ratioY, 0);
    }

    public static Vector3 ScreenToWorld(float screenX, float screenY, float z)
    {
        float offsetX = screenX - HALF_WIDTH;
        float offsetY = screenY - HALF_HEIGHT;
        float ratioX = offsetX / NUM_PIXELS_PER_WORLD_UNIT;
        float ratioY = offsetY / NUM_PIXELS_PER_WORLD_UNIT;

        return new Vector3(ratioX, ratioY, z);
    }
    public static float ScreenToWorldX(float screenX)
    {
        float offsetX = screenX - HALF_WIDTH;
        float ratioX = offsetX / NUM_PIXELS_PER_WORLD_UNIT;
        return ratioX;
    }

    public static float ScreenToWorldY(float screenY)
    {
        float offsetY = screenY - HALF_HEIGHT;
        float ratioY = offsetY / NUM_PIXELS_PER_WORLD_UNIT;
        return ratioY;
    }

    public static float WorldToScreenY(float worldY)
    {
        // Inverse of ScreenToWorldY: world y 0.5 gives 0.5 * 384 + 384 = 576.
        float ratioY = worldY * NUM_PIXELS_PER_WORLD_UNIT;
        float screenY = ratioY + HALF_HEIGHT;
        return screenY;
    }

    public static float WorldToScreenX(float worldX)
    {
        float ratioX = worldX * NUM_PIXELS_PER_WORLD_UNIT;
        float screenX = ratioX + HALF_WIDTH;
        return screenX;
    }

    /// <summary>
    /// At 384 pixels per unit, 96 pixels is 0.25 units.
    /// </summary>
    public static float ScreenDistanceToWorld(float dist)
    {
        return dist / NUM_PIXELS_PER_WORLD_UNIT_CONST;
    }

    public static float WorldDistanceToScreen(float dist)
    {
        return NUM_PIXELS_PER_WORLD_UNIT_CONST * (dist);
    }

    public static Vector3 ScreenToWorld(Vector2 screen)
    {
        return ScreenToWorld(screen.x, screen.y);
    }

    /// <summary>
    /// Bounds extents are half sizes, so 768 times an extent equals 384 times the full size: an
    /// extent of 0.25 gives 192 pixels, the full height of a sprite 0.5 units tall.
    /// </summary>
    public static float tk2dSizeToPixel(float size)
    {
        //will compare the distance between two bounding box's y, and then multiply by the screenheight
        return SCREEN_HEIGHT * size;
    }

    /// <summary>
    /// Tests against 0..1024 and 0..768 inclusive, so the edge values 1024 and 768 themselves
    /// count.
    /// </summary>
    public static bool IsWithinScreen(Vector2 screenPoint)
    {
        //returns true if it's within a screen, 0 being bottom and 768 being top
        if (screenPoint.x >= 0 && screenPoint.x <= SCREEN_WIDTH
            && screenPoint.y >= 0 && screenPoint.y <= SCREEN_HEIGHT)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Inverse of ScreenToWorld: world (1, 1) gives screen (896, 768).
    /// </summary>
    public static Vector2 WorldToScreen(Vector3 transform)
    {
        float screenX = transform.x * NUM_PIXELS_PER_WORLD_UNIT + HALF_WIDTH;
        float screenY = transform.y * NUM_PIXELS_PER_WORLD_UNIT + HALF_HEIGHT;
        return new Vector2(screenX, screenY);
    }


    public static Vector2 WorldToScreen(float worldx, float worldy)
    {
        float screenX = worldx * NUM_PIXELS_PER_WORLD_UNIT + HALF_WIDTH;
        float screenY = worldy * NUM_PIXELS_PER_WORLD_UNIT + HALF_HEIGHT;
        return new Vector2(screenX, screenY);
    }


    /// <summary>
    /// Sets the sprite's z from the screen y of its bottom edge, which is its position minus half
    /// its pixel height; a height of 0 means measure it from the untrimmed bounds. The z is (FLOORY
    /// - screenY) * Z_MULTIPLIER + FLOORZ, negated.
    /// </summary>
    public static void AdjustLayeringForSprite(tk2dSprite sprite, float footing = 0, float height = 0)
    {
        
        //adjust the layering of an actor based on screenY position
        Vector3 pos = sprite.gameObject.transform.localPosition;
        if (height == 0)
            height = ScreenUtils.tk2dSizeToPixel(sprite.GetUntrimmedBounds().extents.y);
        float screenY = WorldToScreenY(pos.y) - (height)/2;
        pos.z = ((GlobalVariables.FLOORY - screenY) * GlobalVariables.Z_MULTIPLIER) + GlobalVariables.FLOORZ;
        pos.z *= -1;
        sprite.gameObject.transform.localPosition = pos;
    }

    public static void AdjustLayeringForSprite(GMSprite sprite, float footing = 0, float height = 0)
    {
        //adjust the layering of an actor based on screenY position
        Vector3 pos = sprite.gameObject.transform.localPosition;
        if (height == 0)
        {
            // Pixel height is the texture height times the vertical UV span between uvs[0] and
            // uvs[2].
            tk2dSpriteDefinition def = sprite.GetCurrentSpriteDef();
            height = def.material.mainTexture.height * (def.uvs[2].y - def.uvs[0].y);
        }
        float screenY = WorldToScreenY(pos.y) - (height) / 2;
        pos.z = ((GlobalVariables.FLOORY - screenY) * GlobalVariables.Z_MULTIPLIER) + GlobalVariables.FLOORZ;
        pos.z *= -1;
        sprite.gameObject.transform.localPosition = pos;
    }

    public static void AdjustLayering(GameObject obj)
    {
        //adjust the layering of an actor based on screenY position
        Vector3 pos = obj.transform.localPosition;
        // Uses the object's own y, with no height offset.
        float screenY = WorldToScreenY(pos.y);
        pos.z = ((GlobalVariables.FLOORY - screenY) * GlobalVariables.Z_MULTIPLIER) + GlobalVariables.FLOORZ;
        pos.z *= -1;
        obj.transform.localPosition = pos;
    }

    /// <summary>
    /// Like AdjustLayeringForSprite, but only returns the z. footing picks the reference height
    /// within the sprite: 0 uses the bottom edge, 0.5 the middle and 1 the top.
    /// </summary>
    public static float GetAdjustedLayer(GameObject obj, float height = 0, float footing = 0)
    {
        //adjust the layering of an actor based on screenY position
        Vector3 pos = obj.transform.localPosition;
        pos.z = ((GlobalVariables.FLOORY - (WorldToScreenY(pos.y) - (height) / 2 + (footing * height))) * GlobalVariables.Z_MULTIPLIER) + GlobalVariables.FLOORZ;
        pos.z *= -1;
        return pos.z;
    }

    /// <summary>
    /// pos is a copy of the caller's vector, so setting its z changes nothing outside; only the
    /// returned value matters.
    /// </summary>
    public static float GetAdjustedLayer_VectorWorld(Vector3 pos, float height = 0)
    {
         //adjust the layering of an actor based on screenY position
        pos.z = ((GlobalVariables.FLOORY - (WorldToScreenY(pos.y) - (height) / 2)) * GlobalVariables.Z_MULTIPLIER) + GlobalVariables.FLOORZ;
         pos.z *= -1;
         return pos.z;
    }

    /// <summary>
    /// Checks against GlobalVariables' screen size, inclusive at both ends; IsWithinScreen does the
    /// same against this class's fixed 1024 by 768.
    /// </summary>
    public static bool InScreen(float screenX, float screenY)
    {
        bool toReturn = true;
        if (screenX < 0 || screenX > GlobalVariables.SCREENWIDTH)
            toReturn = false;
        if (screenY < 0 || screenY > GlobalVariables.SCREENHEIGHT)
            toReturn = false;
        return toReturn;
    }

    public static bool InScreen(int screenX, int screenY)
    {
        bool toReturn = true;
        if (screenX < 0 || screenX > GlobalVariables.SCREENWIDTH)
            toReturn = false;
        if (screenY < 0 || screenY > GlobalVariables.SCREENHEIGHT)
            toReturn = false;
        return toReturn;
    }

    /// <summary>
    /// The edge methods shift the world position by GlobalVariables offsets and do nothing for
    /// null.
    /// </summary>
    public static void AdjustToRightEdge(GameObject obj)
    {
        if (obj == null) return;
        Vector3 pos = obj.transform.position;
        pos.x += GlobalVariables.DELTA_HALFWIDTH_WORLD;
        obj.transform.position = pos;
    }

    public static void AdjustToLeftEdge(GameObject obj)
    {
        if (obj == null) return;
        Vector3 pos = obj.transform.position;
        pos.x -= GlobalVariables.DELTA_HALFWIDTH_WORLD;
        obj.transform.position = pos;
    }

    public static void AdjustToTopEdge(GameObject obj)
    {
        if (obj == null) return;
        Vector3 pos = obj.transform.position;
        pos.y += GlobalVariables.DELTA_HALFHEIGHT_WORLD_TOP;
        obj.transform.position = pos;
    }

    public static void AdjustToBottomEdge(GameObject obj)
    {
        if (obj == null) return;
        Vector3 pos = obj.transform.position;
        pos.y -= GlobalVariables.DELTA_HALFHEIGHT_WORLD_BOT;
        obj.transform.position = pos;
    }

    /// <summary>
    /// Adds the main camera's x and y to the object's world position, leaving z alone.
    /// </summary>
    public static void AdjustToCenter(GameObject obj)
    {
        if (obj == null) return;
        Vector3 pos = obj.transform.position;
        Vector3 camPos = Camera.mainCamera.transform.position;
        pos.x += camPos.x;
        pos.y += camPos.y;
        obj.transform.position = pos;
    }

    public static void AdjustToHorizontalCenter(GameObject obj)
    {
        if (obj == null) return;
        Vector3 pos = obj.transform.position;
        Vector3 camPos = Camera.mainCamera.transform.position;
        pos.x += camPos.x;
        obj.transform.position = pos;
    }

    public static void AdjustToVerticalCenter(GameObject obj)
    {
        if (obj == null) return;
        Vector3 pos = obj.transform.position;
        Vector3 camPos = Camera.mainCamera.transform.position;
        pos.y += camPos.y;
        obj.transform.position = pos;
    }

    /// <summary>
    /// Reports whether size is nearer 16:9 (1.778) than 16:10 (1.6). 1280 by 720 gives 1.778 and
    /// true; 1024 by 768 gives 1.333, which is nearer 1.6, so false; ties return false.
    /// </summary>
    public static bool IsAspectRatio169(Vector2 size)
    {
        //9 * width = 16 * height;
        float aspect169 = 16.0f / 9.0f;
        float aspect1610 = 16.0f / 10.0f;
        float aspect = size.x / size.y;
        float dif169 = Mathf.Abs(aspect169 - aspect);
        float dif1610 = Mathf.Abs(aspect1610 - aspect);
        if (dif169 < dif1610)
            return true;
        return false;
    }

}//end of class
