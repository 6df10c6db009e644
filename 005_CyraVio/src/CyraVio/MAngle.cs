using System;
// ReSharper disable RedundantCast
// ReSharper disable CompareOfFloatsByEqualityOperator
// ReSharper disable RedundantArithmeticOperation
// ReSharper disable UnusedVariable

namespace CyraVio
{
    /// <summary>
    /// 表示一个角度。即同时表达角度和弧度，避免了各种情况下角度/弧度运算的冲突。
    /// </summary>
    public struct MAngle
    {
        /// <summary>
        /// 角度制表达的角度
        /// </summary>
        private double degree;

        /// <summary>
        /// 弧度制表达的角度
        /// </summary>
        private double radian;

        /// <summary>
        /// 设置或获取角度制表达的角度
        /// </summary>
        public double Degree { get => degree; set
            {
                // Setting either unit also recomputes the other, so degree and radian always
                // describe the same angle.
                degree = value;
                radian = GeometryMath.ToRadians(degree);
            }
        }

        /// <summary>
        /// 设置或获取弧度制表达的角度
        /// </summary>
        public double Radian { get => radian; set
            {
                radian = value;
                degree = GeometryMath.ToDegrees(radian);
            }
        }

        /// <summary>
        /// 获取角度在X方向上的增量（余弦值），90度和270度时为0。
        /// </summary>
        public double DeltaX
        {
            get
            {
                // Returns an exact 0 here because Math.Cos of the converted radian gives a tiny
                // nonzero value rather than 0, which would make vectors drift off the axis.
                if (degree == 90 || degree == 270)
                    return 0;
                return Math.Cos(radian);
            }
        }

        /// <summary>
        /// 获取角度在Y方向上的增量（正弦值），0度和180度时为0。
        /// </summary>
        public double DeltaY
        {
            get
            {
                // Returns an exact 0 here because Math.Sin(π) is tiny but nonzero. At 0 the sine
                // is already exactly 0.
                if (degree == 0 || degree == 180)
                    return 0;
                return Math.Sin(radian);
            }
        }

        /// <summary>
        /// 提供了一个以角度构造新角度的构造器。
        /// </summary>
        /// <param name="degree">角度值。</param>
        public MAngle(double degree)
        {
            this.degree = degree;
            this.radian = GeometryMath.ToRadians(degree);
        }

        /// <summary>
        /// 将角度转换为以度表示的浮点数。
        /// </summary>
        /// <param name="value">角度。</param>
        /// <returns></returns>
        public static explicit operator double(MAngle value) => value.degree;

        /// <summary>
        /// 由坐标的增量值计算角度。Y为正北。
        /// </summary>
        /// <param name="xy">增量坐标。</param>
        /// <returns>坐标增量所指示的角度。</returns>
        public static MAngle FromPoint(in Point2D xy) => FromComponents(xy.X, xy.Y);

        /// <summary>
        /// 静态方法，从坐标的增量获取角度。Y为正北。
        /// </summary>
        /// <param name="deltaX">X坐标增量。</param>
        /// <param name="deltaY">Y坐标增量。</param>
        /// <returns></returns>
        public static MAngle FromComponents(double deltaX, double deltaY)
        {
            // A zero vector has no direction and yields the default angle of 0 degrees.
            if (deltaX == 0 && deltaY == 0)//增量都为0的情况
                return new MAngle();

            // Axis-aligned vectors get exact angles instead of the rounded result of Atan2.
            if (deltaX == 0)//以X=0的情况
                return new MAngle(deltaY > 0 ? 90 : 270);

            if (deltaY == 0)//以Y=0的情况
                return new MAngle(deltaX > 0 ? 0 : 180);

            var ret = new MAngle
            {
                Radian = Math.Atan2(deltaY, deltaX) //使用现成的反函数
            };
            // Atan2 returns -180 to 180 degrees, so normalizing maps, e.g., (1, -1) from -45 to
            // 315.
            return ret.Normalize();            
        }

        /// <summary>
        /// 由两个角度获得一个TurnDirection，可用于简单判断第二个角度的方向。
        /// </summary>
        /// <param name="from">起始角度。</param>
        /// <param name="to">终止角度。</param>
        /// <returns>1表示逆时针旋转，-1表示顺时针旋转。</returns>
        public static TurnDirection GetTurnDirection(in MAngle from, in MAngle to)
        {
            // A difference of exactly 180 is treated as clockwise.
            var delta = GeometryMath.NormalizeAngle360(to.Degree - from.Degree);
            return delta < 180 ? TurnDirection.Counterclockwise : TurnDirection.Clockwise;
        }

        /// <summary>
        /// 由两个角度获得从第一个角度旋转到第二个角度所需的最小旋转量，旋转方向由GetTurnDirection给出，结果规范化到0～360度。
        /// </summary>
        /// <param name="from">起始角度</param>
        /// <param name="to">终止角度</param>
        /// <returns></returns>
        public static MAngle DirectedDifference(in MAngle from, in MAngle to)
        {
            // Subtracts in the order that matches the turn direction, so the result is the
            // positive amount of the shorter turn, at most 180 degrees.
            var dir = GetTurnDirection(in from, in to);
            if (dir == TurnDirection.Counterclockwise)
                return (to - from).Normalize();
            return (from - to).Normalize();
        }

        /// <summary>
        /// 比较两个角度是否相等
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>如果角度表示的度数相等，则返回真，否则返回假。</returns>
        public static bool operator ==(MAngle l, MAngle r) => l.degree == r.degree;

        /// <summary>
        /// 比较两个角度是否不相等
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>如果角度表示的度数不相等，则返回真，否则返回假。</returns>
        public static bool operator !=(MAngle l, MAngle r) => !(l.degree == r.degree);

        /// <summary>
        /// 比较两个角度的大小
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>如果左侧角度表示的度数大于右侧角度表示的度数，则返回真，否则返回假。</returns>
        public static bool operator >(MAngle l, MAngle r) => l.degree > r.degree;

        /// <summary>
        /// 比较两个角度的大小
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>如果左侧角度表示的度数小于右侧角度表示的度数，则返回真，否则返回假。</returns>
        public static bool operator <(MAngle l, MAngle r) => l.degree < r.degree;

        /// <summary>
        /// 比较两个角度的大小
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>如果左侧角度表示的度数大于等于右侧角度表示的度数，则返回真，否则返回假。</returns>
        public static bool operator >=(MAngle l, MAngle r) => l.degree >= r.degree;

        /// <summary>
        /// 比较两个角度的大小
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>如果左侧角度表示的度数小于等于右侧角度表示的度数，则返回真，否则返回假。</returns>
        public static bool operator <=(MAngle l, MAngle r) => l.degree <= r.degree;

        /// <summary>
        /// 比较两个角度的大小，右侧为浮点数。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns></returns>
        public static bool operator >(MAngle l, double r) => l.degree > r;

        /// <summary>
        /// 比较两个角度的大小，左侧为浮点数。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns></returns>
        public static bool operator >(double l, MAngle r) => l > r.degree;

        /// <summary>
        /// 比较两个角度的大小，右侧为浮点数。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns></returns>
        public static bool operator <(MAngle l, double r) => l.degree < r;

        /// <summary>
        /// 比较两个角度的大小，左侧为浮点数。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns></returns>
        public static bool operator <(double l, MAngle r) => l < r.degree;

        /// <summary>
        /// 比较两个角度的大小，右侧为浮点数。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns></returns>
        public static bool operator >=(MAngle l, double r) => l.degree >= r;

        /// <summary>
        /// 比较两个角度的大小，左侧为浮点数。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns></returns>
        public static bool operator >=(double l, MAngle r) => l >= r.degree;

        /// <summary>
        /// 比较两个角度的大小，右侧为浮点数。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns></returns>
        public static bool operator <=(MAngle l, double r) => l.degree <= r;

        /// <summary>
        /// 比较两个角度的大小，左侧为浮点数。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns></returns>
        public static bool operator <=(double l, MAngle r) => l <= r.degree;

        /// <summary>
        /// 角度值相加
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>返回一个角度值，角度=左侧角度+右侧角度。</returns>
        public static MAngle operator +(MAngle l, MAngle r) => new MAngle(l.degree + r.degree);

        /// <summary>
        /// 角度值相减
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>返回一个角度值，角度=左侧角度-右侧角度。</returns>
        public static MAngle operator -(MAngle l, MAngle r) => new MAngle(l.degree - r.degree);

        /// <summary>
        /// 两个角度值相加，右侧为浮点数。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>返回一个角度值，角度=左侧角度+右侧角度。</returns>
        public static MAngle operator +(MAngle l, double r) => new MAngle(l.degree + r);

        /// <summary>
        /// 角度值相减，右侧为浮点数。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>返回一个角度值，角度=左侧角度-右侧角度。</returns>
        public static MAngle operator -(MAngle l, double r) => new MAngle(l.degree - r);

        /// <summary>
        /// 将一个角度值按比例相乘。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>返回一个角度值，角度=左侧角度*右侧角度的比例。</returns>
        public static MAngle operator *(MAngle l, double r) => new MAngle(l.degree * r);

        /// <summary>
        /// 将一个角度值按比例相除。
        /// </summary>
        /// <param name="l">左侧角度。</param>
        /// <param name="r">右侧角度。</param>
        /// <returns>返回一个角度值，角度=左侧角度/右侧角度的比例。</returns>
        public static MAngle operator /(MAngle l, double r) => new MAngle(l.degree / r);

        /// <summary>
        /// 求一个由另一个角度旋转到当前角度的最小弧度（±180度）。
        /// </summary>
        /// <param name="src">现在的角度</param>
        /// <param name="dest">目标角度</param>
        /// <returns>最小的角度增量。单位：度。</returns>
        public static MAngle SignedDifference(MAngle src, MAngle dest)
        {
            // The result lies in (-180, 180]. For example, from 350 to 10 gives 20, and from 10 to
            // 350 gives 340 and then -20.
            var da = (dest - src).Normalize();
            if (da > 180)
                da -= 360;
            return da;
        }

        /// <summary>
        /// 该角度是否位于另外两个角度之间，注意：这个方法会将所有角度旋转正值范围内。
        /// </summary>
        /// <param name="min">最小的角度</param>
        /// <param name="max">最大的角度</param>
        /// <param name="v">要判断的角度</param>
        /// <returns>如果让v正旋转，即max - min可旋转到v，则返回真，否则返回假。</returns>
        public static bool IsBetween(MAngle min, MAngle max, MAngle v)
        {
            // Works on the wrapped range, so an interval may cross 0. For example, min 300 and max
            // 30 give a span of 90; v = 10 is 70 past min, so it is inside.
            var v2v = (max - min).Normalize();
            MAngle v2src = (v - min).Normalize();
            if (v2src >= 0)
                if (v2src <= v2v)
                    return true;
            return false;
        }

        /// <summary>
        /// 由角度的增量值计算XY坐标。Y为正北。
        /// </summary>
        /// <returns></returns>
        public Point2D ToVector() => new Point2D(DeltaX, DeltaY);

        /// <summary>
        /// 由角度的增量值计算XY坐标。Y为正北。
        /// </summary>
        /// <param name="distance">到原点的距离。</param>
        /// <returns></returns>
        public Point2D ToScaledVector(double distance) => new Point2D(DeltaX * distance, DeltaY * distance);

        /// <summary>
        /// 由角度的增量值计算XY坐标。X为正北。
        /// </summary>
        /// <returns></returns>
        public Point2D ToSwappedVector()
        {
            return new Point2D(DeltaY, DeltaX);
        }

        /// <summary>
        /// 由角度的增量值计算XY坐标。X为正北。
        /// </summary>
        /// <param name="distance">到原点的距离。</param>
        /// <returns></returns>
        public Point2D ToSwappedScaledVector(double distance)
        {
            return new Point2D(DeltaY * distance, DeltaX * distance);
        }

        /// <summary>
        /// 规范化一个角度。角度表达范围在0～360（不包含）。
        /// </summary>
        /// <returns></returns>
        public MAngle Normalize()
        {
            var tmp = degree;
            // Each step shifts by 360, so an input of -30 becomes 330 and 725 becomes 5.
            while (tmp < 0)
                tmp = tmp + 360;
            while (tmp >= 360) tmp = tmp - 360;
            return new MAngle(tmp);
        }

        /// <summary>
        /// 将一个角度调整到正负180度以内。
        /// </summary>
        /// <returns></returns>
        public MAngle NormalizeSigned()
        {
            if (degree < -180 || degree > 180)//超出范围时进行角度变换
            {
                // For example, 190 gives 370 % 360 = 10, so the result is -170. -190 gives -10 %
                // 360 = -10, so the result is 170. Values already within ±180 are returned
                // unchanged.
                var tmp = (degree + 180) % 360;
                if (tmp < 0)
                    tmp += 180;
                else
                    tmp -= 180;

                return new MAngle(tmp);
            }

            return this;
        }

        /// <summary>
        /// 返回一个与自身垂直（垂直于Y轴正北方向）的角度。
        /// </summary>
        /// <returns></returns>
        public MAngle Complement() => new MAngle(GeometryMath.NormalizeAngle360(90 - this.degree));

        /// <summary>
        /// 比较两个角度是否相等
        /// </summary>
        /// <param name="other">要比较的角度。</param>
        /// <returns>如果两个角度相等，则返回真，否则返回假。</returns>
        public bool IsEqualTo(MAngle other) => degree.Equals(other.degree);

        /// <summary>
        /// 比较两个角度是否相等
        /// </summary>
        /// <param name="obj">要比较的角度。</param>
        /// <returns>如果两个角度相等，则返回真，否则返回假。</returns>
        public override bool Equals(object? obj)
        {
            // Unlike operator ==, double.Equals treats two NaN values as equal, which keeps Equals
            // consistent with GetHashCode.
            if (obj == null) return false;
            return obj is MAngle angle && IsEqualTo(angle);
        }

        /// <summary>
        /// 返回角度的哈希值。
        /// </summary>
        /// <returns>角度的哈希值。以角度制度数的哈希值为哈希值。</returns>
        public override int GetHashCode() => degree.GetHashCode();

        public override string ToString() => InvariantStringExtensions.DoubleToFormattedString(degree, "角度:");

        /// <summary>
        /// 预定义一个0度的角度值。
        /// </summary>
        public static MAngle A0 = new MAngle(0);

        /// <summary>
        /// 预定义一个90度的角度值。
        /// </summary>
        public static readonly MAngle A90 = new MAngle(90);

        /// <summary>
        /// 预定义一个180度的角度值。
        /// </summary>
        public static readonly MAngle A180 = new MAngle(180);

        /// <summary>
        /// 预定义一个270度的角度值。
        /// </summary>
        public static readonly MAngle A270 = new MAngle(270);

        /// <summary>
        /// 预定义一个360度的角度值。
        /// </summary>
        public static MAngle A360 = new MAngle(360);        
    }
}
