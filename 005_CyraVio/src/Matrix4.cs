/*
 * Holds a 4x4 double matrix as jagged arrays indexed [row][column] and uses the row-vector
 * convention: a point is a row on the left, so translation sits in row 3 and column 3 holds the
 * projective terms. The Set* builders fill one static scratch matrix and pass it to MultiplyBy,
 * which post-multiplies this matrix. Each builder therefore composes with what is already there
 * rather than replacing it, so call SetIdentity first to start fresh. Invert tries closed-form
 * cofactor inversion, using a 3x3 shortcut for affine matrices and the full 4x4 otherwise, and
 * falls back to in-place elimination when the determinant is exactly zero. The Transform* methods
 * apply the current matrix to 2D, 3D or homogeneous points.
 */
using System.Runtime.InteropServices;
using System.Text;

public class Matrix4
{
    /// <summary>
    /// Four row arrays of four entries each; every constructor allocates all four, so no row is
    /// ever null.
    /// </summary>
    internal double[][] Elements;
    /// <summary>
    /// Must not use workMatrix: static initializers run in textual order, so the Identity field
    /// calls this constructor while workMatrix is still null.
    /// </summary>
    public Matrix4()
    {
        Elements = new double[4][];
        for (int i = 0;i < 4;i++)
        {
            Elements[i] = new double[4];
        }
        SetIdentity();
    }

    /// <summary>
    /// Allocates its own rows before copying, so later changes to either matrix never reach the
    /// other.
    /// </summary>
    public Matrix4(Matrix4 x)
    {
        Elements = new double[4][];
        for (int i = 0;i < 4;i++)
        {
            Elements[i] = new double[4];
        }
        CopyFrom(x);
    }

    // 检查矩阵是不是单位举证
    public bool IsIdentity
    {
        // Compares all 16 entries by exact equality with no tolerance, so a diagonal entry of
        // 0.9999999 already makes this false.
        get {
            if(Elements[0][0] == 1.0)
            {
                if( 0.0 == Elements[0][1])
                {
                    if( 0.0 == Elements[0][2])
                    {
                        if(Elements[0][3] == 0.0)
                        {
                            if(Elements[1][0] == 0.0)
                            {
                                if(Elements[1][1] == 1.0)
                                {
                                    if(Elements[1][2] == 0.0)
                                    {
                                        if(Elements[1][3] == 0.0)
                                        {
                                            if(Elements[2][0] == 0.0)
                                            {
                                                if(Elements[2][1] == 0.0)
                                                {
                                                    if(Elements[2][2] == 1.0)
                                                    {
                                                        if(Elements[2][3] == 0.0)
                                                        {
                                                            if(Elements[3][0] == 0.0)
                                                            {
                                                                if(Elements[3][1] == 0.0)
                                                                {
                                                                    if(Elements[3][2] == 0.0)
                                                                    {
                                                                        // 用分步骤排除  更容易看出原因
                                                                        if(Elements[3][3] == 1.0)
                                                                        {
                                                                            // 进入这里的时候 矩阵就是单位矩阵了
                                                                            return true;
                                                                        }
                                       }                 }                 }        }                 }                 }
                             }                       }   }                 }                 }
                    }              }                     }        }           // 进入这里的时候矩阵并不是单位矩阵 直接返回false
            return false;
        }
    }


    public bool IsAffine
    {
        // Checks only column 3 for (0,0,0,1), the shape every matrix built by the Set* methods
        // has; TryInvertFull uses it to choose the cheaper 3x3 inverse.
        get {
            if(Elements[0][3] == 0.0)
            {
                if(Elements[1][3] == 0.0)
                {
                    if(Elements[2][3] == 0.0)
                    {
                        return Elements[3][3] == 1.0;
                    }
                }
            }
            return false;
        }
    }

    public double this[int x , int y]
    {
        get
        {
            // x is the row and y the column; an index outside 0..3 throws IndexOutOfRangeException
            // from the array access.
            return Elements[x][y];
        }
        set {
            Elements[x][y] = value;
        }
    }
    // Set the value of the mat to identity mat
    public void SetIdentity()
    {
        Elements[0][0] = 1.0 ; Elements[0][1] =0.0 ;Elements[0][2] =0.0 ;Elements[0][3]  =0.0;
        Elements[1][0] = 0.0 ; Elements[1][1] =1.0 ;Elements[1][2] =0.0 ;Elements[1][3] = 0.0;
        Elements[2][0] = 0.0 ; Elements[2][1] =0.0 ;Elements[2][2]=1.0  ;Elements[2][3]=0.0;
        Elements[3][0] = 0.0 ; Elements[3][1] =0.0 ;Elements[3][2]=0.0  ;Elements[3][3] =1.0;
    }
    //  Set the matrix to a copy of thr specifed matrix
    public void CopyFrom(Matrix4 x)
    {
        for(int i = 0;i < 4 ; i++)
        {
            for(int j =0;j < 4 ;j++)
            {
                // Copies values, not row references, so the two matrices stay independent; passing
                // this itself leaves it unchanged.
                Elements[i][j] = x.Elements[i][j];
            }
        }
    }

    //  Multiply this matrix by the specified matrix
    public void Multiply(Matrix4 x)
    {
        // This becomes this × x. Passing this itself squares the matrix, which works because
        // MultiplyBy builds the product in a temporary array before copying it back.
        MultiplyBy(x.Elements);
    }
    // inverts this mat in place; a singular mat falls back to Gauss-Jordan elimination without pivoting
    public void Invert()
    {
        // When TryInvertFull returns false it has written nothing, so the elimination below starts
        // from the original values.
        if(TryInvertFull())
        {
            return;
        }
        // Eliminates column by column on the diagonal without row swaps, storing the inverse in
        // the same slots. A zero pivot skips that step and leaves its row and column alone:
        // diag(2,0,1,1), which fails the determinant test, ends as diag(0.5,0,1,1).
        for(int k = 0 ; k < 4 ; k++)
        {
            // the pivot value
            double pivot = Elements[k][k];
            if(pivot != 0.0)
            {
                // divide the pivot row by the pivot value
                for (int i = 0 ; i < 4 ; i++)
                {
                    // This loop also turns the pivot entry into 1; the next line overwrites it
                    // with 1/pivot, the inverse's value for that slot.
                    Elements[k][i] /= pivot;
                }
                Elements[k][k] = 1.0 / pivot;
                // clear the pivot column in every other row
                for (int row = 0 ; row < 4 ; row++)
                {
                    if(row != k)
                    {
                        // factor is read before the row changes, because the inner loop overwrites
                        // Elements[row][k] with -factor/pivot.
                        double factor = Elements[row][k];
                        for (int j = 0 ; j < 4 ; j++)
                        {
                            if(k != j)
                            {
                                // The pivot row is already divided, so this subtracts factor times
                                // the scaled row; column k instead receives the inverse's entry
                                // below.
                                Elements[row][j] -= Elements[k][j] * factor;
                                continue;
                            }
                            Elements[row][j] = -factor / pivot;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Inverts in place and returns true, or returns false and leaves every entry untouched when
    /// the determinant is exactly zero.
    /// </summary>
    public bool TryInvertFull()
    {
        if(IsAffine)
        {
            return TryInvertAffine();
        }
        // calculate the 4 x 4 determinant
        // if the determinant is zero then the inverse matrix is not unique
        double a01 = Elements[0][2] * Elements[1][3] - Elements[1][2] * Elements[0][3];
        double a02 = Elements[0][2] * Elements[2][3] - Elements[2][2] * Elements[0][3];
        double a03 = Elements[0][2] * Elements[3][3] - Elements[3][2] * Elements[0][3];
        double a12 = Elements[1][2] * Elements[2][3] - Elements[2][2] * Elements[1][3];
        double a13 = Elements[1][2] * Elements[3][3] - Elements[3][2] * Elements[1][3];
        double a23 = Elements[2][2] * Elements[3][3] - Elements[3][2] * Elements[2][3];
        double cof03 = Elements[1][1] * a02 - Elements[2][1] * a01 - Elements[0][1] * a12;
        double cof02 = Elements[0][1] * a13 - Elements[1][1] * a03 + Elements[3][1] * a01;
        double cof01 = Elements[2][1] * a03 - Elements[3][1] * a02 - Elements[0][1] * a23;
        double cof00 = Elements[1][1] * a23 - Elements[2][1] * a13 + Elements[3][1] * a12;
        double det = Elements[3][0] * cof03 + Elements[2][0] * cof02 + Elements[1][0] * cof01 + Elements[0][0] * cof00;
        // Only an exact zero fails; a tiny nonzero determinant passes and produces very large
        // entries.
        if(System.Math.Abs(det) <= 0.0)
        {
            // 四阶行列式值为0 矩阵无逆矩阵 直接返回false
            return false;
        }
        // Every remaining cofactor is computed before the first write, because the writes
        // overwrite their inputs; the b-values are 2x2 minors of columns 0 and 1.
        double cof13 = Elements[0][0] * a12 - Elements[1][0] * a02 + Elements[2][0] * a01;
        double cof12 = Elements[1][0] * a03 - Elements[3][0] * a01 - Elements[0][0] * a13;
        double cof11 = Elements[0][0] * a23 - Elements[2][0] * a03 + Elements[3][0] * a02;
        double cof10 = Elements[2][0] * a13 - Elements[3][0] * a12 - Elements[1][0] * a23;
        double b01 = Elements[0][0] * Elements[1][1] - Elements[1][0] * Elements[0][1];
        double b02 = Elements[0][0] * Elements[2][1] - Elements[2][0] * Elements[0][1];
        double b03 = Elements[0][0] * Elements[3][1] - Elements[3][0] * Elements[0][1];
        double b12 = Elements[1][0] * Elements[2][1] - Elements[2][0] * Elements[1][1];
        double b13 = Elements[1][0] * Elements[3][1] - Elements[3][0] * Elements[1][1];
        double b23 = Elements[2][0] * Elements[3][1] - Elements[3][0] * Elements[2][1];
        double cof33 = Elements[0][2] * b12 - Elements[1][2] * b02 + Elements[2][2] * b01;
        double cof32 = Elements[1][2] * b03 - Elements[3][2] * b01 - Elements[0][2] * b13;
        double cof31 = Elements[0][2] * b23 - Elements[2][2] * b03 + Elements[3][2] * b02;
        double cof30 = Elements[2][2] * b13 - Elements[3][2] * b12 - Elements[1][2] * b23;
        double cof23 = Elements[1][3] * b02 - Elements[2][3] * b01 - Elements[0][3] * b12;
        double cof22 = Elements[0][3] * b13 - Elements[1][3] * b03 + Elements[3][3] * b01;
        double cof21 = Elements[2][3] * b03 - Elements[3][3] * b02 - Elements[0][3] * b23;
        double cof20 = Elements[1][3] * b23 - Elements[2][3] * b13 + Elements[3][3] * b12;
        double invDet = 1.0 / det;
        // The cofactor of Elements[i][j] lands at [j][i]: the transposed cofactor matrix divided
        // by det is the inverse.
        Elements[0][0] = cof00 * invDet;
        Elements[0][1] = cof01 * invDet;
        Elements[0][2] = cof02 * invDet;
        Elements[0][3] = cof03 * invDet;
        Elements[1][0] = cof10 * invDet;
        Elements[1][1] = cof11 * invDet;
        Elements[1][2] = cof12 * invDet;
        Elements[1][3] = cof13 * invDet;
        Elements[2][0] = cof20 * invDet;
        Elements[2][1] = cof21 * invDet;
        Elements[2][2] = cof22 * invDet;
        Elements[2][3] = cof23 * invDet;
        Elements[3][0] = cof30 * invDet;
        Elements[3][1] = cof31 * invDet;
        Elements[3][2] = cof32 * invDet;
        Elements[3][3] = cof33 * invDet;
        return true;
    }



    //  Set the matrix as a translation matrix
    public void SetTranslation(double x , double y , double z)
    {
        // Because this matrix is post-multiplied, the shift applies after the existing transform:
        // from identity, SetTranslation(5,0,0) then TransformXYZ(1,2,3) gives (6,2,3).
        workMatrix[0][0] = 1.0 ; workMatrix[0][1] =0.0 ;workMatrix[0][2] =0.0 ;workMatrix[0][3]  =0.0;
        workMatrix[1][0] = 0.0 ; workMatrix[1][1] =1.0 ;workMatrix[1][2] =0.0 ;workMatrix[1][3] = 0.0;
        workMatrix[2][0] = 0.0 ; workMatrix[2][1] =0.0 ;workMatrix[2][2]=1.0  ;workMatrix[2][3]=0.0;
        workMatrix[3][0] = x ; workMatrix[3][1] =y ;workMatrix[3][2]=z  ;workMatrix[3][3] =1.0;
        MultiplyBy(workMatrix);
    }

    public void SetTranslationVector(in CyraVio.Point3D v)
    {
        // Same as SetTranslation, with the offsets taken from v's X, Y and Z.
        workMatrix[0][0] = 1.0; workMatrix[0][1] = 0.0; workMatrix[0][2] = 0.0; workMatrix[0][3] = 0.0;
        workMatrix[1][0] = 0.0; workMatrix[1][1] = 1.0; workMatrix[1][2] = 0.0; workMatrix[1][3] = 0.0;
        workMatrix[2][0] = 0.0; workMatrix[2][1] = 0.0; workMatrix[2][2] = 1.0; workMatrix[2][3] = 0.0;
        workMatrix[3][0] = v.X; workMatrix[3][1] = v.Y; workMatrix[3][2] = v.Z; workMatrix[3][3] = 1.0;
        MultiplyBy(workMatrix);
    }

    // Set the matrx as a scaling matrix
    public void SetScale(double x , double y , double z)
    {
        // Scales on the diagonal after the existing transform; a zero factor makes the matrix
        // singular, so Invert would reach its elimination fallback.
        workMatrix[0][0] = x; workMatrix[0][1] = 0.0; workMatrix[0][2] = 0.0; workMatrix[0][3] = 0.0;
        workMatrix[1][0] = 0.0; workMatrix[1][1] = y; workMatrix[1][2] = 0.0; workMatrix[1][3] = 0.0;
        workMatrix[2][0] = 0.0; workMatrix[2][1] = 0.0; workMatrix[2][2] = z; workMatrix[2][3] = 0.0;
        workMatrix[3][0] = 0.0; workMatrix[3][1] = 0.0; workMatrix[3][2] = 0.0; workMatrix[3][3] = 1.0;
        MultiplyBy(workMatrix);
    }
    // Set the matrix as a scaling matrix
    public void SetScaleVector(in CyraVio.Point3D v)
    {
        workMatrix[0][0] = v.X; workMatrix[0][1] = 0.0; workMatrix[0][2] = 0.0; workMatrix[0][3] = 0.0;
        workMatrix[1][0] = 0.0; workMatrix[1][1] = v.Y; workMatrix[1][2] = 0.0; workMatrix[1][3] = 0.0;
        workMatrix[2][0] = 0.0; workMatrix[2][1] = 0.0; workMatrix[2][2] = v.Z; workMatrix[2][3] = 0.0;
        workMatrix[3][0] = 0.0; workMatrix[3][1] = 0.0; workMatrix[3][2] = 0.0; workMatrix[3][3] = 1.0;
        MultiplyBy(workMatrix);
    }
    // Set the matrix to a roation matrix that rotates points about the axis specified by
    // an arbitrary vectror (x y z)
    public void SetRotation(in CyraVio.MAngle angle , double x ,double y , double z)
    {
        // x, y and z are used as given, not normalized, so only a unit-length axis yields a pure
        // rotation.
        double radian = angle.Radian;
        double sin = System.Math.Sin(radian);
        double cos = System.Math.Cos(radian);
        double oneMinusCos = 1.0 - cos;
        // Axis-angle matrix laid out for row vectors. For axis (0,0,1) at 90 degrees, sin is 1 and
        // cos is 0, so row 0 is (0,1,0) and row 1 is (-1,0,0), and the point (1,0,0) maps to
        // (0,1,0).
        workMatrix[0][0] = x * x * oneMinusCos + cos; workMatrix[0][1] = y * x * oneMinusCos + z * sin; workMatrix[0][2] =z* x * oneMinusCos-y*sin; workMatrix[0][3] = 0.0;
        workMatrix[1][0] = x * y * oneMinusCos - z * sin; workMatrix[1][1] = y * y * oneMinusCos + cos; workMatrix[1][2] =z* y * oneMinusCos +x*sin; workMatrix[1][3] = 0.0;
        workMatrix[2][0] = x * z * oneMinusCos + y * sin; workMatrix[2][1] = y * z * oneMinusCos - x * sin; workMatrix[2][2] =z* z * oneMinusCos +cos; workMatrix[2][3] = 0.0;
        workMatrix[3][0] = 0.0; workMatrix[3][1] = 0.0; workMatrix[3][2] = 0.0; workMatrix[3][3] = 1.0;
        MultiplyBy(workMatrix);
    }
    public void SetShear(double v)
    {
        // Puts v at row 1, column 0, giving x' = x + v·y with y unchanged; v = 0.5 maps (0,2) to
        // (1,2).
        workMatrix[0][0] = 1.0; workMatrix[0][1] = 0.0; workMatrix[0][2] = 0.0; workMatrix[0][3] = 0.0;
        workMatrix[1][0] = v; workMatrix[1][1] = 1.0; workMatrix[1][2] = 0.0; workMatrix[1][3] = 0.0;
        workMatrix[2][0] = 0.0; workMatrix[2][1] = 0.0; workMatrix[2][2] = 1.0; workMatrix[2][3] = 0.0;
        workMatrix[3][0] = 0.0; workMatrix[3][1] = 0.0; workMatrix[3][2] = 0.0; workMatrix[3][3] = 1.0;
        MultiplyBy(workMatrix);
    }

    // Transform a single point by this matrix
    public CyraVio.Point2D TransformXY(double x ,double y)
    {
        // Uses only rows 0, 1 and 3 and columns 0 and 1, so z terms and column 3 are ignored and
        // no perspective divide happens.
        double resultX = x * Elements[0][0] + y * Elements[1][0] + Elements[3][0];
        double resultY = x * Elements[0][1] + y * Elements[1][1] + Elements[3][1];
        return new CyraVio.Point2D(resultX , resultY);
    }
    // Transform a single point by this matrix
    public CyraVio.Point2D TransformPoint(CyraVio.Point2D v)
    {
        double resultX = v.X * Elements[0][0] + v.Y * Elements[1][0] + Elements[3][0];
        double resultY = v.X * Elements[0][1] + v.Y * Elements[1][1] + Elements[3][1];
        return new CyraVio.Point2D(resultX , resultY);
    }

    //  Transform a single point again  by this matix
    public void TransformPointInPlace(ref CyraVio.Point2D v)
    {
        // The old coordinates are saved first because v.X is overwritten before v.Y is computed.
        double x = v.X;
        double y = v.Y;
        v.X = x * Elements[0][0] + y * Elements[1][0] + Elements[3][0];
        v.Y = x * Elements[0][1] + y * Elements[1][1] + Elements[3][1];
    }

    // Transform a single point by this matrix
    public CyraVio.Point3D TransformXYZ(double x , double y, double z)
    {
        // Treats the point as (x,y,z,1) and ignores column 3, so no perspective divide happens.
        double resultX = x * Elements[0][0] + y * Elements[1][0] + z * Elements[2][0] + Elements[3][0];
        double resultY = x * Elements[0][1] + y * Elements[1][1] + z * Elements[2][1] + Elements[3][1];
        double resultZ = x * Elements[0][2] + y * Elements[1][2] + z * Elements[2][2] + Elements[3][2];
        return new CyraVio.Point3D(resultX , resultY , resultZ);
    }

    // Tranform a single point by this matrix
    public CyraVio.Point3D TransformPoint3D(CyraVio.Point3D v)
    {
        double resultX = v.X * Elements[0][0] + v.Y * Elements[1][0] + v.Z * Elements[2][0] + Elements[3][0];
        double resultY = v.X * Elements[0][1] + v.Y * Elements[1][1] + v.Z * Elements[2][1] + Elements[3][1];
        double resultZ = v.X * Elements[0][2] + v.Y * Elements[1][2] + v.Z * Elements[2][2] + Elements[3][2];
        return new CyraVio.Point3D(resultX , resultY , resultZ);
    }

    //  Transform a single point again by this matrix
    public void TransformPoint3DInPlace(ref CyraVio.Point3D v)
    {
        // Saved before writing, since each output coordinate reads all three old values.
        double x = v.X;
        double y = v.Y;
        double z = v.Z;
        v.X = x * Elements[0][0] + y * Elements[1][0] + z * Elements[2][0] + Elements[3][0];
        v.Y = x * Elements[0][1] + y * Elements[1][1] + z * Elements[2][1] + Elements[3][1];
        v.Z = x * Elements[0][2] + y * Elements[1][2] + z * Elements[2][2] + Elements[3][2];
    }

    /// <summary>
    /// Multiplies the row vector (x,y,z,q) by the full matrix and writes the new w back into q;
    /// nothing is divided, so the caller divides by q when Cartesian coordinates are needed.
    /// </summary>
    public void TransformHomogeneous(ref CyraVio.Point3D v , ref double q)
    {
        double x = v.X;
        double y = v.Y;
        double z = v.Z;
        v.X = x * Elements[0][0] + y * Elements[1][0] + z * Elements[2][0] + q * Elements[3][0];
        v.Y = x * Elements[0][1] + y * Elements[1][1] + z * Elements[2][1] + q * Elements[3][1];
        v.Z = x * Elements[0][2] + y * Elements[1][2] + z * Elements[2][2] + q * Elements[3][2];
        q = x * Elements[0][3] + y * Elements[1][3] + z * Elements[2][3] + q * Elements[3][3];
    }
    public override string ToString()
    {
        // Four tab-separated rows, each entry formatted with the "0.000000" pattern, sit between
        // two separator lines; the closing line has no trailing newline.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendLine("===================================");
        stringBuilder.AppendLine(InvariantStringExtensions.DoubleToFormattedString(Elements[0][0] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[0][1] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[0][2] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[0][3] , ("0.000000")));
        stringBuilder.AppendLine(InvariantStringExtensions.DoubleToFormattedString(Elements[1][0] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[1][1] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[1][2] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[1][3] , ("0.000000")));
        stringBuilder.AppendLine(InvariantStringExtensions.DoubleToFormattedString(Elements[2][0] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[2][1] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[2][2] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[2][3] , ("0.000000")));
        stringBuilder.AppendLine(InvariantStringExtensions.DoubleToFormattedString(Elements[3][0] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[3][1] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[3][2] , ("0.000000")) + ("\t") + InvariantStringExtensions.DoubleToFormattedString(Elements[3][3] , ("0.000000")));
        stringBuilder.Append(("==================================="));
        return stringBuilder.ToString();
    }


    /// <summary>
    /// Starts as identity via the default constructor; only the reference is read-only, and its
    /// entries remain changeable through the indexer and methods.
    /// </summary>
    public static readonly Matrix4 Identity = new Matrix4();
    /// <summary>
    /// One scratch matrix shared by every instance; each Set* method overwrites all 16 entries
    /// before passing it to MultiplyBy, so no values carry over between calls.
    /// </summary>
    private static readonly double[][] workMatrix = CreateWorkMatrix();
    private static double[][] CreateWorkMatrix()
    {
        double[][] array = new double[4][];
        for (int i = 0;i < 4;i++  )
        { 
            array[i] = new double[4];
        }
        return array;
    }
    // multiply this matrix by the specified matrix and puts the result in this
    private void MultiplyBy(double[][] v)
    {
        // The product goes into a fresh array because each entry reads a whole row of Elements;
        // writing in place would mix old and new values, and v may be Elements itself.
        double[][] array = new double[4][];
        for (int i = 0;i < 4;i++)
            array[i] = new double[4];
        int j , k;
        for (j = 0;j < 4;j++)
        {
            for (k = 0;k < 4;k++)
            {
                // Row j of this times column k of v, so the result is this × v.
                array[j][k] = Elements[j][0] * v[0][k] + Elements[j][1] * v[1][k] + Elements[j][2] * v[2][k] + Elements[j][3] * v[3][k];
            }
        }
        j = 0;
        while(j < 4)
        {
            k = 0;
            while(k < 4)
            {
                Elements[j][k] = array[j][k];
                k++;
            }
            j++;
        }
    }

    /// <summary>
    /// Requires column 3 to be (0,0,0,1), which TryInvertFull checks first; it inverts the
    /// upper-left 3x3 block and never writes column 3.
    /// </summary>
    private bool TryInvertAffine()
    {
        double cof02 = Elements[0][1] * Elements[1][2] - Elements[1][1]*Elements[0][2];
        double cof01 = Elements[2][1]*Elements[0][2]-Elements[0][1]*Elements[2][2];
        double cof00 = Elements[1][1] * Elements[2][2] - Elements[2][1] * Elements[1][2];
        // Determinant of the 3x3 block by expansion down column 0; an exact zero returns before
        // any write.
        double det = Elements[2][0] * cof02 + Elements[1][0] * cof01 + Elements[0][0] * cof00;
        if(System.Math.Abs(det) <= 0.0)
        {
            return false;
        }
        double cof12 = Elements[1][0] * Elements[0][2] - Elements[0][0] * Elements[1][2];
        double cof11 = Elements[0][0] * Elements[2][2] - Elements[2][0] * Elements[0][2];
        double cof10 = Elements[2][0] * Elements[1][2] - Elements[1][0] * Elements[2][2];
        double b01 = Elements[0][0] * Elements[1][1] - Elements[1][0] * Elements[0][1];
        double b02 = Elements[0][0] * Elements[2][1] - Elements[2][0] * Elements[0][1];
        double b03 = Elements[0][0] * Elements[3][1] - Elements[3][0] * Elements[0][1];
        double b12 = Elements[1][0] * Elements[2][1] - Elements[2][0] * Elements[1][1];
        double b13 = Elements[1][0] * Elements[3][1] - Elements[3][0] * Elements[1][1];
        double b23 = Elements[2][0] * Elements[3][1] - Elements[3][0] * Elements[2][1];
        // Row 3 of the inverse is the negated translation mapped through the inverse block. For a
        // pure translation by (5,0,0), det is 1 and b13 is -5, so cof30 is -5 and row 3 becomes
        // (-5,0,0).
        double cof32 = Elements[1][2] * b03 - Elements[3][2] * b01 - Elements[0][2] * b13;
        double cof31 = Elements[0][2] * b23 - Elements[2][2] * b03 + Elements[3][2] * b02;
        double cof30 = Elements[2][2] * b13 - Elements[3][2] * b12 - Elements[1][2] * b23;
        // With column 3 fixed at (0,0,0,1), these cofactors reduce to 2x2 minors of columns 0 and
        // 1.
        double cof22 = b01;
        double cof21 = - b02;
        double cof20 = b12;
        double invDet = 1.0 / det;
        Elements[0][0] = cof00 * invDet;
        Elements[0][1] = cof01 * invDet;
        Elements[0][2] = cof02 * invDet;
        Elements[1][0] = cof10 * invDet;
        Elements[1][1] = cof11 * invDet;
        Elements[1][2] = cof12 * invDet;
        Elements[2][0] = cof20 * invDet;
        Elements[2][1] = cof21 * invDet;
        Elements[2][2] = cof22 * invDet;
        Elements[3][0] = cof30 * invDet;
        Elements[3][1] = cof31 * invDet;
        Elements[3][2] = cof32 * invDet;
        return true;
    }
}
