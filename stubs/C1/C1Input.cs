// Stand-in for ComponentOne's C1.Win.C1Input (not served by NuGet): C1Button is a Button;
// C1NumericEdit a NumericUpDown whose Value is a double (IntValue the same as an int).
using System.Windows.Forms;

namespace C1.Win.C1Input
{
    public class C1Button : Button
    {
    }

    public class C1NumericEdit : NumericUpDown
    {
        public C1NumericEdit()
        {
            Minimum = decimal.MinValue;
            Maximum = decimal.MaxValue;
            DecimalPlaces = 2;
        }

        public new double Value
        {
            get { return (double)base.Value; }
            set { base.Value = (decimal)value; }
        }

        public int IntValue
        {
            get { return (int)base.Value; }
            set { base.Value = value; }
        }
    }
}
