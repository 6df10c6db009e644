/*
 * Packs four boolean flags and a four-bit CommandId into one byte, with the flags in the upper
 * nibble and the priority in the lower nibble. Each setter changes only its own bits, so the flags
 * and the priority can be set in any order.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct StateFlags
{
    const byte MASK_OFF = 0x10;

    const byte MASK_BIT4 = 0x20;

    const byte MASK_BIT5 = 0x40;

    const byte MASK_BIT6 = 0x80;

    const byte MASK_BIT7 = 0xff;

    const byte MASK_BIT7_MASK = 0xf0;

    const byte MASK_BIT0_3 = 0x0f;

    byte value;

    public StateFlags(bool isPrimary, bool isHidden, bool isLocked, bool isSolid, CommandId priority)
    {
        // A struct constructor must assign every field before it can call property setters on
        // this.
        this.value = 0;
        this.IsPrimary = isPrimary;
        this.IsHidden = isHidden;
        this.IsLocked = isLocked;
        this.IsSolid = isSolid;
        this.Priority = priority;
    }

    public bool IsPrimary
    {
        get { return (value & MASK_BIT6) != 0; }
        set
        {
            if (value)
            {
                this.value |= MASK_BIT6;
            }
            else
            {
                // 0x7f clears only the top bit 0x80; each clear mask below is the complement of
                // its set mask.
                this.value &= 0x7f;
            }
        }
    }

    public bool IsHidden
    {
        get { return (value & MASK_BIT5) != 0; }
        set
        {
            if (value)
            {
                this.value |= MASK_BIT5;
            }
            else
            {
                this.value &= 0xbf;
            }
        }
    }

    public bool IsLocked
    {
        get { return (value & MASK_BIT4) != 0; }
        set
        {
            if (value)
            {
                this.value |= MASK_BIT4;
            }
            else
            {
                this.value &= 0xdf;
            }
        }
    }

    public bool IsSolid
    {
        get { return (value & MASK_OFF) != 0; }
        set
        {
            if (value)
            {
                this.value |= MASK_OFF;
            }
            else
            {
                this.value &= 0xef;
            }
        }
    }

    public CommandId Priority
    {
        get
        {
            return (CommandId)(value & 0x0F);
        }
        set
        {
            // Keeps the upper nibble and stores the low four bits of the priority. For example,
            // byte 0xC5 with priority 3 becomes 0xC3, and priority values above 15 lose their
            // upper bits.
            this.value = (byte)((this.value & 0xF0) | (0x0F & (byte)value));
        }
    }

    /// <summary>
    /// Sets 0x80 and 0x40, clears 0x20 and 0x10, and stores TILE_DEFAULTE in the low nibble.
    /// </summary>
    public static StateFlags CreateDefault() => new StateFlags(true, true, false, false, CommandId.TILE_DEFAULTE);
}
