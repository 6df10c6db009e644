/*
 * Holds one OpenGL light's ambient and diffuse RGBA colours and its direction, whose Z is derived
 * from X and Y so the vector stays unit length. The PositionX, PositionY and AmbientLight setters
 * update the arrays and raise ValueChanged, and SetGLLight pushes the arrays to Light0 and the
 * light model. Only ambient RGB and position XYZ are serialized, so every other entry comes from
 * the constructor defaults.
 */
using OpenTK.Graphics.OpenGL;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace CyraVio.View
{
    /// <summary>
    /// Light情報を保持する。
    /// </summary>
    [Serializable]
    public sealed class MLightStatus : ISerializable
    {
        private readonly float[] ambient = new float[4];
        private readonly float[] diffuse = new float[4];
        /// <summary>
        /// W is 0, so OpenGL treats this as a directional light and X, Y, Z act as a direction.
        /// </summary>
        private readonly float[] position = new float[4];

        public event EventHandler ValueChanged;

        public MLightStatus()
        {
            // ライト初期値の定義
            ambient[0] = 0.3f;
            ambient[1] = 0.3f;
            ambient[2] = 0.3f;
            ambient[3] = 1.0f;

            diffuse[0] = 0.8f;
            diffuse[1] = 0.8f;
            diffuse[2] = 0.8f;
            diffuse[3] = 1.0f;

            position[0] = -0.3f;
            position[1] = 0.3f;
            // Z must be computed after X and Y are set because CalcPositionZ reads them: 1 − (0.09
            // + 0.09) = 0.82, whose square root is about 0.906.
            position[2] = CalcPositionZ();
            position[3] = 0f;
        }
        internal MLightStatus(SerializationInfo info, StreamingContext context)
          : this()
        {
            ambient[0] = info.GetSingle("Ambient0");
            ambient[1] = info.GetSingle("Ambient1");
            ambient[2] = info.GetSingle("Ambient2");


            position[0] = info.GetSingle("PositionX");
            position[1] = info.GetSingle("PositionY");
            position[2] = info.GetSingle("PositionZ");

            CalcPositionZ();
        }

        public float PositionX
        {
            get => position[0];
            set
            {
                position[0] = value;
                // Z is recomputed on each X or Y change so the direction stays unit length while
                // X² + Y² is at most 1.
                position[2] = CalcPositionZ();
                SendValueChanged();
            }
        }
        public float PositionY
        {
            get => position[1];
            set
            {
                position[1] = value;
                position[2] = CalcPositionZ();
                SendValueChanged();
            }
        }
        public float PositionZ => position[2];
        public Point3D Position => new Point3D(PositionX, PositionY, PositionZ);
        public float AmbientLight
        {
            get => ambient[0];
            set
            {
                // One value for red, green and blue gives a grey ambient, and alpha stays at 1.
                ambient[0] = ambient[1] = ambient[2] = value;
                SendValueChanged();
            }
        }
        public void SetGLLight()
        {
            // OpenGL transforms this position by the modelview matrix that is current at the call,
            // so the caller's matrix state decides where the light points.
            GL.Light(LightName.Light0, LightParameter.Position, position);
            GL.Light(LightName.Light0, LightParameter.Diffuse, diffuse);
            GL.LightModel(LightModelParameter.LightModelAmbient, ambient);
            GL.LightModel(LightModelParameter.LightModelTwoSide, 1);
        }
        public override string ToString() => ambient[0].ToString(CultureInfo.InvariantCulture);

        #region シリアライズ関連
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Ambient0", ambient[0]);
            info.AddValue("Ambient1", ambient[1]);
            info.AddValue("Ambient2", ambient[2]);
            info.AddValue("PositionX", position[0]);
            info.AddValue("PositionY", position[1]);
            info.AddValue("PositionZ", position[2]);
        }
        #endregion

        #region private
        private void SendValueChanged() => ValueChanged?.Invoke(this, EventArgs.Empty);
        private float CalcPositionZ()
        {
            // Solves X² + Y² + Z² = 1 for a non-negative Z.
            return (float)Math.Sqrt(1d - (((position[0] * position[0]) + (position[1] * position[1]))));
        }
        #endregion
    }
}
