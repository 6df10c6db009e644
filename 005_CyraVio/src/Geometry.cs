using System;

/// <summary>
/// Geometry base class.
/// </summary>
public abstract class Geometry
{
    /// <summary>
    /// Each inherited [Geometry] class override this method.
    /// </summary>
    public virtual void CheckMinMax(Bounds3D minmax, Matrix4 matrix)
    {
    }
    /// <summary>
    /// Each inherited [Geometry] class override this method.
    /// </summary>
    public virtual Geometry Clone(Matrix4 matrix)
    {
        throw new System.Exception("Should never be inherited.");
    }
    /// <summary>
    /// Each inherited [Geometry] class override this method.
    /// </summary>
    public virtual void Transform(Matrix4 matrix)
    {
    }
}
