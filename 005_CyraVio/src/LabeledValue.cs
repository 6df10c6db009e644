using System;

/// <summary>
/// A label with a numeric amount.
/// </summary>
public class LabeledValue
{
    public LabeledValue()
    {}

    public LabeledValue(string label, double amount)
    {
        this.Label = label;
        this.Amount = amount;
    }

    /// <summary>
    /// Copy constructor; throws on a null source.
    /// </summary>
    public LabeledValue(LabeledValue source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("e");
        }

        this.Label = source.Label;
        this.Amount = source.Amount;
    }

    public string Label { get; set; }
    public double Amount { get; set; }
}
