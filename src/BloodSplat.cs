/*
 * Holds one blood splat's colour, position and size, and sorts a list of splats largest first
 * through the nested comparer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

public class BloodSplat
{
    public Color p_Color
    {
        get { return m_Color; }
        set { m_Color = value; }
    }

    public PointF p_Pointf
    {
        get { return m_Pointf; }
        set { m_Pointf = value; }
    }

    public float p_SplatSize
    {
        get { return m_SplatSize; }
        set { m_SplatSize = value; }
    }
	private Color m_Color;
    private PointF m_Pointf;
    private float m_SplatSize;

    public BloodSplat(Color bloodColor, PointF location, float size)
    {
        m_Color = bloodColor;
        m_Pointf = location;
        m_SplatSize = size;
    }

	public static void SortBloodSplatArray(ref List<BloodSplat> bloodSplatList)
	{
		bloodSplatList.Sort(new SortBySplatSize());
	}

	public class SortBySplatSize : IComparer<BloodSplat>
	{
    	/// <summary>
    	/// Returning -1 for the larger size puts it first, so sizes 2, 5, 3 sort to 5, 3, 2. Equal
    	/// sizes give 0, and List.Sort may reorder them.
    	/// </summary>
    	int IComparer<BloodSplat>.Compare(BloodSplat x, BloodSplat y) 
		{
        	if (x.m_SplatSize > y.m_SplatSize)
			{
				return -1;
			}
        	if (x.m_SplatSize < y.m_SplatSize)
			{
				return 1;
			}
        	return 0;
    	}
	}
}
