/*
 * Maps between named map sizes and grid dimensions. Built from an Enum, it sets a square grid of
 * 28, 48, 64 or 80 per side. Built from width and height, it picks the smallest size whose limit
 * covers the larger dimension.
 */
using UnityEngine;

public class WorldMapSize
{
    private int _width;
    private int _height;
    private Enum _size;

    public WorldMapSize(Enum size)
    {
        this._size = size;

        if (size == Enum.S)
        {
            this._width = 28;
            this._height = 28;
        }
        else if (size == Enum.M)
        {
            this._width = 48;
            this._height = 48;
        }
        else if (size == Enum.L)
        {
            this._width = 64;
            this._height = 64;
        }
        else if (size == Enum.XL)
        {
            this._width = 80;
            this._height = 80;
        }
    }

    public WorldMapSize(int width, int height)
    {
        this._width = width;
        this._height = height;
        // For example, 40 by 20 gives a max of 40, which is at most 48, so the size is M. The
        // limit for S is 32 even though the S preset is 28.
        int maxDimension = Mathf.Max(this._width, this._height);

        if (maxDimension <= 32)
        {
            this._size = Enum.S;
        }
        else if (maxDimension <= 48)
        {
            this._size = Enum.M;
        }
        else if (maxDimension <= 64)
        {
            this._size = Enum.L;
        }
        else if (maxDimension <= 80)
        {
            this._size = Enum.XL;
        }
    }

    public int getWidth()
    {
        return this._width;
    }

    public int getHeight()
    {
        return this._height;
    }

    public string getSize()
    {
        if (this._size == Enum.S)
        {
            return "S";
        }
        if (this._size == Enum.M)
        {
            return "M";
        }
        if (this._size == Enum.L)
        {
            return "L";
        }
        if (this._size == Enum.XL)
        {
            return "XL";
        }
        // Returned only when _size matches none of the four named values.
        return string.Empty;
    }

    public enum Enum
    {
        S,
        M,
        L,
        XL
    }
}
